/*
 * Repairer is a placeable object whose editable settings are kept as a list of ElementDictionary
 * entries in the inherited array, and which converts those entries to and from a TRepairer model.
 * The static Initial spawns the prefab under a new container object, which becomes mainObject and
 * carries the rotation. It then either builds default entries with InitialDictionary or rebuilds
 * them from a model with Initial(model). GetObject reads the entries back into a TRepairer, with
 * ToDictionary flattening them into string properties, and GetCloneObject chains GetObject into
 * Initial to copy an object. The boolean command and construction fields hold the parsed form of
 * the model's comma lists and set the toggle states during Initial(model).
 */
using GalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
  public class Repairer : ConstructObject
  {
    /// <summary>
    /// Last direction applied by SetRotation or SetRotationRepairer. It holds the dropdown index
    /// cast to Directions, even when that index matches none of the four named directions.
    /// </summary>
    public Directions direction = Directions.dirEast;

    public int HP = 100;

    public int Charge = 100;

    /// <summary>
    /// Initial(model) clears these command and construction flags, refills them from the
    /// AccessCommands and AccessConstructions lists, and uses them as the toggles' IsOn values.
    /// InitialDictionary does not read them and turns every toggle on.
    /// </summary>
    public bool moveForward = true;

    public bool turnLeft = true;

    public bool turnRight = true;

    public bool jump = true;

    public bool activate = true;

    public bool repairs = true;

    public bool _function = true;

    public bool _for = true;

    public bool _while = true;

    public bool _if = true;

    public bool _ifElse = true;

    public int countCellMemory = 10;

    /// <summary>
    /// Creates a Repairer with default entries and, when a model is given, reloads its entries from
    /// that model. The entries and rotation then reflect the model rather than the defaults.
    /// </summary>
    public static Repairer Initial(GameObject parent, Vector3 StartPosition, TRepairer model = null)
    {
      // The new container has no parent. It becomes mainObject, so rotations are applied to it and
      // not to the instantiated prefab.
      GameObject gameObject = new GameObject();
      GameObject obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Repairer"), StartPosition, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
      obj.transform.SetParent(gameObject.transform);
      // This overrides the world position kept by SetParent, leaving the prefab half a unit below
      // the container's origin whatever StartPosition is.
      obj.transform.localPosition = new Vector3(0f, -0.5f, 0f);
      Repairer repairer = obj.AddComponent<Repairer>();
      repairer.mainObject = gameObject;
      repairer.offsetX = 0f;
      repairer.offsetY = 0f;
      repairer.offsetZ = 0f;
      repairer.typeObject = MainControllerConstructor.TypeObject.repairer;
      repairer.nameObject = repairer.GetNewName("Ку");
      repairer.SetName(repairer.nameObject);
      repairer.SetPosition(StartPosition);
      // Default entries are always built first. When a model is present, Initial(model) replaces
      // array entirely and reapplies the name, direction and flags from the model.
      repairer.InitialDictionary();
      if (model != null)
      {
        repairer.Initial(model);
      }
      return repairer;
    }

    public override void DestroyConstructObject()
    {
      base.DestroyConstructObject();
    }

    /// <summary>
    /// Maps a direction to a yaw on mainObject: north -90, east 0, south 90 and west 180 degrees.
    /// Any other value leaves num at 0, so the object faces as east while direction still holds the
    /// raw value. SetRotation uses the same mapping.
    /// </summary>
    public void SetRotationRepairer(int value)
    {
      int num = 0;
      direction = (Directions)value;
      switch (direction)
      {
        case Directions.dirNorth:
          num = -90;
          break;
        case Directions.dirEast:
          num = 0;
          break;
        case Directions.dirSouth:
          num = 90;
          break;
        case Directions.dirWest:
          num = 180;
          break;
      }
      mainObject.transform.eulerAngles = new Vector3(0f, num, 0f);
    }

    public override TGameObject GetObject()
    {
      TRepairer trepairer = new TRepairer();
      // The loop stops at Name, so it only reads IsControl if that entry comes earlier. Both list
      // builders add IsControl first, and that order must be kept.
      foreach (ConstructObject.ElementDictionary elementDictionary in array)
      {
        if (elementDictionary.key == "Name")
        {
          trepairer.Name = elementDictionary.Value;
          break;
        }
        if (elementDictionary.key == "IsControl")
        {
          trepairer.isControl = elementDictionary.IsOn;
        }
      }
      // This is the inverse of the +0.5 in Initial(model): subtract half a unit and truncate
      // toward zero. For example, x 3.5 gives 3, and 3 read back becomes 3.5 again. A negative
      // value such as -1.2 gives -1.7, which truncates to -1.
      trepairer.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
      // IsControl is not part of this dictionary. It travels only in isControl, set above.
      trepairer.StartProperties = ToDictionary();
      return trepairer;
    }

    /// <summary>
    /// Builds the default entries in a fixed order: the IsControl and InPrecence toggles, Name,
    /// Direction, the numeric inputs, then six command toggles and five construction toggles, all
    /// on. ToDictionary and GetObject rely on each non-toggle key appearing once.
    /// </summary>
    public void InitialDictionary()
    {
      array = new List<ConstructObject.ElementDictionary>();
      ConstructObject.ElementDictionary elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "IsControl",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "0",
        nameToggle = "IsControl"
      };
      elementDictionary.OnChange += InControl_OnChange;
      array.Add(elementDictionary);
      ConstructObject.ElementDictionary elementDictionary2 = new ConstructObject.ElementDictionary
      {
        key = "InPrecence",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "0",
        nameToggle = "InPrecence"
      };
      elementDictionary2.OnChange += InPrecence_OnChange;
      array.Add(elementDictionary2);
      elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "Name",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = nameObject,
        keyCode = KeyCode.Alpha1
      };
      elementDictionary.OnChange += Name_OnChange;
      array.Add(elementDictionary);
      // Shows the current nameObject, which the caller has already set, before any change event
      // arrives.
      SetName(nameObject);
      // Direct_OnChange casts the dropdown index straight to Directions. The order of the values
      // list must therefore line up with the enum's numbers. Index 2 is the starting choice.
      elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "Direction",
        typeElement = MainControllerConstructor.TypeElement.DropDown,
        values = new List<string>
        {
          "none",
          "Север",
          "Восток",
          "Юг",
          "Запад"
        },
        IndexValue = 2,
        keyCode = KeyCode.Alpha2
      };
      elementDictionary.OnChange += Direct_OnChange;
      array.Add(elementDictionary);
      // Applies the starting index at once, so the object's rotation matches the dropdown before
      // any user change.
      Direct_OnChange(2);
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "HP",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = "100",
        keyCode = KeyCode.Alpha3
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "Charge",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = "100",
        keyCode = KeyCode.Alpha4
      });
      // AccessMemoryCells and RequiredCells both start at 20. IsFull checks that AccessMemoryCells
      // parses as an int.
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessMemoryCells",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = "20",
        keyCode = KeyCode.Alpha5
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "RequiredCells",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = "20",
        keyCode = KeyCode.Alpha5
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "Repairs",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = "20",
        keyCode = KeyCode.Alpha6
      });
      // All command toggles share the key AccessCommands. keyToggle is the command id that
      // ToDictionary writes into the comma list, and Initial(model) maps the same ids, 1 to 5 and
      // 24, back to the flags.
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "1",
        nameToggle = "Шаг вперёд"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "2",
        nameToggle = "Поворот налево"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "3",
        nameToggle = "Поворот направо"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "4",
        nameToggle = "Прыжок"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "5",
        nameToggle = "Активация"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "24",
        nameToggle = "Починка"
      });
      // Construction ids run from 0 to 4 in the order For, While, If, IfElse, Function.
      // Initial(model) decodes them with this same mapping.
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "0",
        nameToggle = "For"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "1",
        nameToggle = "While"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "2",
        nameToggle = "If"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "3",
        nameToggle = "IfElse"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = true,
        keyToggle = "4",
        nameToggle = "Function"
      });
    }

    /// <summary>
    /// The value is cast with as, so a non-string value sets nameObject to null.
    /// </summary>
    private void Name_OnChange(object value)
    {
      nameObject = (value as string);
      SetName(value as string);
    }

    /// <summary>
    /// Unboxes straight to int, so the event must supply a boxed int index. Any other boxed type
    /// throws InvalidCastException.
    /// </summary>
    private void Direct_OnChange(object value)
    {
      SetRotation((int)value);
    }

    /// <summary>
    /// Called through the Direction dropdown. It uses the same direction-to-yaw mapping as
    /// SetRotationRepairer, and values outside the four named directions fall back to a yaw of 0.
    /// </summary>
    public void SetRotation(int value)
    {
      int num = 0;
      direction = (Directions)value;
      switch (direction)
      {
        case Directions.dirNorth:
          num = -90;
          break;
        case Directions.dirEast:
          num = 0;
          break;
        case Directions.dirSouth:
          num = 90;
          break;
        case Directions.dirWest:
          num = 180;
          break;
      }
      mainObject.transform.eulerAngles = new Vector3(0f, num, 0f);
    }

    /// <summary>
    /// Flattens array into the string properties stored as StartProperties. Toggle groups become
    /// comma-separated id lists, and the numeric inputs are copied as raw strings without parsing.
    /// </summary>
    private Dictionary<string, string> ToDictionary()
    {
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      // Seeding both list keys makes them exist even when no toggle is on. For example, with every
      // construction toggle off, AccessConstructions ends as an empty string.
      dictionary.Add("AccessConstructions", string.Empty);
      dictionary.Add("AccessCommands", string.Empty);
      // Dictionary.Add throws on a repeated key, so Name, HP, Charge and the other single entries
      // may each appear only once in array.
      foreach (ConstructObject.ElementDictionary current in array)
      {
        switch (current.key)
        {
          case "Name":
            dictionary.Add(current.key, current.Value);
            break;
          case "HP":
            dictionary.Add(current.key, current.Value);
            // The maximum is written equal to the starting value. Charge below follows the same
            // rule.
            dictionary.Add("MaxHP", current.Value);
            break;
          case "Charge":
            dictionary.Add(current.key, current.Value);
            dictionary.Add("MaxCharge", current.Value);
            break;
          case "AccessMemoryCells":
            dictionary.Add(current.key, current.Value);
            break;
          case "Direction":
            // Direction is saved as the dropdown index. Initial(model) reads it back with
            // int.Parse.
            dictionary.Add(current.key, current.IndexValue.ToString());
            break;
          case "AccessCommands":
            // CommandEnergyCosts exists only once an AccessCommands entry is reached, and it gets
            // an id=1 pair for each enabled command. For example, with ids 1 and 24 on and the
            // rest off, the result is AccessCommands "1,24" and CommandEnergyCosts "1=1,24=1".
            if (!dictionary.ContainsKey(current.key))
            {
              dictionary.Add(current.key, string.Empty);
            }
            if (!dictionary.ContainsKey("CommandEnergyCosts"))
            {
              dictionary.Add("CommandEnergyCosts", string.Empty);
            }
            if (current.IsOn)
            {
              // A comma goes before every id except the first, so the list has no leading or
              // trailing separator.
              if (dictionary[current.key] != string.Empty)
              {
                dictionary[current.key] = dictionary[current.key] + ",";
              }
              if (dictionary["CommandEnergyCosts"] != string.Empty)
              {
                dictionary["CommandEnergyCosts"] = dictionary["CommandEnergyCosts"] + ",";
              }
              dictionary[current.key] = dictionary[current.key] + current.keyToggle;
              dictionary["CommandEnergyCosts"] = dictionary["CommandEnergyCosts"] + current.keyToggle + "=1";
            }
            break;
          case "AccessConstructions":
            if (current.IsOn)
            {
              if (!dictionary.ContainsKey(current.key))
              {
                dictionary.Add(current.key, string.Empty);
              }
              if (dictionary[current.key] != string.Empty)
              {
                dictionary[current.key] = dictionary[current.key] + ",";
              }
              dictionary[current.key] = dictionary[current.key] + current.keyToggle;
            }
            break;
          case "RequiredCells":
            dictionary.Add(current.key, current.Value);
            break;
          case "Repairs":
            dictionary.Add(current.key, current.Value);
            break;
          case "InPrecence":
            // Stored as "1" or "0". Initial(model) treats a missing key as "1".
            dictionary.Add(current.key, (!current.IsOn) ? "0" : "1");
            break;
        }
      }
      return dictionary;
    }

    /// <summary>
    /// Rebuilds array from a model in the same order as InitialDictionary, and calls the handlers
    /// so that control state, presence, name and rotation match the loaded values. HP, Charge,
    /// AccessMemoryCells, Repairs, Direction and AccessCommands are read with the indexer, so a
    /// missing key throws KeyNotFoundException, and a non-numeric Direction makes int.Parse throw.
    /// </summary>
    public void Initial(TRepairer model)
    {
      typeObject = MainControllerConstructor.TypeObject.repairer;
      array = new List<ConstructObject.ElementDictionary>();
      ConstructObject.ElementDictionary elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "IsControl",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = model.isControl,
        keyToggle = "0",
        nameToggle = "IsControl"
      };
      elementDictionary.OnChange += InControl_OnChange;
      array.Add(elementDictionary);
      // Applies the loaded control state immediately, without waiting for a change event on the
      // toggle.
      InControl_OnChange(model.isControl);
      // A missing InPrecence key counts as on. Any stored value other than "1" counts as off.
      bool flag = !model.StartProperties.ContainsKey("InPrecence") || model.StartProperties["InPrecence"] == "1";
      ConstructObject.ElementDictionary elementDictionary2 = new ConstructObject.ElementDictionary
      {
        key = "InPrecence",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = flag,
        keyToggle = "0",
        nameToggle = "InPrecence"
      };
      elementDictionary2.OnChange += InPrecence_OnChange;
      array.Add(elementDictionary2);
      InPrecence_OnChange(flag);
      elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "Name",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.Name,
        keyCode = KeyCode.Alpha1
      };
      elementDictionary.OnChange += Name_OnChange;
      array.Add(elementDictionary);
      SetName(model.Name);
      // Name_OnChange sets nameObject as well as calling SetName, so nameObject follows the
      // model's name. IsFull depends on nameObject.
      Name_OnChange(model.Name);
      elementDictionary = new ConstructObject.ElementDictionary
      {
        key = "Direction",
        typeElement = MainControllerConstructor.TypeElement.DropDown,
        values = new List<string>
        {
          "none",
          "Север",
          "Восток",
          "Юг",
          "Запад"
        },
        IndexValue = int.Parse(model.StartProperties["Direction"]),
        keyCode = KeyCode.Alpha2
      };
      elementDictionary.OnChange += Direct_OnChange;
      array.Add(elementDictionary);
      Direct_OnChange(elementDictionary.IndexValue);
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "HP",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.StartProperties["HP"],
        keyCode = KeyCode.Alpha3
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "Charge",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.StartProperties["Charge"],
        keyCode = KeyCode.Alpha4
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessMemoryCells",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.StartProperties["AccessMemoryCells"],
        keyCode = KeyCode.Alpha5
      });
      // When RequiredCells is absent, it takes the value of AccessMemoryCells.
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "RequiredCells",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.StartProperties.ContainsKey("RequiredCells") ? model.StartProperties["RequiredCells"] : model.StartProperties["AccessMemoryCells"],
        keyCode = KeyCode.Alpha5
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "Repairs",
        typeElement = MainControllerConstructor.TypeElement.InputField,
        Value = model.StartProperties["Repairs"],
        keyCode = KeyCode.Alpha6
      });
      // Adds back the half unit that GetObject subtracts, so a save followed by a reload leaves
      // the object at the same coordinates.
      SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));
      // All flags are cleared first, so only the ids listed in the model switch anything on.
      moveForward = false;
      turnLeft = false;
      turnRight = false;
      jump = false;
      activate = false;
      repairs = false;
      _function = false;
      _for = false;
      _while = false;
      _if = false;
      _ifElse = false;
      // Splitting an empty list gives one empty token, which matches no case, so every command
      // stays off. Unknown ids are skipped, and a repeated id just sets the same flag again.
      string[] array2 = model.StartProperties["AccessCommands"].Split(new char[]
      {
        ','
      });
      for (int i = 0; i < array2.Length; i++)
      {
        switch (array2[i])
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
          case "24":
            repairs = true;
            continue;
        }
      }
      // AccessConstructions is optional: when it is absent, every construction flag stays false.
      if (model.StartProperties.ContainsKey("AccessConstructions"))
      {
        string[] array3 = model.StartProperties["AccessConstructions"].Split(new char[]
        {
          ','
        });
        for (int j = 0; j < array3.Length; j++)
        {
          switch (array3[j])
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
      // The toggles take IsOn from the parsed flags and use the same ids as InitialDictionary, so
      // ToDictionary writes each choice back unchanged.
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = moveForward,
        keyToggle = "1",
        nameToggle = "Шаг вперёд"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = turnLeft,
        keyToggle = "2",
        nameToggle = "Поворот налево"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = turnRight,
        keyToggle = "3",
        nameToggle = "Поворот направо"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = jump,
        keyToggle = "4",
        nameToggle = "Прыжок"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = activate,
        keyToggle = "5",
        nameToggle = "Активация"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessCommands",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = repairs,
        keyToggle = "24",
        nameToggle = "Починка"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = _for,
        keyToggle = "0",
        nameToggle = "For"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = _while,
        keyToggle = "1",
        nameToggle = "While"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = _if,
        keyToggle = "2",
        nameToggle = "If"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = _ifElse,
        keyToggle = "3",
        nameToggle = "IfElse"
      });
      array.Add(new ConstructObject.ElementDictionary
      {
        key = "AccessConstructions",
        typeElement = MainControllerConstructor.TypeElement.Toggle,
        IsOn = _function,
        keyToggle = "4",
        nameToggle = "Function"
      });
    }

    /// <summary>
    /// Checks that the name is not empty and that HP, Charge and AccessMemoryCells parse as int. It
    /// returns false on the first problem and reports its message through
    /// MainControllerConstructor.AddErrorText.
    /// </summary>
    public override bool IsFull()
    {
      bool result = true;
      List<string> list = new List<string>();
      // A loop that runs once serves as a block that can be left with break. The first failure
      // stops the remaining checks, so at most one message is reported. For example, HP "abc"
      // gives only the HP message and returns false, even if Charge is also invalid.
      for (int i = 0; i < 1; i++)
      {
        int num;
        if (nameObject == string.Empty)
        {
          result = false;
          list.Add("Repairer: Имя не указано");
          break;
        }
        // The parsed number is discarded: only whether it parses matters, so values such as -5
        // pass.
        if (!int.TryParse(GetElement("HP").Value, out num))
        {
          result = false;
          list.Add(nameObject + ": HP не коректно");
          break;
        }
        if (!int.TryParse(GetElement("Charge").Value, out num))
        {
          result = false;
          list.Add(nameObject + ": Charge не коректно");
          break;
        }
        if (!int.TryParse(GetElement("AccessMemoryCells").Value, out num))
        {
          result = false;
          list.Add(nameObject + ": AccessMemoryCells не коректно");
          break;
        }
      }
      if (!result)
      {
        foreach (string current in list)
        {
          MainControllerConstructor.AddErrorText(current);
        }
      }
      return result;
    }

    /// <summary>
    /// Serializes this object through GetObject, appends Clone to the name, and spawns a new
    /// Repairer from that model. Initial(model) then sets the copy's position from the model's
    /// truncated StartPosition plus 0.5. For example, "A" at x 3.5 becomes "AClone" at x 3.5.
    /// </summary>
    public override ConstructObject GetCloneObject(GameObject parent)
    {
      TRepairer trepairer = GetObject() as TRepairer;
      trepairer.Name += "Clone";
      return Initial(parent, GetPosition, trepairer);
    }
  }
}
