/*
 * Defines the energy bot used in the level constructor. It is a Unity component that keeps its
 * editable properties as a list of ElementDictionary rows and converts them to and from a
 * TEnergyBot model. The static Initial factory spawns the prefab under a new pivot object, fills
 * default rows with InitialDictionary and, when a model is given, replaces those rows through
 * Initial(model). GetObject packs the rows back into a TEnergyBot, and ToDictionary flattens them
 * into string properties. Saving and reloading are therefore a round trip, which GetCloneObject
 * reuses to copy a bot. The Direction row drives SetRotationEnergyBot, and IsFull checks the name
 * and the numeric rows, reporting the first problem it finds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    /// <summary>
    /// Relies on array, mainObject, position and the naming helpers from ConstructObject. What
    /// GetObject saves is read from the rows in array and from position, not from the public fields
    /// below.
    /// </summary>
    public class EnergyBot : ConstructObject
    {
        public EnergyBot()
            : base()
        {
        }

        /// <summary>
        /// Facing last applied by SetRotationEnergyBot. ToDictionary saves the Direction row's
        /// IndexValue, not this field.
        /// </summary>
        public GalbeVia.Directions direction = GalbeVia.Directions.dirEast;
        public int HP = 100;
        public int Charge = 100;

        /// <summary>
        /// Command access flags, matched in Initial(model) to AccessCommands codes 1, 2, 3, 11, 12
        /// and 5 in this order. They keep their default true unless Initial(model) clears and
        /// refills them.
        /// </summary>
        public bool moveForward = true;
        public bool turnLeft = true;
        public bool turnRight = true;
        public bool recharge = true;
        public bool selfRecharge = true;
        public bool activate = true;

        /// <summary>
        /// Construction access flags, matched in Initial(model) to AccessConstructions codes 4, 0,
        /// 1, 2 and 3 in this order.
        /// </summary>
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if=true;
        public bool _ifElse = true;

        public int countCellMemory = 10;


        /// <summary>
        /// Builds a bot at StartPosition. With no model it gets default rows; with a model those
        /// defaults are built first and then thrown away by Initial(model), which rebuilds array
        /// from the model.
        /// </summary>
        public static EnergyBot Initial(GameObject parent, Vector3 StartPosition, TEnergyBot model = null)
        {
            // Empty pivot object that becomes mainObject, so rotation is applied to the pivot
            // while the prefab hangs below it.
            GameObject parentRotate = new GameObject();
            Quaternion rot = Quaternion.Euler(0, 0, 0);
            GameObject energyBot = GameObject.Instantiate(Resources.Load("Energy"), StartPosition, rot) as GameObject;
            energyBot.transform.SetParent(parentRotate.transform);
            // Offsets the prefab half a unit down inside the pivot, so the pivot sits half a unit
            // above the mesh.
            energyBot.transform.localPosition = new Vector3(0, -0.5f, 0);

            EnergyBot B = energyBot.AddComponent<EnergyBot>();
            B.mainObject = parentRotate;
            B.offsetX = 0;
            B.offsetY = 0;
            B.offsetZ = 0;
            B.typeObject = MainControllerConstructor.TypeObject.energyBot;
            // Gives the bot a fresh default name before InitialDictionary, which copies nameObject
            // into the Name row and calls SetName with it.
            B.nameObject = B.GetNewName("energyBot");
            B.SetName(B.nameObject);
            B.SetPosition(StartPosition);
            B.InitialDictionary();
            if (model != null)
            {
                // Overwrites the rows, name, direction, position and access flags with the model's
                // values.
                B.Initial(model);
            }
            return B;
        }

        /// <summary>
        /// Adds no cleanup of its own and leaves all teardown to the base class.
        /// </summary>
        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();

        }

        /// <summary>
        /// Takes a Direction dropdown index and casts it straight to GalbeVia.Directions, so list
        /// positions are read as enum values. It then sets an absolute Y angle on the pivot: north
        /// -90, east 0, south 90, west 180. A value that matches none of the four cases leaves
        /// angle at 0, the same as east.
        /// </summary>
        public void SetRotationEnergyBot(int value)
        {
            int angle = 0;
            direction = (GalbeVia.Directions)value;
            switch (direction)
            {
                case GalbeVia.Directions.dirNorth:
                    angle = -90;
                    break;
                case GalbeVia.Directions.dirEast:
                    angle = 0;
                    break;
                case GalbeVia.Directions.dirSouth:
                    angle = 90;
                    break;
                case GalbeVia.Directions.dirWest:
                    angle = 180;
                    break;
            }
            // Sets absolute euler angles rather than adding a turn, so repeated calls do not
            // accumulate.
            mainObject.transform.eulerAngles = new Vector3(0, angle, 0);
        }


        /// <summary>
        /// Builds the saved model from the rows. isControl starts true and is overwritten only if
        /// the IsControl row is met before the Name row.
        /// </summary>
        public override GalbeVia.TGameObject GetObject()
        {
            TEnergyBot result = new TEnergyBot();
            result.isControl = true;
            foreach (ElementDictionary el in array)
            {
                if (el.key == "Name")
                {
                    result.Name = el.Value;
                    // Stops at the Name row. This works because IsControl is added to array before
                    // Name; if IsControl came after Name, isControl would stay true.
                    break;
                }
                if (el.key == "IsControl")
                {
                    result.isControl = el.IsOn;
                }
            }
            // Converts the cell-centre position to an integer cell by subtracting 0.5 and
            // truncating toward zero, for example (3.5, 0.5, 7.5) becomes (3, 0, 7).
            // Initial(model) adds the 0.5 back.
            result.StartPosition = new GalbeVia.Position((int)(this.position.x - 0.5f), (int)(this.position.y - 0.5f), (int)(this.position.z - 0.5f));
            result.StartProperties = ToDictionary();
            return result;
        }

        /// <summary>
        /// Keeps nameObject and the displayed name in step when the Name row is edited. A value
        /// that is not a string gives null through the as cast.
        /// </summary>
        private void Name_OnChange(object value)
        {
            this.nameObject = value as string;
            SetName(value as string);
        }

        /// <summary>
        /// Builds the default rows. Only IsControl, InPrecence, Name and Direction have change
        /// handlers; the other rows are read later by ToDictionary and IsFull. Keys must stay
        /// unique apart from AccessCommands and AccessConstructions, because ToDictionary uses
        /// Dictionary.Add for the others.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            ElementDictionary el = new ElementDictionary
            {
                key = "IsControl",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "IsControl",
            };
            el.OnChange += InControl_OnChange;
            array.Add(el);
            el = new ElementDictionary
            {
                key = "InPrecence",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "InPrecence",
            };
            el.OnChange += InPrecence_OnChange;
            array.Add(el);
            el = new ElementDictionary
            {
                key = "Name",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = nameObject,
                keyCode = KeyCode.Alpha1,
            };
            el.OnChange += Name_OnChange;
            array.Add(el);
            // Shows the name that the static factory has already assigned to nameObject.
            SetName(nameObject);
            el = new ElementDictionary
            {
                key = "Direction",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" },
                IndexValue = 2,
                keyCode = KeyCode.Alpha2,
            };
            el.OnChange += Direct_OnChange;
            array.Add(el);
            // Applies the default index 2 at once, so the pivot's rotation matches the dropdown
            // before any user change.
            Direct_OnChange(2);
            // Default HP, Charge and CurrentCapacity also become the maximum values when
            // ToDictionary saves them.
            array.Add(new ElementDictionary
            {
                key = "HP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
                keyCode = KeyCode.Alpha3,
            });
            array.Add(new ElementDictionary
            {
                key = "Charge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "100",
                keyCode = KeyCode.Alpha4,
            });
            array.Add(new ElementDictionary
            {
                key = "CurrentCapacity",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "50",
                keyCode = KeyCode.Alpha5,
            });
            array.Add(new ElementDictionary
            {
                key = "AccessMemoryCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "20",
                keyCode = KeyCode.Alpha6,
            });
            array.Add(new ElementDictionary
            {
                key = "RequiredCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "20",
                keyCode = KeyCode.Alpha6,
            });
            // Each command toggle's keyToggle is the code written into the saved AccessCommands
            // list. Initial(model) reads back only codes 1, 2, 3, 11, 12 and 5.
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
                nameToggle = "Поворот налево",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "3",
                nameToggle = "Поворот направо",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "11",
                nameToggle = "Зарядка",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "12",
                nameToggle = "Само-зарядка",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "5",
                nameToggle = "Активация",
            });
            // Construction toggles use codes 0 to 4, which Initial(model) maps back to the
            // construction flags.
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "0",
                nameToggle = "For",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "1",
                nameToggle = "While",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "2",
                nameToggle = "If",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "3",
                nameToggle = "IfElse",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                keyToggle = "4",
                nameToggle = "Function",
            });
        }

        /// <summary>
        /// The dropdown passes its index boxed as object; the cast to int throws if anything else
        /// is passed.
        /// </summary>
        private void Direct_OnChange(object value)
        {
            SetRotationEnergyBot((int)value);
        }

        /// <summary>
        /// Flattens the rows into the string map saved as StartProperties. The IsControl row
        /// matches no case and is skipped, since GetObject stores it on isControl.
        /// </summary>
        private Dictionary<string, string> ToDictionary()
        {
            // Seeding both access keys means they are present even when every toggle is off, in
            // which case they hold an empty string.
            Dictionary<string, string> d = new Dictionary<string, string>
            {
                { "AccessConstructions", string.Empty },
                { "AccessCommands", string.Empty }
            };

            foreach (ElementDictionary el in array)
            {
                switch (el.key)
                {
                    case "Name":
                        d.Add(el.key, el.Value);
                        break;
                    case "HP":
                        d.Add(el.key, el.Value);
                        // The start value is copied as the maximum, so for example HP "100" yields
                        // HP=100 and MaxHP=100. A second HP row would make Add throw.
                        d.Add("MaxHP", el.Value);
                        break;
                    case "Charge":
                        d.Add(el.key, el.Value);
                        d.Add("MaxCharge", el.Value);
                        break;
                    case "CurrentCapacity":
                        d.Add(el.key, el.Value);
                        d.Add("MaxCurrentCapacity", el.Value);
                        break;
                    case "AccessMemoryCells":
                        d.Add(el.key, el.Value);
                        break;
                    case "Direction":
                        // Saves the dropdown position, not the enum, for example 2 for the default
                        // row.
                        d.Add(el.key, el.IndexValue.ToString());
                        break;
                    case "AccessCommands":
                        if (!d.ContainsKey(el.key))
                        {
                            d.Add(el.key, string.Empty);
                        }
                        // CommandEnergyCosts is created on the first command row even if that row
                        // is off, so it always exists while any command row does.
                        if (!d.ContainsKey("CommandEnergyCosts"))
                        {
                            d.Add("CommandEnergyCosts", string.Empty);
                        }
                        if (el.IsOn)
                        {
                            if (d[el.key] != string.Empty)
                            {
                                d[el.key] += ",";
                            }
                            if (d["CommandEnergyCosts"] != string.Empty)
                            {
                                d["CommandEnergyCosts"] += ",";
                            }
                            d[el.key] += el.keyToggle;
                            // Builds a comma list and a matching cost list with each cost fixed at
                            // 1. For example, with toggles 1, 2 and 11 on, the result is
                            // AccessCommands "1,2,11" and CommandEnergyCosts "1=1,2=1,11=1".
                            d["CommandEnergyCosts"] += el.keyToggle + "=1";
                        }
                        break;
                    case "AccessConstructions":
                        // Off construction toggles add nothing, so all five on gives "0,1,2,3,4"
                        // and all off leaves the seeded empty string.
                        if (el.IsOn)
                        {
                            if (!d.ContainsKey(el.key))
                            {
                                d.Add(el.key, string.Empty);
                            }
                            if (d[el.key] != string.Empty)
                            {
                                d[el.key] += ",";
                            }
                            d[el.key] += el.keyToggle;
                        }
                        break;
                    case "RequiredCells":
                        d.Add(el.key, el.Value);
                        break;
                    case "InPrecence":
                        // Stored as "1" when present and "0" otherwise, the same form
                        // Initial(model) reads back.
                        d.Add(el.key, !el.IsOn ? "0" : "1");
                        break;
                }
            }
            // Fixed values added after the loop. A row keyed CostOneResorce or TakeStep would make
            // these Add calls throw.
            d.Add("CostOneResorce", "0");
            d.Add("TakeStep", "1");
            return d;
        }

        /// <summary>
        /// Rebuilds every row from a saved model in the same key order as InitialDictionary. The
        /// handlers for IsControl, InPrecence, Name and Direction are called directly so their
        /// effects apply without a UI change.
        /// </summary>
        public void Initial(TEnergyBot model)
        {
            this.typeObject = MainControllerConstructor.TypeObject.energyBot;
            // Replaces any rows built earlier, so calling this more than once does not duplicate
            // keys.
            array = new List<ElementDictionary>();
            ElementDictionary el = new ElementDictionary
            {
                key = "IsControl",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = model.isControl,
                keyToggle = "0",
                nameToggle = "IsControl",
            };

            el.OnChange += InControl_OnChange;
            array.Add(el);
            InControl_OnChange(model.isControl);
            // A missing InPrecence key counts as present; only the exact string "1" keeps it on
            // when the key exists, so "0" or "true" turn it off.
            bool inPrecence = !model.StartProperties.ContainsKey("InPrecence") || model.StartProperties["InPrecence"] == "1";
            el = new ElementDictionary
            {
                key = "InPrecence",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = inPrecence,
                keyToggle = "0",
                nameToggle = "InPrecence",
            };
            el.OnChange += InPrecence_OnChange;
            array.Add(el);
            InPrecence_OnChange(inPrecence);
            el = new ElementDictionary
            {
                key = "Name",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.Name,
                keyCode = KeyCode.Alpha1,
            };
            el.OnChange += Name_OnChange;
            array.Add(el);
            SetName(model.Name);
            // Sets nameObject from the model, replacing the generated name given by the static
            // factory.
            Name_OnChange(model.Name);

            // Direction, HP, Charge, AccessMemoryCells, CurrentCapacity and AccessCommands are
            // read with the indexer and must exist in StartProperties; int.Parse on Direction also
            // needs a numeric string.
            el = new ElementDictionary
            {
                key = "Direction",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>() { "none", "Север", "Восток", "Юг", "Запад" },
                IndexValue = int.Parse(model.StartProperties["Direction"]),
                keyCode = KeyCode.Alpha2,
            };
            el.OnChange += Direct_OnChange;
            array.Add(el);
            Direct_OnChange(el.IndexValue);
            array.Add(new ElementDictionary
            {
                key = "HP",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["HP"],
                keyCode = KeyCode.Alpha3,
            });
            array.Add(new ElementDictionary
            {
                key = "Charge",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["Charge"],
                keyCode = KeyCode.Alpha4,
            });
            array.Add(new ElementDictionary
            {
                key = "AccessMemoryCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["AccessMemoryCells"],
                keyCode = KeyCode.Alpha5,
            });
            array.Add(new ElementDictionary
            {
                key = "CurrentCapacity",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties["CurrentCapacity"],
                keyCode = KeyCode.Alpha6,
            });
            // RequiredCells is optional in the model and falls back to "20", the same default
            // InitialDictionary uses.
            array.Add(new ElementDictionary
            {
                key = "RequiredCells",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : "20",
                keyCode = KeyCode.Alpha6,
            });
            // Reverses the cell conversion in GetObject, for example cell (3, 0, 7) becomes (3.5,
            // 0.5, 7.5).
            this.SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));

            // All flags are cleared first, so only codes listed in the model turn anything on.
            moveForward = false;
            turnLeft = false;
            turnRight = false;
            recharge = false;
            selfRecharge = false;
            activate = false;
            _while = false;
            _if = false;
            _for = false;
            _function = false;
            _ifElse = false;
            // Unknown codes are ignored, and an empty list splits into one empty string that
            // matches nothing. For example, "1,11" enables only moveForward and recharge.
            foreach (var v in model.StartProperties["AccessCommands"].Split(','))
            {
                switch (v)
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
                    case "11":
                        recharge = true;
                        break;
                    case "12":
                        selfRecharge = true;
                        break;
                    case "5":
                        activate = true;
                        break;
                }
            }
            // Unlike AccessCommands this key is optional; when it is missing, every construction
            // flag stays false.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
            {
                foreach (var v in model.StartProperties["AccessConstructions"].Split(','))
                {
                    switch (v)
                    {
                        case "0":
                            _for = true;
                            break;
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
                    }
                }
            }
            // Toggles are rebuilt from the flags, so any code outside the known set is dropped on
            // the next save.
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
                nameToggle = "Поворот налево",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = turnRight,
                keyToggle = "3",
                nameToggle = "Поворот направо",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = recharge,
                keyToggle = "11",
                nameToggle = "Зарядка",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = selfRecharge,
                keyToggle = "12",
                nameToggle = "Само-зарядка",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessCommands",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = activate,
                keyToggle = "5",
                nameToggle = "Активация",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _for,
                keyToggle = "0",
                nameToggle = "For",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _while,
                keyToggle = "1",
                nameToggle = "While",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _if,
                keyToggle = "2",
                nameToggle = "If",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _ifElse,
                keyToggle = "3",
                nameToggle = "IfElse",
            });
            array.Add(new ElementDictionary
            {
                key = "AccessConstructions",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = _function,
                keyToggle = "4",
                nameToggle = "Function",
            });
        }

        /// <summary>
        /// Validates before the bot is used: the name must not be empty, and HP, Charge,
        /// CurrentCapacity and AccessMemoryCells must parse as int. Parsed values are discarded, so
        /// "-5" passes.
        /// </summary>
        public override bool IsFull()
        {
            bool Result = true;
            List<string> errorText = new List<string>() { };

            // A single-pass loop so that each break skips the remaining checks. At most one error
            // is reported; for example, HP "abc" reports the HP error and Charge is never checked.
            for (int i = 0; i < 1; i++)
            {
                if (this.nameObject == string.Empty)
                {
                    Result = false;
                    errorText.Add("Human: " + "Имя не указано");
                    break;
                }
                int tmp = 0;
                // GetElement looks up a row by key; these four keys are created by both
                // InitialDictionary and Initial(model).
                if (!int.TryParse(GetElement("HP").Value, out tmp))
                {
                    Result = false;
                    errorText.Add(this.nameObject + ": " + "HP не коректно");
                    break;
                }
                if (!int.TryParse(GetElement("Charge").Value, out tmp))
                {
                    Result = false;
                    errorText.Add(this.nameObject + ": " + "Charge не коректно");
                    break;
                }
                if (!int.TryParse(GetElement("CurrentCapacity").Value, out tmp))
                {
                    Result = false;
                    errorText.Add(this.nameObject + ": " + "CurrentCapacity не коректно");
                    break;
                }
                if (!int.TryParse(GetElement("AccessMemoryCells").Value, out tmp))
                {
                    Result = false;
                    errorText.Add(this.nameObject + ": " + "AccessMemoryCells не коректно");
                    break;
                }
            }
            // Errors go to the shared MainControllerConstructor error list instead of being
            // thrown.
            if (!Result)
            {
                foreach (var v in errorText)
                {
                    MainControllerConstructor.AddErrorText(v);
                }
            }
            return Result;
        }

        /// <summary>
        /// Copies the bot by saving it to a model and rebuilding from that model at the same
        /// position. Anything not saved by GetObject is not carried over.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            TEnergyBot model = GetObject() as TEnergyBot;
            // Appends to the saved name, so "bot" becomes "botClone" and cloning that clone gives
            // "botCloneClone".
            model.Name += "Clone";
            return EnergyBot.Initial(parent, this.GetPosition, model);
        }
    }
}
