/*
 * Defines the game pieces that act on a level's cube map: a command-driven warrior, a toggled
 * barrier and a toggled lamp, all built on a shared abstract base. After deserialization each
 * object is started with InitialJSON, which stores the event buffer and then calls the subclass's
 * Initial to copy StartProperties into a working Properties dictionary. During play the warrior's
 * Do takes one command per call from its carriage, checks the energy or ammo it needs, changes the
 * map and Properties, and reports every outcome through buffer events and a log line. ResetObject
 * puts each object back at its start cell with fresh copies of StartProperties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalbeVia;

/// <summary>
/// All warrior state (HP, Charge, Ammo, Direction, costs) lives as strings in Properties, so every
/// read parses with int.Parse and every write stores ToString; a missing key or a non-numeric value
/// throws.
/// </summary>
public class TWarrior : TPlayer
{
    /// <summary>
    /// Template of six commands, all denied, that Initial copies before granting the ones listed in
    /// AccessCommands; a listed command outside these six is added by the indexer assignment.
    /// </summary>
    public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool> { { Commands.cmdMoveForward, false }, { Commands.cmdTurnLeft, false }, { Commands.cmdTurnRight, false }, { Commands.cmdActivate, false }, { Commands.cmdAttack, false }, { Commands.cmdReload, false } };

    /// <summary>
    /// A null carriage is replaced with new Carriage(0), so TransPlayer is never null after this
    /// constructor.
    /// </summary>
    public TWarrior( Carriage _Trans,  Position _CurPostion,  string _Index)
    {
        isControl = true;

        Type = TypeGameObject.tgoWarrior;

        if (_Trans == null)
            TransPlayer =  new Carriage (0);
        else
            TransPlayer =  _Trans;

        
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        active = false;
        Properties = new  Dictionary <string,  string>();
        AccessCommand = new  Dictionary <Commands, bool>();
        
        // Casting each value through int relies on Commands having an int-compatible underlying
        // type; every enum member starts denied.
        foreach (int _i in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)_i, false);
        }

        // int.MaxValue keeps the Countdown == 0 check at the end of Do from firing unless
        // something else lowers it.
        Countdown = int.MaxValue;
        ListSensors = new  Dictionary <TypeSensors,  Sensor>();
    }

    /// <summary>
    /// Parameterless constructor for the serializer; fields are filled later by InitialJSON and
    /// Initial.
    /// </summary>
    public TWarrior() { }

    /// <summary>
    /// Resets the collections and type that Initial then fills; it must run before InitialSensors
    /// so that ListSensors exists.
    /// </summary>
    private void InitializationJSON()
    {
        new Carriage(0);

        Type = TypeGameObject.tgoWarrior;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();

        foreach (int _i in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)_i, false);
        }

        Countdown = int.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// StartProperties becomes the same dictionary as PropertiesString, so the HP and MaxHP
    /// defaults added below also appear in the caller's dictionary.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartProperties = PropertiesString;

        InitialMemory();
        InitializationJSON();
        string value;
        // Example: with no HP and no MaxHP keys both become "100"; with HP "80" and no MaxHP,
        // MaxHP becomes "80", because the lookup reads the same dictionary.
        if (!StartProperties.TryGetValue("HP", out value))
            StartProperties.Add("HP", "100");
        if (!StartProperties.TryGetValue("MaxHP", out value))
            StartProperties.Add("MaxHP", PropertiesString["HP"]);

        // Working copy, so changes made during play never alter StartProperties and ResetObject
        // can restore them.
        Properties = new Dictionary<string, string>(StartProperties);

        AccessCommand = new Dictionary<Commands, bool>(TWarrior.allCommands);
        // AccessCommands is a comma list of enum numbers, e.g. "0,3" grants the commands with
        // values 0 and 3; empty entries are skipped and a non-number throws.
        foreach (string number in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            AccessCommand[(Commands)int.Parse(number)] = true;
        }
        Name = StartProperties["Name"];

        activeEvents = true;
        CurPosition = StartPosition;
        Countdown = int.MaxValue;
        active = false;

        // Dictionary.Add throws if InitialSensors has already put an SDetector entry into
        // ListSensors.
        InitialSensors();

        ListSensors.Add(TypeSensors.SDetector, new SDetector());

        // When the view asks for a reset, the HP, energy and ammo bars are resent, but only while
        // activeEvents is still true.
        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, new MethodContainer((data)=>{ if (activeEvents) { Notify(WarriorKeyEvents.on_ChangeValueHP); Notify(WarriorKeyEvents.on_ChangeValueEnergy); Notify(WarriorKeyEvents.on_ChangeValueAmmo); } }));

        // After the views unsubscribe, activeEvents goes false and the reset handler above stops
        // sending values.
        buffer.Subscribe(keyEvents.on_UnsubscribeAllView, new MethodContainer((data)=> { activeEvents = false; }));        
    }

    public override void NotifyCompleted()
    {
        Notify(WarriorKeyEvents.on_Completed);
    }

    /// <summary>
    /// Example: HP "30" and damage 50 give -20, clamped to 0; the warrior goes inactive and
    /// on_Dying fires before the new HP is stored.
    /// </summary>
    public override void DamageHP( int _Damage)
    {
        int CurHP = int.Parse(Properties["HP"]);
        CurHP-=_Damage;
        if (CurHP <= 0)
        { 
            CurHP = 0;
            active = false;
            Notify(WarriorKeyEvents.on_Dying);
        }
        // Must be stored before the HP notification, because Notify reads Properties["HP"] and
        // ignores the value passed to it.
        Properties["HP"] = CurHP.ToString();
        Notify(WarriorKeyEvents.on_ChangeValueHP,CurHP);
        Notify(WarriorKeyEvents.on_Damage);
    }

    /// <summary>
    /// Like DamageHP but without a dying event: Charge clamps at 0 and an empty charge only
    /// deactivates the warrior.
    /// </summary>
    public override void DamageCharge( int _Damage)
    {
        int CurCharge = int.Parse(Properties["Charge"]);
        CurCharge-=_Damage;
        if (CurCharge <= 0)
        { 
            CurCharge = 0;
            active = false;
        }
        Properties["Charge"]=CurCharge.ToString();
        Notify(WarriorKeyEvents.on_ChangeValueEnergy, CurCharge);
    }

    public override void EnergyChanged()
    {
        Notify(WarriorKeyEvents.on_ChangeValueEnergy);
    }

    public override void HPChanged()
    {
        Notify(WarriorKeyEvents.on_ChangeValueHP);
    }

    /// <summary>
    /// Turns the facing into an absolute map step command: North gives cmdMoveForward, East
    /// cmdMoveRight, South cmdMoveBackward, West cmdMoveLeft; any other value keeps cmdMoveForward.
    /// </summary>
    Commands ToMoveForward()
    {
         string CurDirection = Properties["Direction"];
         Directions dir = (Directions)int.Parse(CurDirection);
         Commands cmd = Commands.cmdMoveForward ;
        switch (dir)
        {
            case Directions.dirNorth : cmd = Commands.cmdMoveForward;break;
            case Directions.dirEast : cmd = Commands.cmdMoveRight;break;
            case Directions.dirSouth : cmd = Commands.cmdMoveBackward;break;
            case Directions.dirWest : cmd = Commands.cmdMoveLeft;break;
        }
        return cmd;
    }

    /// <summary>
    /// The map entry is moved back before CurPosition is overwritten, because ResetPositionMap
    /// removes the object from the current cell.
    /// </summary>
    public override void ResetObject(TLevel level)
    {
        ResetPositionMap(level.map);
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        // Only a warrior that is not player-controlled starts active after a reset; a controlled
        // one waits to be activated.
        TransPlayer.ResetPosition(!isControl);
        active = !isControl;
        SpentChargeAll = 0;
    }

    /// <summary>
    /// Most keys post an on_Warrior_Event carrying "id", "key" and sometimes "Position",
    /// "Direction" or "Begin"/"End"; the energy and HP keys instead send bar values and return
    /// early.
    /// </summary>
    protected void Notify(WarriorKeyEvents key, object value = null)
    {
        // Events marked fast-start are dropped while ExecutionController.isFastStart is set, so
        // animation-style events are skipped in that mode.
        bool isfastStart = false;
        Dictionary<string, object> valuesField = new Dictionary<string, object> { { "id", IndexObject } };
        Dictionary<string, object> paramsField;
        switch (key)
        {
            case WarriorKeyEvents.on_ToIdle:
            case WarriorKeyEvents.on_Warning:
            case WarriorKeyEvents.on_Start:
            case WarriorKeyEvents.on_Completed:
            case WarriorKeyEvents.on_Damage:
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_Walk:
                valuesField.Add("Position", value);
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_TurnRight:
                valuesField.Add("Direction", value);
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_TurnLeft:
                valuesField.Add("Direction", value);
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_JumpUp:
                valuesField.Add("Position", value);
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_JumpDown:
                valuesField.Add("Position", value);
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_Dying:
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_PullArmDown:
                isfastStart = true;
                break;
            case WarriorKeyEvents.on_Teleport:
                //update position
                valuesField.Add("Position", value);
                isfastStart = true;
                break;
            // The value argument is ignored here; the bar always shows Properties["Charge"]
            // against MaxCharge, so callers must update Properties first.
            case WarriorKeyEvents.on_ChangeValueEnergy:
                paramsField = new Dictionary<string, object> { { "id", IndexObject}, { "value", Properties["Charge"] }, {"max", Properties["MaxCharge"]} };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, paramsField);
                return;
            case WarriorKeyEvents.on_ChangeValueHP:
                paramsField = new Dictionary<string, object> { { "id", IndexObject }, { "value", Properties["HP"] },  {"max", Properties["MaxHP"]} };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, paramsField);
                return;
            // Attack events are not marked fast-start, so they are posted even while fast start is
            // active.
            case WarriorKeyEvents.on_Attack:
                // CurPosition - figure that attack
                valuesField.Add("Begin", CurPosition);
                valuesField.Add("End", value);
                break;
            case WarriorKeyEvents.on_Reload:
                break;
            // Unlike energy and HP, this case breaks instead of returning, so after the bar update
            // an on_Warrior_Event with this key is also posted.
            case WarriorKeyEvents.on_ChangeValueAmmo:
                paramsField = new Dictionary<string, object> { { "id", IndexObject}, { "value", Properties["Ammo"] },  {"max", Properties["MaxAmmo"]} };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsAmmo, paramsField);
                break;
        }
        // Reached only by the cases that break, never by the two that return.
        if (isfastStart && ExecutionController.isFastStart) return;
        valuesField.Add("key", key);
        buffer.Notify(keyEvents.on_Warrior_Event, valuesField);
    }

    /// <summary>
    /// Runs one command per call; returns true only when the carriage has no command left, false
    /// after any executed or failed step.
    /// </summary>
    public override bool Do( ref TMap Map,  ref Dictionary <string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
    {

        // Start is announced whenever the carriage reports it is at its start position, before the
        // first command is taken.
        if (TransPlayer.isStartPosition)
        {
            Notify(WarriorKeyEvents.on_Start);
        }

        Commands cmd = TransPlayer.GetCommand(ArrayObject);

        if (cmd == Commands.cmdNone)
        {
            Notify(WarriorKeyEvents.on_Completed);
            return true;
        }

        //log
        PositionCor posDo = TransPlayer.ShowPosition();

        // The position captured above is taken before the command runs, so the log line shows
        // where the command started.
        string MessError = string.Empty;
        Position pnew;
        TCube cubeNew = null;
        TCube cubeNew2 = null;
        int charge = 0;
        // Charge is copied into a local; each branch writes it back to Properties itself, and the
        // end of Do uses the local for deactivation.
        int curCharge = int.Parse(Properties["Charge"]);
        int maxCharge = int.Parse(Properties["MaxCharge"]);
        // CommandEnergyCosts has entries like "0=2,3=1", mapping a command number to its energy
        // cost.
        string[] master = Properties["CommandEnergyCosts"].Split(',');
        Directions curDirect = (Directions)int.Parse(Properties["Direction"]);

        Dictionary<Commands, int> dicCosts = new Dictionary<Commands, int>();

        string[] vv=null;
        foreach (string bb in master)
        {
            vv = bb.Split('=');
            // Entries whose cost part is not an integer are skipped; every entry needs an '=', and
            // a repeated command number throws on Add.
            if (int.TryParse(vv[1], out _))
                dicCosts.Add((Commands)int.Parse(vv[0]), int.Parse(vv[1]));

        }

        bool isError = false;
        bool isClear = false;
        switch (cmd)
            {
                // Every cost-based command looks up dicCosts[cmd], so a command without a cost
                // entry throws KeyNotFoundException.
                case Commands.cmdMoveForward :
					if (curCharge >= dicCosts[cmd])
                {
					// Energy is taken before the move is checked, so a blocked move still costs
					// its price; e.g. charge 5, cost 2 leaves 3 even on an obstacle.
					curCharge -= dicCosts[cmd];
                    charge += dicCosts[cmd];
					Properties["Charge"] = curCharge.ToString();
                    // The target cell must exist, be empty space (rlfDefault) and pass
                    // CheckOutObjectCube.
                    if (Map.GoPosition(CurPosition, ToMoveForward(), out cubeNew) && ( cubeNew.CurrentRelief == Reliefs.rlfDefault && CheckOutObjectCube(ref cubeNew, ref ArrayObject)))
					{

						// The cell under the target must be a solid cube, so the warrior only
						// walks onto ground, never into a drop.
						if ( Map.ToPositionCube(cubeNew.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
	                    {
	                        // Map cells register occupants by Properties["Name"], so the old cell
	                        // is cleared before the new one is filled.
	                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
	                        Map.ToPositionCube(cubeNew.CurPosition).AddObject(Properties["Name"]);
	                        CurPosition = cubeNew.CurPosition;
	
	                        Notify(WarriorKeyEvents.on_Walk, CurPosition);
	                    }
	                    else
	                    {
	                        isError = true;
	                        MessError = "Препятствие";
	                    }
                    }
                    else
                    {
                        isError = true;
                        MessError = "Препятствие";
                    }
                }
                else
                {
                    isError = true;
                    MessError = "Нет энергии";
                }
                break;
                
                case Commands.cmdTurnLeft :
                    if (curCharge >= dicCosts[cmd])
                    {
                        curCharge -= dicCosts[cmd];
                        charge += dicCosts[cmd];
                        Properties["Charge"] = curCharge.ToString();
                        // Turning relies on the order North, East, South, West: left steps
                        // backwards with North wrapping to West, e.g. East becomes North.
                        if (curDirect == Directions.dirNorth)
                            curDirect = Directions.dirWest;
                        else 
                            curDirect--;
                        Properties["Direction"] = ((int)curDirect).ToString();
                        Notify(WarriorKeyEvents.on_TurnLeft,  curDirect);
                    }
                    else
                    {
                        isError = true;
                        isClear = true;
                        MessError = "Нет энергии";
                    }
                break;

                case Commands.cmdTurnRight :
                    if (curCharge >= dicCosts[cmd])
                    {
                        curCharge -= dicCosts[cmd];
                        charge += dicCosts[cmd];
                        Properties["Charge"] = curCharge.ToString();
                        // Right steps forwards with West wrapping to North, e.g. South becomes
                        // West.
                        if (curDirect == Directions.dirWest)
                            curDirect = Directions.dirNorth;
                        else
                            curDirect ++ ;
                        Properties["Direction"] = ((int)curDirect).ToString();
                        Notify(WarriorKeyEvents.on_TurnRight,  curDirect);
                    }
                    else
                    {
                        isError = true;
                        MessError = "Нет энергии";
                    }
                break;

                // Acts on the warrior's own cell, which GoPosition returns for cmdNone.
                case Commands.cmdActivate :
                    if (curCharge >= dicCosts[cmd])
                {
                    curCharge -= dicCosts[cmd];
                    charge += dicCosts[cmd];
                    Properties["Charge"] = curCharge.ToString();
                    if (Map.GoPosition(CurPosition, Commands.cmdNone, out cubeNew))
                    {
                        bool act = false;
                        // Switches are applied for every switch in the cell, while the first
                        // teleport moves the warrior and ends the scan.
                        foreach (string str in cubeNew.MasNamebject)
                        {
                            if (ArrayObject[str].Type == TypeGameObject.tgoTeleport)
                            {
                                act = true;
                                // The destination is the position of the object whose index the
                                // teleport returns, and it must pass CheckOutObjectCube.
                                pnew = ArrayObject[(ArrayObject[str] as TTeleport).GetIndexTeleport()].CurPosition;
                                cubeNew = Map.ToPositionCube(pnew);
                                if(CheckOutObjectCube(ref cubeNew, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    cubeNew.AddObject(Properties["Name"]);
                                    CurPosition = pnew;

                                    Notify(WarriorKeyEvents.on_Teleport, CurPosition);
                                }
                                else
                                {
                                    isError = true;
                                    MessError = "Препятствие";
                                }
                                break;
                            }
                            else if (ArrayObject[str].Type == TypeGameObject.tgoSwitch)
                            {
                                act = true;
                                (ArrayObject[str] as TSWitch).ApplySwitch(ref Map, ref ArrayObject);
                                Notify(WarriorKeyEvents.on_PullArmDown);
                            }
                        }

                        // A cell with neither a teleport nor a switch fails with the empty-cell
                        // message, after its energy has already been spent.
                        if (!act)
                        {
                            isError = true;
                            MessError = "Пусто";
                        }

                    }
                    else
                    {
                        isError = true;
                        MessError = "Препятствие";
                    }
                }
                else
                {
                    isError = true;
                    MessError = "Нет энергии";
                }
                break;

                // A jump goes up onto a solid cube ahead or down into a gap ahead; a forward cell
                // that is empty but has ground beneath it fails as an obstacle.
                case Commands.cmdJump :
                    if (curCharge >= dicCosts[cmd])
                {
                    curCharge -= dicCosts[cmd];
				    charge += dicCosts[cmd];
                    Properties["Charge"] = curCharge.ToString();
                    // The forward cell must exist and pass CheckOutObjectCube before its relief is
                    // examined.
                    if( Map.GoPosition(CurPosition, ToMoveForward(), out cubeNew) && CheckOutObjectCube(ref cubeNew, ref ArrayObject))
                    {
						if(cubeNew.CurrentRelief == Reliefs.rlfCube)
	                    {
	                        // Jumping up needs the cell above the forward cube to be empty and
	                        // free; the warrior lands on top of that cube.
	                        if (Map.GoPosition(cubeNew.CurPosition.Top(), Commands.cmdNone, out cubeNew) && cubeNew.CurrentRelief == Reliefs.rlfDefault && CheckOutObjectCube(ref cubeNew, ref ArrayObject))
	                        {
	                            Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
	                            Map.ToPositionCube(cubeNew.CurPosition).AddObject(Properties["Name"]);
	                            CurPosition = cubeNew.CurPosition;
	
	                            Notify(WarriorKeyEvents.on_JumpUp, CurPosition);
	                        }
	                        else
	                        {
	                            isError = true;
	                            MessError = "Препятствие";
	                        }
	                    }
						else if (cubeNew.CurrentRelief == Reliefs.rlfDefault)
						{
							// Jumping down starts one level below the forward cell, which must
							// itself be empty and free.
							if (Map.GoPosition(cubeNew.CurPosition.Bottom(), Commands.cmdNone, out cubeNew) && cubeNew.CurrentRelief == Reliefs.rlfDefault && CheckOutObjectCube(ref cubeNew, ref ArrayObject))
							{
								bool flagFree = true;
								// Keeps dropping while the next lower cell is empty and free; it
								// stops on the first non-empty relief, which becomes the ground.
								// Example: forward empty, below it empty, below that a cube, so
								// the landing cell is one below the forward cell.
								while (true)
								{
									if (!Map.GoPosition(cubeNew.CurPosition.Bottom(), Commands.cmdNone, out cubeNew2))
									{
										flagFree = false;
										break;
									}

									// A solid cell below ends the fall with flagFree still true,
									// so cubeNew is the landing cell.
									if (cubeNew2.CurrentRelief != Reliefs.rlfDefault)
										break;

									if (!CheckOutObjectCube(ref cubeNew2, ref ArrayObject))
									{
										flagFree = false;
										break;
									}
									cubeNew = cubeNew2;
								}
								// Leaving the map or meeting a blocking object during the fall
								// cancels the whole jump.
								if (flagFree)
								{
									Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
									Map.ToPositionCube(cubeNew.CurPosition).AddObject(Properties["Name"]);
									CurPosition = cubeNew.CurPosition;
									
									Notify(WarriorKeyEvents.on_JumpDown, CurPosition);
								}
								else
								{
									isError = true;
									MessError = "Препятствие";
								}
							}
							else
							{
								isError = true;
								MessError = "Препятствие";
							}
						}
						else
						{
                            isError = true;
							MessError = "Препятствие";
						}
                    }
                    else
                    {
                        isError = true;
                        MessError = "Препятствие";
                    }
                }
                else
                {
                    isError = true;
                    MessError = "Нет энергии";
                }
                break;

                // Attack costs one round of ammo and no energy, so it needs no entry in
                // CommandEnergyCosts.
                case Commands.cmdAttack :
                {
                    int numAmmo = int.Parse(Properties["Ammo"]);
                    if (numAmmo > 0)
                    {
                        // Same facing-to-step mapping as ToMoveForward, repeated here on the local
                        // direction.
                        Commands _cmd = Commands.cmdNone;
                        switch (curDirect)
                        {
                            case Directions.dirNorth:
                                _cmd = Commands.cmdMoveForward;
                                break;
                            case Directions.dirEast:
                                _cmd = Commands.cmdMoveRight;
                                break;
                            case Directions.dirSouth:
                                _cmd = Commands.cmdMoveBackward;
                                break;
                            case Directions.dirWest:
                                _cmd = Commands.cmdMoveLeft;
                                break;
                        }
                        // The scan starts from the warrior's own cell, but the first GoPosition
                        // steps away, so the warrior never hits itself.
                        cubeNew = Map.ToPositionCube(CurPosition);

					    int damage = int.Parse(Properties["PowerAttack"]);
                         bool flagforview = true;
                        bool interrup = false;
                        // The shot travels cell by cell until it leaves the map or meets a solid
                        // cube.
                        while (Map.GoPosition(cubeNew.CurPosition, _cmd, out cubeNew) && cubeNew.CurrentRelief != Reliefs.rlfCube)
                        {
                            interrup = true;
                            foreach (string str in cubeNew.MasNamebject)
                            {
                                // An active barrier stops the shot without damage; the first
                                // active TPlayer in a cell takes PowerAttack damage and also stops
                                // it.
                                if (ArrayObject[str] is TBarrier && ArrayObject[str].active)
                                {
                                    Notify(WarriorKeyEvents.on_Attack, ArrayObject[str].CurPosition);
                                    flagforview = false;
                                    break;
                                }
                                else if (ArrayObject[str] is TPlayer  && ArrayObject[str].active)
                                {
                                    (ArrayObject[str] as TPlayer).DamageHP(damage);
                                    Notify(WarriorKeyEvents.on_Attack, ArrayObject[str].CurPosition);
                                    flagforview = false;
                                    break;
                                }
                            }
							// cubeNew2 remembers the last cell actually reached, because when
							// GoPosition fails cubeNew no longer holds that cell.
							cubeNew2 = cubeNew;
                            if (!flagforview)
                                break;
                        }

                        // Ammo is spent whether or not anything is hit.
                        numAmmo--;
                        Properties["Ammo"] = numAmmo.ToString();
                        if (flagforview)
                        {
                            // A miss is drawn to the last cell reached; if a solid cube is
                            // directly ahead no cell is reached and no attack event is sent.
                            if (interrup)
                                Notify(WarriorKeyEvents.on_Attack, cubeNew2.CurPosition);
                        }
                        Notify(WarriorKeyEvents.on_ChangeValueAmmo);
                    }
                    else
                    {
                        isError = true;
                        MessError = "Нет патронов";
                    }
                }
                    break;

                // Reload always refills to MaxAmmo in one step and is refused when ammo is already
                // full.
                case Commands.cmdReload :
                {
                    int curAmmo = int.Parse(Properties["Ammo"]);
                    int maxAmmo = int.Parse(Properties["MaxAmmo"]);
                    if (curAmmo < maxAmmo)
                    {
                        // Example: MaxAmmo 10, Ammo 4, cost 2 per round give 12 energy; with less
                        // charge nothing changes.
                        int CostsCharge = (maxAmmo - curAmmo) * dicCosts[cmd];
                        if (curCharge >= CostsCharge)
                        {
                            curCharge -= CostsCharge;
                            Properties["Charge"] = curCharge.ToString();
                            charge += CostsCharge;
                            Properties["Ammo"] = maxAmmo.ToString();
                            Notify(WarriorKeyEvents.on_Reload);
                            Notify(WarriorKeyEvents.on_ChangeValueAmmo);
                        }
                        else
                        {
                            isError = true;
                            MessError = "Не хватает энергии";
                        }
                    }
                    else
                    {
                        isError = true;
                        MessError = "Перезарядка не требуется";
                    }
                }
                    break;
                
            }
			// Only energy actually spent is added to SpentChargeAll and broadcast, so failed
			// attacks and refused reloads send nothing.
			if (charge != 0) {
				SpentChargeAll += charge;
				buffer.Notify (keyEvents.on_GamePlay_UpdateSpentEnergy,  charge);
			}
        LogsExecution.TypeMessage log;
        // A failed command posts on_Warning and logs its message at Warning level; a success
        // replaces the message with the success text.
        if (isError)
        {
            log = LogsExecution.TypeMessage.Warning;
            Notify(WarriorKeyEvents.on_Warning);
        }
        else
        {
            log = LogsExecution.TypeMessage.Info;
            MessError = "Успешно.";
        }

        // Log lines are written only for player-controlled warriors.
        if (isControl) {
            buffer.Notify (keyEvents.on_GamePlay_AddLogsExecution, ( new  LogsExecution.LineData(
                                                                    log,
                                                                    cmd,
                                                                    posDo,
                                                                    IndexObject,
                                                                    currentQuant,
                                                                    MessError
                                                                )));
        }
        // Uses the local charge, so for commands that spend nothing it reflects the charge before
        // this step.
        if (curCharge <= 0)
            DeActive();
        Notify(WarriorKeyEvents.on_ChangeValueEnergy,curCharge);

        //checking countdown
        if (Countdown == 0)
        {
            // Deactivates once Countdown has been brought down to 0.
            active = false;
        }
        // False tells the caller this command was processed and the warrior is not finished.
        return false;
    }//-----Do-----
}

/// <summary>
/// A barrier blocks attacks while active; its state is stored as "1" or "0" under the "Active"
/// property.
/// </summary>
public class TBarrier : TGameObject
{
    public TBarrier()
    {
        Type = TypeGameObject.tgoBarrier;
    }

    public TBarrier( Position CurPos,  string  IndPL)
    {
        StartPosition = CurPos;
        CurPosition = StartPosition;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoBarrier;
    }

    /// <summary>
    /// The "Active" key is required and must be numeric; only 1 makes the barrier active.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        Type = TypeGameObject.tgoBarrier;
        CurPosition = StartPosition;


        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);
        int flag = int.Parse(Properties["Active"]);
        active = (flag == 1);
    }

    public override void ResetObject( TLevel level)
    {
        ResetPositionMap(level.map);
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        // Compares the string directly, so any text other than "1" leaves the barrier inactive.
        if (Properties["Active"] == "1")
            active = true;
        else
            active = false;
    }

    /// <summary>
    /// Posts on_Barrier_Event with "id" and "key", plus "Active" for state changes.
    /// </summary>
    public void Notify(BarrierKeyEvents key, object value = null)
    {
        Dictionary<string, object> valuesField = new Dictionary<string, object> { { "id", IndexObject } };
        switch(key)
        {
            case BarrierKeyEvents.on_SetActive :
                        valuesField.Add("Active", value);
                break;
        }

        valuesField.Add("key", key);

        buffer.Notify(keyEvents.on_Barrier_Event, valuesField);
    }

     /// <summary>
     /// Only actUse has an effect; any other action returns at once.
     /// </summary>
     public override void Action( ref TMap Map,  ref Dictionary <string, TGameObject> ArrayObject, Actions ActionObject = Actions.actNone)
    {
        if (ActionObject != Actions.actUse)
            return ;
        
        // An active barrier always opens; a closed one may close again only if no TPlayer stands
        // in its cell.
        if (active)
        {
            active = false;
            Properties["Active"] = "0";
            Notify(BarrierKeyEvents.on_SetActive, active);
        }
        else 
        {
            //object exit 
            bool isFreePlace = true;
            // Scans the barrier's own cell, so a player standing there keeps it open.
            foreach (string str in Map.ToPositionCube(CurPosition).MasNamebject)
                if (ArrayObject[str] is TPlayer)
                {
                    isFreePlace = false;
                    break;
                }
            if (isFreePlace)
            {
                active = true;
                Properties["Active"] = "1";
                Notify(BarrierKeyEvents.on_SetActive, active);
            }
        }
    }
}

namespace GalbeVia
{
    /// <summary>
    /// Shared base for all level objects; subclasses fill StartProperties at load time and work on
    /// a Properties copy during play.
    /// </summary>
    public abstract class TGameObject
    {
        /// <summary>
        /// Fields marked fsIgnore are left out by FullSerializer, so only levelConstructObject,
        /// robotSet, StartPosition and StartProperties are stored.
        /// </summary>
        [FullSerializer.fsIgnore]
        public bool active;
        [FullSerializer.fsIgnore]
        protected bool activeEvents;
        [FullSerializer.fsIgnore]
        public IBuffer buffer;
        [FullSerializer.fsIgnore]
        public Position CurPosition;
        [FullSerializer.fsIgnore]
        public GOAdapter GA;
        [FullSerializer.fsIgnore]
        public string IndexObject;
        public int levelConstructObject;
        [FullSerializer.fsIgnore]
        public string Name;
        [FullSerializer.fsIgnore]
        public Dictionary<string, string> Properties;
        public RobotSet robotSet;
        public Position StartPosition;
        public Dictionary<string, string> StartProperties;
        [FullSerializer.fsIgnore]
        public TypeGameObject Type;

        public abstract void Initial(ref Dictionary<string, string> PropertiesString);

        public abstract void ResetObject(TLevel level);

        public abstract void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject = Actions.actNone);

        protected TGameObject()
        {
        }

        /// <summary>
        /// The buffer is assigned before Initial because subclass Initial methods subscribe and
        /// notify through it.
        /// </summary>
        public virtual void InitialJSON(ref IBuffer buffer, ref TMap map, ViewLevel viewLevel)
        {
            this.buffer = buffer;
            Name = StartProperties["Name"];
            Initial(ref StartProperties);
        }

        public void SetActiveEvents()
        {
            activeEvents = true;
        }

        public void SetActive()
        {
            active = true;
        }

        public void DeActive()
        {
            active = false;
        }

        /// <summary>
        /// Default for objects that take no turns: reports finished at once.
        /// </summary>
        public virtual bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
        {
            return true;
        }

        /// <summary>
        /// Moves this object's map registration, keyed by IndexObject, from the current cell to the
        /// start cell; callers run it before resetting CurPosition.
        /// </summary>
        protected void ResetPositionMap(TMap map)
        {
            map.ToPositionCube(CurPosition).DelObject(IndexObject);
            map.ToPositionCube(StartPosition).AddObject(IndexObject);
        }

        /// <summary>
        /// Applies an exit point's property changes from a finished level to this object's
        /// StartProperties, using oldObject as the base values.
        /// </summary>
        public void SetProperty(Dictionary<string, string> oldObject, OptionsLevel.PropertyExitPoint propertyExitPoint)
        {
            LocalDataProbeController.DataСharacter dataCharacter = new LocalDataProbeController.DataСharacter();
            // In championship mode a character record is fetched or created for this Name so the
            // final properties can be kept.
            if (UserData.GetInstance().IsChampionship)
            {
                if (LocalDataProbeController.GetCurrentNewDataLevel().propertyСharacter == null)
                    LocalDataProbeController.GetCurrentNewDataLevel().propertyСharacter = new Dictionary<string, LocalDataProbeController.DataСharacter>();
                if (!LocalDataProbeController.GetCurrentNewDataLevel().propertyСharacter.ContainsKey(Name))
                    LocalDataProbeController.GetCurrentNewDataLevel().propertyСharacter.Add(Name, new LocalDataProbeController.DataСharacter());
                dataCharacter = LocalDataProbeController.GetCurrentNewDataLevel().propertyСharacter[Name];
            }

            // The exit point must list this Name, otherwise the indexer throws.
            Dictionary<string, int> changes = propertyExitPoint.changePropertyPlayers[Name];
            foreach (KeyValuePair<string, int> change in changes)
            {
                // Keys absent from StartProperties are ignored; for the others the result is the
                // old value plus the delta, e.g. old HP "80" and delta 20 give "100".
                if (StartProperties.ContainsKey(change.Key))
                {
                    int oldValue = int.Parse(oldObject[change.Key]);
                    int delta = change.Value;
                    int newValue = oldValue + delta;
                    // Direction is absolute rather than a delta, and a value of 0 leaves this
                    // object's StartProperties Direction unchanged.
                    if (change.Key == "Direction")
                    {
                        if (change.Value == 0)
                            continue;
                        newValue = delta;
                    }
                    // Changing AccessMemoryCells also rebuilds memory, which needs this object to
                    // be a TPlayer.
                    if (change.Key == "AccessMemoryCells")
                    {
                        StartProperties[change.Key] = newValue.ToString();
                        (this as TPlayer).InitialMemory();
                    }
                    else
                    {
                        StartProperties[change.Key] = newValue.ToString();
                    }
                }
            }

            // The stored record shares the StartProperties dictionary rather than holding a copy.
            if (UserData.GetInstance().IsChampionship)
                dataCharacter.property = StartProperties;
        }
    }
}

/// <summary>
///  Object Parasite
/// </summary>
public class TLamp : TGameObject 
{
    public TLamp()
    {
        Type = TypeGameObject.tgoLamp;
    }

    public TLamp( Position CurPos,  string  IndPL)
    {
        StartPosition = CurPos;
        CurPosition = StartPosition;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoLamp;
    }

    /// <summary>
    /// Posts on_Parasite_Event with only "id" and "key"; the value argument is not used.
    /// </summary>
    private void Notify(PararsiteKeyEvents key, object value = null)
    {
        Dictionary<string, object> valuesField = new Dictionary<string, object> { { "id", IndexObject } };
        valuesField.Add("key", key);

        buffer.Notify(keyEvents.on_Parasite_Event, valuesField);
    }

    /// <summary>
    /// The lamp starts active unless "Active" is present and equal to "0"; a missing key means
    /// active.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        Type = TypeGameObject.tgoLamp;
        CurPosition = new Position(StartPosition);

        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);

        active = true;
        {
            string value;
            if (StartProperties.TryGetValue("Active", out value) && value == "0") 
            {
                active = false;
            }
        }
    }

    /// <summary>
    /// Restores the same active rule as Initial after moving the map entry back to the start cell.
    /// </summary>
    public override void ResetObject( TLevel level)
    {
        ResetPositionMap(level.map);
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        active = true;
        {
            string value;
            if (StartProperties.TryGetValue("Active", out value) && value == "0") 
            {
                active = false;
            }
        }
    }

    /// <summary>
    /// Toggles on every call regardless of ActionObject, keeping Properties["Active"] in step, then
    /// notifies.
    /// </summary>
    public override void Action(ref TMap Map,  ref Dictionary <string, TGameObject> ArrayObject, Actions ActionObject = Actions.actNone)
    {
        if(active)
        {
						active = false;
                        Properties["Active"] = "0";
        }
        else
        {
						active = true;
                        Properties["Active"] = "1";
        }
                    Notify(PararsiteKeyEvents.on_SetActive);
    }
}
