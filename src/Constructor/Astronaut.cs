/*
 * Builds and edits the astronaut piece of a level constructor. The static Initial creates the
 * Unity objects, then fills an editable property list (array of ElementDictionary) either with
 * defaults or from a saved THuman model. Editor widgets change values through OnChange callbacks
 * that rename or rotate the piece. GetObject and ToDictionary turn the list back into a THuman
 * whose StartProperties hold comma-separated codes for allowed commands and constructions.
 * Initial(THuman) reads those same codes back, so key names and toggle codes on both sides must
 * stay in step. IsFull checks the numeric fields, and GetCloneObject copies a piece through that
 * same round trip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalbeVia;

namespace Constructor
{
    /// <summary>
    /// Editor-side astronaut whose editable state lives in the inherited array list; the public
    /// fields below mirror parts of that list only where the code copies values into them.
    /// </summary>
    public class Astronaut : ConstructObject
    {
        /// <summary>
        /// Current facing, written by SetRotation and SetRotationHuman from the Direction dropdown
        /// index cast straight to Directions.
        /// </summary>
        public Directions direction = Directions.dirEast;
        
        public int HP = 100;
        public int Charge = 100;
        
        /// <summary>
        /// Allowed-command flags; Initial(THuman) clears all five and sets each one whose code "1"
        /// to "5" appears in the saved AccessCommands list, then uses them to seed the toggles.
        /// </summary>
        public bool moveForward = true;
        public bool turnLeft = true;
        public bool turnRight = true;
        public bool jump = true;
        public bool activate = true;
        
        /// <summary>
        /// Allowed-construction flags, filled the same way from codes "0" to "4" in
        /// AccessConstructions; they stay false when that key is absent from the model.
        /// </summary>
        public bool _function = true;
        public bool _for = true;
        public bool _while = true;
        public bool _if = true;
        public bool _ifElse = true;

        public int countCellMemory = 10;
        
        /// <summary>
        /// Creates an empty holder object, loads the Astronaut prefab under it and attaches this
        /// component. It then names, places and fills the property list; when a model is given, its
        /// values replace the defaults.
        /// </summary>
        public static Astronaut Initial(GameObject parent, Vector3 StartPosition, THuman model = null)
        {
            GameObject obj = new GameObject();
            Quaternion rot = Quaternion.Euler(0, 0, 0);
            GameObject newObj = Instantiate(Resources.Load("Astronaut"), StartPosition, rot) as GameObject;
            newObj.transform.SetParent(obj.transform);
            // The prefab sits half a unit below its holder, so the holder's position is the cell
            // center while the mesh stands on the floor.
            newObj.transform.localPosition = new Vector3(0, -0.5f, 0);
            
            Astronaut human = newObj.AddComponent<Astronaut>();
            // mainObject must be set before InitialDictionary, because the Direction callback
            // rotates mainObject.
            human.mainObject = obj;
            
            human.offsetX = 0; 
            human.offsetY = 0; 
            human.offsetZ = 0; 
            human.typeObject = MainControllerConstructor.TypeObject.astronaut;
            //уникальное имя
            human.nameObject = human.GetNewName("astronaut");

            human.SetName(human.nameObject);
            human.SetPosition(StartPosition);
            // Defaults are built first; Initial(model) then discards this list and builds a new
            // one from the model.
            human.InitialDictionary();
            if (model != null)
            {
                human.Initial(model);
            }
               
            return human;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Sets direction from the integer and turns the holder about the Y axis; a value matching
        /// none of the four cases leaves rot at 0, the same yaw as dirEast.
        /// </summary>
        public void SetRotationHuman(int value)
        {
            int rot = 0;
            direction = (Directions)value;
            switch (direction)
            {
                case Directions.dirNorth:
                    {
                        rot = -90;
                    }
                    break;
                case Directions.dirEast:
                    {
                        rot = 00;
                    }
                    break;
                case Directions.dirSouth:
                    {
                        rot = 90;
                    }
                    break;
                case Directions.dirWest:
                    {
                        rot = 180;
                    }
                    break;
            }
            mainObject.transform.eulerAngles = new Vector3(0, rot, 0);
        }

        /// <summary>
        /// Packs the astronaut into a THuman for saving, with the viewModel tag, name, control
        /// flag, grid position and string properties.
        /// </summary>
        public override TGameObject GetObject()
        {
            THuman gameOject = new THuman();
            gameOject.viewModel = "Astronaut";

            // The loop stops at Name, so IsControl is read only because both list builders add it
            // before Name.
            foreach (ElementDictionary item in array)
            {
                if (item.key == "Name")
                {
                    gameOject.Name = item.Value;
                    break;
                }

                if (item.key == "IsControl")
                {
                    gameOject.isControl = item.IsOn;
                }
            }

            // Converts the centered world position back to grid cells by subtracting 0.5 and
            // truncating toward zero; e.g. x = 3.5 gives 3, and Initial(THuman) adds the 0.5 back
            // to get 3.5.
            gameOject.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            gameOject.StartProperties = ToDictionary();

            return gameOject;
        }

        /// <summary>
        /// Builds the default property list: control toggle, name, direction dropdown, HP, Charge,
        /// memory cells, then five command toggles and five construction toggles, all on.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();

            // IsControl must stay ahead of Name in the list, since GetObject stops scanning at
            // Name.
            array.Add( new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle,
                                                IsOn = true, keyToggle = "0", nameToggle = "IsControl"} );  
            
            ElementDictionary ed = new ElementDictionary()  { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = nameObject, keyCode = KeyCode.Alpha1 };
            ed.OnChange += Name_OnChange;
            array.Add( ed );
            
            SetName(nameObject );
            
            // The dropdown's IndexValue is the number passed to SetRotation, so index 2 here
            // becomes direction (Directions)2.
            ElementDictionary ed2 = new ElementDictionary()  { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown,
                                                    values = new List<string>() { "none", "Север", "Восток", "Юг","Запад" }, IndexValue = 2, 
                                                    keyCode = KeyCode.Alpha2 };
            ed2.OnChange += Direct_OnChange;
            array.Add( ed2 );
            // Applies the default index immediately so the model's rotation matches the dropdown
            // before any user change.
            Direct_OnChange(2);
            
            array.Add( new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = "100", keyCode = KeyCode.Alpha3 } );
            array.Add( new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = "100", keyCode = KeyCode.Alpha4} );
            // These numeric fields are kept as strings; IsFull is what checks that they parse as
            // integers.
            array.Add( new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = "20", keyCode = KeyCode.Alpha5 } );
            // keyToggle is the code written into the AccessCommands string; "1" to "5" must match
            // the switch cases in Initial(THuman).
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "1", nameToggle = "Шаг вперёд" } );  
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "2", nameToggle = "Поворот налево" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "3", nameToggle = "Поворот направо" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "4", nameToggle = "Прыжок" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "5", nameToggle = "Активация" } );
            // Construction codes run "0" to "4" and must match the second switch in
            // Initial(THuman).
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "0", nameToggle = "For" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "1", nameToggle = "While" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "2", nameToggle = "If" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "3", nameToggle = "IfElse" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = true, keyToggle = "4", nameToggle = "Function" } );
        }

        /// <summary>
        /// Keeps nameObject and the displayed name in step; a non-string value becomes null through
        /// the as cast.
        /// </summary>
        void Name_OnChange(object value)
        {
            nameObject = value as string;
            SetName( value as string);
        }

        /// <summary>
        /// The boxed value must be an int, since the unboxing cast throws on any other type.
        /// </summary>
        void Direct_OnChange(object value)
        {
            SetRotation((int)value);
        }
        
        /// <summary>
        /// Same mapping as SetRotationHuman: dirNorth gives -90, dirEast 0, dirSouth 90, dirWest
        /// 180 degrees of yaw on mainObject.
        /// </summary>
        public void SetRotation(int value)
        {
            int rot = 0;
            direction = (Directions)value;
            switch (direction)
            {
                case Directions.dirNorth:
                    {
                        rot = -90;
                    }
                    break;
                case Directions.dirEast:
                    {
                        rot = 00;
                    }
                    break;
                case Directions.dirSouth:
                    {
                        rot = 90;
                    }
                    break;
                case Directions.dirWest:
                    {
                        rot = 180;
                    }
                    break;
            }
            mainObject.transform.eulerAngles = new Vector3(0,rot,0);
        }


        /// <summary>
        /// Flattens the list into saved properties: HP and Charge also seed MaxHP and MaxCharge,
        /// Direction is saved as its index, and the toggles become comma-joined code lists. With
        /// every toggle on, AccessCommands is "1,2,3,4,5", CommandEnergyCosts is
        /// "1=1,2=1,3=1,4=1,5=1" and AccessConstructions is "0,1,2,3,4".
        /// </summary>
        Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> sProperties = new Dictionary<string, string>();
            // Pre-adding both list keys makes them present as empty strings even when every toggle
            // is off.
            sProperties.Add("AccessConstructions", string.Empty);
            sProperties.Add("AccessCommands", string.Empty);
            

            foreach (ElementDictionary item in array)
            {
                switch (item.key)
                {
                    case "Name": 
                        {
                            sProperties.Add(item.key, item.Value);
                        }
                        break;
                        
                    // Dictionary.Add throws on a repeated key, so each of these plain keys must
                    // appear only once in the list.
                    case "HP": 
                        {
                            sProperties.Add(item.key, item.Value);
                            sProperties.Add("MaxHP",item.Value);
                        }
                        break;
                        
                    case "Charge": 
                        {
                            sProperties.Add(item.key, item.Value);
                            sProperties.Add("MaxCharge",item.Value);
                        }
                        break;
                        
                    case "AccessMemoryCells": 
                        {
                            sProperties.Add(item.key, item.Value);
                        }
                        break;
                        
                    case "Direction": 
                        {
                            sProperties.Add(item.key, item.IndexValue.ToString());
                        }
                        break;
                        
                    // Switched-off commands add nothing to either string, so their codes never
                    // appear in the saved lists.
                    case "AccessCommands": // Ограничиваем доступ к разным командам
                        {
                            if (!sProperties.ContainsKey(item.key))
                            {
                                sProperties.Add(item.key, string.Empty);
                            }
                            
                            // Every enabled command gets an energy cost entry of the form code=1
                            // alongside its code.
                            if (!sProperties.ContainsKey("CommandEnergyCosts"))
                            {
                                sProperties.Add("CommandEnergyCosts", string.Empty);
                            }
                            // A comma goes in only when the string already has content, so the
                            // lists have no leading or trailing separator.
                            if (item.IsOn)
                            {  
                                if (sProperties[item.key] != string.Empty)
                                {
                                    sProperties[item.key] = sProperties[item.key] + ",";
                                }
                                if (sProperties["CommandEnergyCosts"] != string.Empty)
                                {
                                    sProperties["CommandEnergyCosts"] = sProperties["CommandEnergyCosts"] + ",";
                                }                               

                                sProperties[item.key] = sProperties[item.key] + item.keyToggle;
                                sProperties["CommandEnergyCosts"] = sProperties["CommandEnergyCosts"] + item.keyToggle + "=1";
                            } 
                        }
                        break;
                        
                    // Same comma-joining as commands, but without energy costs.
                    case "AccessConstructions": // Ограничиваем доступ к разным конструкциям
                        {
                            if (item.IsOn)
                            {                 
                                if (!sProperties.ContainsKey(item.key))
                                {
                                    sProperties.Add(item.key, string.Empty);
                                }
                                
                                if (sProperties[item.key] != string.Empty)
                                {
                                    sProperties[item.key] = sProperties[item.key] + ",";
                                }
                                sProperties[item.key] = sProperties[item.key] + item.keyToggle;
                            }
                        }
                        break;
                    default: break;
                }
            }
            return sProperties;
        }

        /// <summary>
        /// Rebuilds the property list from a saved THuman. Direction, HP, Charge, AccessMemoryCells
        /// and AccessCommands are read with the indexer, so a missing key throws;
        /// AccessConstructions is optional.
        /// </summary>
        public void Initial(THuman model)
        {
            typeObject = MainControllerConstructor.TypeObject.astronaut;
            // Replaces any list built earlier by InitialDictionary, dropping its OnChange
            // subscriptions along with it.
            array = new List<ElementDictionary>();

            array.Add( new ElementDictionary() { key = "IsControl", typeElement = MainControllerConstructor.TypeElement.Toggle,
                                                IsOn = model.isControl, keyToggle = "0", nameToggle = "IsControl"} );

            ElementDictionary ed = new ElementDictionary()  { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = model.Name, keyCode = KeyCode.Alpha1 };
            ed.OnChange += Name_OnChange;
            array.Add( ed );

            SetName(model.Name);
            Name_OnChange(model.Name);
            
            // int.Parse throws if the saved Direction is not an integer string.
            ElementDictionary ed2 = new ElementDictionary()  { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown,
                                                    values = new List<string>() { "none", "Север", "Восток", "Юг","Запад" },
                                                    IndexValue = int.Parse( model.StartProperties["Direction"] ), 
                                                    keyCode = KeyCode.Alpha2 };
            ed2.OnChange += Direct_OnChange;
            array.Add( ed2 );
            Direct_OnChange(ed2.IndexValue);
            
            array.Add( new ElementDictionary() { key = "HP", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = model.StartProperties["HP"], keyCode = KeyCode.Alpha3 } );
            array.Add( new ElementDictionary() { key = "Charge", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = model.StartProperties["Charge"], keyCode = KeyCode.Alpha4 } );
            array.Add( new ElementDictionary() { key = "AccessMemoryCells", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = model.StartProperties["AccessMemoryCells"], keyCode = KeyCode.Alpha5 } );
            
            // Saved positions are whole grid cells; adding 0.5 puts the piece at the cell center,
            // undoing the subtraction in GetObject.
            SetPosition(new Vector3(
                                        model.StartPosition.x+0.5f,
                                        model.StartPosition.y+0.5f,
                                        model.StartPosition.z+0.5f
                                    ));
            
            // All flags are cleared first so that only codes present in the saved lists switch
            // anything on.
            moveForward   = false;
            turnLeft      = false;
            turnRight     = false;
            jump          = false;
            activate      = false;
            
            _while        = false;
            _if           = false;
            _for          = false;
            _function     = false;
            _ifElse       = false;
            
            // Unknown or empty pieces, such as the single empty piece from an empty string, fall
            // to the default case and enable nothing.
            string[] strs = model.StartProperties["AccessCommands"].Split(new char[] {','});
            foreach (string item in strs)
            {
                switch (item)
                {
                    case "1": { moveForward=true;  } break;
                    case "2": { turnLeft= true; }    break;
                    case "3": { turnRight= true; }   break;
                    case "4": { jump= true; }        break;
                    case "5": { activate= true; }    break;
                    default: break;
                }
            }

            // When AccessConstructions is absent, all five construction flags stay false.
            if (model.StartProperties.ContainsKey("AccessConstructions"))
            {
                
                strs = model.StartProperties["AccessConstructions"].Split(new char[] {','});
                foreach (string item in strs)
                {
                    switch (item)
                    {
                        case "0": { _for= true; }        break;
                        case "1": { _while= true; }      break;
                        case "2": { _if= true; }         break;
                        case "3": { _ifElse= true; }     break;
                        case "4": { _function= true; }   break;                        
                        default: break;
                    }
                }
            }

            // The toggles are added only after parsing, so each one starts from the flag just
            // decided.
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = moveForward, keyToggle = "1", nameToggle = "Шаг вперёд" } );  
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = turnLeft , keyToggle = "2", nameToggle = "Поворот налево" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = turnRight , keyToggle = "3", nameToggle = "Поворот направо" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = jump , keyToggle = "4", nameToggle = "Прыжок" } );
            array.Add( new ElementDictionary() { key = "AccessCommands", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = activate , keyToggle = "5", nameToggle = "Активация" } );
            
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = _for, keyToggle = "0", nameToggle = "For" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = _while, keyToggle = "1", nameToggle = "While" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = _if, keyToggle = "2", nameToggle = "If" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = _ifElse, keyToggle = "3", nameToggle = "IfElse" } );
            array.Add( new ElementDictionary() { key = "AccessConstructions", typeElement = MainControllerConstructor.TypeElement.Toggle, 
                                                IsOn = _function, keyToggle = "4", nameToggle = "Function" } );

        }

        /// <summary>
        /// Checks that a name is set and that HP, Charge and AccessMemoryCells parse as integers;
        /// e.g. "100" passes, while "10a" or an empty field fails.
        /// </summary>
        public override bool IsFull()
        {
            bool flag = true;
            List<string> results = new List<string>();

            // The loop runs once and is left by break, so the first failing check stops the rest
            // and only one message is reported.
            while (true)
            {
                if (nameObject == string.Empty)
                {
                        flag = false;
                        results.Add("Human: Имя не указано");
                        break;
                }

                int num = 0;
                // The parsed number is discarded; only whether parsing succeeds matters.
                if (!int.TryParse(GetElement("HP").Value, out num))
                {
                        flag = false;
                        results.Add(nameObject + ": HP не коректно");
                        break;
                }
                
                if (!int.TryParse(GetElement("Charge").Value, out num))
                {
                        flag = false;
                        results.Add(nameObject + ": Charge не коректно");
                        break;
                }

                if (!int.TryParse(GetElement("AccessMemoryCells").Value, out num))
                {
                        flag = false;
                        results.Add(nameObject + ": AccessMemoryCells не коректно");
                        break;
                }
                break;
            }

            // Errors go to MainControllerConstructor.AddErrorText, and the false result tells the
            // caller the piece is incomplete.
            if (!flag)
            {
                foreach (string a in results)
                {
                    MainControllerConstructor.AddErrorText(a);
                }
            }
            return flag;
        }


        /// <summary>
        /// Copies this astronaut by saving it to a THuman and building a new piece from that model
        /// at the current position.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            THuman gameOject = GetObject() as THuman;
            // The suffix goes only on the model's Name field, which is what Initial(THuman) uses
            // for the clone's name.
            gameOject.Name = gameOject.Name + "Clone";
            
            Astronaut newHuman =  Astronaut.Initial(parent, GetPosition, gameOject);
            return newHuman;
        }
    }
}
