/*
 * A file list for the open dialog, in which each row wraps one FileInfo. A static map from file to
 * row, plus currentFile, hold the rows and the current choice. Clicking a row records its file as
 * currentFile, clears every highlight and lights its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace Constructor
{
    public class ElementScrollOpenFileDialog : MonoBehaviour
    {
        /// <summary>
        /// FileInfo does not override equality, so a lookup finds a row only with the same instance
        /// that was given to Initial.
        /// </summary>
        public static Dictionary<FileInfo, ElementScrollOpenFileDialog> allObject;
        public static FileInfo currentFile;
        FileInfo file;

        [SerializeField]
        Text nameFile;

        [SerializeField]
        GameObject background;

        /// <summary>
        /// Assumes the map exists, which only happens after the first Initial.
        /// </summary>
        public static void UnSelectedAll()
        {
            foreach (var item in allObject)
            {
                item.Value.UnSelected();
            }
        }

        public static void SelectedObject(FileInfo target)
        {
            if (allObject != null)
            {
                if (allObject.ContainsKey(target))
                {
                    allObject[target].Selected();
                    currentFile = allObject[target].file;
                }
            }
        }


        public static void DeleteSelectedObject(FileInfo target)
        {
            if (allObject != null)
            {
                if (allObject.ContainsKey(target))
                {
                    ElementScrollOpenFileDialog destroyElement = allObject[target];
                    allObject.Remove(target);
                    Destroy(destroyElement.gameObject);
                }
            }
        }

        /// <summary>
        /// Only empties the map. The rows themselves are not destroyed here, and currentFile keeps
        /// its value.
        /// </summary>
        public static void DeleteAll()
        {
            if (allObject!=null)
            {
                allObject.Clear();
            }
        }

        public void Initial(FileInfo file)
        {
            this.file = file;
            nameFile.text = file.Name;
            if (allObject==null)
            {
                allObject = new Dictionary<FileInfo, ElementScrollOpenFileDialog>();
            }
            // Add throws if the same FileInfo is registered twice.
            allObject.Add(file, this);
            UnSelected();
            
        }

        public void OnClick()
        {
            Selected();
        }

        public void Selected()
        {
            currentFile = file;
            UnSelectedAll();
            background.SetActive(true);
        }

        public void UnSelected()
        {
            background.SetActive(false);
        }
    }
}
