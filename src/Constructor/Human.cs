/*
 * Builds a human figure for the level constructor and keeps its editable settings as
 * ElementDictionary entries in the inherited array. The static factory spawns the prefab and
 * attaches this component. It then always fills the list with defaults through InitialDictionary,
 * and rebuilds it through Initial(THuman) when a saved model is given. GetObject and ToDictionary
 * turn the list back into a THuman with string StartProperties, which Initial parses again, so
 * keys and value formats on both sides must match. Direction changes rotate the wrapper object,
 * IsFull checks the numeric fields before use, and GetCloneObject makes a copy by passing through
 * the model.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    /// <summary>
    /// Component that sits on the instantiated prefab; mainObject is the empty wrapper made by the
    /// factory, and rotations are applied to that wrapper rather than to the prefab.
    /// </summary>
    public class Human : ConstructObject
    {
        /// <summary>
        /// Set by SetRotation from the Direction dropdown, so it follows the dropdown whenever that
        /// element's handler runs.
        /// </summary>
        public Directions direction = Directions.dirEast;
        public int HP = 100;
        public int Charge = 100;
        /// <summary>
        /// Command permission flags; Initial(THuman) clears all five and then re-enables those
        /// listed in AccessCommands, and the rebuilt toggles take their IsOn from these fields.
        /// </summary>
        public bool moveForward = true;
        public bool turnLeft = true;
        public bool turnRight = true;
        public bool jump = true;
        public bool activate = true;
        /// <summary>
        /// Control-construction flags, handled like the command flags but read from
        /// AccessConstructions.
        /// </summary>
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if = true;
        public bool _ifElse = true;
        public int countCellMemory = 10;

        /// <summary>
        /// Creates the wrapper and prefab, names and places the object, then builds default
        /// settings; a non-null model then overwrites those defaults, including the generated name.
        /// </summary>
        public static Human Initial(
            GameObject parent,
            Vector3 StartPosition,
            THuman model = null)
        {
            GameObject newObject = new GameObject();

            Quaternion quaternion = Quaternion.Euler(0, 0, 0);
            // The prefab is loaded by resource name "Human"; the cast gives null if the loaded
            // asset is not a GameObject.
            GameObject human = Instantiate(Resources.Load("Human"), StartPosition, quaternion) as GameObject;
            human.transform.SetParent(newObject.transform);

            // Lowers the visible model half a unit inside the wrapper, which matches the ±0.5
            // shift GetObject and Initial apply between grid cells and positions.
            human.transform.localPosition = new Vector3(0, -0.5f, 0);

            Human component = human.AddComponent<Human>();
            component.mainObject = newObject;
            component.offsetX = 0;
            component.offsetY = 0;
            component.offsetZ = 0;

            component.typeObject = MainControllerConstructor.TypeObject.human;
            component.nameObject = component.GetNewName("human");
            component.SetName(component.nameObject);

            component.SetPosition(StartPosition);

            // Runs even when a model follows, because Initial(model) replaces the whole array with
            // a new list.
            component.InitialDictionary();

            if (model != null) component.Initial(model);

            return component;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Has the same mapping as SetRotation: the int is cast to Directions and turned into a yaw
        /// about Y. Any value outside the four named cases, such as the "none" entry if it has no
        /// matching case, leaves the yaw at 0, which is the same as east.
        /// </summary>
        public void SetRotationHuman(int value)
        {
            int v = 0;
            direction = (Directions)value;

            switch (direction)
            {
                case Directions.dirNorth: v = -90; break;
                case Directions.dirEast: v = 0; break;
                case Directions.dirSouth: v = 90; break;
                case Directions.dirWest: v = 180; break;
            }

            mainObject.transform.eulerAngles = new Vector3(0, v, 0);
        }

        public override TGameObject GetObject()
        {
            THuman result = new THuman();
            // The loop stops at the Name entry, so IsControl is read only because it is added to
            // the list before Name.
            foreach (ElementDictionary item in array)
            {
                if (item.key == "Name") { result.Name = item.Value; break; }
                if (item.key == "IsControl")
                {
                    result.isControl = item.IsOn;
                }
            }

            // Turns the centred world position back into integer cell indices, e.g. (3.5, 0.5,
            // 2.5) → (3, 0, 2); the cast truncates toward zero.
            result.StartPosition = new Position(
                    (int)(position.x - 0.5f),
                    (int)(position.y - 0.5f),
                    (int)(position.z - 0.5f));
            result.StartProperties = ToDictionary();

            return result;
        }

        /// <summary>
        /// Sets default settings: both flags on, direction index 2, HP and Charge 100, memory 20,
        /// and every command and construction allowed. Only the first four entries get change
        /// handlers; the rest keep their values in the element until ToDictionary or IsFull reads
        /// them.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            ElementDictionary isControl = new ElementDictionary
            {
                key = "IsControl",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "IsControl"
            };
            // Subscribing before adding lets later UI edits reach the object; the initial value
            // itself is not pushed here.
            isControl.OnChange += InControl_OnChange;
            array.Add(isControl);
            ElementDictionary inPrecence = new ElementDictionary
            {
                key = "InPrecence",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "InPrecence"
            };
            inPrecence.OnChange += InPrecence_OnChange;
            array.Add(inPrecence);

            ElementDictionary name = new ElementDictionary
            {
                key = "Name",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = nameObject,
                keyCode = KeyCode.Alpha1
            };
            name.OnChange += Name_OnChange;
            array.Add(name);
            SetName(nameObject);

            // The label order is the index space: the chosen index is cast straight to Directions,
            // so reordering these labels changes which facing each label gives.
            ElementDictionary direct = new ElementDictionary
            {
                key = "Direction",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "none", "Север", "Восток", "Юг", "Запад" },
                IndexValue = 2,
                keyCode = KeyCode.Alpha2
            };
            direct.OnChange += Direct_OnChange;
            array.Add(direct);
            // Applies the default index so the wrapper's rotation matches the dropdown from the
            // start.
            Direct_OnChange(2);

            // Numeric values are kept as text here; IsFull is what checks whether HP, Charge and
            // AccessMemoryCells parse as integers.
            array.Add(new ElementDictionary
            {
                key = "HP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
                keyCode = KeyCode.Alpha3
            });

            array.Add(new ElementDictionary
            {
                key = "Charge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
                keyCode = KeyCode.Alpha4
            });

            array.Add(new ElementDictionary
            {
                key = "AccessMemoryCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "20",
                keyCode = KeyCode.Alpha5
            });

            array.Add(new ElementDictionary
            {
                key = "RequiredCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "20",
                keyCode = KeyCode.Alpha5
            });

            array.Add(new ElementDictionary
            {
                key = "MaxHP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
            });

            array.Add(new ElementDictionary
            {
                key = "MaxCharge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
            });

            // Several entries share this key and are told apart by keyToggle "1"–"5", which are
            // the tokens ToDictionary writes and Initial reads back.
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "1",
                nameToggle = "Шаг вперёд",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "2",
                nameToggle = "Поворот налево"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "3",
                nameToggle = "Поворот направо"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "4",
                nameToggle = "Прыжок",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "5",
                nameToggle = "Активация",
            });

            // Construction toggles use keyToggle "0"–"4" for For, While, If, IfElse and Function,
            // matching the switch in Initial.
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "For"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "1",
                nameToggle = "While"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "2",
                nameToggle = "If"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "3",
                nameToggle = "IfElse"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "4",
                nameToggle = "Function"
            });
        }

        /// <summary>
        /// Keeps nameObject and the displayed name in step; a non-string value becomes null through
        /// the as cast.
        /// </summary>
        void Name_OnChange(object value) { nameObject = value as string; SetName(value as string); }
        /// <summary>
        /// Unboxes the dropdown index, so it throws InvalidCastException if the value is not a
        /// boxed int.
        /// </summary>
        void Direct_OnChange(object value) { SetRotation((int)value); }

        /// <summary>
        /// Stores the facing and rotates the wrapper about Y: north −90, east 0, south 90, west 180
        /// degrees.
        /// </summary>
        public void SetRotation(int value)
        {
            int v = 0;
            direction = (Directions)value;
            switch (direction)
            {
                case Directions.dirNorth: v = -90; break;
                case Directions.dirEast: v = 0; break;
                case Directions.dirSouth: v = 90; break;
                case Directions.dirWest: v = 180; break;
            }

            mainObject.transform.eulerAngles = new Vector3(0, v, 0);
        }

        /// <summary>
        /// Flattens the settings list into the string map saved as StartProperties. Each
        /// single-valued key uses Add, so a second entry with the same key would throw
        /// ArgumentException. Entries with repeated keys are joined into comma lists.
        /// </summary>
        Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Pre-adding these keys makes both lists present even when every toggle is off.
            // Initial reads AccessCommands without checking for it first.
            result.Add("AccessConstructions", string.Empty);
            result.Add("AccessCommands", string.Empty);
            foreach (var item in array)
            {
                switch (item.key)
                {
                    case "Name": result.Add(item.key, item.Value); break;
                    case "HP": result.Add(item.key, item.Value); break;
                    case "MaxHP": result.Add("MaxHP", item.Value); break;
                    case "MaxCharge": result.Add("MaxCharge", item.Value); break;
                    case "Charge": result.Add(item.key, item.Value); break;
                    case "AccessMemoryCells": result.Add(item.key, item.Value); break;
                    case "Direction": result.Add(item.key, item.IndexValue.ToString()); break;
                    // Example: with commands 1, 2 and 4 on, the result is AccessCommands "1,2,4"
                    // and CommandEnergyCosts "1=1,2=1,4=1". CommandEnergyCosts is created by the
                    // first command entry even if that toggle is off.
                    case "AccessCommands":
                        if (!result.ContainsKey(item.key)) result.Add(item.key, string.Empty);
                        if (!result.ContainsKey("CommandEnergyCosts")) result.Add("CommandEnergyCosts", string.Empty);
                        if (item.IsOn)
                        {
                            if (result[item.key] != string.Empty) result[item.key] += ",";
                            if (result["CommandEnergyCosts"] != string.Empty) result["CommandEnergyCosts"] += ",";
                            result[item.key] += item.keyToggle;
                            result["CommandEnergyCosts"] += item.keyToggle + "=1";
                        }
                        break;
                    // Commas go only between tokens: a comma is added when the text is already
                    // non-empty, so all five on gives "0,1,2,3,4".
                    case "AccessConstructions":
                        if (item.IsOn)
                        {
                            if (!result.ContainsKey(item.key)) result.Add(item.key, string.Empty);
                            if (result[item.key] != string.Empty) result[item.key] += ",";
                            result[item.key] += item.keyToggle;
                        }
                        break;
                    case "RequiredCells": result.Add(item.key, item.Value); break;
                    // IsControl is absent from the map because GetObject stores it in isControl
                    // instead.
                    case "InPrecence": result.Add(item.key, item.IsOn == false ? "0" : "1"); break;
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the settings from a saved model. StartProperties must contain Direction, HP,
        /// Charge, AccessMemoryCells and AccessCommands, or the indexer throws
        /// KeyNotFoundException. InPrecence, MaxHP, MaxCharge, RequiredCells and
        /// AccessConstructions fall back to defaults when they are missing.
        /// </summary>
        public void Initial(THuman model)
        {
            typeObject = MainControllerConstructor.TypeObject.human;

            array = new List<ElementDictionary>();
            ElementDictionary isControl = new ElementDictionary
            {
                key = "IsControl",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = model.isControl,
                keyToggle = "0",
                nameToggle = "IsControl"
            };
            isControl.OnChange += InControl_OnChange;
            array.Add(isControl);
            // Calling the handler directly applies the loaded value now, instead of waiting for a
            // UI change.
            InControl_OnChange(model.isControl);

            // A missing key counts as present ("1"); any stored value other than "1" turns the
            // toggle off.
            bool val = model.StartProperties.ContainsKey("InPrecence") ? model.StartProperties["InPrecence"] == "1" : true;
            ElementDictionary inPrecence = new ElementDictionary
            {
                key = "InPrecence",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = val,
                keyToggle = "0",
                nameToggle = "InPrecence"
            };
            inPrecence.OnChange += InPrecence_OnChange;
            array.Add(inPrecence);
            InPrecence_OnChange(val);

            ElementDictionary name = new ElementDictionary
            {
                key = "Name",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.Name,
                keyCode = KeyCode.Alpha1
            };
            name.OnChange += Name_OnChange;
            array.Add(name);
            SetName(model.Name);
            // Name_OnChange also stores the name in nameObject, replacing the name the factory
            // generated.
            Name_OnChange(model.Name);

            // int.Parse throws FormatException if the stored direction is not an integer.
            ElementDictionary direct = new ElementDictionary
            {
                key = "Direction",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "none", "Север", "Восток", "Юг", "Запад" },
                IndexValue = int.Parse(model.StartProperties["Direction"]),
                keyCode = KeyCode.Alpha2
            };
            direct.OnChange += Direct_OnChange;
            array.Add(direct);
            Direct_OnChange(direct.IndexValue);

            array.Add(new ElementDictionary
            {
                key = "HP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["HP"],
                keyCode = KeyCode.Alpha3
            });

            array.Add(new ElementDictionary
            {
                key = "Charge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["Charge"],
                keyCode = KeyCode.Alpha4
            });

            // Models saved without MaxHP or MaxCharge get 100, matching the defaults in
            // InitialDictionary.
            array.Add(new ElementDictionary
            {
                key = "MaxHP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = !model.StartProperties.ContainsKey("MaxHP") ? "100" : model.StartProperties["MaxHP"],
            });

            array.Add(new ElementDictionary
            {
                key = "MaxCharge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = !model.StartProperties.ContainsKey("MaxCharge") ? "100" : model.StartProperties["MaxCharge"],
            });

            array.Add(new ElementDictionary
            {
                key = "AccessMemoryCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["AccessMemoryCells"],
                keyCode = KeyCode.Alpha5
            });

            // When RequiredCells is missing it copies the AccessMemoryCells text.
            array.Add(new ElementDictionary
            {
                key = "RequiredCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : model.StartProperties["AccessMemoryCells"],
                keyCode = KeyCode.Alpha5
            });

            // Inverse of the cell conversion in GetObject: cell (3, 0, 2) becomes position (3.5,
            // 0.5, 2.5).
            SetPosition(new Vector3(
                    model.StartPosition.x + 0.5f,
                    model.StartPosition.y + 0.5f,
                    model.StartPosition.z + 0.5f));

            // The fields start out true, so they are cleared first; otherwise commands missing
            // from the saved list would still be allowed.
            moveForward = false;
            turnLeft = false;
            turnRight = false;
            jump = false;
            activate = false;

            _while = false;
            _if = false;
            _for = false;
            _function = false;
            _ifElse = false;

            // Unknown tokens are ignored, and an empty string splits into one empty token, so ""
            // leaves every command off.
            string[] args = model.StartProperties["AccessCommands"].Split(',');
            foreach (var command in args)
            {
                switch (command)
                {
                    case "1": moveForward = true; break;
                    case "2": turnLeft = true; break;
                    case "3": turnRight = true; break;
                    case "4": jump = true; break;
                    case "5": activate = true; break;
                }
            }

            // If the key is missing, all constructions stay off, unlike the other optional keys,
            // which default to on.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
            {
                string[] constructions = model.StartProperties["AccessConstructions"].Split(',');
                foreach (var construction in constructions)
                {
                    switch (construction)
                    {
                        case "1": _while = true; break;
                        case "2": _if = true; break;
                        case "3": _ifElse = true; break;
                        case "4": _function = true; break;
                        case "0": _for = true; break;
                    }
                }
            }

            // The toggles are built after parsing so each one shows its parsed flag.
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = moveForward,
                keyToggle = "1",
                nameToggle = "Шаг вперёд",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = turnLeft,
                keyToggle = "2",
                nameToggle = "Поворот налево"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = turnRight,
                keyToggle = "3",
                nameToggle = "Поворот направо"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = jump,
                keyToggle = "4",
                nameToggle = "Прыжок"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = activate,
                keyToggle = "5",
                nameToggle = "Активация"
            });

            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _for,
                keyToggle = "0",
                nameToggle = "For"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _while,
                keyToggle = "1",
                nameToggle = "While"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _if,
                keyToggle = "2",
                nameToggle = "If"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _ifElse,
                keyToggle = "3",
                nameToggle = "IfElse"
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _function,
                keyToggle = "4",
                nameToggle = "Function"
            });
        }

        /// <summary>
        /// Checks that a name is set and that HP, Charge and AccessMemoryCells parse as integers.
        /// MaxHP, MaxCharge and RequiredCells are not checked.
        /// </summary>
        public override bool IsFull()
        {
            List<string> texts = new List<string>();
            bool result = true;
            // Runs once so that break can end the checks at the first failure; at most one message
            // is reported. For example, HP "abc" is reported and Charge is then not checked.
            for (int i = 0; i < 1; i++)
            {
                if (nameObject == string.Empty) { result = false; texts.Add("Human: Имя не указано"); break; }

                int n;
                if (!int.TryParse(GetElement("HP").Value, out n)) { result = false; texts.Add(nameObject + ": HP не коректно"); break; }
                if (!int.TryParse(GetElement("Charge").Value, out n)) { result = false; texts.Add(nameObject + ": Charge не коректно"); break; }
                if (!int.TryParse(GetElement("AccessMemoryCells").Value, out n)) { result = false; texts.Add(nameObject + ": AccessMemoryCells не коректно"); break; }
            }

            // Messages go to the shared error list in MainControllerConstructor only when a check
            // failed.
            if (!result) foreach (string line in texts) MainControllerConstructor.AddErrorText(line);

            return result;
        }

        /// <summary>
        /// Copies by passing through the model, so the clone gets every setting GetObject and
        /// ToDictionary keep, at the same position, with "Clone" added to the name (e.g. "worker" →
        /// "workerClone").
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            THuman model = GetObject() as THuman;
            model.Name += "Clone";
            Human result = Initial(parent, GetPosition, model);
            return result;
        }
    }
}
