/*
 * Runs a player-controlled picker that takes one command per call from its carriage. It checks the
 * command against a per-picker access map and charges energy that grows with the load it carries.
 * It then moves on the map relative to its facing, gathers units from resources on its cell, or
 * jumps through a teleport. Initial must run before Do, because it builds the property, access and
 * sensor dictionaries that Do and Notify read. Every state change goes out through the shared
 * buffer as view and log events. ResetObject restores the start copy of the properties.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using GalbeVia;

public class TPicker : TPlayer
{

    /// <summary>
    /// Shared template of six commands, all disabled. Initial copies it, so each picker gets its
    /// own map and the static one is never changed. After Initial, only these six keys plus any ids
    /// listed in AccessCommands exist. Any other command that reaches the lookup in Do has no
    /// entry.
    /// </summary>
    public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool>()
    {
        { Commands.cmdMoveForward, false }, { Commands.cmdMoveBackward, false },
        { Commands.cmdMoveLeft, false }, { Commands.cmdMoveRight, false },
        { Commands.cmdActivate, false }, { Commands.cmdPick, false }
    };

    /// <summary>
    /// Name of the Properties key that holds the carried amount. fsIgnore keeps it out of
    /// FullSerializer output, so Initial sets it again on every load.
    /// </summary>
    [fsIgnore]
    public string CurrentCapacityRealSTR;
    /// <summary>
    /// Name of the Properties key that holds the carrying limit. Do and the crystals notification
    /// read it, and Initial sets it.
    /// </summary>
    [fsIgnore]
    public string MaxCurrentCapacityRealSTR;
    /// <summary>
    /// Capacity key name copied from the resource currently being picked. It is used to read and
    /// write that resource's remaining amount.
    /// </summary>
    [fsIgnore]
    public string CapacityReal;
    string empty;


    /// <summary>
    /// Sets only the object type. Properties, access rights and sensors stay empty until Initial
    /// runs.
    /// </summary>
    public TPicker()
    {
        Type = TypeGameObject.tgoPicker;
    }

    /// <summary>
    /// A null carriage is replaced by a new Carriage(0), so Do can always call TransPlayer. The
    /// picker starts controllable but inactive, at its start position.
    /// </summary>
    public TPicker(Carriage _Trans, Position _CurPostion, string _Index)
    {
        isControl = true;
        active = false;
        Type = TypeGameObject.tgoPicker;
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

        // Adds one entry per Commands value, all false, so this picker can execute nothing until
        // access is granted. The cast back from int works because the loop walks the enum's
        // underlying values.
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int d in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)d, false);
        }

        Countdown = 1000000;
    }

    /// <summary>
    /// The base class moves the picker first. The view is then told the target position; Notify
    /// drops this event in fast-start mode.
    /// </summary>
    public override void TeleportPlayer(Position tartgetPosition)
    {
        base.TeleportPlayer(tartgetPosition);
        Notify(PickerKeyEvents.on_Teleport, tartgetPosition);
    }

    /// <summary>
    /// Создает пустую структуру
    /// </summary>
    private void InitializationJSON()
    {
        Carriage newCarriage = new Carriage(0);

        Type = TypeGameObject.tgoPicker;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int d in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)d, false);
        }
        Countdown = int.MaxValue;


        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// StartProperties is the caller's own dictionary, not a copy. The HP defaults and the capacity
    /// key renames below therefore also change the dictionary passed in.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartProperties = PropertiesString;
        InitialMemory();
        InitializationJSON();

        string dd;
        // A missing HP defaults to 100. MaxHP defaults to whatever HP ended up as, so a definition
        // with only HP 40 gets MaxHP 40.
        if (!PropertiesString.TryGetValue("HP", out dd))
        {
            PropertiesString.Add("HP", "100");
        }
        if (!PropertiesString.TryGetValue("MaxHP", out dd))
        {
            PropertiesString.Add("MaxHP", PropertiesString["HP"]);
        }
        StartProperties = PropertiesString;

        // не лучшее решение
        AccessCommand = new Dictionary<Commands, bool>(allCommands);

        // "AccessCommands" is required and must be a comma-separated list of integer command ids,
        // for example "0,1,4"; an empty string enables none, a missing key throws.
        foreach (string comand in StartProperties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // Each id switches that command on. An id outside the six template keys is added as a
            // new enabled entry. A non-integer entry makes int.Parse throw.
            AccessCommand[(Commands)int.Parse(comand)] = true;
        }
        // Stays true until the view broadcasts on_UnsubscribeAllView, and the reset handler below
        // checks it.
        activeEvents = true;

        CurPosition = StartPosition;
        Countdown = int.MaxValue;
        active = false;

        InitialSensors();


        // Both branches settle on the standard key name. If only a variant spelling that differs
        // in one character is present, its value is moved under the standard key, so every later
        // lookup uses one name.
        CurrentCapacityRealSTR = "CurrentCapacity";
        if (!StartProperties.TryGetValue(CurrentCapacityRealSTR, out dd))
        {
            if (StartProperties.TryGetValue("CurrentСapacity", out dd))
            {
                StartProperties.Remove("CurrentСapacity");
                StartProperties.Add("CurrentCapacity", dd);

                CurrentCapacityRealSTR = "CurrentCapacity";
            }
            else CurrentCapacityRealSTR = "CurrentCapacity";
        }
        MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
        // Same normalisation for the limit key. If neither spelling exists, the field keeps the
        // standard name anyway.
        if (!StartProperties.TryGetValue(MaxCurrentCapacityRealSTR, out dd))
        {
            if (StartProperties.TryGetValue("MaxCurrentСapacity", out dd))
            {
                StartProperties.Remove("MaxCurrentСapacity");
                StartProperties.Add("MaxCurrentCapacity", dd);

                MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
            }
        }


        // Runtime state works on a separate copy. Changes during play never touch StartProperties,
        // and ResetObject can copy the start values back.
        Properties = new Dictionary<string, string>(StartProperties);

        // The attribute sensor is pointed at the normalised capacity key, so it watches the same
        // entry that picking updates.
        ListSensors.Add(TypeSensors.SAtributePick, new SAtribute(CurrentCapacityRealSTR));
        ListSensors.Add(TypeSensors.SDetector, new SDetector());

        // When the interface is reset, the handler re-sends HP, energy and crystal values so the
        // view can rebuild its bars. These reads need Charge, MaxCharge and both capacity keys to
        // exist in Properties.
        MethodContainer action = (data) =>
        {
            if (activeEvents)
            {
                Notify(PickerKeyEvents.on_ChangeValueHP);
                Notify(PickerKeyEvents.on_ChangeValueEnergy);
                Notify(PickerKeyEvents.on_ChangeValueCrystals);
            }
        };
        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, action);

        MethodContainer containerOnDell = null;
        // Setting activeEvents to false silences the reset handler above. The subscription itself
        // is kept.
        containerOnDell = (data) =>
        {
            activeEvents = false;
        };
        buffer.Subscribe(keyEvents.on_UnsubscribeAllView, containerOnDell);
    }

    /// <summary>
    /// Clamps HP at zero. Example: HP 30 and damage 50 give -20, which becomes 0, deactivates the
    /// picker and raises on_Dying. A negative damage raises HP, and no upper bound is applied here.
    /// </summary>
    public override void DamageHP(int _Damage)
    {
        int newHP = int.Parse(Properties["HP"]);
        newHP -= _Damage;
        if (newHP <= 0)
        {
            newHP = 0;
            active = false;
            Notify(PickerKeyEvents.on_Dying, newHP);
        }
        // HP is stored before the change notification, because Notify reads the value back from
        // Properties rather than from its argument.
        Properties["HP"] = newHP.ToString();
        Notify(PickerKeyEvents.on_ChangeValueHP);
    }

    /// <summary>
    /// Same clamp as DamageHP but for Charge. Reaching zero deactivates the picker without a dying
    /// event.
    /// </summary>
    public override void DamageCharge(int _Damage)
    {
        int newHP = int.Parse(Properties["Charge"]);
        newHP -= _Damage;
        if (newHP <= 0)
        {
            newHP = 0;
            active = false;
        }
        Properties["Charge"] = newHP.ToString();
        // The value passed here is ignored. The energy branch of Notify reads Charge and MaxCharge
        // from Properties, which is why Charge is written first.
        Notify(PickerKeyEvents.on_ChangeValueEnergy, newHP);
    }


    public override void EnergyChanged()
    {
        Notify(PickerKeyEvents.on_ChangeValueEnergy);
    }

    public override void HPChanged()
    {
        Notify(PickerKeyEvents.on_ChangeValueHP);
    }

    /// <summary>
    /// Puts the picker back on its start cell and resets the carriage. It also restores a fresh
    /// copy of the start properties, which brings back the carried amount and HP. StartPosition is
    /// copied so later moves do not alias it. The spent-energy total is cleared too.
    /// </summary>
    public override void ResetObject(TLevel level)
    {
        ResetPositionMap(level.map);
        TransPlayer.ResetPosition(true);
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        active = false;

        SpentChargeAll = 0;
    }

    #region Notify
    /// <summary>
    /// Every payload carries the picker id. Energy and HP changes go to their own view keys and
    /// return early. Crystals send their own view message and then also fall through to the generic
    /// on_Picker_Event. Events flagged below are dropped when ExecutionController.isFastStart is
    /// set; none and crystal changes are still sent.
    /// </summary>
    protected void Notify(PickerKeyEvents key, object value = null)
    {
        bool isItNotAllFastStart = false;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", IndexObject);

        switch (key)
        {
            case PickerKeyEvents.none: break;
            case PickerKeyEvents.on_ToIdle:
            case PickerKeyEvents.on_Warning:
                isItNotAllFastStart = true;
                break;
            case PickerKeyEvents.on_WalkForward:
            case PickerKeyEvents.on_WalkBack:
            case PickerKeyEvents.on_WalkRight:
            case PickerKeyEvents.on_WalkLeft:
            case PickerKeyEvents.on_Teleport:
                isItNotAllFastStart = true;
                // Movement and teleport events carry the new position. Example:
                // Notify(on_WalkForward, pos) sends {id, Position = pos, key = on_WalkForward}.
                dic.Add("Position", value);
                break;
            case PickerKeyEvents.on_Pick:
                isItNotAllFastStart = true;
                break;
            case PickerKeyEvents.on_Dying:
                isItNotAllFastStart = true;
                break;
            case PickerKeyEvents.on_ChangeValueEnergy:
                // For value events the value argument is ignored. Current and max are read as
                // strings from Properties, so the matching keys must exist.
                Dictionary<string, object> dic1 = new Dictionary<string, object>();
                dic1.Add("id", IndexObject);
                dic1.Add("value", Properties["Charge"]);
                dic1.Add("max", Properties["MaxCharge"]);

                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, dic1);
                return;
            case PickerKeyEvents.on_ChangeValueHP:
                Dictionary<string, object> dic2 = new Dictionary<string, object>();
                dic2.Add("id", IndexObject);
                dic2.Add("value", Properties["HP"]);
                dic2.Add("max", Properties["MaxHP"]);

                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, dic2);
                return;
            case PickerKeyEvents.on_ChangeValueCrystals:
                Dictionary<string, object> dic3 = new Dictionary<string, object>();
                dic3.Add("id", IndexObject);
                dic3.Add("value", Properties[CurrentCapacityRealSTR]);
                dic3.Add("max", Properties[MaxCurrentCapacityRealSTR]);

                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsCrystals, dic3);
                break;


        }
        if (isItNotAllFastStart && ExecutionController.isFastStart)
        {
            return;
        }

        dic.Add("key", key);
        buffer.Notify(keyEvents.on_Picker_Event, dic);
    }
    #endregion

    #region ToWALK
    /// <summary>
    /// Turns a step relative to facing into a map-frame move, where facing North keeps
    /// cmdMoveForward. Direction is stored as an integer string. Example: facing East, forward
    /// becomes cmdMoveRight. A direction outside the four cases falls back to cmdMoveForward.
    /// </summary>
    private Commands ToMoveForward()
    {
        string dr = Properties["Direction"];
        Directions d = (Directions)int.Parse(dr);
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
    /// Map-frame move for a step back. Example: facing East gives cmdMoveLeft and facing South
    /// gives cmdMoveForward. Unknown directions fall back to cmdMoveForward.
    /// </summary>
    private Commands ToMoveBackward()
    {
        string dr = Properties["Direction"];
        Directions d = (Directions)int.Parse(dr);
        Commands c = Commands.cmdMoveForward;
        switch (d)
        {
            case Directions.dirNorth:
                c = Commands.cmdMoveBackward;
                break;
            case Directions.dirEast:
                c = Commands.cmdMoveLeft;
                break;
            case Directions.dirSouth:
                c = Commands.cmdMoveForward;
                break;
            case Directions.dirWest:
                c = Commands.cmdMoveRight;
                break;
        }
        return c;
    }
    /// <summary>
    /// Map-frame move for a step left. Example: facing East gives cmdMoveForward and facing West
    /// gives cmdMoveBackward.
    /// </summary>
    private Commands ToMoveLeft()
    {
        string dr = Properties["Direction"];
        Directions d = (Directions)int.Parse(dr);
        Commands c = Commands.cmdMoveForward;
        switch (d)
        {
            case Directions.dirNorth:
                c = Commands.cmdMoveLeft;
                break;
            case Directions.dirEast:
                c = Commands.cmdMoveForward;
                break;
            case Directions.dirSouth:
                c = Commands.cmdMoveRight;
                break;
            case Directions.dirWest:
                c = Commands.cmdMoveBackward;
                break;
        }

        return c;
    }
    /// <summary>
    /// Map-frame move for a step right. Example: facing East gives cmdMoveBackward and facing West
    /// gives cmdMoveForward.
    /// </summary>
    private Commands ToMoveRight()
    {
        string dr = Properties["Direction"];
        Directions d = (Directions)int.Parse(dr);
        Commands c = Commands.cmdMoveForward;
        switch (d)
        {
            case Directions.dirNorth:
                c = Commands.cmdMoveRight;
                break;
            case Directions.dirEast:
                c = Commands.cmdMoveBackward;
                break;
            case Directions.dirSouth:
                c = Commands.cmdMoveLeft;
                break;
            case Directions.dirWest:
                c = Commands.cmdMoveForward;
                break;
        }
        return c;
    }
    #endregion

    #region Do
    /// <summary>
    /// Производит обработку команды
    /// </summary>
    /// <returns>Возвращает статус выполняемой операции true - можно исполнять следующую инструкцию, false - нужно подождать.</returns>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
    {
        // The carriage decides the next command from the objects on the level. cmdNone returns
        // true, so the caller may go straight on to the next instruction.
        Commands com = TransPlayer.GetCommand(ArrayObject);
        if (com == Commands.cmdNone)
        {
            return true;
        }

        bool isError = false;
        string message = string.Empty;
        // The position is captured before the command runs, so the log line records where the
        // command started.
        var locPlayerPosition = TransPlayer.ShowPosition();

        // A disallowed command returns false with no energy spent, no log line and no events.
        if (!AccessCommand[com])
        {
            return false;
        }


        TCube newCube;

        int Charge = int.Parse(Properties["Charge"]);
        int MaxCharge = int.Parse(Properties["MaxCharge"]);
        // Despite its name, this holds the carried amount read from the capacity key, not the
        // energy charge. Every command cost below scales with it.
        int CurrentСharge = int.Parse(Properties[CurrentCapacityRealSTR]);

        int curSpendEnergy = 0;

        // CommandEnergyCosts is a comma list of id=cost pairs, for example "0=5,4=2". A repeated
        // id makes Add throw, and a command with no pair has no cost entry.
        string[] energy = Properties["CommandEnergyCosts"].Split(',');
        Dictionary<Commands, int> EnergyCosts = new Dictionary<Commands, int>();
        string[] com_En = null;
        foreach (string line in energy)
        {
            com_En = line.Split('=');
            EnergyCosts.Add((Commands)int.Parse(com_En[0]), int.Parse(com_En[1]));
        }

        // Extra energy per carried unit. Example: base cost 5, carrying 3, CostOneResorce 2 gives
        // 5 + 3 * 2 = 11. With Charge 10 the command fails with "no energy" and nothing is spent;
        // with Charge 20, 9 is left.
        int CostOneResorce = int.Parse(Properties["CostOneResorce"]);

        switch (com)
        {
            case Commands.cmdMoveForward:
                // Energy is taken before the move is checked, so a blocked step still costs
                // energy.
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();
                    // GoPosition works out the neighbouring cell in the turned direction. False
                    // means there is no cell to step to.
                    if (!Map.GoPosition(CurPosition, ToMoveForward(), out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        // The cell below the target must be a solid cube, so the picker cannot
                        // step out over empty space.
                        if (Map.ToPositionCube(newCube.CurPosition.Bottom()).CurrentRelief != Reliefs.rlfCube)
                        {
                            isError = true;
                            message = "Препятствие";
                        }
                        else
                        {
                            // CheckOutObjectCube must accept the objects on the target cell, and
                            // the target itself must be empty relief. Only then is the name moved
                            // from the old cell to the new one and the position updated.
                            if (CheckOutObjectCube(ref newCube, ref ArrayObject))
                            {
                                if (newCube.CurrentRelief == Reliefs.rlfNone)
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(newCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = newCube.CurPosition;
                                    Notify(PickerKeyEvents.on_WalkForward, CurPosition);
                                }
                                else
                                {
                                    isError = true;
                                    message = "Препятствие";
                                }
                            }
                            else
                            {
                                isError = true;
                                message = "Препятствие";
                            }
                        }
                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
            case Commands.cmdMoveLeft:
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();
                    // Same sequence as a forward step, using ToMoveLeft. Energy is taken before
                    // any obstacle check, so a blocked step still costs energy.
                    if (!Map.GoPosition(CurPosition, ToMoveLeft(), out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        if (Map.ToPositionCube(newCube.CurPosition.Bottom()).CurrentRelief != Reliefs.rlfCube)
                        {
                            isError = true;
                            message = "Препятствие";
                        }
                        else
                        {
                            if (CheckOutObjectCube(ref newCube, ref ArrayObject))
                            {
                                if (newCube.CurrentRelief == Reliefs.rlfNone)
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(newCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = newCube.CurPosition;
                                    Notify(PickerKeyEvents.on_WalkLeft, CurPosition);
                                }
                                else
                                {
                                    isError = true;
                                    message = "Препятствие";
                                }
                            }
                            else
                            {
                                isError = true;
                                message = "Препятствие";
                            }
                        }
                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
            case Commands.cmdMoveRight:
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();

                    // Same sequence as a forward step, using ToMoveRight. A blocked step still
                    // costs energy.
                    if (!Map.GoPosition(CurPosition, ToMoveRight(), out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        if (Map.ToPositionCube(newCube.CurPosition.Bottom()).CurrentRelief != Reliefs.rlfCube)
                        {
                            isError = true;
                            message = "Препятствие";
                        }
                        else
                        {
                            if (CheckOutObjectCube(ref newCube, ref ArrayObject))
                            {
                                if (newCube.CurrentRelief == Reliefs.rlfNone)
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(newCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = newCube.CurPosition;
                                    Notify(PickerKeyEvents.on_WalkRight, CurPosition);
                                }
                                else
                                {
                                    isError = true;
                                    message = "Препятствие";
                                }
                            }
                            else
                            {
                                isError = true;
                                message = "Препятствие";
                            }
                        }

                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
            case Commands.cmdMoveBackward:
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();

                    // Same sequence as a forward step, using ToMoveBackward. A blocked step still
                    // costs energy.
                    if (!Map.GoPosition(CurPosition, ToMoveBackward(), out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        if (Map.ToPositionCube(newCube.CurPosition.Bottom()).CurrentRelief != Reliefs.rlfCube)
                        {
                            isError = true;
                            message = "Препятствие";
                        }
                        else
                        {
                            if (CheckOutObjectCube(ref newCube, ref ArrayObject))
                            {
                                if (newCube.CurrentRelief == Reliefs.rlfNone)
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(newCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = newCube.CurPosition;
                                    Notify(PickerKeyEvents.on_WalkBack, CurPosition);
                                }
                                else
                                {
                                    isError = true; message = "Препятствие";
                                }
                            }
                            else
                            {
                                isError = true;
                                message = "Препятствие";
                            }
                        }

                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
            case Commands.cmdPick:
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();

                    // cmdNone returns the picker's own cell, so picking works only on resources
                    // lying on the current cell.
                    if (!Map.GoPosition(CurPosition, Commands.cmdNone, out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        bool isPick = false;
                        // Every resource on the cell is processed, not just the first one. The
                        // carried amount is updated inside the loop, so a later resource sees the
                        // reduced free space.
                        for (int i = 0; i < newCube.MasNamebject.Count; i++)
                        {
                            if (ArrayObject[newCube.MasNamebject[i]].Type == TypeGameObject.tgoResource)
                            {
                                isPick = true;
                                TResource CurResourse = ((TResource)ArrayObject[newCube.MasNamebject[i]]);
                                CapacityReal = CurResourse.CapacityReal;
                                int CurCapacity = int.Parse(CurResourse.Properties[CapacityReal]);

                                int MaxCurrentСapacity = int.Parse(Properties[MaxCurrentCapacityRealSTR]);
                                int TakeStep = int.Parse(Properties["TakeStep"]);
                                // The amount taken is the smallest of TakeStep, what the resource
                                // holds and the free space. Example: TakeStep 5, resource 3, limit
                                // 10, carrying 8 gives free space 2. The take is min(5, 3) = 3,
                                // then min(3, 2) = 2. That leaves carrying 10 and the resource
                                // holding 1.
                                int def = MaxCurrentСapacity - CurrentСharge;
                                if (def > 0)
                                {
                                    int Massa = TakeStep;
                                    if (CurCapacity < TakeStep)
                                    {
                                        Massa = CurCapacity;
                                    }
                                    if (def < Massa)
                                    {
                                        Massa = def;
                                    }
                                    CurrentСharge += Massa;
                                    CurCapacity -= Massa;
                                    Notify(PickerKeyEvents.on_Pick, CurPosition);
                                    CurResourse.Action(ref Map, ref ArrayObject, Actions.actNone);
                                    // An exhausted resource is deactivated and its name removed
                                    // from the picker's cell, so later picks no longer find it.
                                    if (CurCapacity <= 0)
                                    {
                                        CurResourse.DeActive();
                                        Map.ToPositionCube(CurPosition).DelObject(CurResourse.Properties["Name"]);
                                    }
                                    CurResourse.Properties[CapacityReal] = CurCapacity.ToString();
                                    Properties[CurrentCapacityRealSTR] = CurrentСharge.ToString();
                                    Notify(PickerKeyEvents.on_ChangeValueCrystals);
                                }
                                else
                                {
                                    // The cell had a resource, so isPick stays true. A full picker
                                    // therefore reports lack of space instead of "nothing to
                                    // pick".
                                    isError = true;
                                    message = "Нехватает места";
                                }
                            }
                        }
                        if (!isPick)
                        {
                            isError = true;
                            message = "Нечего собирать";
                        }
                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
            case Commands.cmdActivate:
                if (Charge >= EnergyCosts[com] + CurrentСharge * CostOneResorce)
                {
                    Charge -= EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    curSpendEnergy += EnergyCosts[com] + CurrentСharge * CostOneResorce;
                    Properties["Charge"] = Charge.ToString();

                    if (!Map.GoPosition(CurPosition, Commands.cmdNone, out newCube))
                    {
                        isError = true;
                        message = "Препятствие";
                    }//true если можно идти
                    else
                    {
                        bool isEmpty = false;
                        // Only the first teleport on the cell is used, because the loop breaks
                        // after it. isEmpty becomes true as soon as a teleport is found.
                        foreach (string name in newCube.MasNamebject)
                        {
                            if (ArrayObject[name].Type == TypeGameObject.tgoTeleport)
                            {
                                isEmpty = true;
                                TTeleport CurTeleport = ((TTeleport)ArrayObject[name]);
                                if (CurTeleport.IsActiveTeleport())
                                {
                                    // The destination is the current position of the object whose
                                    // index the teleport returns. The picker moves there only if
                                    // CheckOutObjectCube accepts that cell.
                                    Position newTe = ArrayObject[CurTeleport.GetIndexTeleport()].CurPosition;
                                    newCube = Map.ToPositionCube(newTe);
                                    if (CheckOutObjectCube(ref newCube, ref ArrayObject))
                                    {
                                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                        newCube.AddObject(Properties["Name"]);
                                        CurPosition = newTe;
                                        Notify(PickerKeyEvents.on_Teleport, CurPosition);
                                    }
                                    else
                                    {
                                        isError = true;
                                        message = "Препятствие";
                                    }
                                }
                                else
                                {
                                    isError = true;
                                    message = "Телепорт не активен";
                                }
                                break;
                            }
                        }
                        if (!isEmpty)
                        {
                            isError = true;
                            message = "Пусто";
                        }
                    }
                }
                else
                {
                    isError = true;
                    message = "Нет энергии";
                }
                break;
        }
        // Energy spent on this command is added to the level total and broadcast, including when
        // the command itself failed after paying.
        if (curSpendEnergy != 0)
        {
            SpentChargeAll += curSpendEnergy;
            buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, curSpendEnergy);
        }

        LogsExecution.TypeMessage newTypeMessage;
        // Any failure raises a warning event and logs its message. Success replaces the message
        // with the success text before the log line is sent.
        if (isError)
        {
            newTypeMessage = LogsExecution.TypeMessage.Warning;
            Notify(PickerKeyEvents.on_Warning);
        }
        else
        {
            newTypeMessage = LogsExecution.TypeMessage.Info;
            message = "Успешно.";
        }

        buffer.Notify(keyEvents.on_GamePlay_AddLogsExecution, new LogsExecution.LineData(newTypeMessage, com, locPlayerPosition, IndexObject, currentQuant, message));

        // A drained picker is deactivated after the log line is written, so the failing or final
        // command is still recorded.
        if (Charge <= 0)
        {
            DeActive();
        }
        Notify(PickerKeyEvents.on_ChangeValueEnergy, Charge);
        // The carriage storage is tagged with this picker's id before broadcasting, so listeners
        // can tell whose variables changed.
        TransPlayer._storage.SetPlayerId(IndexObject);
        buffer.Notify(keyEvents.on_Variables_Update, TransPlayer._storage);
        
        // A countdown of zero stops the picker. Nothing in this class counts it down.
        if(Countdown == 0)
        {
            active = false;
        }
        // Every executed command, whether it succeeded or failed, returns false, so the caller
        // waits before issuing the next instruction.
        return false;
    }
    #endregion
}
