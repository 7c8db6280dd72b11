/*
 * Defines a warrior placed in the level constructor: a prefab instance inside an empty root
 * object, plus a list of editable property elements shown as toggles, input fields and a dropdown.
 * The static Initial builds the scene objects and fills the list with defaults through
 * InitialDictionary. When a saved TWarrior is given, the instance Initial then rebuilds the list
 * from that model. GetObject goes the other way, turning the list into a TWarrior whose properties
 * are strings (via ToDictionary), and GetCloneObject chains the two. IsFull checks the name and
 * three numeric fields and reports the first problem it finds.
 */
using UnityEngine;
using GalbeVia;
using System.Collections.Generic;

namespace Constructor
{
    /// <summary>
    /// Constructor object for a warrior. Its editable state lives in the inherited array of
    /// ElementDictionary entries, looked up by key, and several entries share the keys
    /// AccessCommands and AccessConstructions, one per toggle.
    /// </summary>
    public class Warrior : ConstructObject
    {
        /// <summary>
        /// Current facing. SetRotation and SetRotationWarrior overwrite it with a direct cast from
        /// an integer, so it follows the Direction dropdown index.
        /// </summary>
        public Directions direction = Directions.dirEast;
        public int HP = 100;
        public int Charge = 100;
        /// <summary>
        /// Access flags for commands and constructions. The instance Initial resets all twelve to
        /// false, sets back only those whose codes appear in the saved strings, and then uses them
        /// as the starting states of the toggles. InitialDictionary ignores them and turns every
        /// toggle on.
        /// </summary>
        public bool moveForward = true;
        public bool turnLeft = true;
        public bool turnRight = true;
        public bool jump = true;
        public bool activate = true;
        public bool attack = true;
        public bool reload = true;
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if = true;
        public bool _ifElse = true;
        public int countCellMemory = 10;

        /// <summary>
        /// Creates a warrior at StartPosition: an empty root, the prefab as its child, the property
        /// list with defaults, and, if model is not null, the saved values from that model.
        /// </summary>
        static public Warrior Initial(GameObject parent, Vector3 StartPosition, TWarrior model = null)
        {
            // main becomes mainObject. Rotations are applied to it rather than to the prefab, so
            // the model turns around the root's origin.
            GameObject main = new GameObject();
            Quaternion NeUglov = Quaternion.Euler(0, 0, 0);
            GameObject obj = Instantiate(Resources.Load("Warrior"), StartPosition, NeUglov) as GameObject;
            obj.transform.SetParent(main.transform);
            // The visible model sits half a unit below the root's origin.
            obj.transform.localPosition = new Vector3(0, -0.5f, 0);
            //обьект
            Warrior objClass = obj.AddComponent<Warrior>();

            // mainObject must be set before InitialDictionary runs, because Direct_OnChange inside
            // it rotates mainObject.transform.
            objClass.mainObject = main;

            objClass.offsetX = 0;
            objClass.offsetY = 0;
            objClass.offsetZ = 0;

            objClass.typeObject = MainControllerConstructor.TypeObject.warrior;

            // The name built from the base "human" is applied here and again by InitialDictionary,
            // which also stores it as the default Name value.
            objClass.nameObject = objClass.GetNewName("human");
            objClass.SetName(objClass.nameObject);

            objClass.SetPosition(StartPosition);

            // Defaults are always built first. A non-null model then makes the instance Initial
            // replace the whole list, so default and saved entries never coexist.
            objClass.InitialDictionary();

            if (model != null)
            {
                objClass.Initial(model);
            }

            return objClass;
        }

        /// <summary>
        /// Adds nothing to the base teardown.
        /// </summary>
        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Same mapping as SetRotation: north gives yaw -90, east 0, south 90, west 180. A value
        /// matching none of the four cases keeps offset 0, the same yaw as east.
        /// </summary>
        public void SetRotationWarrior(int value)
        {
            int offset = 0;
            direction = (Directions)value;
            switch (direction)
            {
                case GalbeVia.Directions.dirNorth:
                    offset = -90;
                    break;
                case GalbeVia.Directions.dirEast:
                    offset = 0;
                    break;
                case GalbeVia.Directions.dirSouth:
                    offset = 90;
                    break;
                case GalbeVia.Directions.dirWest:
                    offset = 180;
                    break;
            }

            // Assigns absolute Euler angles, so the previous rotation is replaced rather than
            // added to.
            this.mainObject.transform.eulerAngles = new Vector3(0, offset, 0);
        }

