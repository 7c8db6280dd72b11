/*
 * Turret unit whose command switches handle only firing along its facing and turning left or
 * right. Commands come from its Carriage through Do, or directly through ActionCommand. A shot
 * walks cube by cube until a solid relief or a failed step. It stops at the first active target,
 * deals "PowerAttack" through DamageHP when it stops at a player, and reports the begin and end
 * positions through Notify. Initial must fill Properties and the access flags first, since Do and
 * ActionCommand parse "Charge", "Direction" and "CommandEnergyCosts" on every call.
 */
using UnityEngine;
using System;

using GalbeVia;
using System.Collections.Generic;


public class TTurret : TPlayer {
    /// <summary>
    /// Shared by every turret: maps each of the three commands that the turret switches handle to
    /// false.
    /// </summary>
    public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool>() { { Commands.cmdAttack, false }, { Commands.cmdTurnLeft, false }, { Commands.cmdTurnRight, false } };
    /// <summary>
    /// Builds an active turret with isControl false. A null carriage becomes new Carriage(0), and
    /// every Commands value starts disabled. Properties is not created here.
    /// </summary>
    public TTurret(Carriage _Trans, Position _CurPostion, string _Index)
    {
        isControl = false;
        Type = TypeGameObject.tgoTurret;
        if (_Trans == null) TransPlayer = new Carriage(0); else TransPlayer = _Trans;
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        active = true;
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int e in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)e, false);
        }
        Countdown = 1000000;
    }
    /// <summary>
    /// Sets only Type. Initial rebuilds AccessCommand itself, so it works after either constructor.
    /// </summary>
    public TTurret()
    {
        Type = TypeGameObject.tgoTurret;
    }
    /// <summary>
    /// Turrets ignore HP damage, so a shot that reaches a turret through DamageHP leaves it
    /// unchanged.
    /// </summary>
    public override void DamageHP(int _Damage)
    {
    }
    /// <summary>
    /// Charge falls by the damage and is clamped at 0, where the turret becomes inactive; "3" minus
    /// 5 stores "0".
    /// </summary>
    public override void DamageCharge(int _Damage)
    {
        int currentCharge = int.Parse(Properties["Charge"]);
        currentCharge = currentCharge - _Damage;
        if (currentCharge <= 0)
        {
            currentCharge = 0;
            active = false;
        }
        Properties["Charge"] = currentCharge.ToString();
    }
    public override void EnergyChanged()
    {
    }
    public override void HPChanged()
    {
    }

    /// <summary>
    /// Adds no HP defaults, unlike the scout, and sets Countdown to int.MaxValue instead of the
    /// constructor's 1000000. A missing "AccessCommands" key throws.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        Type = TypeGameObject.tgoTurret;
        CurPosition = StartPosition;
        StartProperties = PropertiesString;
        InitialMemory();
        active = true;
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int e in Enum.GetValues(typeof(Commands))) {
            AccessCommand.Add((Commands)e, false);
        }
        Countdown = int.MaxValue;
        Properties = new Dictionary<string, string>(StartProperties);
        foreach (string s in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
            AccessCommand[(Commands)int.Parse(s)] = true;
        }
        InitialSensors();
    }

    /// <summary>
    /// Restores properties, position and carriage like the scout, but the turret stays active and
    /// nothing is sent to a display.
    /// </summary>
    public override void ResetObject(TLevel level) {
        ResetPositionMap(level.map);
        active = true;
        TransPlayer.ResetPosition(true);
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
    }
    /// <summary>
    /// Each event carries "id" and "key". on_Attack reads values[0] and values[1] as Begin and End,
    /// so it needs two values; the turn keys store values[0] as "Direction".
    /// </summary>
    protected void Notify(TurretKeyEvents key, params object[] values) {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", IndexObject);
        switch (key) {
            case TurretKeyEvents.none:
                break;
            case TurretKeyEvents.on_Attack:
                dic.Add("Begin", values[0]);
                dic.Add("End", values[1]);
                break;
            case TurretKeyEvents.on_TurnRight:
                dic.Add("Direction", values[0]);
                break;
            case TurretKeyEvents.on_TurnLeft:
                dic.Add("Direction", values[0]);
                break;
            default:
                break;
        }
        dic.Add("key", key);
        buffer.Notify(keyEvents.on_Turret_Event, dic);

    }
    /// <summary>
    /// Returns true only when the carriage has no command, and false otherwise, including for a
    /// disabled command.
    /// </summary>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffe, int currentQuantr) {
        TCube TempCube;
        Commands Key = TransPlayer.GetCommand(null);
        if (Key == Commands.cmdNone) return true;
        if (!AccessCommand[Key]) return false;
        TCube TempTurretCube = null;
        int currentCharge = int.Parse(Properties["Charge"]);
        string[] stringcosts = Properties["CommandEnergyCosts"].Split(',');
        Directions dir = (Directions)int.Parse(Properties["Direction"]);
        Dictionary<Commands, int> CommandEnergyCosts = new Dictionary<Commands, int>();
        string[] values = null;
        foreach (string st in stringcosts) {
            values = st.Split('=');
            CommandEnergyCosts.Add((Commands)int.Parse(values[0]), int.Parse(values[1]));
        }
        switch (Key) {
            case Commands.cmdAttack:
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    Commands t = Commands.cmdNone;
                    switch (dir) {
                        case Directions.dirNorth: t = Commands.cmdMoveForward; break;
                        case Directions.dirEast: t = Commands.cmdMoveRight; break;
                        case Directions.dirSouth: t = Commands.cmdMoveBackward; break;
                        case Directions.dirWest: t = Commands.cmdMoveLeft; break;
                    }
                    TempCube = Map.ToPositionCube(CurPosition);
                    int power = int.Parse(Properties["PowerAttack"]);
                    bool isNone = true;
                    bool isChanged =false;
                    // Each pass moves one cube further along t. An rlfCube relief ends the shot
                    // before that cube is recorded, and a failed GoPosition ends it where it is.
                    // isChanged marks that at least one open cube was crossed.
                    while (Map.GoPosition(TempCube.CurPosition, t, out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfCube) {
                            break;
                        }
                        isChanged = true;
                        foreach (string str in TempCube.MasNamebject) {
                            // TTurret is itself a TPlayer, so an active turret is caught by this
                            // first test and never reaches the DamageHP branch. The inner break
                            // leaves only the object loop; isNone then ends the cube loop.
                            if ((ArrayObject[str] is TBarrier) || (ArrayObject[str] is TTurret)) {
                                if (ArrayObject[str].active) {
                                    Notify(TurretKeyEvents.on_Attack, CurPosition, ArrayObject[str].CurPosition);
                                    isNone = false;
                                    break;
                                }
                            }
                            if (ArrayObject[str] is TPlayer) {
                                if (ArrayObject[str].active) {
                                    ((TPlayer)ArrayObject[str]).DamageHP(power);
                                    Notify(TurretKeyEvents.on_Attack, CurPosition, ArrayObject[str].CurPosition);
                                    isNone = false;
                                    break;
                                }
                            }
                        }
                        TempTurretCube = TempCube;
                        if (isNone == false) break;
                    }
                    // A miss is reported from the turret to the last open cube. Example: facing
                    // dirNorth with two empty cubes and then a solid one, End is the second cube.
                    // If the first cube ahead is solid or the first step fails, no event is sent.
                    if (isNone) {
                        if (isChanged)
                        Notify(TurretKeyEvents.on_Attack, CurPosition, TempTurretCube.CurPosition);
                    }
                }
                break;
            // Turns the same way as the scout and reports the new facing.
            case Commands.cmdTurnLeft://ПОВОРОТ ВЛЕВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    if (dir == Directions.dirNorth) dir = Directions.dirWest; else dir--;
                    Properties["Direction"] = ((int)dir).ToString();
                    Notify(TurretKeyEvents.on_TurnLeft, dir);
                }
                break;
            case Commands.cmdTurnRight: //ПОВОРОТ ВПРАВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    if (dir == Directions.dirWest) dir = Directions.dirNorth; else dir++;
                    Properties["Direction"] = ((int)dir).ToString();

                    Notify(TurretKeyEvents.on_TurnRight, dir);
                }
                break;
            default: break;
        }
        if (Countdown == 0) {
            active = false;
        }
        return false;
    }
    /// <summary>
    /// Runs the given command without the carriage, the AccessCommand check or the Countdown check.
    /// Its attack tests players first, so an active turret in the path goes through the empty
    /// TTurret.DamageHP before the event is sent.
    /// </summary>
    public void ActionCommand(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Commands CurrentCommand) {
        TCube TempCube;
        TCube TempTurretCube = null;
        int currentCharge = int.Parse(Properties["Charge"]);
        string[] stringcosts = Properties["CommandEnergyCosts"].Split(',');
        Directions dir = (Directions)int.Parse(Properties["Direction"]);
        Dictionary<Commands, int> CommandEnergyCosts = new Dictionary<Commands, int>();
        string[] values = null;
        foreach (string st in stringcosts) {
            values = st.Split('=');
            CommandEnergyCosts.Add((Commands)int.Parse(values[0]), int.Parse(values[1]));
        }
        switch (CurrentCommand) {
            case Commands.cmdAttack:
                if (currentCharge >= CommandEnergyCosts[CurrentCommand]) {
                    currentCharge = currentCharge - CommandEnergyCosts[CurrentCommand];
                    Commands t = Commands.cmdNone;
                    switch (dir) {
                        case Directions.dirNorth: t = Commands.cmdMoveForward; break;
                        case Directions.dirEast: t = Commands.cmdMoveRight; break;
                        case Directions.dirSouth: t = Commands.cmdMoveBackward; break;
                        case Directions.dirWest: t = Commands.cmdMoveLeft; break;
                    }
                    TempCube = Map.ToPositionCube(CurPosition);
                    int power = int.Parse(Properties["PowerAttack"]);
                    bool isNone = true;
                    while (Map.GoPosition(TempCube.CurPosition, t, out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfCube) {
                            break;
                        }
                        foreach (string str in TempCube.MasNamebject) {
                            if (ArrayObject[str] is TPlayer) {
                                if (ArrayObject[str].active) {
                                    ((TPlayer)ArrayObject[str]).DamageHP(power);
                                    Notify(TurretKeyEvents.on_Attack,CurPosition, ArrayObject[str].CurPosition);
                                    isNone = false;
                                    break;
                                }
                            }
                            if (ArrayObject[str] is TBarrier) {
                                if (ArrayObject[str].active) {
                                    Notify(TurretKeyEvents.on_Attack, CurPosition, ArrayObject[str].CurPosition);
                                    isNone = false;
                                    break;
                                }
                            }
                        }
                        TempTurretCube = TempCube;
                        if (isNone == false) break;
                    }
                    // Here a non-null TempTurretCube, not isChanged, shows that an open cube was
                    // crossed before a miss is reported.
                    if (isNone && TempTurretCube != null) {
                        Notify(TurretKeyEvents.on_Attack, CurPosition, TempTurretCube.CurPosition);
                    }
                }
                break;
            case Commands.cmdTurnLeft://ПОВОРОТ ВЛЕВО
                if (currentCharge >= CommandEnergyCosts[CurrentCommand]) {
                    currentCharge = currentCharge - CommandEnergyCosts[CurrentCommand];
                    if (dir == Directions.dirNorth) dir = Directions.dirWest; else dir--;
                    Properties["Direction"] = ((int)dir).ToString();
                    Notify(TurretKeyEvents.on_TurnLeft, dir);
                }
                break;
            case Commands.cmdTurnRight: //ПОВОРОТ ВПРАВО
                if (currentCharge >= CommandEnergyCosts[CurrentCommand]) {
                    currentCharge = currentCharge - CommandEnergyCosts[CurrentCommand];
                    if (dir == Directions.dirWest) dir = Directions.dirNorth; else dir++;
                    Properties["Direction"] = ((int)dir).ToString();

                    Notify(TurretKeyEvents.on_TurnRight, dir);
                }
                break;
            default: break;
        }
    }
}
