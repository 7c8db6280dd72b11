/*
 * Scout unit that takes one command per call from its Carriage and applies it to the map through a
 * property bag of strings. Initial fills in missing HP defaults, keeps the caller's dictionary as
 * StartProperties and works on a copy in Properties. It also turns "AccessCommands" into the
 * AccessCommand flags that Do checks first. Do reads costs and facing from Properties on each
 * call, spends charge, moves or turns the scout, and passes each finished action to GA cast to
 * GScout. ResetObject copies StartProperties, so Initial must run before the first reset.
 */
using UnityEngine;
using System;

using GalbeVia;
using System.Collections.Generic;

public class TScout : TPlayer {
    /// <summary>
    /// Builds an inactive scout. A null carriage becomes new Carriage(0). Every Commands value is
    /// entered as disabled, so the AccessCommand lookup in Do always finds the key. Properties
    /// stays empty until Initial.
    /// </summary>
    public TScout(Carriage _Trans, Position _CurPostion, string _Index) {
        isControl = true;
        Type = TypeGameObject.tgoScout;
        if (_Trans == null) TransPlayer = new Carriage(0); else TransPlayer = _Trans;
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        active = false;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int e in Enum.GetValues(typeof(Commands))) {
            AccessCommand.Add((Commands)e, false);
        }
        // Do only reads Countdown: the scout becomes inactive once it is 0.
        Countdown = 1000000;
    }

    /// <summary>
    /// Для работы с JSON
    /// </summary>
    public TScout() : this(null, null, null) {
    }

    /// <summary>
    /// PropertiesString is changed in place, so the caller's dictionary gains the defaults.
    /// Example: {"HP":"40"} gains "MaxHP":"40", and an empty dictionary gains "HP":"100" and
    /// "MaxHP":"100".
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString) {
        string hp1;
        string hp;
        if (!PropertiesString.TryGetValue("HP", out hp)) {
            PropertiesString.Add("HP", "100");
        }

        if (!PropertiesString.TryGetValue("MaxHP", out hp1)) {
            PropertiesString.Add("MaxHP", PropertiesString["HP"]);
        }

        // Play edits only the copy in Properties, which leaves StartProperties for ResetObject to
        // copy again.
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);
        // CurPosition shares the StartPosition object until ResetObject gives it a separate one.
        CurPosition = StartPosition;
        InitialMemory();

        // "AccessCommands" is required and is a comma list of Commands values, such as "0,3,5". A
        // missing key or a non-number throws here; an empty string enables none.
        foreach (string s in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
            AccessCommand[(Commands)int.Parse(s)] = true;
        }
        InitialSensors();
    }
    /// <summary>
    /// HP is parsed, reduced and written back as text. A result of 0 or less is clamped to 0 and
    /// makes the scout inactive. Example: HP "30" and damage 50 store "0" and set active to false.
    /// A negative damage raises HP, and MaxHP is not read here.
    /// </summary>
    public override void DamageHP(int _Damage) {
        int currentHP = int.Parse(Properties["HP"]);
        currentHP = currentHP - _Damage;
        if (currentHP <= 0) {
            currentHP = 0;
            active = false;
        }
        Properties["HP"] = currentHP.ToString();
    }
    /// <summary>
    /// Uses the same rule as DamageHP, on "Charge": charge "5" with damage 5 stores "0" and
    /// deactivates the scout.
    /// </summary>
    public override void DamageCharge(int _Damage) {
        int currentCharge = int.Parse(Properties["Charge"]);
        currentCharge = currentCharge - _Damage;
        if (currentCharge <= 0) {
            currentCharge = 0;
            active = false;
        }
        Properties["Charge"] = currentCharge.ToString();
    }
    public override void EnergyChanged() {
    }
    public override void HPChanged() {
    }
    /// <summary>
    /// The level map goes to ResetPositionMap first. Properties is then rebuilt from a fresh copy
    /// of StartProperties. CurPosition becomes a new Position object, so later moves replace it
    /// without touching StartPosition. The display gets the start position and the restored
    /// "Direction". The scout ends inactive, with SpentChargeAll at 0.
    /// </summary>
    public override void ResetObject(TLevel level) {
        ResetPositionMap(level.map);
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        TransPlayer.ResetPosition(true);
        // The figure is made after the first reset of a level.
        if (GA != null)
            GA.GResetLevel(StartPosition, (Directions)int.Parse(Properties["Direction"]));
        active = false;
        SpentChargeAll = 0;
    }
    /// <summary>
    /// Turns a move given relative to the scout's facing into the map move that GoPosition takes,
    /// with dirNorth as the identity. Example: facing dirEast, cmdMoveForward becomes cmdMoveRight
    /// and cmdMoveLeft becomes cmdMoveForward; facing dirSouth, each move becomes its opposite. Any
    /// other command, or a facing outside the four cases, gives cmdMoveForward.
    /// </summary>
    public Commands ToMoveForward(Commands ComLocal) {
        string st = Properties["Direction"];
        Directions dir = (Directions)int.Parse(st);
        Commands res = Commands.cmdMoveForward;
        switch (dir) {
            case Directions.dirNorth:
                switch (ComLocal) {
                    case Commands.cmdMoveForward: res = Commands.cmdMoveForward; break;
                    case Commands.cmdMoveBackward: res = Commands.cmdMoveBackward; break;
                    case Commands.cmdMoveLeft: res = Commands.cmdMoveLeft; break;
                    case Commands.cmdMoveRight: res = Commands.cmdMoveRight; break;
                }
                break;
            case Directions.dirEast:
                switch (ComLocal) {
                    case Commands.cmdMoveForward: res = Commands.cmdMoveRight; break;
                    case Commands.cmdMoveBackward: res = Commands.cmdMoveLeft; break;
                    case Commands.cmdMoveLeft: res = Commands.cmdMoveForward; break;
                    case Commands.cmdMoveRight: res = Commands.cmdMoveBackward; break;
                }
                break;
            case Directions.dirSouth:
                switch (ComLocal) {
                    case Commands.cmdMoveForward: res = Commands.cmdMoveBackward; break;
                    case Commands.cmdMoveBackward: res = Commands.cmdMoveForward; break;
                    case Commands.cmdMoveLeft: res = Commands.cmdMoveRight; break;
                    case Commands.cmdMoveRight: res = Commands.cmdMoveLeft; break;
                }
                break;
            case Directions.dirWest:
                switch (ComLocal) {
                    case Commands.cmdMoveForward: res = Commands.cmdMoveLeft; break;
                    case Commands.cmdMoveBackward: res = Commands.cmdMoveRight; break;
                    case Commands.cmdMoveLeft: res = Commands.cmdMoveBackward; break;
                    case Commands.cmdMoveRight: res = Commands.cmdMoveForward; break;
                }
                break;
        }
        return res;
    }
    /// <summary>
    /// Runs at most one command per call. It returns true only when the carriage has no command. A
    /// disabled command returns false at once, without touching charge. Every handled command
    /// returns false after its case.
    /// </summary>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant) {
        TCube TempCube;
        Commands Key = TransPlayer.GetCommand(null);
        if (Key == Commands.cmdNone) return true;
        if (!AccessCommand[Key]) return false;
        int currentCharge = int.Parse(Properties["Charge"]);
        int maxCharge = int.Parse(Properties["MaxCharge"]);
        // "CommandEnergyCosts" is a comma list of id=cost pairs; for example "0=1,3=2" gives id 0
        // cost 1 and id 3 cost 2. A repeated id throws in Add, and a command with no pair throws
        // at its cost lookup.
        string[] stringcosts = Properties["CommandEnergyCosts"].Split(',');
        Directions dir = (Directions)int.Parse(Properties["Direction"]);
        Dictionary<Commands, int> CommandEnergyCosts = new Dictionary<Commands, int>();
        string[] values=null;
        foreach(string st  in stringcosts) {
            values = st.Split('=');
            CommandEnergyCosts.Add((Commands)int.Parse(values[0]), int.Parse(values[1]));
        }
        string top;
        int curTop = 0;
        // cmdTurnTop and cmdTurnBottom keep DirVertical between -1 and 1. If the key is missing it
        // is created as "0".
        if(Properties.TryGetValue("DirVertical",out top)) {
                curTop=int.Parse(top);
        }
        else {
            Properties["DirVertical"] = "0";
        }
        switch (Key) {
            #region движение вперед
            case Commands.cmdMoveForward: //движение ВПЕРЕД
                // The cost is paid before the step is tried, so a blocked step still spends
                // charge. The step needs GoPosition to succeed, an rlfEmpty relief and
                // CheckOutObjectCube to accept the cube.
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    // For example, when facing dirWest, cmdMoveForward steps with cmdMoveLeft.
                    if (Map.GoPosition(CurPosition, ToMoveForward(Key), out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                // The old cube is found from CurPosition, so DelObject must run
                                // before CurPosition is replaced.
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;
                                
                                ((GScout)GA).WalkForward(CurPosition);
                            }
                        }
                    }
                }                   
                break;
            #endregion
            #region движение влево
            // Follows the forward case, with cmdMoveLeft turned by facing and WalkLeft sent to the
            // display.
            case Commands.cmdMoveLeft: //ДВИЖЕНИЕ ВЛЕВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (Map.GoPosition(CurPosition, ToMoveForward(Key), out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;
                                
                                ((GScout)GA).WalkLeft(CurPosition);
                            }
                        }
                    }
                }
                break;
            #endregion
            #region движение вправо
            // Follows the forward case, with cmdMoveRight and WalkRight.
            case Commands.cmdMoveRight: //ДВИЖЕНИЕ ВПРАВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (Map.GoPosition(CurPosition, ToMoveForward(Key), out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;
                                
                                ((GScout)GA).WalkRight(CurPosition);
                            }
                        }
                    }
                }
                break;
            #endregion
            #region движение назад
            // Follows the forward case, with cmdMoveBackward and WalkBack.
            case Commands.cmdMoveBackward: //ДВИЖЕНИЕ НАЗАД
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (Map.GoPosition(CurPosition, ToMoveForward(Key), out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;

                                ((GScout)GA).WalkBack(CurPosition);
                            }
                        }
                    }
                }
                break;
            #endregion
            // Vertical moves go to GoPosition unchanged; facing does not turn them. Cost and cube
            // rules match the horizontal moves.
            case Commands.cmdMoveTop: //ДВИЖЕНИЕ ВВЕРХ
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (Map.GoPosition(CurPosition, Commands.cmdMoveTop, out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;
                                
                                ((GScout)GA).WalkUp(CurPosition);
                            }
                        }
                    }
                }
                break;
            case Commands.cmdMoveBottom: //ДВИЖЕНИЕ ВНИЗ
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (Map.GoPosition(CurPosition, Commands.cmdMoveBottom, out TempCube, false)) {
                        if (TempCube.CurrentRelief == Reliefs.rlfEmpty) {
                            if (CheckOutObjectCube(ref TempCube, ref ArrayObject)) {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(TempCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = TempCube.CurPosition;
                               
                                ((GScout)GA).WalkDown(CurPosition);
                            }
                        }
                    }
                }
                break;
            // Lowers the Directions value by one, with dirNorth wrapping to dirWest. This relies
            // on the four directions having consecutive values from dirNorth to dirWest. The new
            // facing is stored as integer text.
            case Commands.cmdTurnLeft://ПОВОРОТ ВЛЕВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (dir == Directions.dirNorth) dir = Directions.dirWest; else dir--;
                    Properties["Direction"] = ((int)dir).ToString();

                        ((GScout)GA).TurnLeft(dir);
                }
                break;
            // Mirrors the left turn: the value rises by one, and dirWest wraps to dirNorth.
            case Commands.cmdTurnRight: //ПОВОРОТ ВПРАВО
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (dir == Directions.dirWest) dir = Directions.dirNorth; else dir++;
                    Properties["Direction"] = ((int)dir).ToString();

                        ((GScout)GA).TurnRight(dir);
                }
                break;
                // Raises DirVertical by one unless it is already 1, and the cost is paid even at
                // the limit. Example: with "1", charge is spent, the value stays "1" and TurnUp is
                // skipped.
                case Commands.cmdTurnTop:
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if(curTop!=1) {
                        curTop++;
                        Properties["DirVertical"] = curTop.ToString();
                        ((GScout)GA).TurnUp(dir);
                    }
                }
                break;
                // Lowers DirVertical until -1 under the same cost rule: "0" becomes "-1", and a
                // further call only spends charge.
                case Commands.cmdTurnBottom:
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    if (curTop != -1) {
                        curTop--;
                        Properties["DirVertical"] = curTop.ToString();
                        ((GScout)GA).TurnDown(dir);
                    }
                }
                break;
            #region взлом беспилотника
            case Commands.cmdHack: //КОМАНДА ВЗЛОМА
                if (currentCharge >= CommandEnergyCosts[Key]) {
                    currentCharge = currentCharge - CommandEnergyCosts[Key];
                    SpentChargeAll += CommandEnergyCosts[Key];
                    Properties["Charge"] = currentCharge.ToString();
                    TCube TempCube1;
                    // The parameterless ToMoveForward gives the cube straight ahead of the scout's
                    // facing.
                    if (Map.GoPosition(CurPosition, ToMoveForward(), out TempCube1, false)) {
                        if (TempCube1.CurrentRelief == Reliefs.rlfEmpty) {
                            foreach (string str in TempCube1.MasNamebject) {
                                if (ArrayObject[str] is TPlayer) {
                                }
                            }
                        }
                    }
                }
                break;
            #endregion
            default: break;
            
        }

        // Charge at 0 or below calls DeActive.
        if (currentCharge <= 0) DeActive();         
        if (Countdown == 0) {
            active = false;
        }
        return false;
    }




    /// <summary>
    /// Gives the map move that points where the scout faces, the same as
    /// ToMoveForward(cmdMoveForward): dirEast gives cmdMoveRight and dirWest gives cmdMoveLeft. Any
    /// other facing falls back to cmdMoveForward.
    /// </summary>
    public Commands ToMoveForward() {
        string st = Properties["Direction"];
        Directions dir = (Directions)int.Parse(st);
        Commands res = Commands.cmdMoveForward;
        switch (dir) {
            case Directions.dirNorth: res = Commands.cmdMoveForward; break;
            case Directions.dirEast: res = Commands.cmdMoveRight; break;
            case Directions.dirSouth: res = Commands.cmdMoveBackward; break;
            case Directions.dirWest: res = Commands.cmdMoveLeft; break;
        }
        return res;
    }
}
