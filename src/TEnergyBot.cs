/*
 * Controls a grid bot that moves, turns, uses teleports and switches, and passes stored energy to
 * other players or to itself. Initial builds the working property strings, command permissions and
 * view subscriptions. Do then runs one command per call, charges its energy cost and updates
 * position, direction, charge or capacity in Properties. Afterwards it publishes spent energy, a
 * log line and variable updates through the buffer. All numeric state lives as strings in
 * Properties and is parsed and written back on every step. ResetObject restores the copy that
 * Initial saved in StartProperties.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

public class TEnergyBot : TPlayer
{
  /// <summary>
  /// Static table that lists the six bot commands, each mapped to false.
  /// </summary>
  public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool>{
        {Commands.cmdMoveForward, false},
        {Commands.cmdTurnLeft, false},
        {Commands.cmdTurnRight, false},
        {Commands.cmdActivate, false},
        {Commands.cmdRecharge, false},
        {Commands.cmdSelfRecharge, false}
    };

  private string CurrentCapacityRealSTR;
  private string MaxCurrentCapacityRealSTR;

  public TEnergyBot() : base()
  {
    Type = TypeGameObject.tgoEnergyBot;
  }

  /// <summary>
  /// When _Trans is null a Carriage(0) is used instead, so later calls on TransPlayer do not need a
  /// null check. Every Commands value starts as not permitted. Countdown at int.MaxValue means in
  /// practice the step limit is never reached.
  /// </summary>
  public TEnergyBot(Carriage _Trans, Position _CurPostion, string _Index) : base()
  {
    isControl = true;
    active = false;
    Type = TypeGameObject.tgoEnergyBot;
    if (_Trans == null)
    {
      TransPlayer = new Carriage(0);
    }
    else
    {
      TransPlayer = _Trans;
    }
    StartPosition = _CurPostion;
    CurPosition = StartPosition;
    IndexObject = _Index;
    active = true;
    Properties = new Dictionary<string, string>();
    AccessCommand = new Dictionary<Commands, bool>();

    // Every enum member gets a key, so the AccessCommand[c] lookups in Initial and Do cannot miss.
    foreach (int i in Enum.GetValues(typeof(Commands)))
    {
      AccessCommand.Add((Commands)i, false);
    }

    Countdown = int.MaxValue;
    ListSensors = new Dictionary<TypeSensors, Sensor>();
  }

  /// <summary>
  /// Rebuilds the same collections and defaults as the full constructor, for bots set up only
  /// through Initial.
  /// </summary>
  private void InitializationJSON()
  {
    Type = TypeGameObject.tgoEnergyBot;
    Properties = new Dictionary<string, string>();
    AccessCommand = new Dictionary<Commands, bool>();
    foreach (int i in Enum.GetValues(typeof(Commands)))
    {
      AccessCommand.Add((Commands)i, false);
    }

    Countdown = int.MaxValue;
    ListSensors = new Dictionary<TypeSensors, Sensor>();
  }

  /// <summary>
  /// Builds a payload tagged with the bot id and publishes it as on_EnergyBot_Event. Movement
  /// events carry the new Position or Direction in value.
  /// </summary>
  protected void Notify(EnergyBotKeyEvents key, object value = null)
  {
    bool newExec = false;
    Dictionary<string, object> d = new Dictionary<string, object>();
    d.Add("id", IndexObject);
    switch (key)
    {
      case EnergyBotKeyEvents.on_Walk:
        d.Add("Position", value);
        newExec = true;
        break;

      case EnergyBotKeyEvents.on_TurnRight:
        d.Add("Direction", value);
        newExec = true;
        break;

      case EnergyBotKeyEvents.on_TurnLeft:
        d.Add("Direction", value);
        newExec = true;
        break;

      case EnergyBotKeyEvents.none:
        break;
      case EnergyBotKeyEvents.on_ToIdle:
        newExec = true;
        break;
      case EnergyBotKeyEvents.on_Warning:
        newExec = true;
        break;
      case EnergyBotKeyEvents.on_Teleport:
        d.Add("Position", value);
        newExec = true;
        break;
      case EnergyBotKeyEvents.on_Dying:
        newExec = true;
        break;
      case EnergyBotKeyEvents.on_Recharge:
        newExec = true;
        break;
      case EnergyBotKeyEvents.on_SelfRecharge:
        newExec = true;
        break;
      // The three value-change cases publish their own view event and return early, so they also
      // skip the fast-start filter.
      case EnergyBotKeyEvents.on_ChangeValueCharge:
        Dictionary<string, object> d2 = new Dictionary<string, object>();
        d2.Add("id", IndexObject);
        d2.Add("value", Properties["Charge"]);
        d2.Add("max", Properties["MaxCharge"]);
        buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, d2);
        return;
      case EnergyBotKeyEvents.on_ChangeValueHP:
        d2 = new Dictionary<string, object>();
        d2.Add("id", IndexObject);
        d2.Add("value", Properties["HP"]);
        d2.Add("max", Properties["MaxHP"]);
        buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, d2);
        return;
      // MaxCurrentCapacity is optional. If Initial found no entry for it, the view receives "100"
      // as the maximum.
      case EnergyBotKeyEvents.on_ChangeValueEnergy:
        string max;
        if (!Properties.TryGetValue(MaxCurrentCapacityRealSTR, out max))
        {
          max = "100";
        }
        d2 = new Dictionary<string, object>();
        d2.Add("id", IndexObject);
        d2.Add("value", Properties[CurrentCapacityRealSTR]);
        d2.Add("max", max);
        buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsBattery, d2);
        return;
    }
    if (newExec && ExecutionController.isFastStart)
    {
      return;
    }
    d.Add("key", key);
    buffer.Notify(keyEvents.on_EnergyBot_Event, d);
  }

  /// <summary>
  /// PropertiesString is the same dictionary as StartProperties, so the defaults and key renames
  /// below are made in the caller's dictionary. InitialMemory and InitializationJSON run first, so
  /// AccessCommand exists before permissions are applied.
  /// </summary>
  public override void Initial(ref Dictionary<string, string> PropertiesString)
  {
    StartProperties = PropertiesString;
    InitialMemory();
    InitializationJSON();

    // A missing HP defaults to "100", and a missing MaxHP copies HP. For example, HP "40" alone
    // gives MaxHP "40".
    string max;
    if (!PropertiesString.TryGetValue("HP", out max))
    {
      PropertiesString.Add("HP", "100");
    }
    if (!PropertiesString.TryGetValue("MaxHP", out max))
    {
      PropertiesString.Add("MaxHP", PropertiesString["HP"]);
    }
    CurrentCapacityRealSTR = "CurrentCapacity";
    string s;
    // If "CurrentCapacity" is missing, an entry under the alternate spelling of the key is moved
    // to the canonical key. Otherwise the key is added with "100", so Do can always parse
    // Properties[CurrentCapacityRealSTR].
    if (!StartProperties.TryGetValue(CurrentCapacityRealSTR, out s))
    {
      if (StartProperties.TryGetValue("CurrentСapacity", out s))
      {
        StartProperties.Remove("CurrentСapacity");
        StartProperties.Add("CurrentCapacity", s);
        CurrentCapacityRealSTR = "CurrentCapacity";
      }
      else if (!StartProperties.TryGetValue("CurrentCapacity", out s))
      {
        CurrentCapacityRealSTR = "CurrentCapacity";
        StartProperties.Add("CurrentCapacity", "100");
      }
      else
      {
        CurrentCapacityRealSTR = "CurrentCapacity";
      }
    }
    MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
    // The max key is renamed only when the alternate spelling is present, and no default is added.
    if (!StartProperties.TryGetValue(MaxCurrentCapacityRealSTR, out s) && (StartProperties.TryGetValue("MaxCurrentСapacity", out s)))
    {
      StartProperties.Remove("MaxCurrentСapacity");
      StartProperties.Add("MaxCurrentCapacity", s);
      MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
    }
    StartProperties = PropertiesString;
    Properties = new Dictionary<string, string>(StartProperties);
    // AccessCommands is required. It is a comma list of Commands enum numbers, and each listed
    // number is switched on, so "0,2" permits only the commands with values 0 and 2.
    foreach (string num in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
    {
      AccessCommand[(Commands)int.Parse(num)] = true;
    }
    InitialSensors();
    // Replaces Properties with a fresh copy of StartProperties after sensor setup.
    Properties = new Dictionary<string, string>(StartProperties);

    // When the view interface resets, this handler re-sends the HP, charge and energy bars, but
    // only while activeEvents is still true.
    Delegate m = new MethodContainer(
      (object data) =>
      {
        if (activeEvents)
        {
          Notify(EnergyBotKeyEvents.on_ChangeValueHP);
          Notify(EnergyBotKeyEvents.on_ChangeValueCharge);
          Notify(EnergyBotKeyEvents.on_ChangeValueEnergy);
        }
      });
    buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, m);
    {
      // Once all views unsubscribe, this turns off activeEvents so the reset handler above stops
      // pushing values.
      Delegate d = new MethodContainer(
      (object data) =>
      {
        activeEvents = false;
      });
      buffer.Subscribe(keyEvents.on_UnsubscribeAllView, d);
    }
  }

  /// <summary>
  /// Subtracts damage and clamps at zero, which also deactivates the bot. For example, HP 10 with
  /// damage 15 is stored as "0" and active becomes false.
  /// </summary>
  public override void DamageHP(int _Damage)
  {
    int _HP = int.Parse(Properties["HP"]);
    _HP -= _Damage;
    if (_HP <= 0)
    {
      _HP = 0;
      active = false;
    }
    Properties["HP"] = _HP.ToString();
  }

  /// <summary>
  /// Same clamp-and-deactivate rule applied to Charge.
  /// </summary>
  public override void DamageCharge(int _Damage)
  {
    int _Charge = int.Parse(Properties["Charge"]);
    _Charge -= _Damage;
    if (_Charge <= 0)
    {
      _Charge = 0;
      active = false;
    }
    Properties["Charge"] = _Charge.ToString();
  }

  public override void EnergyChanged()
  {
    Notify(EnergyBotKeyEvents.on_ChangeValueEnergy);
  }

  public override void HPChanged()
  {
    Notify(EnergyBotKeyEvents.on_ChangeValueHP);
  }

  /// <summary>
  /// Turns the facing in Properties["Direction"] into the absolute move command that Map.GoPosition
  /// expects, so "forward" goes north, east, south or west. Any other value falls back to
  /// cmdMoveForward.
  /// </summary>
  public Commands ToMoveForward()
  {
    string dir = Properties["Direction"];
    Directions d = (Directions)int.Parse(dir);
    Commands c = Commands.cmdMoveForward;
    switch (d)
    {
      case Directions.dirNorth:
        c = Commands.cmdMoveForward;
        break;
      case Directions.dirEast:
        c = Commands.cmdMoveRight;
        break;
      case Directions.dirSouth:
        c = Commands.cmdMoveBackward;
        break;
      case Directions.dirWest:
        c = Commands.cmdMoveLeft;
        break;
    }
    return c;
  }

  /// <summary>
  /// Restores the start state: a property copy, a new Position built from StartPosition, a reset
  /// carriage and zero total spent charge. The bot is left inactive.
  /// </summary>
  public override void ResetObject(TLevel level)
  {
    ResetPositionMap(level.map);
    Properties = new Dictionary<string, string>(StartProperties);
    CurPosition = new Position(StartPosition);
    TransPlayer.ResetPosition(true);
    active = false;
    SpentChargeAll = 0;
  }

  /// <summary>
  /// Returns true only when the carriage has no command (cmdNone). A forbidden command returns
  /// false with no cost, log or countdown step. Every executed command, successful or not, returns
  /// false.
  /// </summary>
  public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
  {
    Commands c = TransPlayer.GetCommand(ArrayObject);
    if (c == Commands.cmdNone)
    {
      return true;
    }
    if (!AccessCommand[c]) { return false; }
    TCube cub;
    PositionCor poleCor = TransPlayer.ShowPosition();
    int _Charge = int.Parse(Properties["Charge"]);
    int MaxCharge = int.Parse(Properties["MaxCharge"]);
    // CommandEnergyCosts holds comma-separated "command=cost" pairs. For example, "0=1,1=2"
    // charges 1 for command 0 and 2 for command 1. A permitted command that is missing here throws
    // at dictCommand[c].
    string[] massCommands = Properties["CommandEnergyCosts"].Split(',');
    Directions d = (Directions)int.Parse(Properties["Direction"]);
    Dictionary<Commands, int> dictCommand = new Dictionary<Commands, int>();
    string[] temp = null;
    foreach (string s in massCommands)
    {
      temp = s.Split('=');
      dictCommand.Add((Commands)int.Parse(temp[0]), int.Parse(temp[1]));
    }
    // ResCharge collects this step's energy cost for the spent-energy event. _break and
    // _failureReason feed the log line written after the switch.
    int ResCharge = 0;
    int chargeBot = 0;
    int maxBotCharge = 0;
    int botForUpCharge = 0;
    int CurrentCapacity = int.Parse((Properties[CurrentCapacityRealSTR]));
    TPlayer temporary = null;
    bool _break = false;
    string _failureReason = string.Empty;
    switch (c)
    {
      case Commands.cmdMoveForward:
        // In every case the cost is taken before the action is tried, so a blocked move or an
        // empty activation still spends charge.
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // The target cube must exist, have no relief and pass CheckOutObjectCube. The cube below
          // it must be solid (rlfCube), otherwise the bot does not move.
          if (Map.GoPosition(CurPosition, ToMoveForward(), out cub, false) && cub.CurrentRelief == Reliefs.rlfNone
                    && CheckOutObjectCube(ref cub, ref ArrayObject))
          {
            if (Map.ToPositionCube(cub.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
            {
              // The bot's Name is moved from the old cube's object list to the new one, so map
              // lookups by cube find it in its new place.
              Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
              Map.ToPositionCube(cub.CurPosition).AddObject(Properties["Name"]);
              CurPosition = cub.CurPosition;
              Notify(EnergyBotKeyEvents.on_Walk, CurPosition);
            }
            else
            {
              _break = true;
              _failureReason = "Препятствие";
            }
          }
          else
          {
            _break = true;
            _failureReason = "Препятствие";
          }
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      case Commands.cmdTurnLeft:
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // Left turn steps the enum down and wraps North to West, so West and North are treated
          // as the two ends of the direction range.
          if (d == Directions.dirNorth)
          {
            d = Directions.dirWest;
          }
          else
          {
            d = d - 1;
          }
          Properties["Direction"] = ((int)d).ToString();
          Notify(EnergyBotKeyEvents.on_TurnLeft, d);
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      case Commands.cmdTurnRight:
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // Right turn is the mirror case: it steps up and wraps West back to North.
          if (d == Directions.dirWest)
          {
            d = Directions.dirNorth;
          }
          else
          {
            d = d + 1;
          }
          Properties["Direction"] = ((int)d).ToString();
          Notify(EnergyBotKeyEvents.on_TurnRight, d);
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      case Commands.cmdActivate:
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // Passing cmdNone makes GoPosition look at the bot's own cube. Only the first teleport
          // or switch found there is used, because each branch leaves the loop with break.
          if (Map.GoPosition(CurPosition, Commands.cmdNone, out cub, false))
          {
            bool go = false;
            foreach (string index in cub.MasNamebject)
            {
              if (ArrayObject[index].Type == TypeGameObject.tgoTeleport)
              {
                go = true;
                TTeleport teleport = ArrayObject[index] as TTeleport;
                // The destination is the position of the object whose index the teleport returns.
                // The bot moves there only if that cube passes CheckOutObjectCube.
                Position pos = ArrayObject[teleport.GetIndexTeleport()].CurPosition;
                cub = Map.ToPositionCube(pos);
                if (CheckOutObjectCube(ref cub, ref ArrayObject))
                {
                  Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                  cub.AddObject(Properties["Name"]);
                  CurPosition = pos;
                  Notify(EnergyBotKeyEvents.on_Teleport, CurPosition);
                }
                else
                {
                  _break = true;
                  _failureReason = "Препятствие";
                }
                break;
              }
              else if (ArrayObject[index].Type == TypeGameObject.tgoSwitch)
              {
                go = true;
                TSWitch switchGO = ArrayObject[index] as TSWitch;
                switchGO.ApplySwitch(ref Map, ref ArrayObject);
                Notify(EnergyBotKeyEvents.on_PullArmDown, null);
                break;
              }
            }
            if (!go)
            {
              _break = true;
              _failureReason = "Пусто";
            }
          }
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      case Commands.cmdRecharge:
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // Recharge needs an empty-relief cube ahead, and it serves the first TPlayer there that
          // passes the condition below.
          if (Map.GoPosition(CurPosition, ToMoveForward(), out cub, false)
              && cub.CurrentRelief == Reliefs.rlfNone)
          {
            bool go = false;
            foreach (string index in cub.MasNamebject)
            {
              if (ArrayObject[index] is TPlayer)
              {
                go = true;
                temporary = ArrayObject[index] as TPlayer;
                chargeBot = int.Parse(temporary.Properties["Charge"]);
                maxBotCharge = int.Parse(temporary.Properties["MaxCharge"]);
                // Energy given is the target's deficit capped by this bot's CurrentCapacity. For
                // example, a target at 30 of 100 with capacity 50 gets 50, reaching 80, and
                // capacity drops to 0. The transfer also reactivates the target if it was
                // inactive.
                if (CurrentCapacity != 0 || chargeBot != maxBotCharge)
                {
                  botForUpCharge = maxBotCharge - chargeBot;
                  if (botForUpCharge > CurrentCapacity)
                  {
                    botForUpCharge = CurrentCapacity;
                  }
                  chargeBot += botForUpCharge;
                  temporary.Properties["Charge"] = chargeBot.ToString();
                  temporary.EnergyChanged();
                  CurrentCapacity -= botForUpCharge;
                  Properties[CurrentCapacityRealSTR] = CurrentCapacity.ToString();
                  if (!ArrayObject[index].active)
                  {
                    ArrayObject[index].active = true;
                  }
                  Notify(EnergyBotKeyEvents.on_Recharge);
                  Notify(EnergyBotKeyEvents.on_ChangeValueEnergy);
                  break;
                }
              }
            }
            if (!go)
            {
              _break = true;
              _failureReason = "Препятствие";
            }
          }
          else
          {
            _break = true;
            _failureReason = "Препятствие";
          }
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      case Commands.cmdSelfRecharge:
        if (_Charge >= dictCommand[c])
        {
          _Charge -= dictCommand[c];
          ResCharge += dictCommand[c];
          Properties["Charge"] = _Charge.ToString();
          // After the command cost is paid, the bot refills from its own capacity. For example,
          // MaxCharge 100, charge 60 and capacity 25 give charge 85 and capacity 0. When capacity
          // is 0 and the charge is already full, the step is logged as a failure.
          if (CurrentCapacity != 0 || _Charge != MaxCharge)
          {
            int charge = MaxCharge - _Charge;
            if (charge > CurrentCapacity)
            {
              charge = CurrentCapacity;
            }
            _Charge += charge;
            Properties["Charge"] = _Charge.ToString();
            CurrentCapacity -= charge;
            Properties[CurrentCapacityRealSTR] = CurrentCapacity.ToString();
            Notify(EnergyBotKeyEvents.on_SelfRecharge);
            Notify(EnergyBotKeyEvents.on_ChangeValueEnergy);
          }
          else
          {
            _break = true;
            _failureReason = "Препятствие";
          }
        }
        else
        {
          _break = true;
          _failureReason = "Препятствие";
        }
        break;

      default:
        break;
    }
    // SpentChargeAll accumulates the cost across steps until ResetObject clears it.
    if (ResCharge != 0)
    {
      SpentChargeAll += ResCharge;
      buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, ResCharge);
    }
    // A failed step is logged as a Warning with its reason, and the bot also sends on_Warning. A
    // successful step replaces the reason with the success text at Info level.
    LogsExecution.TypeMessage typeMess;
    if (_break)
    {
      typeMess = LogsExecution.TypeMessage.Warning;
      Notify(EnergyBotKeyEvents.on_Warning);
    }
    else
    {
      typeMess = LogsExecution.TypeMessage.Info;
      _failureReason = "Успешно.";
    }
    buffer.Notify(keyEvents.on_GamePlay_AddLogsExecution, new LogsExecution.LineData(typeMess, c, poleCor, this.IndexObject, currentQuant, _failureReason));

    // Running out of charge deactivates the bot even if the action itself succeeded.
    if (_Charge <= 0)
    {
      DeActive();
    }
    Notify(EnergyBotKeyEvents.on_ChangeValueCharge, _Charge);
    // The carriage storage is tagged with this bot's id before it is published, so variable
    // listeners know which bot it belongs to.
    TransPlayer._storage.SetPlayerId(IndexObject);
    buffer.Notify(keyEvents.on_Variables_Update, TransPlayer._storage);
    // Countdown limits how many executed steps the bot gets. Starting from int.MaxValue, it only
    // reaches zero if it was set lower elsewhere.
    Countdown--;
    if (Countdown == 0)
    {
      active = false;
    }
    return false;
  }
}
