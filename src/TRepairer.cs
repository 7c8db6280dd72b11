/*
 * Runs a repair robot on a grid map, driven one command per call from a carriage queue. Initial
 * fills in default stats, copies them as the live Properties and sets which commands are allowed.
 * Do then takes each queued command, charges its energy cost from Properties, and moves, turns,
 * activates, jumps or heals a neighbouring player. It reports results through the event buffer via
 * Notify and writes a log line. Stats live as strings in Properties and are parsed on each use;
 * ResetObject restores them from the StartProperties snapshot.
 */
using System.Collections.Generic;
using System;
using GalbeVia;

public class TRepairer : TPlayer
{
    /// <summary>
    /// Template for command permissions. Initial copies it into a new dictionary before changing
    /// values, so this shared static table itself stays all false.
    /// </summary>
    public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool>
    {
        {Commands.cmdMoveForward, false},
        {Commands.cmdTurnLeft, false},
        {Commands.cmdTurnRight, false},
        {Commands.cmdActivate, false},
        {Commands.cmdRepair, false}
    };

    /// <summary>
    /// A null carriage is replaced by an empty Carriage(0), so later code can use TransPlayer
    /// without null checks. Every value of Commands gets an entry in AccessCommand, all disabled.
    /// </summary>
    public TRepairer(Carriage _Trans, Position _CurPostion, string _Index) : base()
    {
        isControl = true;
        Type = TypeGameObject.tgoRepairer;
        if (_Trans == null)
            TransPlayer = new Carriage(0);
        else
            TransPlayer = _Trans;
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        active = false;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int value in Enum.GetValues(typeof(Commands)))
            AccessCommand.Add((Commands)value, false);
        // Countdown starts at Int32.MaxValue, far from the Countdown == 0 check at the end of Do.
        Countdown = Int32.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// Sets no fields; they are filled in when Initial runs, which calls InitializationJSON.
    /// </summary>
    public TRepairer() { }

    /// <summary>
    /// Rebuilds the containers the parameterized constructor would have made. Initial calls it
    /// after InitialMemory, so ListSensors is empty before sensors are loaded.
    /// </summary>
    private void InitializationJSON()
    {
        Carriage _Trans = new Carriage(0);
        Type = TypeGameObject.tgoRepairer;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int value in Enum.GetValues(typeof(Commands)))
            AccessCommand.Add((Commands)value, false);
        Countdown = Int32.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// StartProperties points at the caller's dictionary, so the defaults added below also show up
    /// in PropertiesString. Keys "Name", "AccessCommands", "Charge", "MaxCharge", "Direction" and
    /// "CommandEnergyCosts" get no default and must already be present, or the dictionary indexers
    /// throw.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartProperties = PropertiesString;

        InitialMemory();
        InitializationJSON();

        string value;
        if (!StartProperties.TryGetValue("HP", out value))
            StartProperties.Add("HP", "100");
        // MaxHP defaults to the HP value, which was already defaulted above. If both are missing,
        // both become "100".
        if (!StartProperties.TryGetValue("MaxHP", out value))
            StartProperties.Add("MaxHP", PropertiesString["HP"]);
        if (!StartProperties.TryGetValue("Repairs", out value))
            StartProperties.Add("Repairs", "3");

        // Properties is a separate copy, so damage and healing during play leave StartProperties
        // intact for ResetObject.
        Properties = new Dictionary<string, string>(StartProperties);
        AccessCommand = new Dictionary<Commands, bool>(allCommands);

        // AccessCommands is a comma list of integer command codes, for example "0,2". Empty
        // entries are skipped, and each code is enabled. A non-numeric entry makes int.Parse
        // throw.
        foreach (string access in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            AccessCommand[(Commands)int.Parse(access)] = true;
        }

        Name = StartProperties["Name"];
        activeEvents = true;
        CurPosition = StartPosition;
        Countdown = Int32.MaxValue;
        active = false;
        // прогружаем настройки датчиков
        InitialSensors();
        // Adds the detector after InitialSensors, into the ListSensors that InitializationJSON
        // emptied earlier in this call.
        ListSensors.Add(TypeSensors.SDetector, new SDetector());

