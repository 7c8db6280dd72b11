/*
 * Creates and edits a placeable picker robot for a level constructor, and converts it to and from
 * a saved TPicker model. The static Initial builds the scene objects, fills the inherited `array`
 * of ElementDictionary entries (toggles, input fields and a direction dropdown) with defaults, and
 * then, if a model is given, rebuilds that list from the model's StartProperties. Change handlers
 * keep the name, the rotation and the control and presence states in step with those entries.
 * GetObject and ToDictionary work the other way, turning the list back into a TPicker with string
 * properties. GetCloneObject chains GetObject and Initial to copy a picker, and IsFull checks the
 * name and three numeric fields and reports the first failure to
 * MainControllerConstructor.AddErrorText.
 */
using UnityEngine;
using System.Collections.Generic;
using GalbeVia;


namespace Constructor
{
    public class Picker : ConstructObject
    {
        public int HP = 100;
        public int Charge = 100;
        /// <summary>
        /// The command flags keep these defaults until Initial(TPicker) runs. That method first
        /// clears every flag, sets each one whose code appears in the saved AccessCommands list,
        /// and then copies the flags into the toggle entries.
        /// </summary>
        public bool moveForward = true;
        public bool moveLeft = true;
        public bool moveRight = true;
        public bool moveBackward = true;
        public bool pick = true;
        public bool activate = true;
        /// <summary>
        /// The construction flags follow the same pattern. Initial(TPicker) clears them all and
        /// sets them again from the optional AccessConstructions list, with codes 0 to 4 meaning
        /// For, While, If, IfElse and Function.
        /// </summary>
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if = true;
        public bool _ifElse = true;
        public int countCellMemory = 10;
        /// <summary>
        /// Overwritten by SetRotationHuman each time the direction dropdown's handler runs,
        /// including the direct calls made while the property list is being built.
        /// </summary>
        public Directions direction = Directions.dirEast;

        /// <summary>
        /// Wraps the "Picker" resource in a new empty GameObject that becomes mainObject, and
        /// attaches the Picker component to the resource instance itself. The defaults from
        /// InitialDictionary are always built first. When a model is given, Initial(model) replaces
        /// that whole list and the generated name with the saved values.
        /// </summary>
        static public Picker Initial(GameObject parent, Vector3 StartPosition, TPicker model = null)
        {
            // Повернём Подошву робота на 90 градусов по вертикали

            GameObject newObject = new GameObject();
            //-------------------------
            Quaternion rotation = Quaternion.Euler(0, -90, 0);

            //---------------------

            GameObject obj = Instantiate(Resources.Load("Picker"), StartPosition, rotation) as GameObject;
            //---------------------
            //  Перемещаем подошву
            //---------------------
            obj.transform.SetParent(newObject.transform);
            // Once parented, the model keeps its -90 degree spawn yaw as a fixed local offset.
            // SetRotationHuman later rotates only the wrapper, so the model's final yaw is the
            // wrapper yaw minus 90.
            obj.transform.localPosition = new Vector3(0, -0.5f, 0);

            Picker newConstructObject = obj.AddComponent<Picker>();

            // mainObject must be set before InitialDictionary runs, because that method calls
            // Direct_OnChange(2), which rotates mainObject right away.
            newConstructObject.mainObject = newObject;

            //---------------------
            //  Иниициалтзация обектных переменных
            //---------------------
            newConstructObject.offsetX = 0;
            newConstructObject.offsetY = 0;
            newConstructObject.offsetZ = 0;
            newConstructObject.typeObject = MainControllerConstructor.TypeObject.picker;
            //--------------
            newConstructObject.nameObject = newConstructObject.GetNewName("picker");
            newConstructObject.SetName(newConstructObject.nameObject);

            //--------------
            newConstructObject.SetPosition(StartPosition);
            //--------------
            newConstructObject.InitialDictionary();
            // Initial(model) allocates a fresh list, so the default entries built just above are
            // discarded rather than merged.
            if (model != null)
            {

                newConstructObject.Initial(model);

            }
            return newConstructObject;
        }

        public override void DestroyConstructObject()
        {

            base.DestroyConstructObject();
        }

        /// <summary>
        /// Builds a save model from the current property entries, with isControl defaulting to true
        /// if no IsControl entry is found.
        /// </summary>
        public override TGameObject GetObject()
        {
            TPicker gameObject = new TPicker();

            gameObject.isControl = true;

            // The loop stops at the Name entry. This still reads IsControl because both list
            // builders add IsControl before Name. If that order were reversed, isControl would
            // stay at its default.
            foreach (var item in array)
            {
                if (item.key == "Name")
                {
                    gameObject.Name = item.Value;
                    break;
                }
                if (item.key == "IsControl")
                    gameObject.isControl = item.IsOn;
            }


            // Converts the half-offset world position back to an integer cell. For example, x =
            // 3.5 gives (int)3.0 = 3, and x = -0.5 gives (int)(-1.0) = -1. Initial(model) adds 0.5
            // back, so a position saved and loaded again returns to the same coordinates.
            gameObject.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            gameObject.StartProperties = ToDictionary();
            return gameObject;
        }

