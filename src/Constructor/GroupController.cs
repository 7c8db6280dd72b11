/*
 * A UI front end for object groups in the constructor. Its buttons, toggle and dropdown pass add,
 * delete, copy, select and modify actions to static methods on MainControllerConstructor. The
 * dropdown mirrors the keys of allGroup as text, and that text is parsed back to an int when a
 * group is deleted or selected. The static instance field is set in Start, so UpdateListGroup only
 * works after that. IsModifyGroup is static state shared by everything that reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor
{
    public class GroupController : MonoBehaviour
    {
        public static GroupController instance;

        public Dropdown ddGroup;
        public Toggle tgModify;
        public static bool IsModifyGroup;

        public void AddGroup()
        {
            MainControllerConstructor.AddNewGroupObjects();
            // Selects the option whose text matches the new current group; if none matches, the
            // selection is left unchanged.
            for (int i = 0; i < ddGroup.options.Count; i++)
            {
                if (ddGroup.options[i].text == MainControllerConstructor.currentIndexGroup.ToString())
                {
                    ddGroup.value = i; break;
                }
            }
        }

        public void DelGroup()
        {
            string nameCurrentGroup = ddGroup.options[ddGroup.value].text;
            MainControllerConstructor.DeleteGroupObjects(int.Parse(nameCurrentGroup));            
        }

        public void RefreshViewGroup()
        {
            MainControllerConstructor.RefreshViewGroup();
            
        }      

        public void On_Modify()
        {
            IsModifyGroup = tgModify.isOn;
            MainControllerConstructor.ModifyTargetGroupActive(IsModifyGroup);
            RefreshViewGroup();
        }

        /// <summary>
        /// Overload for callers in code; it also sets the toggle so the UI matches the new state.
        /// </summary>
        public void On_Modify(bool active)
        {
            IsModifyGroup = active;
            tgModify.isOn = IsModifyGroup;
            MainControllerConstructor.ModifyTargetGroupActive(IsModifyGroup);
            RefreshViewGroup();
        }

        public void CopyGroup()
        {
            MainControllerConstructor.CreateCopyGroup();
            UpdateListGroup();
            // A copied group is shown straight away in modify mode.
            On_Modify(true);
        }

       public static void UpdateListGroup()
        { 
            List<Dropdown.OptionData> newOptionsData = new List<Dropdown.OptionData>();
            int q = 0;
            foreach (var group in MainControllerConstructor.allGroup)
            {
                newOptionsData.Add( new Dropdown.OptionData(group.Key.ToString()));
                // q becomes the position of the current group, or 0 if no key matches. For
                // example, with keys 3, 7 and 9 and current group 7, q is 1.
                if (MainControllerConstructor.currentIndexGroup == group.Key)
                { 
                    q = newOptionsData.Count - 1;
                    
                }
            }

            instance.ddGroup.ClearOptions();
            instance.ddGroup.AddOptions(newOptionsData);
            instance.ddGroup.value = q;
        }

        public void SelectedGroup()
        {
            // int.Parse throws if the option text is not an integer.
            MainControllerConstructor.currentIndexGroup = int.Parse(ddGroup.options[ddGroup.value].text);
        }

        public void Start()
        {
            instance = this;
        }
    }
}
