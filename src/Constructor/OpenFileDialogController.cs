/*
 * Lists the .txt and .tmap files in the Levels/BuildLevel folder under the application data path.
 * It also opens the selected file or adds it to the current level. Initial must run before Show,
 * because it sets the directory that Show reads. The selected file is kept in
 * ElementScrollOpenFileDialog.currentFile, and OpenFile chooses a loader by its extension.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor
{
    public class OpenFileDialogController : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scroll;

        private string directory;

        public void Initial()
        {
            directory = Application.dataPath + "/Levels" + "/BuildLevel" + "/";

            // The folder is created if missing so that listing it in Show does not fail.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        public void OpenFile()
        {
            // The comparison is exact and case-sensitive, so ".TMAP" and any other extension go to
            // LoadLevelFile.
            if (ElementScrollOpenFileDialog.currentFile.Extension == ".tmap")
            {
                MainControllerConstructor.LoadMap(ElementScrollOpenFileDialog.currentFile);
            }
            else
            {
                MainControllerConstructor.LoadLevelFile(ElementScrollOpenFileDialog.currentFile);
            }
        }

        public void InLevel()
        {
            MainControllerConstructor.AddInLevel(ElementScrollOpenFileDialog.currentFile);
            // Closes only after the file has been added.
            CloseDialog();
        }

        public void CloseDialog()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            // Old entries are cleared first so that showing the dialog again does not list files
            // twice.
            ElementScrollOpenFileDialog.DeleteAll();
            string[] files = Directory.GetFiles(directory);

            DirectoryInfo dirInfo = new DirectoryInfo(directory);
            List<FileInfo> listFiles = new List<FileInfo>(dirInfo.GetFiles());
            foreach (FileInfo file in listFiles)
            {
                var curFile = file;
                // Only the .txt and .tmap extensions are listed, with case-sensitive matching; all
                // other files are skipped.
                if (curFile.Extension == ".txt")
                {
                    AddFile(curFile);
                }
                if (curFile.Extension == ".tmap")
                {
                    AddFile(curFile);
                }
            }
            gameObject.SetActive(true);
        }

        private void AddFile(FileInfo file)
        {
            // Each entry is a new instance of the ElementOpenDialog prefab from Resources, bound
            // to one file.
            GameObject element = Instantiate(Resources.Load("ElementOpenDialog"), Vector3.zero, Quaternion.identity) as GameObject;
            element.GetComponent<ElementScrollOpenFileDialog>().Initial(file);
            MainControllerConstructor.AddElementInScrollView(scroll, element, 1f, 0.1f);
        }
    }
}