        /// <summary>
        /// Builds a TWarrior snapshot. Name and the IsControl flag come straight from the list,
        /// isEnemies from the field, the grid position from the world position, and every other
        /// property from ToDictionary.
        /// </summary>
        public override GalbeVia.TGameObject GetObject()
        {
            TWarrior warior = new TWarrior();
            // The loop stops at the Name entry, so IsControl is read only because both builders
            // add it to the list before Name.
            foreach (ElementDictionary element in array)
            {
                if (element.key == "Name")
                {
                    warior.Name = element.Value;
                    break;
                }

                if (element.key == "IsControl")
                {
                    warior.isControl = element.IsOn;
                }
            }

            // Taken from the field, not from the IsEnemies entry, so it reflects whatever the
            // IsEnemies handler last stored.
            warior.isEnemies = this.isEnemies;

            // Converts the cell-centre world position back to integer cells by subtracting 0.5 and
            // truncating. For example, (3.5, 0.5, 2.5) becomes (3, 0, 2). The instance Initial
            // adds the 0.5 back.
            warior.StartPosition = new Position((int)(this.position.x - 0.5f), (int)(this.position.y - 0.5f), (int)(this.position.z - 0.5f));
            warior.StartProperties = ToDictionary();
            return warior;
        }

        /// <summary>
        /// Fills the property list with default values for a new warrior. It wires change handlers
        /// only on the IsControl, IsEnemies, InPrecence, Name and Direction entries. The rest are
        /// plain values read later by ToDictionary and IsFull.
        /// </summary>
        public void InitialDictionary()
        {
            array = new System.Collections.Generic.List<ElementDictionary>();

            ElementDictionary el;
            el = new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "IsControl" };
            el.OnChange += InControl_OnChange;
            array.Add(el);
            el = new ElementDictionary() { key = "IsEnemies", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "IsEnemies" };
            el.OnChange += IsEnemies_OnChange;
            array.Add(el);

            el = new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "InPrecence" };
            el.OnChange += InPrecence_OnChange;
            array.Add(el);

            el = new ElementDictionary() { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField, Value = this.nameObject, keyCode = KeyCode.Alpha1 };
            el.OnChange += Name_OnChange;
            array.Add(el);
            // Reapplies the current name now that the Name entry exists.
            SetName(this.nameObject);

