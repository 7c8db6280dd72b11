/*
 * Represents a controllable defender in the constructor scene and converts between its editable
 * property list and the TDefender save form. The static Initial builds a root object holding the
 * Defender prefab, then names and places it. It fills the property list with defaults through
 * InitialDictionary and, when a saved model is given, calls Initial(model), which rebuilds the
 * list from StartProperties. UI edits to the name and direction come back through the OnChange
 * handlers, which update the label and turn mainObject. GetObject and ToDictionary write the list
 * back into StartProperties strings, including comma-separated command and construction codes and
 * per-command energy costs, and GetCloneObject sends that round trip through Initial.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

namespace Constructor
    {
    public class Defender : ConstructObject
        {

        /// <summary>
        /// Направление куда смотрит
        /// </summary>
        public Directions direction = Directions.dirEast;

        /// <summary>
        /// Хитпоинты
        /// </summary>
        public int HP = 100;

        /// <summary>
        /// Заряд
        /// </summary>
        public int Charge = 100;

        /// <summary>
        /// Command permissions decoded from the saved AccessCommands list in Initial(model) and
        /// used there as the starting states of the matching toggles.
        /// </summary>
        public bool moveForward = true;
        public bool turnLeft = true;
        public bool turnRight = true;
        public bool jump = true;
        public bool activate = true;
        public bool shield = true;

        /// <summary>
        /// Control-construction permissions, decoded from AccessConstructions the same way and used
        /// as the starting states of those toggles.
        /// </summary>
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if = true;
        public bool _ifElse = true;

        public int countCellMemory = 10;


        public static Defender Initial(GameObject parent, Vector3 StartPosition, TDefender model = null)
            {
            GameObject newObject = new GameObject();

            Quaternion pp = Quaternion.Euler(0, 0, 0);
            // Loaded from Resources by name and placed under an empty root; rotations go to the
            // root (mainObject), so the model turns around the root's position.
            var prefab = Instantiate(Resources.Load("Defender"), StartPosition, pp) as GameObject;
            prefab.transform.SetParent(newObject.transform);
            prefab.transform.localPosition = new Vector3(0, -0.5f, 0);
            Defender script = prefab.AddComponent<Defender>();
            script.mainObject = newObject;
            script.offsetX = 0;
            script.offsetY = 0;
            script.offsetZ = 0;
            script.typeObject = MainControllerConstructor.TypeObject.defender;

            // nameObject must be set before InitialDictionary, because the default Name field and
            // the label take their text from it.
            script.nameObject = script.GetNewName("human");

            script.SetName(script.nameObject);
            script.SetPosition(StartPosition);

            // Defaults are built first and a saved model, when given, replaces them entirely, so
            // loaded values always win.
            script.InitialDictionary();
            if (model != null)
                {
                script.Initial(model);
                }
            return script;
            }

        public override void DestroyConstructObject()
            {
            base.DestroyConstructObject();
            }

        /// <summary>
        /// Повернуть объект в заданном направлении
        /// </summary>
        /// <param name="value">Направление</param>
        public void SetRotationHuman(int value)
            {
            // A value that matches none of the four cases leaves X at 0, the same facing as
            // dirEast.
            int X = 0;
            this.direction = (Directions)value;
            switch (this.direction)
                {
                case Directions.dirNorth:
                    X = -90;
                    break;
                case Directions.dirEast:
                    X = 0;
                    break;
                case Directions.dirSouth:
                    X = 90;
                    break;
                case Directions.dirWest:
                    X = 180;
                    break;
                }
            // Only the Y angle is set: north -90, south 90 and west 180, measured from east at 0.
            this.mainObject.transform.eulerAngles = new Vector3(0, X, 0);
            }

        /// <summary>
        /// Получить объект типа TGameObject
        /// </summary>
        public override TGameObject GetObject()
            {
            TDefender resource = new TDefender();
            // Scanning stops at Name, so IsControl must come before Name in the list; both
            // builders add it first.
            foreach (var item in array)
                {
                if (item.key == "Name")
                    {
                    resource.Name = item.Value;
                    break;
                    }
                else if (item.key == "IsControl")
                    {
                    // Taken from the toggle's current state, not from a field.
                    resource.isControl = item.IsOn;
                    }
                }

            // Strips the half-unit offset that Initial(model) adds back, e.g. x 4.5 saves as 4.
            resource.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            resource.StartProperties = ToDictionary();
            return resource;
            }

        public void InitialDictionary()
            {
            #region
            // The handler wiring below uses fixed indexes 0 to 3, so the first four entries must
            // stay in this order. Each keyToggle is the code that ToDictionary writes out: 1 to 5
            // and 26 for commands, 0 to 4 for constructions.
            array = new List<ElementDictionary>
            {
                new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "IsControl" },
                new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "InPrecence" },
                new ElementDictionary() { key = "Name", Value = nameObject, typeElement = MainControllerConstructor.TypeElement.InputField, keyCode = KeyCode.Alpha1 },

                new ElementDictionary() {
                    key = "Direction",
                    typeElement = MainControllerConstructor.TypeElement.DropDown,
                    values = new List<string>(){"none","Север","Восток","Юг","Запад"},
                    IndexValue = 2,//Начальное значение
                    keyCode = KeyCode.Alpha2
                },


                new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha3 },
                new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "100", keyCode = KeyCode.Alpha4 },
                new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha5 },
                new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "20", keyCode = KeyCode.Alpha6 },
                new ElementDictionary() { key = "Shield", typeElement = MainControllerConstructor.TypeElement.InputField, Value = "50", keyCode = KeyCode.Alpha7 },


               new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "1", nameToggle = "Шаг вперёд" },
                new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "2", nameToggle = "Поворот налево" },
                new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "3", nameToggle = "Поворот направо" },
                new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "4", nameToggle = "Прыжок" },
                new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "5", nameToggle = "Активация" },
                new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "26", nameToggle = "Щит" },


                new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "For" },
                new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "1", nameToggle = "While" },
                new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "2", nameToggle = "If" },
                new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "3", nameToggle = "IfElse" },
                new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "4", nameToggle = "Function" }



            };
            #endregion

            array[0].OnChange += InControl_OnChange;
            array[1].OnChange += InPrecence_OnChange;
            array[2].OnChange += Name_OnChange;
            array[3].OnChange += Direct_OnChange;
            // Index 2 is applied through Direct_OnChange, which casts the index straight to
            // Directions, so the dropdown order has to line up with that enum's numbering.
            array[3].IndexValue = 2;
            SetName(nameObject);
            Direct_OnChange(2);
            }

        /// <summary>
        /// Изменить имя
        /// </summary>
        private void Name_OnChange(object value)
            {
            nameObject = value as string;
            SetName((value as string));
            }

        private void Direct_OnChange(object value)
            {

            // The value is unboxed as int, so the dropdown must report its index as a boxed int.
            SetRotation((int)value);
            }

        /// <summary>
        /// Same mapping as SetRotationHuman; this one is the target of the dropdown handler.
        /// </summary>
        public void SetRotation(int value)
            {
            int X = 0;
            this.direction = (Directions)value;
            switch (this.direction)
                {
                case Directions.dirNorth:
                    X = -90;
                    break;
                case Directions.dirEast:
                    X = 0;
                    break;
                case Directions.dirSouth:
                    X = 90;
                    break;
                case Directions.dirWest:
                    X = 180;
                    break;
                }
            this.mainObject.transform.eulerAngles = new Vector3(0, X, 0);
            }

        /// <summary>
        /// Преобразование к формату key, value, где key[], [] - значения, разделенные запятыми, без пробелов
        ///AccessConstructions = 0,1,2
        ///        CommandEnergyCost = 1,-1,-3
        /// </summary>
        private Dictionary<string, string> ToDictionary()
            {
            // Both access keys are seeded empty so they are written even when no toggle is on;
            // CommandEnergyCosts is added only when the first AccessCommands entry is reached.
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add("AccessConstructions", string.Empty);
            result.Add("AccessCommands", string.Empty);
            foreach (var item in array)
                {
                // With the defaults the result holds AccessCommands "1,2,3,4,5,26",
                // CommandEnergyCosts "1=1,2=1,3=1,4=1,5=1,26=50", AccessConstructions "0,1,2,3,4",
                // and "100" for HP, MaxHP, Charge and MaxCharge.
                switch (item.key)
                    {
                    case "Name":
                        result.Add(item.key, item.Value);
                        break;
                    case "HP":
                        result.Add(item.key, item.Value);
                        // The current value doubles as the maximum.
                        result.Add("MaxHP", item.Value);
                        break;
                    case "Charge":
                        result.Add(item.key, item.Value);
                        result.Add("MaxCharge", item.Value);
                        break;
                    case "AccessMemoryCells":
                        result.Add(item.key, item.Value);
                        break;
                    case "Direction":
                        // Saved as the dropdown index, not as its label.
                        result.Add(item.key, item.IndexValue.ToString());
                        break;
                    case "AccessCommands":
                        if (result.ContainsKey(item.key) == false)
                            result.Add(item.key, string.Empty);
                        if (result.ContainsKey("CommandEnergyCosts") == false)
                            result.Add("CommandEnergyCosts", string.Empty);
                        if (item.IsOn == true)
                            {
                            // A comma is added only when text is already there, so no list starts
                            // with one.
                            if (result[item.key] != string.Empty)
                                {
                                result[item.key] = result[item.key] + ",";
                                }
                            if (result["CommandEnergyCosts"] != string.Empty)
                                {
                                result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + ",";
                                }
                            result[item.key] = result[item.key] + item.keyToggle;
                            // The shield's cost comes from the Shield field; every other enabled
                            // command costs 1.
                            if (item.keyToggle == "26")
                                {
                                // The scan covers the whole list, so the Shield entry is found
                                // wherever it sits.
                                foreach (var itemInDictionary in array)
                                    {
                                    if(itemInDictionary.key == "Shield")
                                        result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + "26=" + itemInDictionary.Value;
                                    }
                                }
                            else
                                result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + item.keyToggle + "=1";
                            }
                        // With the shield off its cost is kept too, so the field loads back with it.
                        else if (item.keyToggle == "26")
                            {
                            // With only the shield off, the output is AccessCommands "1,2,3,4,5"
                            // and CommandEnergyCosts ending in "26=50", so the toggle reloads off
                            // while the field keeps 50.
                            if (result["CommandEnergyCosts"] != string.Empty)
                                {
                                result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + ",";
                                }
                            result["CommandEnergyCosts"] = result["CommandEnergyCosts"] + "26=" + GetElement("Shield").Value;
                            }
                        break;
                    case "AccessConstructions":
                        if (item.IsOn == true)
                            {
                            // Never true, since the key is seeded above; the codes are simply
                            // appended.
                            if (result.ContainsKey(item.key) == false)
                                result.Add(item.key, string.Empty);
                            if (result[item.key] != string.Empty)
                                {
                                result[item.key] = result[item.key] + ",";
                                }
                            result[item.key] = result[item.key] + item.keyToggle;
                            }
                        break;
                    case "RequiredCells":
                        result.Add(item.key, item.Value);
                        break;
                    case "InPrecence":
                        // Stored as "1" or "0"; Initial(model) treats a missing key as "1".
                        result.Add(item.key, item.IsOn == false ? "0" : "1");
                        break;
                    default:
                        break;
                    }
                }
            return result;
            }

        /// <summary>
        /// Инициализация объекта по начальным данным
        /// </summary>
        /// <param name="model">Начальные данные</param>
        public void Initial(TDefender model)
        {
            typeObject = MainControllerConstructor.TypeObject.defender;
            #region
            // The list is rebuilt one entry at a time, so each handler is wired and fired as its
            // entry is added. Entries follow the same order as InitialDictionary, which
            // GetObject's early stop at Name relies on.
            array = new List<ElementDictionary>
            {
                new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = model.isControl, keyToggle = "0", nameToggle = "IsControl" },
            };
                        #endregion
            array[0].OnChange += InControl_OnChange;
            InControl_OnChange(model.isControl);

            // A save without InPrecence loads as present.
            bool isPrecence = (model.StartProperties.ContainsKey("InPrecence") == false) || (model.StartProperties["InPrecence"] == "1");

            array.Add(new ElementDictionary() { key = "InPrecence", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = isPrecence, keyToggle = "0", nameToggle = "InPrecence" });
            array[array.Count - 1].OnChange += InPrecence_OnChange;
            InPrecence_OnChange(isPrecence);

            array.Add(new ElementDictionary() { key = "Name", Value = model.Name, typeElement = MainControllerConstructor.TypeElement.InputField, keyCode = KeyCode.Alpha1 });
            array[array.Count - 1].OnChange += Name_OnChange;
            SetName(model.Name);
            // Name_OnChange also stores the name in nameObject, which IsFull checks and uses in
            // its messages.
            Name_OnChange(model.Name);

            array.Add(new ElementDictionary()
            {
                key = "Direction",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" },
                IndexValue = int.Parse(model.StartProperties["Direction"]),
                keyCode = KeyCode.Alpha2
            });
            array[array.Count - 1].OnChange += Direct_OnChange;
            // Fires the handler with the loaded index so mainObject faces the saved direction
            // right away.
            Direct_OnChange(array[array.Count - 1].IndexValue);


            // HP, Charge and AccessMemoryCells are required keys; a missing one throws
            // KeyNotFoundException. MaxHP and MaxCharge are not read back.
            array.Add(new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["HP"], keyCode = KeyCode.Alpha3 });
            array.Add(new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["Charge"], keyCode = KeyCode.Alpha4 });
            array.Add(new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha5 });
            // A save without RequiredCells falls back to the AccessMemoryCells value.
            array.Add(new ElementDictionary() { key = "RequiredCells", typeElement = MainControllerConstructor.TypeElement.InputField, Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha6 });


            // Adds back the half-unit offset that GetObject strips, e.g. 4 becomes 4.5.
            SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));

            #region
            // All flags start off, and only codes present in the saved lists turn them on, so the
            // class defaults of true never reach a loaded object.
            moveForward = false;
            turnLeft = false;
            turnRight = false;
            jump = false;
            activate = false;
            shield = false;

            _while = false;
            _if = false;
            _for = false;
            _function = false;
            _ifElse = false;
            #endregion

            // AccessCommands is required. An empty string splits into one empty item that matches
            // no case, which leaves every command off; unknown codes are ignored.
            string[] strAccessCommands = model.StartProperties["AccessCommands"].Split(new char[] { ',' });
            foreach (var item in strAccessCommands)
                {
                switch (item)
                    {
                    case "1":
                        moveForward = true;
                        break;
                    case "2":
                        turnLeft = true;
                        break;
                    case "3":
                        turnRight = true;
                        break;
                    case "4":
                        jump = true;
                        break;
                    case "5":
                        activate = true;
                        break;
                    case "26":
                        shield = true;
                        break;


                    default:
                        break;
                    }
                }
            // AccessConstructions is optional; when it is absent every construction stays off.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
                {
                string[] strAccessConstructions = model.StartProperties["AccessConstructions"].Split(new char[] { ',' });
                foreach (var item in strAccessConstructions)
                    {
                    switch (item)
                        {
                        case "1":
                            _while = true;
                            break;
                        case "2":
                            _if = true;
                            break;
                        case "3":
                            _ifElse = true;
                            break;
                        case "4":
                            _function = true;
                            break;
                        case "0":
                            _for = true;
                            break;



                        default:
                            break;
                        }
                    }
                }

            string Shield = string.Empty;
            // CommandEnergyCosts is required. Entries look like code=cost, and the first one with
            // code 26 gives the shield cost, e.g. "1=1,26=50" yields "50"; without such an entry
            // the Shield field starts empty.
            string[] CommandEnergyCosts = model.StartProperties["CommandEnergyCosts"].Split(new char[] { ',' });
            foreach (var item in CommandEnergyCosts)
                {
                string[] values = item.Split(new char[] { '=' });
                if(values[0] == "26")
                    {
                    Shield = values[1];
                    break;
                    }
                }

            // Shield is added before the command toggles, the same place it has in
            // InitialDictionary.
            array.Add(new ElementDictionary() { key = "Shield", typeElement = MainControllerConstructor.TypeElement.InputField, Value = Shield, keyCode = KeyCode.Alpha7 });


            // Each toggle starts from the flag decoded above and keeps the keyToggle code that
            // ToDictionary writes back, so a save and reload keeps the same selection.
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = moveForward, keyToggle = "1", nameToggle = "Шаг вперёд" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = turnLeft, keyToggle = "2", nameToggle = "Поворот налево" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = turnRight, keyToggle = "3", nameToggle = "Поворот направо" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = jump, keyToggle = "4", nameToggle = "Прыжок" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = activate, keyToggle = "5", nameToggle = "Активация" });
            array.Add(new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = shield, keyToggle = "26", nameToggle = "Щит" });


            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _for, keyToggle = "0", nameToggle = "For" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _while, keyToggle = "1", nameToggle = "While" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _if, keyToggle = "2", nameToggle = "If" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _ifElse, keyToggle = "3", nameToggle = "IfElse" });
            array.Add(new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = _function, keyToggle = "4", nameToggle = "Function" });
        }

        /// <summary>
        /// Проверка корректности данных
        /// </summary>
        /// <returns>
        /// true - корректно
        /// </returns>
        public override bool IsFull()
        {
            bool result = true;
            List<string> errorList = new List<string>();
            // Runs once so break can stop at the first failed check; at most one message reaches
            // AddErrorText.
            for (var i = 0; i < 1; i++)
            {

                // nameObject follows the Name field through Name_OnChange, so clearing the field
                // fails this check.
                if (nameObject == string.Empty)
                {
                    result = false;
                    errorList.Add("Defender: Имя не указано");
                    break;
                }
                // Checks use TryParse on the field text, so a bad value is reported here rather
                // than throwing later when it is parsed.
                if (int.TryParse(GetElement("HP").Value, out int result_value) == false)
                {
                    result = false;
                    errorList.Add(nameObject + ": HP не коректно");
                    break;
                }
                if (int.TryParse(GetElement("Charge").Value, out result_value) == false)
                {
                    result = false;
                    errorList.Add(nameObject + ": Charge не коректно");
                    break;
                }
                if (int.TryParse(GetElement("AccessMemoryCells").Value, out result_value) == false)
                {
                    result = false;
                    errorList.Add(nameObject + ": AccessMemoryCells не коректно");
                    break;
                }
            }

            if (result == false)
                foreach (var item in errorList)
                {
                    MainControllerConstructor.AddErrorText(item);
                }

            return result;

        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            ConstructObject resultObject;
            TDefender model = GetObject() as TDefender;
            // GetObject takes the name from the Name field; the copy is built at the same position
            // under the suffixed name, with all other properties carried over through
            // StartProperties.
            model.Name += "Clone";
            resultObject = Defender.Initial(parent, GetPosition, model);
            return resultObject;
        }
    }
}
