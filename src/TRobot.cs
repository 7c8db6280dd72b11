/*
 * Models a player-controlled robot that runs one trajectory command per Do call, spending energy
 * and moving its name between map cells. Its state lives in the string dictionary Properties,
 * which Initial builds from the starting properties and ResetObject restores from them. HP, Charge
 * and Direction are stored there as integer strings and parsed again on each use. Initial must run
 * before Do, DamageHP or DamageCharge, because those read keys such as "HP", "Charge",
 * "CommandEnergyCosts" and "Direction" that it installs or expects. Outcomes are reported through
 * Notify, which sends animation events to the event buffer and HP and energy values to the view.
 */
using GalbeVia;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Класс объекта робота.
/// </summary>
public class TRobot : TPlayer
{
    /// Множество доступных команд.
    public static Dictionary<Commands, bool> allCommands;
    /// <summary>
    /// Fills the shared allCommands table once for the type with five commands, all disabled;
    /// Initial copies it, so each robot starts with only these five keys before its own list
    /// enables some of them.
    /// </summary>
    static TRobot()
    {
        Dictionary<Commands, bool> CmdModeProperty = new Dictionary<Commands, bool>();
        CmdModeProperty.Add(Commands.cmdMoveForward, false);
        CmdModeProperty.Add(Commands.cmdTurnLeft, false);
        CmdModeProperty.Add(Commands.cmdTurnRight, false);
        CmdModeProperty.Add(Commands.cmdActivate, false);
        CmdModeProperty.Add(Commands.cmdJump, false);
        allCommands = CmdModeProperty;
    }
    /// <summary>
    /// Конструктор класса TRobot.
    /// </summary>
    /// <param name="_Trans">Траектория.</param>
    /// <param name="_CurPostion">Текущая позиция.</param>
    /// <param name="_Index">Индекс.</param>
    public TRobot(Carriage _Trans, Position _CurPostion, string _Index)
    {
        // Sets the robot up as controllable and inactive, standing at the given start position
        // under the given index.
        isControl = true;
        Type = TypeGameObject.tgoRobot;
        // A null trajectory is replaced by new Carriage(0), so TransPlayer is never null after
        // this constructor.
        if (_Trans == null)
            TransPlayer = new Carriage(0);
        else
            TransPlayer = _Trans;
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        active = false;

        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<GalbeVia.Commands, bool>();
        // Here AccessCommand gets every value of Commands, all false, whereas Initial later limits
        // it to the five keys copied from allCommands.
        foreach (GalbeVia.Commands item in System.Enum.GetValues(typeof(GalbeVia.Commands)))
            AccessCommand.Add(item, false);
        // Countdown starts at int.MaxValue, so the zero check at the end of Do cannot stop the
        // robot unless something lowers it.
        Countdown = int.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// Конструктор класса TRobot.
    /// </summary>
    public TRobot() : base()
    {

    }

    /// <summary>
    /// Инициализация параметров уставленных с помощью JSON файла.
    /// </summary>
    private void InitializationJSON()
    {
        // Rebuilds the same defaults the full constructor sets, apart from position, index and
        // trajectory, so an object made with the parameterless constructor has usable collections
        // once Initial runs.
        Carriage _Trans = new Carriage(0);
        Type = TypeGameObject.tgoRobot;

        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<GalbeVia.Commands, bool>();
        foreach (var item in System.Enum.GetValues(typeof(GalbeVia.Commands)))
            AccessCommand.Add((GalbeVia.Commands)item, false);
        Countdown = int.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();

        if (robotSet != null)
        {

        }
    }

    /// <summary>
    /// Стартовая инициализация.
    /// </summary>
    /// <param name="PropertiesString">Список начальных свойсвтв.</param>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        // StartProperties holds the very dictionary the caller passed, so the HP and MaxHP
        // defaults added below are written into the caller's dictionary too; that shared reference
        // is also why reading PropertiesString["HP"] for MaxHP finds the default.
        StartProperties = PropertiesString;

        InitialMemory();

        // InitializationJSON replaces Properties and AccessCommand, so it has to run before both
        // are rebuilt from StartProperties and allCommands below.
        InitializationJSON();

        // A missing HP defaults to "100" and a missing MaxHP copies HP, so input without either
        // key ends up with HP 100 and MaxHP 100.
        if (!StartProperties.ContainsKey("HP"))
            StartProperties.Add("HP", "100");
        if (!StartProperties.ContainsKey("MaxHP"))
            StartProperties.Add("MaxHP", PropertiesString["HP"]);

        // Properties is a separate copy, so gameplay changes to HP, Charge or Direction leave
        // StartProperties untouched for ResetObject to restore.
        Properties = new Dictionary<string, string>(StartProperties);
        // Every command starts disabled from allCommands and is then enabled from the
        // "AccessCommands" list of integer command numbers; empty entries are skipped. A missing
        // key or a non-numeric entry throws here.
        AccessCommand = new Dictionary<GalbeVia.Commands, bool>(allCommands);
        // For "1,,3" the empty entry is dropped and the commands with values 1 and 3 are set true;
        // the indexer adds a new key when a number is not among the five copied from allCommands.
        var ArrayString = Properties["AccessCommands"].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var item in ArrayString)
            AccessCommand[((GalbeVia.Commands)(int.Parse(item)))] = true;
        // A missing "Name" throws; the copied Name property is also the label Do moves between map
        // cells.
        Name = StartProperties["Name"];
        activeEvents = true;

