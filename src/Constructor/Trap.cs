/*
 * Places a trap from the Mine_LP prefab and converts it to and from a TTrap model. Three editor
 * elements are built in a fixed order: a target-property drop-down, a start-visible toggle and a
 * damage input. The drop-down and toggle handlers write TargetProperty and activeVisible, while
 * damage is read straight from the third element. Changing the target property recolours the trap
 * through its GTrap view, which the static Initial must fetch before any element list is built.
 * Loading a model rebuilds the list from the model's values, and clones are made by saving through
 * GetObject and loading the result.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class Trap : ConstructObject
    {
        /// <summary>
        /// View component on the prefab instance; targetProperty_OnChange recolours through it, so
        /// it must be set before any handler runs.
        /// </summary>
        private GTrap _view;
        /// <summary>
        /// Start-visibility flag, saved as StartVisible "1" or "0" and kept in step with the toggle
        /// by ActivateVisibale_OnChange.
        /// </summary>
        public bool activeVisible;
        /// <summary>
        /// Either "hp" or "charge", set only by targetProperty_OnChange and saved under the
        /// TargetProperty key.
        /// </summary>
        private string TargetProperty;

        public Trap()
        {
        }

        /// <summary>
        /// Метод для инициализации обьекта (Мина)
        /// </summary>
        /// <param name="parent">Родительский обьект</param>
        /// <param name="StartPosition">Стартовая позиция</param>
        public static Trap Initial(GameObject parent, Vector3 StartPosition, TTrap model = null)
        {
            GameObject main = new GameObject();
            Quaternion q = Quaternion.Euler(0, 0, 0);
            GameObject rotating = Instantiate(Resources.Load("Mine_LP"), StartPosition, q) as GameObject;
            rotating.transform.SetParent(main.transform);
            rotating.transform.localPosition = new Vector3(0, -0.5f, 0);
            Trap drawingObject = rotating.AddComponent<Trap>();
            drawingObject.mainObject = main;

            drawingObject.offsetX = 0;
            drawingObject.offsetY = 0;
            drawingObject.offsetZ = 0;

            drawingObject.typeObject = MainControllerConstructor.TypeObject.trap;
            // Must come before InitialDictionary, because that method calls
            // targetProperty_OnChange, which uses _view.
            drawingObject._view = rotating.GetComponent<GTrap>();
            drawingObject.SetPosition(StartPosition);
            drawingObject.nameObject = drawingObject.GetNewName("trap");
            // Sets the flag before the defaults are built, because InitialDictionary passes
            // activeVisible to its toggle handler.
            drawingObject.SetActiveVisible(true);
            drawingObject.InitialDictionary();
            if (model != null)
            {
                drawingObject.Initial(model);
            }
            return drawingObject;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        public void SetActiveVisible(bool value)
        {
            activeVisible = value;
        }
        public override TGameObject GetObject()
        {
            TTrap t= new TTrap();
            t.Name = nameObject;
            // The saved cell is the position minus half a unit, truncated to int (4.5 → 4);
            // Initial(model) adds the half back.
            t.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            // Damage comes from array[2]. That slot holds the Damage input only because both init
            // methods add TargetProperty, StartVisible and Damage in that order; reordering them
            // would save a different element's value.
            t.StartProperties = new Dictionary<string, string>
            {
                {"Name", nameObject },
                {"StartVisible", activeVisible?"1":"0" },
                {"TargetProperty", TargetProperty },
                {"Damage", array[2].Value }
            };
            return t;
        }

        public void Initial(TTrap model)
        {
            typeObject = MainControllerConstructor.TypeObject.trap;
            nameObject = model.Name;
            // StartVisible is optional: absent means visible, and otherwise only "1" counts as
            // visible.
            if (model.StartProperties.ContainsKey("StartVisible"))
            {
                SetActiveVisible(model.StartProperties["StartVisible"] == "1");
            }
            else
            {
                SetActiveVisible(true);
            }
            if (model.StartProperties.ContainsKey("TargetProperty"))
            {
                int targetPropertyIndex;
                // Any stored value other than "hp" maps to index 1 ("charge"), and a missing key
                // maps to index 0 ("hp").
                if (model.StartProperties["TargetProperty"] == "hp")
                {
                    targetPropertyIndex = 0;
                }
                else
                {
                    targetPropertyIndex = 1;
                }
                targetProperty_OnChange(targetPropertyIndex);
            }
            else
            {
                targetProperty_OnChange(0);
            }
            SetPosition(new Vector3(model.StartPosition.x+0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z+ 0.5f));
            // Replaces the default list; the drop-down index is derived from TargetProperty, which
            // the handler call above has just set.
            array = new List<ElementDictionary>();
            ElementDictionary key1 = new ElementDictionary
            {
                key = "TargetProperty",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>()
                {
                    "hp",
                    "charge"
                },
                IndexValue = TargetProperty=="hp"?0:1,
                keyCode = KeyCode.Alpha1
            };
            key1.OnChange += targetProperty_OnChange;
            array.Add(key1);
            // Applies the colour again for the same index the drop-down shows through IndexValue.
            targetProperty_OnChange(TargetProperty=="hp"?0:1);
            ElementDictionary key2 = new ElementDictionary
            {
                key = "StartVisible",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = activeVisible,
                keyToggle = "Active",
                nameToggle= "Активен / Не активен",
                keyCode = KeyCode.Alpha2
            };
            key2.OnChange += ActivateVisibale_OnChange;
            array.Add(key2);
            ActivateVisibale_OnChange(activeVisible);

            // Unlike StartVisible and TargetProperty, Damage is read from the model without a
            // ContainsKey check.
            array.Add(new ElementDictionary()
            {
                key = "Damage",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["Damage"],
                keyCode = KeyCode.Alpha3
            });
        }

        private void targetProperty_OnChange(object value)
        {
            // Unboxes the index to int: 0 gives "hp" and red, 1 gives "charge" and green. Any
            // other index leaves TargetProperty unchanged and still paints the trap red.
            int index = (int)value;
            Color _mainColor = Color.red;
            switch (index)
            {
                case 0:
                    TargetProperty = "hp";
                    _mainColor = Color.red;
                    break;
                case 1:
                    TargetProperty = "charge";
                    _mainColor = Color.green;
                    break;
                default:
                    break;
            }
            _view.SetColor(_mainColor);
        }
        /// <summary>
        /// Метод для инициализации Параметров обьекта
        /// </summary>
        public void InitialDictionary()
        {
            // Default list for a new trap: target "charge" (index 1, green), visibility on and
            // damage "100".
            array = new List<ElementDictionary>();
            ElementDictionary key1 = new ElementDictionary
            {
                key = "TargetProperty",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>()
                {
                    "hp",
                    "charge"
                },
                IndexValue = 1,
                keyCode = KeyCode.Alpha1
            };
            key1.OnChange += targetProperty_OnChange;
            array.Add(key1);
            targetProperty_OnChange(1);
            ElementDictionary key2 = new ElementDictionary
            {
                key = "StartVisible",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "Active",
                nameToggle = "Активен / Не активен",
                keyCode = KeyCode.Alpha2
            };
            key2.OnChange += ActivateVisibale_OnChange;
            array.Add(key2);
            // Passes the current flag, which the static Initial has already set to true, rather
            // than the toggle's IsOn.
            ActivateVisibale_OnChange(activeVisible);

            array.Add(new ElementDictionary()
            {
                key = "Damage",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
                keyCode = KeyCode.Alpha3
            });
        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // Saves to a model with "Clone" appended to the name; Initial(model) then restores
            // target, visibility, damage and the snapped position on the new trap.
            TTrap tTrap = GetObject() as TTrap;
            tTrap.Name += "Clone";
            Trap trap = Initial(parent, GetPosition, tTrap);
            return trap;
        }

        private void ActivateVisibale_OnChange(object value)
        {
            // Unboxes the toggle value to bool and stores it in activeVisible, which GetObject
            // saves.
            SetActiveVisible((bool)value);
        }
    }
}
