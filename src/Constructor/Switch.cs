/*
 * Places a switch in the constructor scene and converts it to and from a TSWitch model. The static
 * Initial puts the prefab instance under a new wrapper object and attaches this component to it.
 * It then builds the default editor element list and, when a model is passed, overwrites name,
 * position and link from that model. The one editable property is a drop-down of link targets; its
 * OnChange handler writes the choice into associatedObjectName, which GetObject, IsFull and
 * cloning all read. Cloning saves through GetObject and loads the result back through Initial.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class Switch : ConstructObject
    {
        /// <summary>
        /// Drop-down element offering barrier, turret and teleport objects as link targets; each
        /// init method replaces it with a new instance and subscribes to that one.
        /// </summary>
        private ElementDictionary associatedObjectNameElement;
        /// <summary>
        /// Name of the linked object; the placeholder "Пусто" means no link yet and is what IsFull
        /// rejects.
        /// </summary>
        private string associatedObjectName = "Пусто";

        public Switch()
        {
        }
        
        /// <summary>
        /// Метод для инициализации обьекта (Переключатель)
        /// </summary>
        /// <param name="parent">Родительский обьект</param>
        /// <param name="StartPosition">Стартовая позиция</param>
        public static Switch Initial(GameObject parent, Vector3 StartPosition, TSWitch model = null)
        {
            // Empty wrapper object; the prefab instance below becomes its child, shifted down half
            // a unit inside it.
            GameObject main = new GameObject();
            Quaternion q = Quaternion.Euler(0, 0, 0);
            GameObject rotating = Instantiate(Resources.Load("Switch"), StartPosition, q) as GameObject;
            rotating.transform.SetParent(main.transform);
            rotating.transform.localPosition = new Vector3(0, -0.5f, 0);
            // The component sits on the prefab instance, not on the wrapper; mainObject keeps the
            // link back to the wrapper.
            Switch drawingObject = rotating.AddComponent<Switch>();
            drawingObject.mainObject = main;

            drawingObject.offsetX=0;
            drawingObject.offsetY = 0;
            drawingObject.offsetZ = 0.05f;//небольшое поднятие, чтобы было красивее

            drawingObject.typeObject = MainControllerConstructor.TypeObject.Switch;
            drawingObject.SetPosition(StartPosition);
            drawingObject.nameObject = drawingObject.GetNewName("switch");
            drawingObject.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("StaticObjectMat3") as Texture2D;
            drawingObject.associatedObjectName = "Пусто";
            // Default elements are built first; if a model follows, Initial(model) discards this
            // list and builds one seeded from the model.
            drawingObject.InitialDictionary();
            if (model != null)
            {
                drawingObject.Initial(model);
            }
            return drawingObject;
        }
        
        public override TGameObject GetObject()
        {
            TSWitch t = new TSWitch();
            t.Name = nameObject;
            // The saved cell is the position minus half a unit, truncated to int: (2.5, 0.5, 1.5)
            // becomes (2, 0, 1), and Initial(model) adds the half back.
            t.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            // The branch depends on single characters of the link name, so the name needs at least
            // two characters; the default "Пусто" has them and lands in the last branch. Only a
            // name whose first character is 't' or whose second is 'u' gets the extra
            // ActionCommand entry.
            if (associatedObjectName[0] == 't' || associatedObjectName[1] == 'u')
            {
                t.StartProperties = new Dictionary<string, string>
                {
                    {"Name", nameObject },
                    {"Behaviour", "normal" },
                    {"AssociatedObjectName", associatedObjectName },
                    {"Action", "Use" },
                    {"ActionCommand", "10" },
                };
            }
            else if (associatedObjectName[0] == 'T' || associatedObjectName[1] == 'e')
            {
                // This branch and the final one write the same four entries.
                t.StartProperties = new Dictionary<string, string>
                {
                    {"Name", nameObject },
                    {"Behaviour", "normal" },
                    {"AssociatedObjectName", associatedObjectName },
                    {"Action", "Use" },
                };
            }
            else
            {
                t.StartProperties = new Dictionary<string, string>
                {
                    {"Name", nameObject },
                    {"Behaviour", "normal" },
                    {"AssociatedObjectName", associatedObjectName },
                    {"Action", "Use" },
                };
            }
            
            return t;
        }
               
        public void Initial(TSWitch model)
        {
            typeObject = MainControllerConstructor.TypeObject.Switch;
            nameObject = model.Name;
            // Reverses the half-unit shift applied by GetObject.
            SetPosition(new Vector3(model.StartPosition.x+0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z+ 0.5f));
            // A fresh list replaces the defaults, so the drop-down starts on the model's link
            // through _nameAssociatedObject.
            array = new List<ElementDictionary>();
            associatedObjectName = model.StartProperties["AssociatedObjectName"];

            associatedObjectNameElement = new ElementDictionary
            {
                key = "AssociatedObjectName",
                typeElement = MainControllerConstructor.TypeElement.DropDownTypes,
                typeObjects = new List<MainControllerConstructor.TypeObject>
                {
                    MainControllerConstructor.TypeObject.barrier,
                    MainControllerConstructor.TypeObject.turret,
                    MainControllerConstructor.TypeObject.teleport
                },
                _nameAssociatedObject = associatedObjectName,
                keyCode = KeyCode.Alpha1
            };
            array.Add(associatedObjectNameElement);
            // Without this subscription a choice in the editor would never reach
            // associatedObjectName, and GetObject would keep saving the old link.
            associatedObjectNameElement.OnChange += AssociatedObjectName_OnChange;
        }

        /// <summary>
        /// Метод для инициализации Параметров обьекта
        /// </summary>
        public void InitialDictionary()
        {
            // Default list for a new switch: the drop-down has no preselected name, which matches
            // the "Пусто" placeholder set by the static Initial.
            array = new List<ElementDictionary>();

            associatedObjectNameElement = new ElementDictionary
            {
                key = "AssociatedObjectName",
                typeElement = MainControllerConstructor.TypeElement.DropDownTypes,
                typeObjects = new List<MainControllerConstructor.TypeObject>
                {
                    MainControllerConstructor.TypeObject.barrier,
                    MainControllerConstructor.TypeObject.turret,
                    MainControllerConstructor.TypeObject.teleport
                },
                keyCode = KeyCode.Alpha1
            };
            array.Add(associatedObjectNameElement);
            associatedObjectNameElement.OnChange += AssociatedObjectName_OnChange;
        }

        private void SetAssociatedObjectName(string _name)
        {
            associatedObjectName = _name;
        }

        private void AssociatedObjectName_OnChange(object value)
        {
            // The as-cast turns any value that is not a string into null.
            SetAssociatedObjectName(value as string);
        }
        
        public override bool IsFull()
        {
            bool b = true;
            List<string> errors = new List<string>();
            // The only completeness check: an unlinked switch fails and reports one error that
            // starts with its own name.
            if (associatedObjectName == "Пусто")
            {
                b = false;
                errors.Add(nameObject + ": Связаный объект не указан");
            }
            if (!b)
            {
                foreach (string error in errors)
                {
                    MainControllerConstructor.AddErrorText(error);
                }
            }
            return b;
        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // The copy takes the saved model with "Clone" appended to the name. Initial(model)
            // then resets position and link from that model, so the clone lands on the original's
            // snapped cell.
            TSWitch tSwitch = GetObject() as TSWitch;
            tSwitch.Name += "Clone";
            Switch switchObject = Initial(parent, GetPosition, tSwitch);
            return switchObject;
        }
    }
}
