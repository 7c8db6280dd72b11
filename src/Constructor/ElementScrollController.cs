/*
 * One editable row of a constructor property list, bound to a ConstructObject.ElementDictionary.
 * SetModel hides every control, shows the key and its hotkey label, then reveals the one
 * InputField, Dropdown or Toggle that matches the element type and loads the model value into it.
 * The control's change callbacks write back into the model through Value, IndexValue or IsOn,
 * which raise the element's OnChange. For DropDownTypes, the options are rebuilt each time the
 * list is pressed, from every object in MainControllerConstructor.allGroup whose type the element
 * accepts. Update lets the row's hotkey focus, step or flip its control, while the shared static
 * oldElement keeps hotkeys from firing during text entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Constructor
{
    public class ElementScrollController : MonoBehaviour
    {
        public Text text;
        public Text keyCodeText;
        public InputField inputField;
        public Dropdown dropDown;
        public Toggle toggle;

        public ConstructObject.ElementDictionary model;

        /// <summary>
        /// Last control focused or driven by a hotkey in any row. It is shared by all rows, so
        /// typing into one InputField blocks the hotkeys of every row.
        /// </summary>
        public static System.Object oldElement;

        /// <summary>
        /// Instantiates the ElementScroll prefab from Resources and returns its controller, so the
        /// prefab must carry this component.
        /// </summary>
        public static ElementScrollController GetInstance()
        {
            var prefub = Resources.Load("ElementScroll");
            var obj = Instantiate(prefub, Vector3.zero, Quaternion.identity) as GameObject;
            var t = obj.GetComponent<ElementScrollController>();
            t.Initial();

            return t;
        }


        public void Initial()
        {

        }

        public void OnFocusIF(BaseEventData data)
        {
            oldElement = inputField;
        }

        public void OnFocusDD(BaseEventData data)
        {
            oldElement = dropDown;
        }

        public void OnFocusTG(BaseEventData data)
        {
            oldElement = toggle;
        }
        /// <summary>
        /// Every control is hidden before SetModel reveals the one that matches the element type.
        /// </summary>
        public void CloseAll()
        {
            inputField.gameObject.SetActive(false);
            dropDown.gameObject.SetActive(false);
            toggle.gameObject.SetActive(false);
        }

        public void OnValueChangeIF()
        {
            model.Value = inputField.text;
        }

        /// <summary>
        /// Unity's Dropdown creates an object named Blocker while its list is open. It is destroyed
        /// here after the index is written back.
        /// </summary>
        public void OnValueChangeDD()
        {
            model.IndexValue = dropDown.value;
            GameObject toDestoy = GameObject.Find("Blocker");
            if (toDestoy)
            {
                Destroy(toDestoy);
            }
        }

        public void OnValueChangeTG()
        {
            model.IsOn = toggle.isOn;
        }

        /// <summary>
        /// Must be called before Update runs, since Update reads model.keyCode.
        /// </summary>
        public void SetModel(ref ConstructObject.ElementDictionary _model)
        {
            model = _model;

            CloseAll();
            text.text = model.key;
            // Number-row keys show as a digit, KeyCode.None as a dash, and any other key by its
            // enum name, for example F1.
            switch (model.keyCode)
            {

                case (KeyCode.Alpha0):
                    {
                        keyCodeText.text = "0";
                        break;
                    }
                case (KeyCode.Alpha1):
                    {
                        keyCodeText.text = "1";
                        break;
                    }
                case (KeyCode.Alpha2):
                    {
                        keyCodeText.text = "2";
                        break;
                    }
                case (KeyCode.Alpha3):
                    {
                        keyCodeText.text = "3";
                        break;
                    }
                case (KeyCode.Alpha4):
                    {
                        keyCodeText.text = "4";
                        break;
                    }
                case (KeyCode.Alpha5):
                    {
                        keyCodeText.text = "5";
                        break;
                    }
                case (KeyCode.Alpha6):
                    {
                        keyCodeText.text = "6";
                        break;
                    }
                case (KeyCode.Alpha7):
                    {
                        keyCodeText.text = "7";
                        break;
                    }
                case (KeyCode.Alpha8):
                    {
                        keyCodeText.text = "8";
                        break;
                    }
                case (KeyCode.Alpha9):
                    {
                        keyCodeText.text = "9";
                        break;
                    }
                case (KeyCode.None):
                    {
                        keyCodeText.text = "-";
                        break;
                    }
                default:
                    {
                        keyCodeText.text = model.keyCode.ToString();
                        break;
                    }
            }

            switch (model.typeElement)
            {
                case (MainControllerConstructor.TypeElement.InputField):
                    {

                        inputField.text = model.Value;
                        inputField.gameObject.SetActive(true);
                        break;
                    }
                case (MainControllerConstructor.TypeElement.DropDown):
                    {
                        dropDown.gameObject.SetActive(true);
                        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
                        // AddOptions appends to the existing options, taking the model values in
                        // order. IndexValue then picks which option is shown.
                        foreach (var option in _model.values)
                        {
                            options.Add(new Dropdown.OptionData() { text = option });
                        }
                        dropDown.AddOptions(options);
                        dropDown.value = model.IndexValue;
                        break;
                    }
                case (MainControllerConstructor.TypeElement.Toggle):
                    {
                        toggle.isOn = model.IsOn;
                        // For toggles, the row label shows nameToggle instead of the key.
                        text.text = model.nameToggle;
                        toggle.gameObject.SetActive(true);
                        break;
                    }
                case (MainControllerConstructor.TypeElement.DropDownTypes):
                    {
                        dropDown.gameObject.SetActive(true);
                        // A PointerDown trigger rebuilds the options each time the list is
                        // pressed, so newly added objects appear. The call below fills the list
                        // once right away.
                        EventTrigger dropdown = dropDown.gameObject.AddComponent(typeof(EventTrigger)) as EventTrigger;
                        EventTrigger.Entry entery = new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown };
                        entery.callback = new EventTrigger.TriggerEvent();
                        UnityEngine.Events.UnityAction<BaseEventData> tempOnChange = new UnityEngine.Events.UnityAction<BaseEventData>(OnRefreshDropDownTypesObject);
                        entery.callback.AddListener(tempOnChange);
                        dropdown.triggers = new List<EventTrigger.Entry>();
                        dropdown.triggers.Add(entery);
                        OnRefreshDropDownTypesObject(null);
                        break;
                    }
            }
        }

        /// <summary>
        /// Keeps the selected object name across the rebuild. The list always starts with a fixed
        /// empty entry at index 0, followed by the name of every object whose typeObject is in
        /// model.typeObjects. A pending _nameAssociatedObject outranks the previous selection and
        /// is cleared once matched. Example: with previous selection A and matching objects B then
        /// A, values become the empty entry, B, A, and the dropdown moves to 2. If
        /// _nameAssociatedObject is B, it moves to 1 instead.
        /// </summary>
        void OnRefreshDropDownTypesObject(BaseEventData data)
        {
            string current = string.Empty;
            if (model.values != null && model.values.Count > 0)
            {
                // Reads the name from the old list before the list is replaced.
                current = model.values[model.IndexValue];
            }

            
            int indexSelected = -1;

            dropDown.ClearOptions();
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

            int indexSeccon = -1;

            model.values = new List<string>();
            model.values.Add("Пусто");
            foreach (var group in MainControllerConstructor.allGroup)
            {
                foreach (var obj in group.Value)
                {
                    if (model.typeObjects.IndexOf(obj.Value.typeObject) != -1)
                    {
                        if (model._nameAssociatedObject != null && model._nameAssociatedObject == obj.Value.nameObject)
                        {
                            indexSeccon = model.values.Count;
                            model._nameAssociatedObject = null;
                        }
                            if (obj.Value.nameObject == current)
                        {
                            indexSelected = model.values.Count;
                        }
                        model.values.Add(obj.Value.nameObject);
                    }
                }
            }
            
            foreach (var option in model.values)
            {
                options.Add(new Dropdown.OptionData() { text = option });
            }
            dropDown.AddOptions(options);
            // Falls back to the empty entry when the old index no longer exists in a shorter list.
            if (dropDown.value >= options.Count)
            {
                dropDown.value = 0;
            }
            if (indexSelected != -1)
            {
                dropDown.value = indexSelected;
            }
            if (indexSeccon != -1)
            {
                dropDown.value = indexSeccon;
            }
            // Handlers are told the chosen name, including the empty entry when nothing matched.
            model.OnChangeActive(model.values[dropDown.value]);
        }

        /// <summary>
        /// Hotkeys are ignored while help slides are open or while the InputField recorded in
        /// oldElement has focus, so keys typed as text do not also drive controls.
        /// </summary>
        public void Update()
        {
            if (model.keyCode != KeyCode.None)
            {
                if (Input.GetKeyDown(model.keyCode))
                {
                    if (!HelpSlidesController.IsOpen)
                    {
                        if (oldElement == null || oldElement as InputField == null || !(oldElement as InputField).isFocused)
                        {
                            switch (model.typeElement)
                            {
                                case MainControllerConstructor.TypeElement.InputField:
                                    {
                                        if (!inputField.GetComponent<InputField>().isFocused)
                                        {
                                            inputField.GetComponent<InputField>().Select();
                                            inputField.GetComponent<InputField>().ActivateInputField();
                                            oldElement = inputField;
                                        }
                                        break;
                                    }
                                case MainControllerConstructor.TypeElement.DropDown:
                                    {

                                        // Steps to the next option and wraps around: with three
                                        // options, value 2 goes back to 0. Changing value through
                                        // the control fires its change callback, which updates the
                                        // model.
                                        if (dropDown.value + 1 != dropDown.options.Count)
                                        {
                                            dropDown.value++;
                                        }
                                        else
                                        {
                                            dropDown.value = 0;
                                        }
                                        oldElement = dropDown;
                                        break;
                                    }
                                case MainControllerConstructor.TypeElement.Toggle:
                                    {
                                        // Setting isOn fires the toggle's change callback, so the
                                        // model follows.
                                        toggle.isOn = !toggle.isOn;
                                        oldElement = toggle;
                                        break;
                                    }
                                case MainControllerConstructor.TypeElement.DropDownTypes:
                                    {
                                        if (dropDown.value + 1 != dropDown.options.Count)
                                        {
                                            dropDown.value++;
                                        }
                                        else
                                        {
                                            dropDown.value = 0;
                                        }
                                        oldElement = dropDown;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

    }
}
