/*
 * Singleton wrapper over System.IO for text files. Writing creates missing parent folders first.
 */
using System.IO;

namespace DefaultNamespace
{
    /// <summary>
    /// Чтение и запись текстовых файлов; недостающие папки создаются.
    /// </summary>
    public class SystemFileManager
    {
        private static SystemFileManager instance;

        public static SystemFileManager GetInstance()
        {
            if (instance == null)
                instance = new SystemFileManager();
            return instance;
        }

        public bool ExistFile(string path)
        {
            return File.Exists(path);
        }

        public string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Записывает файл, если его ещё нет.
        /// </summary>
        public void WriteFile(string path, string text)
        {
            // An existing file is left untouched, whatever its content.
            if (!ExistFile(path))
                OverwriteFile(path, text);
        }

        public void OverwriteFile(string path, string text)
        {
            string directory = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so no folder is created and the path is
            // resolved relative to the current directory. CreateDirectory does nothing when the
            // folder already exists.
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(path, text);
        }
    }
}
