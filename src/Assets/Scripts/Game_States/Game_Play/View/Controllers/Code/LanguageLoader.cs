/*
 * Loads every language template file into dictionaries keyed by each file's LanguageName value.
 * Before reading, CheckFiles makes sure a Languages folder exists, under persistentDataPath on
 * Android and macOS players and under dataPath elsewhere. It also mirrors the text assets in
 * Resources/Text/Languages into that folder, so LoadLanguagesFromFiles reads the folder from disk.
 * Each file is deserialized with SerializationAPI into a LanguageConstruction-to-string map.
 */
using System.Collections.Generic;
using System.IO;
using GalbeVia;
using UnityEngine;
using DefaultNamespace;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    static class LanguageLoader
    {
        /// <summary>
        /// Set by SetUpWorkingDirectory at the start of each CheckFiles call, which
        /// LoadLanguagesFromFiles runs before listing files.
        /// </summary>
        static string _workingDirectory;
        private const string LanguagesFolder = "Languages";

        public static Dictionary<string, Dictionary<LanguageConstruction, string>> LoadLanguagesFromFiles()
        {
            CheckFiles();
            Dictionary<string, Dictionary<LanguageConstruction, string>> dictionaries = new Dictionary<string, Dictionary<LanguageConstruction, string>>();
            // Every file in the folder is read regardless of extension; two files with the same
            // LanguageName make Dictionary.Add throw ArgumentException.
            string[] directoryFiles = Directory.GetFiles(_workingDirectory);
            foreach (var file in directoryFiles)
            {
                Dictionary<LanguageConstruction, string> temp = SerializationAPI.Deserialize<Dictionary<LanguageConstruction, string>>(File.ReadAllText(file));
                dictionaries.Add(temp[LanguageConstruction.LanguageName], temp);
            }

            return dictionaries;
        }

        /// <summary>
        /// If folder not exists - create. 
        /// If folder modified - rewrite files.
        /// </summary>
        private static void CheckFiles()
        {
            bool shouldWrite = false;
            SetUpWorkingDirectory();

            if (!Directory.Exists(_workingDirectory))
            {
                Directory.CreateDirectory(_workingDirectory);
                shouldWrite = true;
            }

            TextAsset[] resourcesFiles = Resources.LoadAll<TextAsset>(Path.Combine("Text", LanguagesFolder));
            string[] directoryFiles = Directory.GetFiles(_workingDirectory);

            // A differing file count forces a full rewrite; with equal counts, the files are
            // compared pairwise.
            if (resourcesFiles.Length == directoryFiles.Length)
            {
                if (!IsAllFilesIndentToResources(directoryFiles, resourcesFiles))
                {
                    shouldWrite = true;
                }
            }
            else
            {
                shouldWrite = true;
            }

            if (shouldWrite)
            {
                Overwrite(directoryFiles, resourcesFiles);
            }
        }

        /// <summary>
        /// Pairs file i with asset i by array position and compares only lengths: the file's byte
        /// count, since ASCII decoding yields one character per byte, against the asset's text
        /// length. Contents are not compared.
        /// </summary>
        private static bool IsAllFilesIndentToResources(string[] files, TextAsset[] textAssets)
        {
            bool isIndent = true;
            for (int i = 0; i < files.Length; i++)
            {
                string file = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(files[i]));
                if (file.Length != textAssets[i].text.Length)
                {
                    return false;
                }
            }

            return isIndent;
        }

        private static void SetUpWorkingDirectory()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer)
            {
                _workingDirectory = Path.Combine(Application.persistentDataPath, LanguagesFolder);
            }
            else
            {
                _workingDirectory = Path.Combine(Application.dataPath, LanguagesFolder);
            }
        }

        /// <summary>
        /// Deletes the files listed before the check, then writes each asset into the working
        /// folder through SystemFileManager, named after the asset with a .json extension.
        /// </summary>
        private static void Overwrite(string[] files, TextAsset[] textAssets)
        {
            // removing old files
            foreach (var file in files)
            {
                File.Delete(file);
            }

            // writting new from Resourses
            foreach (var file in textAssets)
            {
                string fileName = Path.Combine(_workingDirectory, Path.ChangeExtension(file.name, "json"));
                SystemFileManager.GetInstance().OverwriteFile(fileName, file.text);
            }
        }
    }
}