        CurPosition = StartPosition;
        Countdown = int.MaxValue;
        active = false;

        // Значения по умолчанию.
        InitialSensors();

        // SDetector is added after InitialSensors, and Dictionary.Add throws if that sensor type
        // is already registered.
        ListSensors.Add(TypeSensors.SDetector, new SDetector());

        // On each interface reset the robot re-sends its current HP and energy to the view, but
        // only while activeEvents is still true.
        System.Delegate i = new MethodContainer((object data) =>
        {
            if (activeEvents)
            {
                Notify(HumanKeyEvents.on_ChangeValueHP);
                Notify(HumanKeyEvents.on_ChangeValueEnergy);
            }
        });
        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, i);

        // Once all views unsubscribe, activeEvents becomes false and silences the reset handler
        // above; the next Initial sets it back to true.
        System.Delegate d = null;
        d = new MethodContainer((object data) =>
        {
            activeEvents = false;
        });
        buffer.Subscribe(keyEvents.on_UnsubscribeAllView, d);
    }

    /// <summary>
    /// Уведомление о завершении.
    /// </summary>
    public override void NotifyCompleted()
    {
        // Sends on_Completed, which Notify drops while fast start is on.
        Notify(HumanKeyEvents.on_Completed);
    }

    /// <summary>
    /// Уменьшить кол-во здоровья.
    /// </summary>
    /// <param name="_Damage">Кол-во здоровья.</param>
    public override void DamageHP(int _Damage)
    {
        // HP is parsed from text on every call, and a missing or non-numeric value throws.
        // Example: HP 30 with damage 50 gives -20, which is clamped to 0; the robot turns inactive
        // and on_Dying is sent. Only the lower bound is clamped, so a negative damage raises HP
        // with no MaxHP limit.
        int HP = int.Parse(Properties["HP"]);

        // Уменьшение.
        HP -= _Damage;

        if (HP <= 0)
        {
            HP = 0;
            active = false;
            Notify(HumanKeyEvents.on_Dying);
        }
        // The value is stored before notifying because Notify reads Properties["HP"] for the view
        // and ignores the value argument for this event.
        Properties["HP"] = HP.ToString();
        Notify(HumanKeyEvents.on_ChangeValueHP, HP);

        // on_Damage goes out after the HP update, and after on_Dying when HP reached zero.
        Notify(HumanKeyEvents.on_Damage);
    }

    /// <summary>
    /// Уменьшить заряд энергии.
    /// </summary>
    /// <param name="_Damage">Кол-во энергии.</param>
    public override void DamageCharge(int _Damage)
    {
        // Charge is clamped at zero the same way as HP, so 3 minus 5 gives 0 and deactivates the
        // robot, but no dying event is sent.
        int Charge = int.Parse(Properties["Charge"]);

        // Уменьшение.
        Charge -= _Damage;

        if (Charge <= 0)
        {
            Charge = 0;
            active = false;
        }

        // As with HP, storing first matters because Notify sends Properties["Charge"], not the
        // Charge passed to it.
        Properties["Charge"] = Charge.ToString();

        Notify(HumanKeyEvents.on_ChangeValueEnergy, Charge);
    }

    /// <summary>
    /// Реакция на изменение энергии. (НЕ РЕАЛИЗОВАННО.)
    /// </summary>
    public override void EnergyChanged()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Реакция на изменение здоровья. (НЕ РЕАЛИЗОВАННО.)
    /// </summary>
    public override void HPChanged()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Получить команду движения исходя из направления.
    /// </summary>
    /// <returns>Номер команды движения.</returns>
    private Commands ToMoveForward()
    {
        // Turns the facing direction into an absolute move command (north to cmdMoveForward, east
        // to cmdMoveRight, south to cmdMoveBackward, west to cmdMoveLeft), which Do passes to
        // Map.GoPosition for both walking and jumping.
        string DirectinumString = Properties["Direction"];
        Directions dir = (Directions)int.Parse(DirectinumString);
        // A direction value outside the four cases keeps this default of cmdMoveForward.
        Commands cmd = Commands.cmdMoveForward;
        switch (dir)
        {
            case Directions.dirNorth:
                cmd = Commands.cmdMoveForward;
                break;
            case Directions.dirEast:
                cmd = Commands.cmdMoveRight;
                break;
            case Directions.dirSouth:
                cmd = Commands.cmdMoveBackward;
                break;
            case Directions.dirWest:
                cmd = Commands.cmdMoveLeft;
                break;
        }
        return cmd;
    }

    /// <summary>
    /// Обнуление объекта робота.
    /// </summary>
    /// <param name="level">Уровень.</param>
    public override void ResetObject(TLevel level)
    {
        // Clears the robot from the level map first, then restores the starting properties, the
        // start position and the trajectory position, and leaves the robot inactive.
        ResetPositionMap(level.map);

        Properties = new Dictionary<string, string>(StartProperties);

        CurPosition = new Position(StartPosition);
        TransPlayer.ResetPosition(true);
        active = false;

        // Do adds to SpentChargeAll on every step that spends energy; this resets the running
        // total.
        SpentChargeAll = 0;
    }

    /// <summary>
    /// Уведомление слушателя.
    /// </summary>
    /// <param name="key">Ключ события.</param>
    /// <param name="value">Переданные данные.</param>
    protected void Notify(HumanKeyEvents key, object value = null)
    {
        // Builds an event carrying the robot's id and, for move, jump, teleport and turn events,
        // the position or direction passed in. Events marked fastStart are dropped while
        // ExecutionController.isFastStart is set, so fast runs skip these animation events.
        bool fastStart = false;
        Dictionary<string, object> paramsEvent = new Dictionary<string, object>();
        paramsEvent.Add("id", IndexObject);
        switch (key)
        {
            case HumanKeyEvents.on_ToIdle:
            case HumanKeyEvents.on_Warning:
            case HumanKeyEvents.on_Start:
            case HumanKeyEvents.on_Completed:
            case HumanKeyEvents.on_Damage:
                fastStart = true;
                break;
            case HumanKeyEvents.on_Walk:
                {                   
                    paramsEvent.Add("Position", value);
                    fastStart = true;
                    break;
                }
            case HumanKeyEvents.on_TurnRight:
                {                  
                    paramsEvent.Add("Direction", value);
                    fastStart = true;
                    break;
                }
            case HumanKeyEvents.on_TurnLeft:
                {                  
                    paramsEvent.Add("Direction", value);
                    fastStart = true;
                    break;
                }
            case HumanKeyEvents.on_JumpUp:
                {                    
                    paramsEvent.Add("Position", value);
                    fastStart = true;
                    break;
                }
            case HumanKeyEvents.on_JumpDown:
                {                  
                    paramsEvent.Add("Position", value);
                    fastStart = true;
                    break;
                }
            case HumanKeyEvents.on_Dying:
                fastStart = true;
                break;
            case HumanKeyEvents.on_PullArmDown:
                fastStart = true;
                break;
            case HumanKeyEvents.on_Teleport:
                {                 
                    paramsEvent.Add("Position", value);
                    fastStart = true;
                    break;
                }
            // Energy and HP updates bypass the fast-start check and go straight to the view with
            // the current Properties value, so the displayed values stay current in fast mode; the
            // value argument is ignored here.
            case HumanKeyEvents.on_ChangeValueEnergy:
                {
                    Dictionary<string, object> pp = new Dictionary<string, object>();
                    pp.Add("id", IndexObject);
                    pp.Add("value", Properties["Charge"]);
                    var t = pp;

                    buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, t);
                    return;
                }
            case HumanKeyEvents.on_ChangeValueHP:
                {
                    Dictionary<string, object> pp = new Dictionary<string, object>();
                    pp.Add("id", IndexObject);
                    pp.Add("value", Properties["HP"]);
                    var g = pp;

                    buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, g);
                    return;
                }
        }
        // A key that is not listed in the switch leaves fastStart false and is always sent, with
        // only id and key.
        if (fastStart && ExecutionController.isFastStart)
            return;
        paramsEvent.Add("key", key);
        buffer.Notify(keyEvents.on_Human_Event, paramsEvent);
    }

    /// <summary>
    /// Действие.
    /// </summary>
    /// <param name="Map">Карта.</param>
    /// <param name="ArrayObject">Массив объектов.</param>
    /// <param name="buffer">Буфер событий.</param>
    /// <param name="currentQuant">Кол-во действий.</param>
    /// <returns>Состояние.</returns>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
    {
        bool fWarning = false;

        // on_Start is announced while the trajectory reports its start position, before the
        // command is taken.
        if (TransPlayer.isStartPosition)
        {
            Notify(HumanKeyEvents.on_Start);
        }

        // cmdNone means no command remains: Do reports completion and returns true, its only true
        // result, and spends no energy.
        GalbeVia.Commands cmdCurrent = TransPlayer.GetCommand(ArrayObject);
        if (cmdCurrent == GalbeVia.Commands.cmdNone)
        {
            Notify(HumanKeyEvents.on_Completed);
            return true;
        }

        PositionCor posCor = TransPlayer.ShowPosition();
        string textInfo = string.Empty;
        Position newPosition;
        TCube cube, tgCube;

        int SpentCharge = 0;
        // Charge, MaxCharge, CommandEnergyCosts and Direction must all exist as properties; they
        // are parsed again on each step.
        int Charge = int.Parse(Properties["Charge"]);
        int MaxCharge = int.Parse(Properties["MaxCharge"]);
        // CommandEnergyCosts is a comma list of command=cost pairs. "0=2,1=x" gives command 0 a
        // cost of 2 and skips command 1 because its cost is not a number; an entry without '=' or
        // with a non-numeric command throws, and a repeated command number throws on Add.
        var ArrayCommandEnergyCosts = Properties["CommandEnergyCosts"].Split(',');
        Directions dir = (Directions)int.Parse(Properties["Direction"]);
        Dictionary<GalbeVia.Commands, int> CommandEnergyCosts = new Dictionary<Commands, int>();
        string[] TempSpisok=null;
        foreach (var item in ArrayCommandEnergyCosts)
        {
            TempSpisok = item.Split('=');
            int t = 0;
            if (int.TryParse(TempSpisok[1], out t))
                CommandEnergyCosts.Add((Commands)(int.Parse(TempSpisok[0])), int.Parse(TempSpisok[1]));
        }

        bool fError = false;
        bool fErrorTurn = false;
        // Each branch checks and deducts the cost before trying the action, so a blocked move or
        // an empty activation still spends energy. Example: Charge 5 and cost 2 leave Charge 3 and
        // SpentCharge 2 whatever the outcome. A command with no cost entry throws
        // KeyNotFoundException, and a command without a case here spends nothing and is logged as
        // successful.
        switch (cmdCurrent)
        {
            case Commands.cmdMoveForward:
                if (Charge >= CommandEnergyCosts[cmdCurrent])
                {
                    Charge -= CommandEnergyCosts[cmdCurrent];
                    SpentCharge += CommandEnergyCosts[cmdCurrent];
                    Properties["Charge"] = Charge.ToString();

                    // Walking needs the cell ahead to have no relief and to pass
                    // CheckOutObjectCube, and the cell under it to be solid (rlfCube); any other
                    // case is logged as an obstacle.
                    if (Map.GoPosition(CurPosition, ToMoveForward(), out cube, false))
                    {
                        if (cube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref cube, ref ArrayObject))
                        {
                            if (Map.ToPositionCube(cube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                            {
                                // The robot's Name is removed from its old cell and added to the
                                // new one, so the map's object lists follow where it stands.
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);

                                CurPosition = cube.CurPosition;
                                Notify(HumanKeyEvents.on_Walk, CurPosition);
                            }
                            else
                            {
                                fError = true;
                                textInfo = "Препятствие";
                            }
                        }
                        else
                        {
                            fError = true;
                            textInfo = "Препятствие";
                        }
                    }
                    else
                    {
                        fError = true;
                        textInfo = "Препятствие";
                    }
                }
                else
                {
                    fError = true;
                    textInfo = "Нет энергии";
                }
                break;
            case Commands.cmdTurnLeft:
                if (Charge >= CommandEnergyCosts[cmdCurrent])
                {
                    Charge -= CommandEnergyCosts[cmdCurrent];
                    SpentCharge += CommandEnergyCosts[cmdCurrent];
                    Properties["Charge"] = Charge.ToString();
                    // Turning left wraps from dirNorth to dirWest and otherwise steps the enum
                    // down by one, while turning right wraps from dirWest to dirNorth and
                    // otherwise steps up, so the code treats the four directions as consecutive
                    // values in one cycle.
                    if (dir == Directions.dirNorth)
                        dir = Directions.dirWest;
                    else
                        dir--;
                    // The new direction is saved as its integer value, the form that ToMoveForward
                    // and the next Do parse back.
                    Properties["Direction"] = ((int)dir).ToString();
                    Notify(HumanKeyEvents.on_TurnLeft, dir);
                }
                else
                {
                    fError = true;
                    fErrorTurn = true;
                    textInfo = "Нет энергии";
                }
                break;
            case Commands.cmdTurnRight:
                if (Charge >= CommandEnergyCosts[cmdCurrent])
                {
                    Charge -= CommandEnergyCosts[cmdCurrent];
                    SpentCharge += CommandEnergyCosts[cmdCurrent];
                    Properties["Charge"] = Charge.ToString();
                    if (dir == Directions.dirWest)
                        dir = Directions.dirNorth;
                    else
                        dir++;
                    Properties["Direction"] = ((int)dir).ToString();
                    Notify(HumanKeyEvents.on_TurnRight, dir);
                }
                else
                {
                    fError = true;
                    textInfo = "Нет энергии";
                }
                break;
            case Commands.cmdActivate:
                if (Charge >= CommandEnergyCosts[cmdCurrent])
                {
                    Charge -= CommandEnergyCosts[cmdCurrent];
                    SpentCharge += CommandEnergyCosts[cmdCurrent];
                    Properties["Charge"] = Charge.ToString();
                    // GoPosition with cmdNone fetches the robot's own cell, and activation acts on
                    // the objects listed in that cell.
                    if (Map.GoPosition(CurPosition, GalbeVia.Commands.cmdNone, out cube, false))
                    {
                        bool fActivate = false;
                        foreach (var item in cube.MasNamebject)
                        {
                            // A teleport moves the robot to the position of the object named by
                            // GetIndexTeleport if that cell passes CheckOutObjectCube; the loop
                            // then stops, so objects listed after the teleport are not handled.
                            if (ArrayObject[item].Type == TypeGameObject.tgoTeleport)
                            {
                                fActivate = true;
                                TTeleport GoM = ArrayObject[item] as TTeleport;
                                newPosition = ArrayObject[GoM.GetIndexTeleport()].CurPosition;
                                cube = Map.ToPositionCube(newPosition);
                                if (CheckOutObjectCube(ref cube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    cube.AddObject(Properties["Name"]);

                                    CurPosition = newPosition;
                                    Notify(HumanKeyEvents.on_Teleport, CurPosition);
                                }
                                else
                                {
                                    fError = true;
                                    textInfo = "Препятствие";
                                }
                                break;
                            }
                            else if (ArrayObject[item].Type == TypeGameObject.tgoSwitch)
                            {
                                // Switches and lamps do not stop the loop, so every switch or lamp
                                // in the cell is triggered in this step, each sending
                                // on_PullArmDown.
                                fActivate = true;
                                TSWitch GoM = ArrayObject[item] as TSWitch;
                                GoM.ApplySwitch(ref Map, ref ArrayObject);
                                Notify(HumanKeyEvents.on_PullArmDown, null);
                            }
                            if (ArrayObject[item].Type == TypeGameObject.tgoLamp)
                            {
                                fActivate = true;
                                TLamp GoM = ArrayObject[item] as TLamp;
                                GoM.Action(ref Map, ref ArrayObject, Actions.actNone);
                                Notify(HumanKeyEvents.on_PullArmDown, null);
                            }
                        }
                        // If no teleport, switch or lamp was found, the step becomes a warning
                        // with the text "Пусто".
                        if (!fActivate)
                        {
                            fError = true;
                            textInfo = "Пусто";
                        }
                    }
                    else
                    {
                        fError = true;
                        textInfo = "Препятствие";
                    }
                }
                else
                {
                    fError = true;
                    textInfo = "Нет энергии";
                }
                break;
            case Commands.cmdJump:
                if (Charge >= CommandEnergyCosts[cmdCurrent])
                {
                    Charge -= CommandEnergyCosts[cmdCurrent];
                    SpentCharge += CommandEnergyCosts[cmdCurrent];
                    Properties["Charge"] = Charge.ToString();
                    // Jumping looks at the cell ahead: if it is solid the robot climbs onto the
                    // cell above it, and if it is empty the robot drops to the lowest free cell
                    // below it.
                    if (Map.GoPosition(CurPosition, ToMoveForward(), out cube, false))
                    {
                        if (CheckOutObjectCube(ref cube, ref ArrayObject))
                        {
                            if (cube.CurrentRelief == Reliefs.rlfCube)
                            {
                                // The cell given by Top() of the solid cube's position is the
                                // landing cell, and it must have no relief and pass
                                // CheckOutObjectCube.
                                if (Map.GoPosition(cube.CurPosition.Top(), GalbeVia.Commands.cmdNone, out cube, false))
                                {
                                    if (cube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref cube, ref ArrayObject))
                                    {
                                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                        Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);

                                        CurPosition = cube.CurPosition;
                                        Notify(HumanKeyEvents.on_JumpUp, CurPosition);
                                    }
                                    else
                                    {
                                        fError = true;
                                        textInfo = "Препятствие";
                                    }
                                }
                                else
                                {
                                    fError = true;
                                    textInfo = "Препятствие";
                                }
                            }
                            else if (cube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Going down needs at least one free cell under the empty cell
                                // ahead; the robot never lands on the cell ahead itself.
                                if (Map.GoPosition(cube.CurPosition.Bottom(), GalbeVia.Commands.cmdNone, out cube, false))
                                {
                                    if (cube.CurrentRelief == Reliefs.rlfNone && CheckOutObjectCube(ref cube, ref ArrayObject))
                                    {
                                        bool res = true;
                                        // Descends while the next cell down has no relief and
                                        // passes CheckOutObjectCube, and stops at the first cell
                                        // with relief. Example: ahead is empty with two empty
                                        // cells below it and then a cube, so the robot lands on
                                        // the lower empty cell. A blocking object, or GoPosition
                                        // returning false, makes the whole jump fail.
                                        while (true)
                                        {
                                            if (Map.GoPosition(cube.CurPosition.Bottom(), GalbeVia.Commands.cmdNone, out tgCube, false))
                                            {
                                                if (tgCube.CurrentRelief != Reliefs.rlfNone)
                                                    break;
                                                if (CheckOutObjectCube(ref tgCube, ref ArrayObject))
                                                {
                                                    cube = tgCube;
                                                    continue;
                                                }
                                                else
                                                {
                                                    res = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                res = false;
                                                break;
                                            }
                                        }
                                        if (res)
                                        {
                                            Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                            Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);

                                            CurPosition = cube.CurPosition;
                                            Notify(HumanKeyEvents.on_JumpDown, CurPosition);
                                        }
                                        else
                                        {
                                            fError = true;
                                            textInfo = "Препятствие";
                                        }
                                    }
                                    else
                                    {
                                        fError = true;
                                        textInfo = "Препятствие";
                                    }
                                }
                                else
                                {
                                    fError = true;
                                    textInfo = "Препятствие";
                                }
                            }
                            else
                            {
                                // A cell ahead whose relief is neither rlfCube nor rlfNone blocks
                                // the jump.
                                fError = true;
                                textInfo = "Препятствие";
                            }
                        }
                        else
                        {
                            fError = true;
                            textInfo = "Препятствие";
                        }
                    }
                    else
                    {
                        fError = true;
                        textInfo = "Препятствие";
                    }
                }
                else
                {
                    fError = true;
                    textInfo = "Нет энергии";
                }
                break;
        }

        // Spent energy is added to SpentChargeAll and reported only when this step spent some;
        // here buffer is Do's parameter, while Notify uses the robot's own buffer member.
        if (SpentCharge != 0)
        {
            SpentChargeAll += SpentCharge;
            buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, SpentCharge);
        }

        // Вывод в строку состояния.
        LogsExecution.TypeMessage state;
        // A failed step sends on_Warning and keeps its reason text, while a successful one
        // replaces the text with "Успешно.".
        if (fError)
        {
            state = LogsExecution.TypeMessage.Warning;
            Notify(HumanKeyEvents.on_Warning);
        }
        else
        {
            state = LogsExecution.TypeMessage.Info;
            textInfo = "Успешно.";
        }

        // Each executed command writes one log line holding the command, the trajectory position
        // read before acting, the robot index, currentQuant and the result text.
        buffer.Notify(keyEvents.on_GamePlay_AddLogsExecution, new LogsExecution.LineData(state, cmdCurrent, posCor, IndexObject, currentQuant, textInfo));
        // DeActive is called after the log line, so the step that used up the last energy is still
        // recorded.
        if (Charge <= 0)
        {
            DeActive();
        }

        // Energy is pushed to the view after every executed command, failed ones included.
        Notify(HumanKeyEvents.on_ChangeValueEnergy, Charge);

        // A zero Countdown makes the robot inactive after this step; Do returns false for every
        // executed command, and only the cmdNone case above returns true.
        if (Countdown == 0)
        {
            active = false;
        }

        return false;
    }
}
