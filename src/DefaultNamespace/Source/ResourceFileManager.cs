using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.FileManager;
using UnityEngine;

namespace DefaultNamespace.Source
{
    /// <summary>
    /// Демо-версия (оффлайн): встроенные соревнования из Resources. Demo/Competitions - список
    /// Competition в JSON SerializationAPI (закрытые, status не 1, в демо-версии предлагают
    /// зарегистрироваться), текст уровня задания с id N (или его JSON) - Demo/Levels/N. Уровни,
    /// сохранённые конструктором в Levels/BuildLevel, добавляются соревнованием "BuildLevel": его открывает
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
                if (level == null || tasks[i].IsJsonMap())
                    continue;
                if (!level.text.TrimStart().StartsWith("{"))
                {
                    tasks[i].SetMap(LevelText(level.text));
                    continue;
                }
                // Уровень в JSON задание хранит в jsonMap, а его задаёт только конструктор Task.
                Task task = NewTask(tasks[i].GetId(), tasks[i].GetName(), level.text);
                task.active = tasks[i].active;
                tasks[i] = task;
            }
            return tasks;
        }
    }
}