        /// <summary>
        /// Fills the property list with default values. Because the entries are added in a fixed
        /// order, IsControl comes before Name, which GetObject's early break depends on. The Name
        /// entry takes the current nameObject, so a name must already be assigned.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            // IsControl and InPrecence both use keyToggle "0". They are told apart by key, not by
            // toggle code.
            ElementDictionary control = new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "IsControl" };
            control.OnChange += InControl_OnChange;
            array.Add(control);

            ElementDictionary inPrecence = new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "InPrecence" };
            inPrecence.OnChange += InPrecence_OnChange;
            array.Add(inPrecence);
            //-------------------------

            ElementDictionary p = new ElementDictionary() { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField, Value = nameObject, keyCode = KeyCode.Alpha1 };
            p.OnChange += Name_OnChange;
            array.Add(p);
            //-------------------

            SetName(nameObject);
            //-------------------


            p = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" }, IndexValue = 2 };
            // Dropdown index 2 is the default direction. It is applied at once through the call
            // below, so the wrapper's rotation matches the dropdown before any user change.
            p.OnChange += Direct_OnChange;
            array.Add(p);

            Direct_OnChange(2);
            //-------------------
            array.Add(new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha2 });
            //-------------------
            array.Add(new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha3 });
            //-------------------
            array.Add(new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha4 });
            //-------------------
            array.Add(new ElementDictionary() { key = "CurrentCapacity", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "0", keyCode = KeyCode.Alpha0 });
            //-------------------
            array.Add(new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha5 });
            //-------------------
            array.Add(new ElementDictionary() { key = "MaxHP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100" });
            //-------------------
            array.Add(new ElementDictionary() { key = "MaxCharge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100" });



            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn=true, keyToggle = "1", nameToggle = "Шаг вперёд" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "6", nameToggle = "Шаг влево" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "7", nameToggle = "Шаг вправо" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "8", nameToggle = "Шаг назад" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "9", nameToggle = "Сбор" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "5", nameToggle = "Активация" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "For" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "1", nameToggle = "While" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "2", nameToggle = "If" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "3", nameToggle = "IfElse" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "4", nameToggle = "Function" });


        }

        /// <summary>
        /// Flattens the property list into the string dictionary stored as StartProperties.
        /// Single-valued keys are added with Add, which throws on a duplicate, so each such key
        /// must appear only once in the list. Multi-toggle keys are joined into comma-separated
        /// code lists.
        /// </summary>
        private Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Both access keys are added first so they exist even when every toggle is off.
            // Initial(TPicker) reads AccessCommands with the indexer and no existence check.
            result.Add("AccessConstructions", string.Empty);
            result.Add("AccessCommands", string.Empty);

            foreach (var item in array)
            {
                switch (item.key)
                {
                    case ("Name"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("HP"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("Charge"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("MaxHP"):
                        {
                            result.Add("MaxHP", item.Value);
                            break;
                        }
                    case ("MaxCharge"):
                        {
                            result.Add("MaxCharge", item.Value);
                            break;
                        }
                    case ("AccessMemoryCells"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("Direction"):
                        {
                            // Direction is stored as the dropdown index, not as text.
                            // Initial(TPicker) parses it back with int.Parse.
                            result.Add(item.key, item.IndexValue.ToString());
                            break;
                        }
                    case ("CurrentCapacity"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("AccessCommands"):
                        {
                            // CommandEnergyCosts is created on the first AccessCommands entry,
                            // even when that toggle is off, so it is present whenever the list has
                            // any command toggles.
                            if (!result.ContainsKey(item.key))
                                result.Add(item.key, string.Empty);
                            if (!result.ContainsKey("CommandEnergyCosts"))
                                result.Add("CommandEnergyCosts", string.Empty);

                            // With all six command toggles on in list order, this gives
                            // AccessCommands = "1,6,7,8,9,5" and CommandEnergyCosts =
                            // "1=1,6=1,7=1,8=1,9=1,5=1". Each enabled command adds its code with a
                            // cost of 1.
                            if (item.IsOn)
                            {
                                if (result[item.key] != string.Empty)
                                    result[item.key] = result[item.key] + ",";
                                if (result["CommandEnergyCosts"] != string.Empty)
                                    result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + ",";

                                result[item.key] = result[item.key] + item.keyToggle;
                                result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + item.keyToggle + "=1";
                            }
                            break;
                        }
                    case ("AccessConstructions"):
                        {
                            // With every construction toggle on, the result is "0,1,2,3,4". When
                            // all are off, the pre-added empty string stays.
                            if (item.IsOn)
                            {
                                if (!result.ContainsKey(item.key))
                                    result.Add(item.key, string.Empty);
                                if (result[item.key] != string.Empty)
                                    result[item.key] = result[item.key] + ",";
                                result[item.key] = result[item.key] + item.keyToggle;
                            }
                            break;
                        }
                    case ("RequiredCells"):
                        {
                            result.Add(item.key, item.Value);
                            break;
                        }
                    case ("InPrecence"):
                        {
                            // Stored as "1" or "0". Initial(TPicker) treats only "1" as true and
                            // uses true when the key is missing.
                            result.Add(item.key, item.IsOn ? "1" : "0");
                            break;
                        }
                }
            }


            // These three fixed entries are added after the loop. Add would throw if the list ever
            // held an entry with one of these keys.
            result.Add("MaxCurrentCapacity", "99");
            result.Add("CostOneResorce", "0");
            result.Add("TakeStep", "1");
            return result;
        }

        /// <summary>
        /// Keeps nameObject and the displayed name in step with the Name input field. A value that
        /// is not a string becomes null through the cast.
        /// </summary>
        void Name_OnChange(object value)
        {
            nameObject = value as string;
            SetName(value as string);
        }
        /// <summary>
        /// Rebuilds the property list from a saved model. Direction, HP, Charge, AccessMemoryCells,
        /// CurrentCapacity and AccessCommands are read with the indexer, so a missing key throws
        /// KeyNotFoundException. InPrecence, MaxHP, MaxCharge, RequiredCells and
        /// AccessConstructions fall back to defaults when they are absent.
        /// </summary>
        public void Initial(TPicker model)
        {
            typeObject = MainControllerConstructor.TypeObject.picker;
            array = new List<ElementDictionary>();
            ElementDictionary control = new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = model.isControl, keyToggle = "0", nameToggle = "IsControl" };
            control.OnChange += InControl_OnChange;
            array.Add(control);
            // The handler is called directly so the loaded control state takes effect straight
            // away, instead of waiting for a change event from the toggle.
            InControl_OnChange(model.isControl);

            //-------------------------
            bool inP = model.StartProperties.ContainsKey("InPrecence") ? (model.StartProperties["InPrecence"] == "1") : true;


            ElementDictionary inPrecence = new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = inP, keyToggle = "0", nameToggle = "InPrecence" };
            inPrecence.OnChange += InPrecence_OnChange;
            array.Add(inPrecence);
            InPrecence_OnChange(inP);

            //-------------------------

            ElementDictionary p = new ElementDictionary() { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.Name, keyCode = KeyCode.Alpha1 };
            p.OnChange += Name_OnChange;
            array.Add(p);
            SetName(model.Name);
            // SetName updates the display, and Name_OnChange also stores the name in nameObject.
            // Later saves and IsFull read that field.
            Name_OnChange(model.Name);
            //-------------------
            p = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" }, IndexValue = int.Parse(model.StartProperties["Direction"]), keyCode = KeyCode.Alpha0 };

            p.OnChange += Direct_OnChange;
            array.Add(p);
            // The parsed index is applied straight away, so the wrapper's rotation matches the
            // saved direction. A non-numeric Direction value has already thrown FormatException in
            // int.Parse above.
            Direct_OnChange(p.IndexValue);

            array.Add(new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["HP"], keyCode = KeyCode.Alpha2 });
            //-------------------
            array.Add(new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["Charge"] });
            //-------------------
            array.Add(new ElementDictionary() { key = "MaxHP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = !model.StartProperties.ContainsKey("MaxHP") ? "100" : model.StartProperties["MaxHP"] });
            //-------------------
            array.Add(new ElementDictionary() { key = "MaxCharge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = !model.StartProperties.ContainsKey("MaxCharge") ? "100" : model.StartProperties["MaxCharge"] });

            //-------------------
            array.Add(new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha4 });
            //-------------------
            array.Add(new ElementDictionary() { key = "CurrentCapacity", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["CurrentCapacity"], keyCode = KeyCode.Alpha5 });
            //-------------------
            array.Add(new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : "20", keyCode = KeyCode.Alpha5 });
            //-------------------

            SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));
            //-------------------------
            //------------------------
            moveForward = false;
            // All flags are cleared first, so only the codes listed in the save turn anything on.
            moveLeft = false;
            moveRight = false;
            pick = false;
            activate = false;
            moveBackward = false;

            _while = false;
            _if = false;
            _for = false;
            _function = false;
            _ifElse = false;

            // The codes match the keyToggle values of the command toggles below, so a save and
            // load restores the same selection. Unknown codes are ignored. An empty list splits
            // into a single empty string, which matches no case and leaves every command off.
            foreach (var item in model.StartProperties["AccessCommands"].Split(','))
            {
                switch (item)
                {
                    case ("1"):
                        moveForward = true;
                        break;
                    case ("6"):
                        moveLeft = true;
                        break;
                    case ("7"):
                        moveRight = true;
                        break;
                    case ("8"):
                        moveBackward = true;
                        break;
                    case ("9"):
                        pick = true;
                        break;
                    case ("5"):
                        activate = true;
                        break;
                }
            }
            // Construction codes use their own numbering, where "1" means While, while among
            // commands "1" means forward. If the key is missing, all constructions stay off.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
            {
                foreach (var item in model.StartProperties["AccessConstructions"].Split(','))
                {
                    switch (item)
                    {
                        case ("1"):
                            _while = true;
                            break;
                        case ("2"):
                            _if = true;
                            break;
                        case ("3"):
                            _ifElse = true;
                            break;
                        case ("4"):
                            _function = true;
                            break;
                        case ("0"):
                            _for = true;
                            break;
                    }
                }
            }
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveForward, keyToggle = "1", nameToggle = "Шаг вперёд" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveLeft, keyToggle = "6", nameToggle = "Шаг влево" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveRight, keyToggle = "7", nameToggle = "Шаг вправо" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveBackward, keyToggle = "8", nameToggle = "Шаг назад" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = pick, keyToggle = "9", nameToggle = "Сбор" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = activate, keyToggle = "5", nameToggle = "Активация" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _for, keyToggle = "0", nameToggle = "For" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _while, keyToggle = "1", nameToggle = "While" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _if, keyToggle = "2", nameToggle = "If" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _ifElse, keyToggle = "3", nameToggle = "IfElse" });
            //------------------
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _function, keyToggle = "4", nameToggle = "Function" });



        }


        /// <summary>
        /// Returns false and records a message when the name is empty or HP, Charge or
        /// AccessMemoryCells is not an integer. The other numeric fields are not checked.
        /// </summary>
        public override bool IsFull()
        {
            bool result = true;

            List<string> errors = new List<string>();

            // The loop runs once so that break can skip the remaining checks. Only the first
            // failure is recorded, which means errors holds at most one message. For example, an
            // HP value of "12a" fails TryParse, and Charge is then not checked at all.
            for (int i = 0; i < 1; i++)
            {
                if (nameObject == string.Empty)
                {
                    result = false;
                    errors.Add("Picker: Имя не указано");
                    break;
                }

                int temp;
                if (!int.TryParse(GetElement("HP").Value, out temp))
                {
                    result = false;
                    errors.Add(nameObject + ": HP не коректно");
                    break;
                }
                if (!int.TryParse(GetElement("Charge").Value, out temp))
                {
                    result = false;
                    errors.Add(nameObject + ": Charge не коректно");
                    break;
                }
                if (!int.TryParse(GetElement("AccessMemoryCells").Value, out temp))
                {
                    result = false;
                    errors.Add(nameObject + ": AccessMemoryCells не коректно");
                    break;
                }
                //------------------
            }

            // Errors are passed on only when validation failed, which here means exactly one
            // message.
            if (!result)
                foreach (var item in errors)
                {
                    MainControllerConstructor.AddErrorText(item);
                }

            return result;
        }


        /// <summary>
        /// The dropdown passes its index as an object. The (int) cast unboxes it, so a boxed value
        /// of any other type throws InvalidCastException.
        /// </summary>
        void Direct_OnChange(object value)
        {
            SetRotationHuman((int)value);

        }

        /// <summary>
        /// Maps the direction index to an absolute yaw for the wrapper: north 0, east 90, south 180
        /// and west -90. Any direction outside these four cases keeps the yaw at 0.
        /// </summary>
        public void SetRotationHuman(int value)
        {
            int yRotation = 0;
            direction = (Directions)value;

            switch (direction)
            {
                case Directions.dirNorth:
                    yRotation = 0;
                    break;
                case Directions.dirEast: // Восток
                    yRotation = 90;
                    break;
                case Directions.dirSouth:
                    yRotation = 180;
                    break;
                case Directions.dirWest:
                    yRotation = -90;
                    break;

            }

            // Assigning eulerAngles replaces the rotation rather than adding to it, so repeated
            // direction changes do not build up.
            mainObject.transform.eulerAngles = new Vector3(0, yRotation, 0);

        }

        // Создаёт копию Picker
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // The copy goes through the same save model as persistence. It gets the original's
            // properties with "Clone" appended to the name, for example "picker1" becomes
            // "picker1Clone", and it is placed at the original's position through Picker.Initial.
            var model = GetObject() as TPicker;
            model.Name += "Clone";
            return Picker.Initial(parent, GetPosition, model);
        }
    }

}