        // When the view interface is reset, the three stat bars are pushed again, but only while
        // activeEvents is still true.
        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, new MethodContainer(delegate (object data)
        {
            if (activeEvents)
            {
                Notify(RepairerKeyEvents.on_ChangeValueHP);
                Notify(RepairerKeyEvents.on_ChangeValueEnergy);
                Notify(RepairerKeyEvents.on_ChangeValueRepairs);
            }
        }));
        // Once views unsubscribe, this flag silences the reset handler above. The direct Notify
        // calls elsewhere are not gated by it.
        buffer.Subscribe(keyEvents.on_UnsubscribeAllView, new MethodContainer(delegate (object data)
        {
            activeEvents = false;
        }));
    }

    public override void NotifyCompleted()
    {
        Notify(RepairerKeyEvents.on_Completed);
    }


    /// <summary>
    /// HP is clamped at 0. At 0 the robot goes inactive and on_Dying is raised. Example: HP 30,
    /// damage 50 gives 0 and a dying event.
    /// </summary>
    public override void DamageHP(int _Damage)
    {
        int HP = int.Parse(Properties["HP"]);
        HP -= _Damage;
        if (HP <= 0)
        {
            HP = 0;
            active = false;
            Notify(RepairerKeyEvents.on_Dying);
        }
        // Must be written before on_ChangeValueHP is sent. Notify reads Properties["HP"] itself
        // and ignores the value argument for that key.
        Properties["HP"] = HP.ToString();
        Notify(RepairerKeyEvents.on_ChangeValueHP, HP);
        Notify(RepairerKeyEvents.on_Damage);
    }


    /// <summary>
    /// Same clamping as DamageHP, but running out of charge only deactivates the robot and raises
    /// no dying event.
    /// </summary>
    public override void DamageCharge(int _Damage)
    {
        int Charge = int.Parse(Properties["Charge"]);
        Charge -= _Damage;
        if (Charge <= 0)
        {
            Charge = 0;
            active = false;
        }
        Properties["Charge"] = Charge.ToString();
        Notify(RepairerKeyEvents.on_ChangeValueEnergy, Charge);
    }


    /// <summary>
    /// Hooks for other objects to refresh this robot's bars. The Repair branch of Do calls
    /// HPChanged on the healed player.
    /// </summary>
    public override void EnergyChanged()
    {
        Notify(RepairerKeyEvents.on_ChangeValueEnergy);
    }

    public override void HPChanged()
    {
        Notify(RepairerKeyEvents.on_ChangeValueHP);
    }

    /// <summary>
    /// Turns the facing stored in Properties["Direction"] into an absolute map move for
    /// Map.GoPosition. Example: facing dirEast gives cmdMoveRight. A value outside the four cases
    /// stays cmdMoveForward.
    /// </summary>
    private Commands ToMoveForward()
    {
        string Direct = Properties["Direction"];
        Directions CurrentDirection = (Directions)int.Parse(Direct);
        Commands cmd = Commands.cmdMoveForward;
        switch (CurrentDirection)
        {
            case Directions.dirNorth: cmd = Commands.cmdMoveForward; break;
            case Directions.dirEast: cmd = Commands.cmdMoveRight; break;
            case Directions.dirSouth: cmd = Commands.cmdMoveBackward; break;
            case Directions.dirWest: cmd = Commands.cmdMoveLeft; break;
        }
        return cmd;
    }

    /// <summary>
    /// Returns the robot to its level start. It clears its map placement, restores stats from the
    /// StartProperties snapshot, copies the start position, and rewinds the carriage.
    /// SpentChargeAll is also zeroed.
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
    /// Routes an event either to the view bars or to the general on_Repairer_Event channel. The
    /// payload always carries "id", plus "Position" or "Direction" when the key has one.
    /// </summary>
    protected void Notify(RepairerKeyEvents key, object value = null)
    {
        bool imStartGame = false;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("id", IndexObject);
        Dictionary<string, object> param1, param2;
        // Cases that set imStartGame are dropped under ExecutionController.isFastStart. Keys not
        // listed here, such as on_Repair, are always sent.
        switch (key)
        {
            case RepairerKeyEvents.on_ToIdle:
            case RepairerKeyEvents.on_Warning:
            case RepairerKeyEvents.on_Start:
            case RepairerKeyEvents.on_Completed:
            case RepairerKeyEvents.on_Damage:
            case RepairerKeyEvents.on_Dying:
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_Walk:
                param.Add("Position", value);
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_TurnRight:
                param.Add("Direction", value);
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_TurnLeft:
                param.Add("Direction", value);
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_JumpUp:
                param.Add("Position", value);
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_JumpDown:
                param.Add("Position", value);
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_PullArmDown:
                imStartGame = true;
                break;
            case RepairerKeyEvents.on_Teleport:
                param.Add("Position", value);
                imStartGame = true;
                break;
            // The three ChangeValue keys send id, value and max straight to their own view events
            // and return early. They skip both the fast-start filter and the "key" field.
            case RepairerKeyEvents.on_ChangeValueEnergy:
                param1 = new Dictionary<string, object>();
                param1.Add("id", IndexObject);
                param1.Add("value", Properties["Charge"]);
                param1.Add("max", Properties["MaxCharge"]);
                param2 = param1;
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, param2);
                return;
            case RepairerKeyEvents.on_ChangeValueHP:
                param1 = new Dictionary<string, object>();
                param1.Add("id", IndexObject);
                param1.Add("value", Properties["HP"]);
                param1.Add("max", Properties["MaxHP"]);
                Dictionary<string, object> param_2 = param1;
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, param_2);
                return;
            case RepairerKeyEvents.on_ChangeValueRepairs:
                param1 = new Dictionary<string, object>();
                param1.Add("id", IndexObject);
                param1.Add("value", Properties["Repairs"]);
                // The repairs bar always gets "100" as its maximum, whatever the starting Repairs
                // count.
                param1.Add("max", "100");
                Dictionary<string, object> param_3 = param1;
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsRepairs, param_3);
                return;
        }
        if (imStartGame && ExecutionController.isFastStart)
            return;
        param.Add("key", key);
        buffer.Notify(keyEvents.on_Repairer_Event, param);
    }

    /// <summary>
    /// Pushes all three bars to the view at once, reading the current Properties values.
    /// </summary>
    public void RefreshValues()
    {
        Notify(RepairerKeyEvents.on_ChangeValueHP);
        Notify(RepairerKeyEvents.on_ChangeValueEnergy);
        Notify(RepairerKeyEvents.on_ChangeValueRepairs);
    }

    /// <summary>
    /// Runs one command per call. It returns true only when the carriage yields cmdNone, meaning
    /// the program is finished. Every executed command, successful or not, returns false.
    /// </summary>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
    {
        bool isWarning = false;

        // on_Start is raised before the command is taken, while the carriage still reports its
        // start position.
        if (TransPlayer.isStartPosition)
            Notify(RepairerKeyEvents.on_Start);

        Commands cmd = TransPlayer.GetCommand(ArrayObject);
        if (cmd == Commands.cmdNone)
        {
            Notify(RepairerKeyEvents.on_Completed);
            return true;
        }
        // The carriage position is captured before GetCommand's result is carried out and is
        // attached to the log line below.
        PositionCor positionCor = TransPlayer.ShowPosition();
        string msgInfo = string.Empty;
        Position newPositionTeleport;
        TCube curCube, nextCube;
        // Sums the energy actually spent on this call, for the spent-energy event and
        // SpentChargeAll.
        int charge_X = 0;

        int Charge = int.Parse(Properties["Charge"]);
        int ChargeMax = int.Parse(Properties["MaxCharge"]);
        int Repairs = int.Parse(Properties["Repairs"]);
        // CommandEnergyCosts is a comma list of "code=cost" pairs. For example, "0=1,4=3" maps
        // command 0 to cost 1 and command 4 to cost 3. Pairs whose cost is not an integer are
        // skipped. A pair without "=" or a repeated code throws.
        string[] CommandEnergyCostsAll = Properties["CommandEnergyCosts"].Split(',');
        Directions CurrentDirection = (Directions)int.Parse(Properties["Direction"]);

        Dictionary<Commands, int> CommandEnergyCosts = new Dictionary<Commands, int>();
        string[] massValue = null;
        foreach (string one in CommandEnergyCostsAll)
        {
            massValue = one.Split('=');
            int charge;
            if (int.TryParse(massValue[1], out charge))
                CommandEnergyCosts.Add((Commands)int.Parse(massValue[0]), int.Parse(massValue[1]));
        }
        {
            // Each branch looks up CommandEnergyCosts[cmd], so a command with no listed cost
            // throws KeyNotFoundException. A command not handled here spends nothing and is logged
            // as successful.
            switch (cmd)
            {

                case Commands.cmdMoveForward:
                    // Move, turn, activate and jump charge their cost before checking the target,
                    // so a blocked attempt still uses energy.
                    if (Charge >= CommandEnergyCosts[cmd])
                    {
                        Charge -= CommandEnergyCosts[cmd];
                        charge_X += CommandEnergyCosts[cmd];
                        Properties["Charge"] = Charge.ToString();
                        // The forward cell must exist, have no relief, and pass
                        // CheckOutObjectCube.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out curCube, false) && curCube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref curCube, ref ArrayObject))
                        {
                            // The cell below the target must be solid, so the robot cannot walk
                            // off a ledge. A drop has to go through cmdJump.
                            if (Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                            {
                                // The robot's name is moved between map cells so the map and
                                // CurPosition stay in step.
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);

                                CurPosition = curCube.CurPosition;
                                Notify(RepairerKeyEvents.on_Walk, CurPosition);
                            }
                            else
                            {
                                isWarning = true;
                                msgInfo = "Препятствие";
                            }
                        }
                        else
                        {
                            isWarning = true;
                            msgInfo = "Препятствие";
                        }

                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Нет энергии";
                    }
                    break;

                case Commands.cmdTurnLeft:
                    if (Charge >= CommandEnergyCosts[cmd])
                    {
                        Charge -= CommandEnergyCosts[cmd];
                        charge_X += CommandEnergyCosts[cmd];
                        Properties["Charge"] = Charge.ToString();
                        // Turning left from dirNorth wraps to dirWest; any other facing steps to
                        // the previous enum value. The turn-right branch mirrors this. Both rely
                        // on the four directions being consecutive values.
                        if (CurrentDirection == Directions.dirNorth)
                            CurrentDirection = Directions.dirWest;
                        else CurrentDirection--;
                        Properties["Direction"] = ((int)CurrentDirection).ToString();
                        Notify(RepairerKeyEvents.on_TurnLeft, CurrentDirection);
                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Нет энергии";
                    }
                    break;

                case Commands.cmdTurnRight:
                    if (Charge >= CommandEnergyCosts[cmd])
                    {
                        Charge -= CommandEnergyCosts[cmd];
                        charge_X += CommandEnergyCosts[cmd];
                        Properties["Charge"] = Charge.ToString();
                        if (CurrentDirection == Directions.dirWest)
                            CurrentDirection = Directions.dirNorth;
                        else CurrentDirection++;
                        Properties["Direction"] = ((int)CurrentDirection).ToString();
                        Notify(RepairerKeyEvents.on_TurnRight, CurrentDirection);
                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Нет энергии";
                    }
                    break;

                case Commands.cmdActivate:
                    if (Charge >= CommandEnergyCosts[cmd])
                    {
                        Charge -= CommandEnergyCosts[cmd];
                        charge_X += CommandEnergyCosts[cmd];
                        Properties["Charge"] = Charge.ToString();
                        // cmdNone asks GoPosition for the robot's own cell, so activation works on
                        // objects sharing that cell.
                        if (Map.GoPosition(CurPosition, Commands.cmdNone, out curCube, false))
                        {
                            bool IamAllright = false;
                            foreach (var item in curCube.MasNamebject)
                            {
                                if (ArrayObject[item].Type == TypeGameObject.tgoTeleport)
                                {
                                    IamAllright = true;
                                    TTeleport tp = ArrayObject[item] as TTeleport;
                                    // The destination is the current position of the partner
                                    // object named by GetIndexTeleport. The robot only moves if
                                    // that cell passes CheckOutObjectCube.
                                    newPositionTeleport = ArrayObject[tp.GetIndexTeleport()].CurPosition;
                                    curCube = Map.ToPositionCube(newPositionTeleport);
                                    if (CheckOutObjectCube(ref curCube, ref ArrayObject))
                                    {
                                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                        curCube.AddObject(Properties["Name"]);
                                        CurPosition = newPositionTeleport;
                                        Notify(RepairerKeyEvents.on_Teleport, CurPosition);
                                    }
                                    else
                                    {
                                        isWarning = true;
                                        msgInfo = "Препятствие";
                                    }
                                    // The loop stops after the first teleport. Switches or lamps
                                    // listed after it on the same cell are not triggered, though
                                    // ones listed before it already were.
                                    break;
                                }
                                else if (ArrayObject[item].Type == TypeGameObject.tgoSwitch)
                                {
                                    IamAllright = true;
                                    TSWitch tswitch = ArrayObject[item] as TSWitch;
                                    tswitch.ApplySwitch(ref Map, ref ArrayObject);
                                    Notify(RepairerKeyEvents.on_PullArmDown);
                                }
                                if (ArrayObject[item].Type == TypeGameObject.tgoLamp)
                                {
                                    IamAllright = true;
                                    TLamp clamp = ArrayObject[item] as TLamp;
                                    clamp.Action(ref Map, ref ArrayObject, Actions.actNone);
                                    Notify(RepairerKeyEvents.on_PullArmDown);

                                }
                            }
                            // If no teleport, switch or lamp was found, the warning text is the
                            // "empty" message.
                            if (!IamAllright)
                            {
                                isWarning = true;
                                msgInfo = "Пусто";
                            }
                        }
                        else
                        {
                            isWarning = true;
                            msgInfo = "Препятствие";
                        }
                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Нет энергии";
                    }
                    break;

                case Commands.cmdJump:
                    if (Charge >= CommandEnergyCosts[cmd])
                    {
                        Charge -= CommandEnergyCosts[cmd];
                        charge_X += CommandEnergyCosts[cmd];
                        Properties["Charge"] = Charge.ToString();
                        // A jump starts from the forward cell, which must pass CheckOutObjectCube
                        // whether it is solid or empty.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out curCube, false) && CheckOutObjectCube(ref curCube, ref ArrayObject))
                        {
                            // A solid forward cell means jumping up onto it. The cell above must
                            // be free of relief and pass CheckOutObjectCube.
                            if (curCube.CurrentRelief == Reliefs.rlfCube)
                            {
                                if (Map.GoPosition(curCube.CurPosition.Top(), Commands.cmdNone, out curCube, false) && curCube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref curCube, ref ArrayObject)
                                    )
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = curCube.CurPosition;
                                    Notify(RepairerKeyEvents.on_JumpUp, CurPosition);
                                }
                                else
                                {
                                    isWarning = true;
                                    msgInfo = "Препятствие";
                                }
                            }
                            else if (curCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                if (Map.GoPosition(curCube.CurPosition.Bottom(), Commands.cmdNone, out curCube, false) && curCube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref curCube, ref ArrayObject))
                                {
                                    bool IamAllright = true;
                                    // Falls cell by cell until the next cell down has relief.
                                    // Example: forward cell F is empty, with empty B1 and B2 below
                                    // it and a cube under B2. The robot lands on B2. Hitting a
                                    // blocking object or the map edge cancels the whole jump.
                                    while (true)
                                    {
                                        if (Map.GoPosition(curCube.CurPosition.Bottom(), Commands.cmdNone, out nextCube, false))
                                        {
                                            if (nextCube.CurrentRelief != Reliefs.rlfNone)
                                                break;
                                            else if (!CheckOutObjectCube(ref nextCube, ref ArrayObject))
                                            {
                                                IamAllright = false;
                                                break;
                                            }
                                            else
                                                curCube = nextCube;
                                        }
                                        else
                                        {
                                            IamAllright = false;
                                            break;
                                        }

                                    } //while
                                    if (IamAllright)
                                    {
                                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                        Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                        CurPosition = curCube.CurPosition;
                                        Notify(RepairerKeyEvents.on_JumpDown, CurPosition);
                                    }
                                    else
                                    {
                                        isWarning = true;
                                        msgInfo = "Препятствие";
                                    }
                                }
                                else
                                {
                                    isWarning = true;
                                    msgInfo = "Препятствие";
                                }

                            }
                            else
                            {
                                isWarning = true;
                                msgInfo = "Препятствие";
                            }

                        }
                        else
                        {
                            isWarning = true;
                            msgInfo = "Препятствие";
                        }


                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Нет энергии";
                    }
                    break;

                case Commands.cmdRepair:
                    // Unlike the other commands, energy is charged only after a heal actually
                    // happens. Without enough charge the warning text is the obstacle message.
                    if (Charge >= CommandEnergyCosts[cmd])  //хватает ли энергии
                    {
                        // The forward cell must have no relief. Only TPlayer objects in it count
                        // as targets.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out curCube, false) && curCube.CurrentRelief == Reliefs.rlfNone)
                        {
                            bool isBackWarning = false;
                            foreach (var item in curCube.MasNamebject)
                            {
                                if (ArrayObject[item] is TPlayer)
                                {
                                    isBackWarning = true;
                                    TPlayer player = ArrayObject[item] as TPlayer;
                                    int HP = int.Parse(player.Properties["HP"]);
                                    int HPMax = int.Parse(player.Properties["MaxHP"]);
                                    // Healing needs a repair left and a target below full HP. The
                                    // heal is the missing HP capped at half of MaxHP, using
                                    // integer division. Example: MaxHP 100, HP 20: missing 80 is
                                    // capped to 50, so HP becomes 70.
                                    if (Repairs != 0 && HP != HPMax)
                                    {
                                        Charge -= CommandEnergyCosts[cmd];
                                        charge_X += CommandEnergyCosts[cmd];
                                        Properties["Charge"] = Charge.ToString();
                                        int _HP = HPMax - HP;
                                        if (_HP > HPMax / 2)
                                            _HP = HPMax / 2;
                                        HP += _HP;
                                        player.Properties["HP"] = HP.ToString();
                                        Repairs--;
                                        Properties["Repairs"] = Repairs.ToString();
                                        // A healed player that had gone inactive, for example at 0
                                        // HP, is made active again.
                                        if (!ArrayObject[item].active)
                                            ArrayObject[item].active = true;
                                        Notify(RepairerKeyEvents.on_Repair);
                                        player.HPChanged();
                                        // At most one player is healed per command, and one repair
                                        // is used up.
                                        break;
                                    }
                                    else
                                    {
                                        isWarning = true;
                                        msgInfo = "Некого лечить";
                                    }
                                }
                            }
                            // isBackWarning records that some player was present. With no player
                            // at all, the message is the obstacle text rather than "no one to
                            // heal".
                            if (!isBackWarning)
                            {
                                isWarning = true;
                                msgInfo = "Препятствие";
                            }
                        }
                        else
                        {
                            isWarning = true;
                            msgInfo = "Препятствие";
                        }
                    }
                    else
                    {
                        isWarning = true;
                        msgInfo = "Препятствие";
                    }
                    break;
            } // switch
        }

        // Only spent energy is reported. A zero-cost or unpaid command sends no update.
        if (charge_X != 0)
        {
            SpentChargeAll += charge_X;
            buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, charge_X);
        }

        LogsExecution.TypeMessage typeMessage;
        // Any warning replaces the success text and raises on_Warning. Otherwise msgInfo is
        // overwritten with the success message.
        if (isWarning)
        {
            typeMessage = LogsExecution.TypeMessage.Warning;
            Notify(RepairerKeyEvents.on_Warning);
        }
        else
        {
            typeMessage = LogsExecution.TypeMessage.Info;
            msgInfo = "Успешно.";
        }

        buffer.Notify(keyEvents.on_GamePlay_AddLogsExecution,
            new LogsExecution.LineData(typeMessage, cmd, positionCor, IndexObject, currentQuant, msgInfo));

        // Hitting zero charge deactivates the robot after the log line is sent, so the final
        // command is still logged. The energy and repairs bars are then refreshed on every call.
        if (Charge <= 0)
            DeActive();
        Notify(RepairerKeyEvents.on_ChangeValueEnergy);
        Notify(RepairerKeyEvents.on_ChangeValueRepairs);
        // Countdown is only checked here. Reaching exactly 0 stops the robot after this command.
        if (Countdown == 0)
            active = false;

        return false;
    }
}
