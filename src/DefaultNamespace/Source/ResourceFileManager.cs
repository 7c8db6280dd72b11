using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.FileManager;
using UnityEngine;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Демо-версия (оффлайн): встроенные соревнования из Resources. Demo/Competitions - список
    /// Competition в JSON SerializationAPI (закрытые, status не 1, в демо-версии предлагают
    /// зарегистрироваться), текст уровня задания с id N - Demo/Levels/N (или JSON уровня, TLevel). Уровни, сохранённые
    /// конструктором в Levels/BuildLevel, добавляются соревнованием "BuildLevel": его открывает
    /// список соревнований, когда конструктор запускает уровень (GameManager.loadLevelStartName).
    /// Прогресс демо-версии живёт до выхода из игры.
    /// </summary>
    public class ResourceFileManager : LocalSource
    {
        private const int BuildLevelId = 1000;

        private List<Competition> competitions;

        protected override List<Competition> LoadCompetitions()
        {
            if (competitions == null)
                competitions = SerializationAPI.Deserialize<List<Competition>>(Resources.Load<TextAsset>("Demo/Competitions").text);

            var list = new List<Competition>(competitions);
            string buildLevelFolder = Path.Combine(FileManager.LevelsFolder, "BuildLevel");
            if (Directory.Exists(buildLevelFolder))
                list.Add(FileManager.ReadCompetition(BuildLevelId, buildLevelFolder));
            return list;
        }

        protected override List<Task> LoadTasks(Competition competition)
        {
            List<Task> tasks = base.LoadTasks(competition);
            for (int i = 0; i < tasks.Count; i++)
            {
                TextAsset level = Resources.Load<TextAsset>("Demo/Levels/" + tasks[i].GetId());
                // Уровень в JSON (подсказки, инструменты уровня) - задание с jsonMap; оно заводится
                // один раз, так что прогресс сохраняется, как у текстовых.
                if (level != null && level.text.TrimStart().StartsWith("{"))
                {
                    if (!tasks[i].IsJsonMap())
                        tasks[i] = NewTask(tasks[i].GetId(), tasks[i].GetName(), level.text);
                }
                else if (level != null)
                    tasks[i].SetMap(LevelText(level.text));
            }
            return tasks;
        }
    }
}