            // Index 0 is a "none" placeholder, so the dropdown index is passed unchanged to the
            // Directions cast in SetRotation. The entries must stay in step with the enum's
            // values.
            el = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" }, IndexValue = 2, keyCode = KeyCode.Alpha2 };
            el.OnChange += Direct_OnChange;
            array.Add(el);
            // Applies the default index at once, so the root's rotation matches the dropdown
            // before any user change.
            Direct_OnChange(2);
            // Numbers are stored as strings. Only HP, Charge and AccessMemoryCells are checked as
            // integers, by IsFull.
            array.Add(new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha3 });
            array.Add(new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha4 });
            array.Add(new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha5 });
            array.Add(new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha6 });
            array.Add(new ElementDictionary() { key = "PowerAttack", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "5", keyCode = KeyCode.Alpha7 });
            array.Add(new ElementDictionary() { key = "Ammo", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "4", keyCode = KeyCode.Alpha8 });
            array.Add(new ElementDictionary() { key = "MaxAmmo", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "4", keyCode = KeyCode.Alpha9 });
            // The default program text is stored verbatim and saved unchanged by ToDictionary.
            array.Add(new ElementDictionary() { key = "Program", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "0(10,$0)" });

            // keyToggle holds the command code that ToDictionary writes into AccessCommands and
            // CommandEnergyCosts. The instance Initial parses the same codes (1, 2, 3, 4, 5, 10,
            // 25) back into the flags.
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "1", nameToggle = "Шаг вперёд" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "2", nameToggle = "Поворот налево" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "3", nameToggle = "Поворот направо" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "4", nameToggle = "Прыжок" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "5", nameToggle = "Активация" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "10", nameToggle = "Атака" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "25", nameToggle = "Перезарядка" });


            // Construction codes 0 to 4, written to AccessConstructions and parsed back by the
            // instance Initial.
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "For" });

            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "1", nameToggle = "While" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "2", nameToggle = "If" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "3", nameToggle = "IfElse" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "4", nameToggle = "Function" });
        }

        /// <summary>
        /// The cast "as string" gives null for any non-string value, and that null would be stored
        /// as the name.
        /// </summary>
        void Name_OnChange(object value)
        {
            this.nameObject = value as string;
            SetName(value as string);
        }

        /// <summary>
        /// The value is unboxed as int. Anything other than a boxed int throws
        /// InvalidCastException.
        /// </summary>
        void Direct_OnChange(object value)
        {
            SetRotation((int)value);
        }

        /// <summary>
        /// Maps a direction index to a yaw on the root: north -90, east 0, south 90, west 180.
        /// Unmatched values keep 0.
        /// </summary>
        public void SetRotation(int value)
        {
            int offset = 0;
            direction = (Directions)value;
            switch (direction)
            {
                case GalbeVia.Directions.dirNorth:
                    offset = -90;
                    break;
                case GalbeVia.Directions.dirEast:
                    offset = 0;
                    break;
                case GalbeVia.Directions.dirSouth:
                    offset = 90;
                    break;
                case GalbeVia.Directions.dirWest:
                    offset = 180;
                    break;
            }

            this.mainObject.transform.eulerAngles = new Vector3(0, offset, 0);
        }


        /// <summary>
        /// Flattens the list into string properties for TWarrior.StartProperties. Each
        /// single-valued key is added once, and a second entry with the same key would make
        /// Dictionary.Add throw. The toggle groups are joined into comma-separated code lists.
        /// </summary>
        Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Pre-added, so both keys exist even when every toggle in a group is off; their value
            // is then an empty string.
            result.Add("AccessConstructions", string.Empty);
            result.Add("AccessCommands", string.Empty);

            foreach (ElementDictionary element in array)
            {
                switch (element.key)
                {
                    case "Name":
                        result.Add(element.key, element.Value);
                        continue;
                    // The starting HP is also saved as MaxHP, so the warrior begins at full
                    // health. Charge does the same with MaxCharge.
                    case "HP":
                        result.Add(element.key, element.Value);
                        result.Add("MaxHP", element.Value);
                        continue;
                    case "Charge":
                        result.Add(element.key, element.Value);
                        result.Add("MaxCharge", element.Value);
                        continue;
                    case "AccessMemoryCells":
                        result.Add(element.key, element.Value);
                        continue;
                    case "Direction":
                        result.Add(element.key, element.IndexValue.ToString());
                        continue;
                    // Each enabled command appends its code and a cost of 1. With only codes 1, 2
                    // and 10 on, the result is AccessCommands "1,2,10" and CommandEnergyCosts
                    // "1=1,2=1,10=1".
                    case "AccessCommands":
                        if (!result.ContainsKey(element.key))
                        {
                            result.Add(element.key, string.Empty);
                        }

                        // CommandEnergyCosts appears only if at least one AccessCommands entry
                        // exists in the list, even when all of them are off.
                        if (!result.ContainsKey("CommandEnergyCosts"))
                        {
                            result.Add("CommandEnergyCosts", string.Empty);
                        }

                        if (element.IsOn)
                        {
                            if (result[element.key] != string.Empty)
                            {
                                result[element.key] = result[element.key] + ",";
                            }

                            if (result["CommandEnergyCosts"] != string.Empty)
                            {
                                result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + ",";
                            }

                            result[element.key] = result[element.key] + element.keyToggle;
                            result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + element.keyToggle + "=1";
                        }

                        break;
                    case "AccessConstructions":
                        if (element.IsOn)
                        {
                            // Always true here because of the pre-added key, so this Add never
                            // runs.
                            if (!result.ContainsKey(element.key))
                            {
                                result.Add(element.key, string.Empty);
                            }

                            if (result[element.key] != string.Empty)
                            {
                                result[element.key] = result[element.key] + ",";
                            }

                            result[element.key] = result[element.key] + element.keyToggle;
                        }
                        break;
                    case "RequiredCells":
                        result.Add(element.key, element.Value);
                        continue;
                    case "PowerAttack":
                        result.Add(element.key, element.Value);
                        continue;
                    case "Ammo":
                        result.Add(element.key, element.Value);
                        continue;
                    case "MaxAmmo":
                        result.Add(element.key, element.Value);
                        continue;
                    case "InPrecence":
                        // Stored as "1" or "0". The instance Initial treats only "1", or a missing
                        // key, as present.
                        result.Add(element.key, element.IsOn == true ? "1" : "0");
                        continue;
                    case "Program":
                        // An empty program is left out entirely, and the instance Initial restores
                        // a missing Program as an empty string.
                        if (element.Value != string.Empty)
                        {
                            result.Add(element.key, element.Value);
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the property list and the access flags from a saved model. Handlers are called
        /// directly after wiring so that the object's state matches the loaded values. Most
        /// properties are required: Direction, HP, Charge, AccessMemoryCells, PowerAttack, Ammo,
        /// MaxAmmo and AccessCommands must be present in StartProperties.
        /// </summary>
        public void Initial(TWarrior model)
        {
            this.typeObject = MainControllerConstructor.TypeObject.warrior;
            array = new System.Collections.Generic.List<ConstructObject.ElementDictionary>();

            ElementDictionary el;
            ElementDictionary IsControlElement;
            el = new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = model.isControl, keyToggle = "0", nameToggle = "IsControl" };
            // The IsControl entry is created first but added after IsEnemies. It still lands
            // before Name, which GetObject's early exit depends on.
            IsControlElement = el;
            el = new ElementDictionary() { key = "IsEnemies", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = model.isEnemies, keyToggle = "0", nameToggle = "IsEnemies" };
            el.OnChange += IsEnemies_OnChange;
            array.Add(el);
            IsEnemies_OnChange(model.isEnemies);
            IsControlElement.OnChange += InControl_OnChange;
            array.Add(IsControlElement);
            InControl_OnChange(model.isControl);

            // A model without the InPrecence key counts as present. Any value other than "1"
            // counts as absent.
            bool inPrecence = model.StartProperties.ContainsKey("InPrecence") == false || model.StartProperties["InPrecence"] == "1";

            el = new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = inPrecence, keyToggle = "0", nameToggle = "InPrecence" };
            el.OnChange += InPrecence_OnChange;
            array.Add(el);
            InPrecence_OnChange(inPrecence);

            el = new ElementDictionary() { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.Name, keyCode = KeyCode.Alpha1 };
            el.OnChange += Name_OnChange;
            array.Add(el);
            SetName(model.Name);
            // Name_OnChange stores nameObject and calls SetName again, so the name is applied
            // twice.
            Name_OnChange(model.Name); 

            // int.Parse throws if the saved direction is not an integer, and the indexer throws
            // KeyNotFoundException if the key is absent.
            el = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" }, IndexValue = int.Parse(model.StartProperties["Direction"]), keyCode = KeyCode.Alpha2 };
            el.OnChange += Direct_OnChange;
            array.Add(el);
            Direct_OnChange(el.IndexValue);

            // These indexers have no fallback and throw KeyNotFoundException when the key is
            // missing.
            array.Add(new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["HP"], keyCode = KeyCode.Alpha3 });
            array.Add(new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["Charge"], keyCode = KeyCode.Alpha4 });
            array.Add(new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha5 });
            // Falls back to AccessMemoryCells when the model has no RequiredCells.
            array.Add(new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha5 });
            array.Add(new ElementDictionary() { key = "PowerAttack", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["PowerAttack"], keyCode = KeyCode.Alpha7 });
            array.Add(new ElementDictionary() { key = "Ammo", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["Ammo"], keyCode = KeyCode.Alpha8 });
            array.Add(new ElementDictionary() { key = "MaxAmmo", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["MaxAmmo"], keyCode = KeyCode.Alpha9 });
            array.Add(new ElementDictionary() { key = "Program", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties.ContainsKey("Program") == false ? string.Empty : model.StartProperties["Program"] });
            
            // Inverse of GetObject's conversion: cell (3, 0, 2) becomes world (3.5, 0.5, 2.5).
            SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));

            // Everything starts off, so only codes present in the saved strings enable a feature.
            moveForward = false;
            turnLeft = false;
            turnRight = false;
            jump = false;
            activate = false;
            attack = false;
            reload = false;
            _while = false;
            _if = false;
            _for = false;
            _function = false;
            _ifElse = false;

            // An empty AccessCommands string splits into one empty item that matches no case,
            // leaving every command off. Unknown codes are ignored.
            foreach (string str in model.StartProperties["AccessCommands"].Split(','))
            {
                switch (str)
                {
                    case "1":
                        moveForward = true;
                        continue;
                    case "2":
                        turnLeft = true;
                        continue;
                    case "3":
                        turnRight = true;
                        continue;
                    case "4":
                        jump = true;
                        continue;
                    case "5":
                        activate = true;
                        continue;
                    case "10":
                        attack = true;
                        continue;
                    case "25":
                        reload = true;
                        continue;
                }
            }

            // Without this key every construction stays off. ToDictionary always writes the key,
            // though possibly empty.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
            {
                foreach (string str in model.StartProperties["AccessConstructions"].Split(','))
                {
                    switch (str)
                    {                        
                        case "1":
                            _while = true;
                            continue;
                        case "2":
                            _if = true;
                            continue;
                        case "3":
                            _ifElse = true;
                            continue;
                        case "4":
                            _function = true;
                            continue;
                        case "0":
                            _for = true;
                            continue;
                    }
                }
            }

             // These toggles get no OnChange handlers. Their IsOn values are read directly by
             // ToDictionary.
             array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveForward, keyToggle = "1", nameToggle = "Шаг вперёд" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = turnLeft, keyToggle = "2", nameToggle = "Поворот налево" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = turnRight, keyToggle = "3", nameToggle = "Поворот направо" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = jump, keyToggle = "4", nameToggle = "Прыжок" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = activate, keyToggle = "5", nameToggle = "Активация" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = attack, keyToggle = "10", nameToggle = "Атака" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = reload, keyToggle = "25", nameToggle = "Перезарядка" });

            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _for, keyToggle = "0", nameToggle = "For" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _while, keyToggle = "1", nameToggle = "While" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _if, keyToggle = "2", nameToggle = "If" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _ifElse, keyToggle = "3", nameToggle = "IfElse" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _function, keyToggle = "4", nameToggle = "Function" });
        }
        /// <summary>
        /// Validates the name and that HP, Charge and AccessMemoryCells parse as integers. On
        /// failure it sends the error text to MainControllerConstructor.
        /// </summary>
        public override bool IsFull()
        {
            bool isFull = true;
            List<string> messageError = new List<string>();
            // The single-pass loop lets each break skip the remaining checks, so at most one error
            // is reported per call.
            for (int i = 0; i < 1; i++)
            {
                if (this.nameObject == string.Empty)
                {
                    isFull = false;
                    messageError.Add("Warrior: Имя не указано");
                    break;
                }

                int value;
                // TryParse checks only the integer format, so zero or negative values pass.
                if (int.TryParse(GetElement("HP").Value, out value) == false)
                {
                    isFull = false;
                    messageError.Add(nameObject + ": HP не коректно");
                    break;
                }

                if (int.TryParse(GetElement("Charge").Value, out value) == false)
                {
                    isFull = false;
                    messageError.Add(nameObject + ": Charge не коректно");
                    break;
                }

                if (int.TryParse(GetElement("AccessMemoryCells").Value, out value) == false)
                {
                    isFull = false;
                    messageError.Add(nameObject + ": AccessMemoryCells не коректно");
                    break;
                }
            }

            if (isFull == false)
            {
                foreach (string str in messageError)
                {
                    MainControllerConstructor.AddErrorText(str);
                }
            }

            return isFull;
        }

        /// <summary>
        /// Copies this warrior by snapshotting it with GetObject and building a fresh one from the
        /// snapshot at the same position.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            TWarrior model = this.GetObject() as TWarrior;
            // For example, a warrior named Scout yields a copy named ScoutClone.
            model.Name = model.Name + "Clone";

            // The static Initial first assigns a generated name. The model path then overwrites it
            // with the model's Name through Name_OnChange.
            Warrior result = Warrior.Initial(parent, this.GetPosition, model);
            return result;
        }
    }
}
