/*
 * Base behaviour for objects placed in the constructor scene. It owns a spawned mainObject, a list
 * of editable properties (array of ElementDictionary) and optional trigger panels that follow it.
 * SetPosition turns constructor coordinates into a world placement and moves the triggers along
 * with it. Hovering reports the object to MainControllerConstructor as current, and Shift plus
 * left click fixes that selection. ElementDictionary rows raise OnChange whenever their value,
 * index or toggle is set, and the protected *_OnChange handlers store the bool flags read by
 * IsInPrecence, IsControl and IsEnemies.
 */
using System.Collections.Generic;
using System.Linq;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor
{
    public abstract class ConstructObject: MonoBehaviour
    {
        public string nameObject;
        public List<ElementDictionary> array;
        
        protected GUIname guiName;
        protected Vector3 position;
        /// <summary>
        /// Trigger panels attached to this object. It stays null until a subclass fills it, so
        /// every loop over it checks for null first.
        /// </summary>
        protected List<TriggerPanelController> triggers;

        /// <summary>
        /// Added to the position passed to SetPosition before it is stored, so subclasses can shift
        /// where they sit relative to the grid cell.
        /// </summary>
        protected float offsetX;
        protected float offsetY;
        protected float offsetZ;

        protected GameObject mainObject;

        /// <summary>
        /// While true, the object ignores hover and its triggers are hidden. LockTriggers sets it
        /// and UnLockTriggers clears it.
        /// </summary>
        public bool isTempObject;
        public bool isMoveEnter;

        public MainControllerConstructor.TypeAddMode typeAdding = MainControllerConstructor.TypeAddMode.objects;
        public MainControllerConstructor.TypeObject typeObject = MainControllerConstructor.TypeObject.none;


        protected bool inPrecence = true;
        protected bool inControl = true;
        protected bool isEnemies = true;

        /// <summary>
        /// Unity only sends OnMouseEnter and OnMouseExit to objects with a collider, so a
        /// BoxCollider is added when none exists.
        /// </summary>
        private void Start()
        {
            if (GetComponent<BoxCollider>() == null)
            {
                gameObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// Builds a name unique across all groups from the short type name plus a counter. For type
        /// Constructor.Foo it tries Foo_0, then Foo_1 and so on, until MainControllerConstructor
        /// reports the name unused.
        /// </summary>
        protected string GetNewName(string preName = "")
        {
            string preObject = GetType().ToString().Split('.').Last();
            int i = 0;
            string newName = preObject + "_" + i++;
            while (MainControllerConstructor.ContainsNameInAllGroup(newName))
            {
                newName = preObject + "_" + i++;
            }
            preObject = newName;
            return preObject;
        }

        /// <summary>
        /// Scans the whole list, so with duplicate keys the last match wins. With no match it
        /// returns a fresh empty ElementDictionary rather than null.
        /// </summary>
        public ElementDictionary GetElement(string key)
        {
            ElementDictionary result = new ElementDictionary();
            foreach (var element in array)
            {
                if (element.key == key)
                {
                    result = element;
                }
            }
            return result;
        }

        /// <summary>
        /// Unregisters each trigger from TriggerPanelController before destroying the spawned
        /// mainObject.
        /// </summary>
        public virtual void DestroyConstructObject()
        {
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    TriggerPanelController.RemoveToArray(trigger);
                }
            }
            Destroy(mainObject);
        }

        public Vector3 GetPosition
        {
            get { return position; }
        }

        /// <summary>
        /// Swaps x and y and shifts every axis down by half a unit: position (3, 5, 2) gives (4.5,
        /// 2.5, 1.5).
        /// </summary>
        public Vector3 GetRealPosition
        {
            get
            {
                return new Vector3(position.y, position.x, position.z) - new Vector3(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Same half-unit shift as GetRealPosition but keeps the axis order: (3, 5, 2) gives (2.5,
        /// 4.5, 1.5).
        /// </summary>
        public Vector3 GetRealClientPosition
        {
            get
            {
                return new Vector3(position.x, position.y, position.z) - new Vector3(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Requires mainObject to exist. Offsets are applied first, then the stored constructor
        /// position is mapped to world space as (y, z, x). Input (1, 2, 0) with offsets (0.5, 0.5,
        /// 0) stores (1.5, 2.5, 0) and places the object at (2.5, 0, 1.5).
        /// </summary>
        public void SetPosition(Vector3 newPosition)
        {
            position = new Vector3(newPosition.x + offsetX, newPosition.y + offsetY, newPosition.z + offsetZ);

            mainObject.transform.position = new Vector3(position.y, position.z, position.x);

            mainObject.name = typeObject + " X" + position.x + "; Y:" + position.y + "; Z: " + position.z;

            // Triggers receive the position without the offsets.
            SetRefreshPositionTriggers(newPosition);
        }

        protected virtual void SetRefreshPositionTriggers(Vector3 newPosition)
        {
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    trigger.SetPositionParent(newPosition);
                }
            }
        }

        public virtual void LockTriggers()
        {
            isTempObject = true;
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    trigger.gameObject.SetActive(false);
                }
            }
        }

        public virtual void UnLockTriggers()
        {
            isTempObject = false;
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    trigger.gameObject.SetActive(true);
                }
            }
        }

        private void OnMouseEnter()
        {
            if (!isTempObject)
            {
                isMoveEnter = true;
                MainControllerConstructor.SetCurrentObject(this);
            }
        }

        private void OnMouseExit()
        {
            if (!isTempObject)
            {
                isMoveEnter = false;
            }
        }

        public virtual TGameObject GetObject()
        {
            return null;
        }
        public virtual TCube GetObjectMap()
        {
            return null;
        }

        /// <summary>
        /// Hover alone only marks the object as current. Holding Left Shift and clicking the left
        /// mouse button fixes it as the selected object and ends the hover state.
        /// </summary>
        public virtual void Update()
        {
            if (isMoveEnter)
            {
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (Input.GetKeyDown(KeyCode.Mouse0))
                    {
                        MainControllerConstructor.FixedSelectedObject();
                        isMoveEnter = false;
                    }
                }
            }
        }

        protected void SetName(string newName)
        {
            // The GUIname component is added on first use and reused afterwards.
            if (!guiName)
            {
                guiName = gameObject.AddComponent<GUIname>();
            }
            guiName.objectName = newName;
        }


        public class ElementDictionary
        {
            public string key;
            public MainControllerConstructor.TypeElement typeElement;

            private string value;

            public List<string> values;
            private int indexValue;
            /// <summary>
            /// Text of the chosen option, or an empty string when there are no values.
            /// </summary>
            public string currentDropDownElement
            {
                get
                {
                    string result = string.Empty;
                    if (values != null && values.Count != 0)
                    {
                        result = values[indexValue];
                    }
                    return result;
                }
            }

            private bool isOn;

            public bool IsConnection;
            public string keyToggle;
            public string nameToggle;

            public string Value
            {
                get { return value; }
                // OnChangeActive throws when no handler is subscribed or a handler fails. The
                // catch lets the new value be stored anyway, so setting a value never throws.
                set
                {
                    try
                    {
                        OnChangeActive(value);
                    }
                    catch (System.Exception)
                    {

                    }
                    this.value = value;
                }
            }

            public int IndexValue
            {
                get { return indexValue; }
                set
                {
                    try
                    {
                        // DropDownTypes handlers receive the option text at the new index, while
                        // other types receive the index itself. An index outside values ends in
                        // the catch but is still stored.
                        if (typeElement == MainControllerConstructor.TypeElement.DropDownTypes)
                        {
                            OnChangeActive(values[value]);
                        }
                        else
                        {
                            OnChangeActive(value);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    indexValue = value;
                }
            }

            public bool IsOn
            {
                get { return isOn; }
                set
                {
                    try
                    {
                        OnChangeActive(value);
                    }
                    catch (System.Exception)
                    {

                    }
                    isOn = value;
                }
            }




            public KeyCode keyCode;

            public List<MainControllerConstructor.TypeObject> typeObjects;

            /// <summary>
            /// Raised with an int, string or bool, depending on which setter or overload fires.
            /// </summary>
            public event MethodContainer OnChange;

            public void OnChangeActive(int index)
            {
                OnChange(index);
            }
            public void OnChangeActive(string index)
            {
                OnChange(index);
            }
            public void OnChangeActive(bool index)
            {
                OnChange(index);
            }


            public string _nameAssociatedObject;
        }

        /// <summary>
        /// By default the object reports itself complete; subclasses override this to say
        /// otherwise.
        /// </summary>
        public virtual bool IsFull()
        {

            return true;
        }


        /// <summary>
        /// Returns null unless a subclass overrides it, as do GetObject and GetObjectMap.
        /// </summary>
        public virtual ConstructObject GetCloneObject(GameObject parent)
        {
            return null;
        }


        public bool IsInPrecence()
        {
            return inPrecence;
        }

        public bool IsEnemies()
        {
            return isEnemies;
        }

        public bool IsControl()
        {
            return inControl;
        }

        /// <summary>
        /// These handlers cast the payload to bool, so they only fit elements whose change carries
        /// a bool, such as IsOn. Any other payload throws, and when the change came through a
        /// property setter that exception is swallowed and the flag stays unchanged.
        /// </summary>
        protected void InPrecence_OnChange(object value)
        {
            inPrecence = (bool)value;
        }

        protected void InControl_OnChange(object value)
        {
            inControl = (bool)value;
        }

        protected void IsEnemies_OnChange(object value)
        {
            isEnemies = (bool)value;
        }
    }
}
