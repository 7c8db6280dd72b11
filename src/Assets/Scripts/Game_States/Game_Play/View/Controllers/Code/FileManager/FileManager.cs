using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DefaultNamespace.Source;
using UnityEngine;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.FileManager
{
    /// <summary>
    /// Источник для разработки уровней (оффлайн с зажатым LeftShift): уровни из файлов на диске.
    /// Каждая папка в Application.dataPath/Levels - соревнование с её именем (BuildLevel -
    /// уровни конструктора, Builder - выгрузка по F2), каждый её файл .txt - задание с именем
    /// файла. Файлы читаются заново при каждом запросе списка.
    /// </summary>
    public class FileManager : LocalSource
    {
        public static string LevelsFolder
        {
            get { return Path.Combine(Application.dataPath, "Levels"); }
        }

        protected override List<Competition> LoadCompetitions()
        {
            var competitions = new List<Competition>();
            if (Directory.Exists(LevelsFolder))
                foreach (string folder in Directory.GetDirectories(LevelsFolder).OrderBy(f => f, StringComparer.Ordinal))
                    competitions.Add(ReadCompetition(competitions.Count + 1, folder));
            return competitions;
        }

        /// <summary>
        /// Открытое соревнование из папки; задания получают id competitionId * 1000 + номер файла.
        /// </summary>
        public static Competition ReadCompetition(int competitionId, string folder)
        {
            var tasks = new List<Task>();
            foreach (string file in Directory.GetFiles(folder, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
                tasks.Add(NewTask(competitionId * 1000 + tasks.Count + 1, Path.GetFileNameWithoutExtension(file), ReadLevelText(file)));

            var competition = new Competition(competitionId, Path.GetFileName(folder), 0, 0, 1, string.Empty, true, 0, tasks.Count);
            competition.SetTasks(tasks);
            return competition;
        }

        /// <summary>
        /// Текст уровня в той кодировке, в которой его записала игра: конструктор пишет UTF-8, выгрузка по F2 -
        /// кодовую страницу 1251. Файл, который не читается как UTF-8, читается как 1251.
        /// </summary>
        private static string ReadLevelText(string file)
        {
            try
            {
                using (var reader = new StreamReader(file, new UTF8Encoding(false, true)))
                    return reader.ReadToEnd();
            }
            catch (DecoderFallbackException)
            {
                return File.ReadAllText(file, Encoding.GetEncoding(1251));
            }
        }
    }
}
