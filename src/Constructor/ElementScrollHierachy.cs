/*
 * Keeps one list row per ConstructObject in a static map, so the scene selection and the hierarchy
 * list stay in step. Initial registers a row and labels it with the object name and type. Selected
 * clears every row's highlight before lighting its own. Clicking a row switches the constructor to
 * edit mode and makes the row's object the fixed selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor
{
    public class ElementScrollHierachy : MonoBehaviour
    {
        public static Dictionary<ConstructObject, ElementScrollHierachy> allObject;
        ConstructObject model;

        [SerializeField]
        Text nameObject;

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

        public static void SelectedObject(ConstructObject target)
        {
            if (allObject != null)
            {
                if (allObject.ContainsKey(target))
                {
                    allObject[target].Selected();
                }
            }
        }

        /// <summary>
        /// Only empties the map; unlike DeleteSelectedObject, it does not destroy the row
        /// GameObjects.
        /// </summary>
        public static void DeleteAll()
        {
            if (allObject != null)
            {
                allObject.Clear();
            }
        }

        public static void DeleteSelectedObject(ConstructObject target)
        {
            if (allObject != null)
            {
                if (allObject.ContainsKey(target))
                {
                    ElementScrollHierachy destroyElement = allObject[target];
                    allObject.Remove(target);
                    Destroy(destroyElement.gameObject);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a second row for the same object, so each model can be
        /// registered only once.
        /// </summary>
        public void Initial(ref ConstructObject model)
        {
            this.model = model;
            nameObject.text = model.nameObject + " - " + model.GetType().ToString();
            if (allObject==null)
            {
                allObject = new Dictionary<ConstructObject, ElementScrollHierachy>();
            }
            allObject.Add(model, this);
            UnSelected();
        }

        /// <summary>
        /// Follows the same path as hovering and Shift-clicking the object in the scene: make it
        /// current, then fix the selection.
        /// </summary>
        public void OnClick()
        {
            if (MainControllerConstructor.currentType != MainControllerConstructor.TypeEdit.edit)
            {
                MainControllerConstructor.SetTypeEditMode(MainControllerConstructor.TypeEdit.edit);
            }
            MainControllerConstructor.SetCurrentObject(model);
            MainControllerConstructor.FixedSelectedObject();
        }

        public void Selected()
        {
            UnSelectedAll();
            background.SetActive(true);
        }

        public void UnSelected()
        {
            background.SetActive(false);
        }
    }
}
