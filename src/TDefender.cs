/*
 * Runs a player-controlled defender on a grid map: it takes one command per quant from its
 * carriage, spends charge on it and moves, turns, jumps, uses teleports, switches and lamps, or
 * raises a shield. All state is kept as strings in the Properties dictionary: HP, Charge,
 * MaxCharge, Shield, Direction, Name and the cost table. Initial must run before Do, because it
 * fills Properties from the start values, enables the allowed commands and subscribes to the view
 * events. Each change goes out through Notify, which turns events into buffer messages for the
 * view. ResetObject restores the start values between runs.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

public class TDefender : TPlayer
{
	/// <summary>
	/// Template of command permissions, all off. Initial copies it per instance, so enabling
	/// commands on one defender leaves this shared table unchanged.
	/// </summary>
	public static Dictionary<Commands, bool> allCommands;

	/// <summary>
	/// Lazy cache of the cost table parsed from Properties["CommandEnergyCosts"]. Once filled it is
	/// never rebuilt, so later edits to that property have no effect.
	/// </summary>
	private Dictionary<Commands, int> _energyCosts;


	/// <summary>
	/// флаг щита
	/// </summary>
	private bool isShieldActive;

	static TDefender()
	{
		allCommands = new Dictionary<Commands, bool>
		{
			{Commands.cmdMoveForward, false},
			{Commands.cmdTurnLeft, false},
			{Commands.cmdTurnRight, false},
			{Commands.cmdActivate, false},
			{Commands.cmdJump, false},
			{Commands.cmdShield, false}
		};
	}

	/// <summary>
	/// Builds a defender with every Commands value denied. A null carriage is replaced by new
	/// Carriage(0). The start and current positions begin as the same value.
	/// </summary>
	public TDefender(Carriage _Trans, Position _CurPostion, string _Index)
	{
		isControl = true;
		Type = TypeGameObject.tgoDefender;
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
		active = false;
		Properties = new Dictionary<string, string>();
		AccessCommand = new Dictionary<Commands, bool>();
		foreach (int key in Enum.GetValues(typeof(Commands)))
		{
			AccessCommand.Add((Commands)key, false);
		}
		// Do only marks the defender inactive once Countdown reaches 0. Starting at int.MaxValue
		// gives no practical limit.
		Countdown = int.MaxValue;
		ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

	public TDefender()
	{
	}
	/// человечные значения энергозатрат для команд ///

	protected Dictionary<Commands, int> GetEnergyCosts()
	{
        if (_energyCosts == null)
        {
            var ss = Properties["CommandEnergyCosts"].Split(',');
            _energyCosts = new Dictionary<Commands, int>();
            foreach (var s in ss)
            {
                var ssp = s.Split('=');
                int res;
                if (int.TryParse(ssp[1], out res))
                {
                    _energyCosts.Add((Commands)int.Parse(ssp[0]), int.Parse(ssp[1]));
                }
            }
            return _energyCosts;
        }
        else
        {
            return _energyCosts;
        }
	}

	/// <summary>
	/// Looks up the cost of a single command in the cached table. Do uses it both to check charge
	/// and to deduct it.
	/// </summary>
	protected int GetEnergyCost(Commands cmd)
	{
		if (GetEnergyCosts().ContainsKey(cmd))
		{
			return GetEnergyCosts()[cmd];
		}
		// A command with no configured cost costs nothing.
		return 0;
	}

    /// <summary>
    /// Resets type, properties, command permissions and sensors to empty defaults so that Initial
    /// can fill them. Initial calls it right after InitialMemory.
    /// </summary>
    private void InitializationJSON()
	{
        
        var TempTrans = new Carriage(0);
        Type = TypeGameObject.tgoDefender;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
		foreach (int key in Enum.GetValues(typeof(Commands)))
		{
			AccessCommand.Add((Commands)key, false);
		}
		Countdown = int.MaxValue;
        ListSensors = new Dictionary<TypeSensors, Sensor>();
		if (robotSet != null)
		{
		}
	}

	/// создание и установка ///

	public override void Initial(ref Dictionary<string, string> PropertiesString)
	{
		// StartProperties is the caller's own dictionary, not a copy, so the defaults added below
		// also show up in the caller's map.
		StartProperties = PropertiesString;
		InitialMemory();
        InitializationJSON();
		if (!StartProperties.TryGetValue("HP", out _))
		{
			StartProperties.Add("HP", "100");
		}
		if (!StartProperties.TryGetValue("MaxHP", out _))
		{
			// Reading PropertiesString["HP"] works even when HP was just defaulted, because both
			// names refer to the same dictionary. With no HP and no MaxHP given, both become
			// "100".
			StartProperties.Add("MaxHP", PropertiesString["HP"]);
		}
		if (!StartProperties.TryGetValue("Shield", out _))
		{
			StartProperties.Add("Shield", "0");
		}
		// Properties is a copy, so damage and charge changes during play never reach
		// StartProperties. ResetObject depends on this.
		Properties = new Dictionary<string, string>(StartProperties);
		AccessCommand = new Dictionary<Commands, bool>(allCommands);
		// AccessCommands lists enum values separated by commas, e.g. "0,1,2". Each listed value is
		// set to true, and a value outside the template is added as a new key.
		var array = Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (var t in array)
		{
			AccessCommand[(Commands)int.Parse(t)] = true;
		}
		Name = StartProperties["Name"];
        activeEvents = true;
		CurPosition = StartPosition;
		Countdown = int.MaxValue;
		active = false;
		InitialSensors();
		ListSensors.Add(TypeSensors.SDetector, new SDetector());

		// When the view resets its interface, the three bars are sent again, but only while
		// activeEvents is still true.
		MethodContainer handler = delegate (object data)
		{
            if (activeEvents)
            {
                Notify(DefenderKeyEvents.on_ChangeValueHP);
                Notify(DefenderKeyEvents.on_ChangeValueEnergy);
                Notify(DefenderKeyEvents.on_ChangeValueShield);
            }
	    };
		buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, handler);
        
		MethodContainer handler2 = null;
		// After on_UnsubscribeAllView, this defender stops answering interface resets. The
		// subscription itself stays in place.
		handler2 = delegate
		{
            activeEvents = false;
        };
		buffer.Subscribe(keyEvents.on_UnsubscribeAllView, handler2);
	}

	public override void NotifyCompleted()
	{
		Notify(DefenderKeyEvents.on_Completed);
	}

	/// <summary>
	/// While the shield is up, all damage goes to DamageShield instead. Any overflow comes back
	/// here after the shield has been switched off.
	/// </summary>
	public override void DamageHP(int _Damage)
	{
		if(isShieldActive)
		{
			DamageShield(_Damage);
			return;
		}
        var valueHp = int.Parse(Properties["HP"]);
		valueHp -= _Damage;
		// A hit that takes HP to zero or below clamps it at 0, deactivates the defender and raises
		// on_Dying. The HP and damage events below still follow.
		if (valueHp <= 0)
		{
			valueHp = 0;
			active = false;
			Properties["HP"] = "0";
			Notify(DefenderKeyEvents.on_ChangeValueHP);
			Notify(DefenderKeyEvents.on_Dying);
		}
		Properties["HP"] = valueHp.ToString();
		Notify(DefenderKeyEvents.on_ChangeValueHP, valueHp);
		Notify(DefenderKeyEvents.on_Damage);
	}

	/// <summary>
	/// Clamps charge at 0 and deactivates the defender when the drain empties it. The energy bar is
	/// updated either way.
	/// </summary>
	public override void DamageCharge(int _Damage)
	{
		var valueCharge = int.Parse(Properties["Charge"]);
		valueCharge -= _Damage;
		if (valueCharge <= 0)
		{
			valueCharge = 0;
			active = false;
		}
		Properties["Charge"] = valueCharge.ToString();
		Notify(DefenderKeyEvents.on_ChangeValueEnergy, valueCharge);
    }

	/// <summary>
	/// вызывает обновить бар энергии
	/// </summary>
	public override void EnergyChanged()
	{
        Notify(DefenderKeyEvents.on_ChangeValueEnergy);
    }

	/// <summary>
	/// valueCharge here is the shield value left after the hit. For example, shield 20 and damage
	/// 25 give -5: the shield goes down, 25 - 20 = 5 goes to HP, and the shield is stored as 0.
	/// </summary>
	public void DamageShield(int _Damage)
	{
		var valueShield = int.Parse(Properties["Shield"]);
		var valueCharge = valueShield - _Damage;
        
		if (valueCharge <= 0)
		{
			isShieldActive = false;
			Notify(DefenderKeyEvents.on_DeactivateShield);
            if(_Damage - valueShield > 0)
            {
                
                // isShieldActive is already false at this point, so DamageHP applies the rest to
                // HP and does not loop back here.
                DamageHP(_Damage - valueShield);
            }
            valueCharge = 0;
		}
		Properties["Shield"] = valueCharge.ToString();
		Notify(DefenderKeyEvents.on_ChangeValueShield);
	}

	public override void HPChanged()
	{
        Notify(DefenderKeyEvents.on_ChangeValueHP);
    }

	/// <summary>
	/// Turns the facing into an absolute move command: north gives cmdMoveForward, east
	/// cmdMoveRight, south cmdMoveBackward and west cmdMoveLeft. Any other value keeps
	/// cmdMoveForward.
	/// </summary>
	private Commands ToMoveForward()
	{
		var dir = Properties["Direction"];
		var direction = (Directions)int.Parse(dir);
		var result = Commands.cmdMoveForward;
		switch (direction)
		{
			case Directions.dirNorth:
				result = Commands.cmdMoveForward;
				break;
			case Directions.dirEast:
				result = Commands.cmdMoveRight;
				break;
			case Directions.dirSouth:
				result = Commands.cmdMoveBackward;
				break;
			case Directions.dirWest:
				result = Commands.cmdMoveLeft;
				break;
		}
		return result;
	}

	/// сброс ///
	/// <summary>
	/// сброс объекта с позволения карты
	/// </summary>
	/// <param name="level"></param>
	public override void ResetObject(TLevel level)
	{
		// Puts back the start properties, position and carriage, clears the spent-energy total and
		// drops the shield. The deactivate event keeps the view in step even when no shield was
		// up.
		ResetPositionMap(level.map);
        Properties = new Dictionary<string, string>(StartProperties);
		CurPosition = new Position(StartPosition);
		TransPlayer.ResetPosition(true);
		active = false;
		SpentChargeAll = 0;
		isShieldActive = false;
		Notify(DefenderKeyEvents.on_DeactivateShield);
    }

    /// <summary>
    /// Notify to Buffer
    /// </summary>
    /// <param name="key">Defender's event key</param>
    /// <param name="value">Value for key</param>
    protected void Notify(DefenderKeyEvents key, object value = null)
    {
        // ignoreEvents marks purely visual events. These are left out of on_Defender_Event when
        // ExecutionController.isFastStart is set.
        var ignoreEvents = false;
        var data = new Dictionary<string, object>();
        data.Add("id", IndexObject);
        // Keys that are not listed, such as on_ActivateShield and on_DeactivateShield, go straight
        // to the generic event below and are never suppressed.
        switch (key)
        {
            case DefenderKeyEvents.on_ToIdle:
            case DefenderKeyEvents.on_Warning:
            case DefenderKeyEvents.on_Start:
            case DefenderKeyEvents.on_Completed:
            case DefenderKeyEvents.on_Damage:
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_Walk:
                data.Add("Position", value);
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_TurnRight:
                data.Add("Direction", value);
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_TurnLeft:
                data.Add("Direction", value);
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_JumpUp:
                data.Add("Position", value);
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_JumpDown:
                data.Add("Position", value);
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_Dying:
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_PullArmDown:
                ignoreEvents = true;
                break;
            case DefenderKeyEvents.on_Teleport:
                data.Add("Position", value);
                ignoreEvents = true;
                break;
            // Energy and HP updates go to their own view channels and return, so they never
            // produce a generic on_Defender_Event.
            case DefenderKeyEvents.on_ChangeValueEnergy:
                var dataEnergy = new Dictionary<string, object>
                {
                    {"id", IndexObject},
                    {"value", Properties["Charge"]},
                    { "max", Properties["MaxCharge"] }
                };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, dataEnergy);
                return;
            case DefenderKeyEvents.on_ChangeValueHP:
                var dataHP = new Dictionary<string, object>
                    {
                        {"id", IndexObject},
                        {"value", Properties["HP"]},
                        {"max", Properties["MaxHP"]}
                    };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP, dataHP);
                return;
            // The shield bar's maximum is the cost of cmdShield, because activating the shield
            // fills it to exactly that cost. Unlike energy and HP, this case breaks instead of
            // returning, so a generic event with the key is also sent.
            case DefenderKeyEvents.on_ChangeValueShield:
                var dataShield = new Dictionary<string, object>
                {
                    {"id", IndexObject},
                    {"value", Properties["Shield"].ToString()},
                    {"max", (GetEnergyCosts().TryGetValue(Commands.cmdShield, out var maxShield) ? maxShield : 0).ToString()}
                };
                buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsShield, dataShield);
                break;
        }
        if(ignoreEvents && ExecutionController.isFastStart)
        {
            return;
        }
        data.Add("key", key);
        buffer.Notify(keyEvents.on_Defender_Event, data);
    }

    /// <summary>
	/// выполнение команды
	/// </summary>
	/// <param name="Map"></param>
	/// <param name="ArrayObject"></param>
    /// <param name="currentQuant">current quant</param>
	/// <returns></returns>
	public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
	{
		// Runs one command per quant. Returning true means the program ended (cmdNone).
		var spentCharge = 0;
		// Charge, shield and direction are read from the strings once here. The branches below
		// write back only the values they change.
		var charge = int.Parse(Properties["Charge"]);
        var _Shield = int.Parse(Properties["Shield"]);
		var maxCharge = int.Parse(Properties["MaxCharge"]);
		var direction = (Directions)int.Parse(Properties["Direction"]);
		var flagWarning = false;
		var noEnergy = false;
		var destroyShield = false;
        if (TransPlayer.isStartPosition)
		{
			Notify(DefenderKeyEvents.on_Start);
		}
		// The carriage supplies the next command. cmdNone means the program has ended, so Do
		// returns true before any charge is spent.
		var cmd = TransPlayer.GetCommand(ArrayObject);
		if (cmd == Commands.cmdNone)
		{
			Notify(DefenderKeyEvents.on_Completed);
			return true;
		}
        // This is the carriage position before the command, recorded in the execution log line.
        var posDef = TransPlayer.ShowPosition();
        var textError = string.Empty;
        switch (cmd)
		{
			case Commands.cmdMoveForward:
				// The cost is deducted before the move is tried, so a blocked step still uses
				// charge. For example, charge 10 and cost 3 leave 7 whether or not the defender
				// moves.
				if (charge >= GetEnergyCost(cmd))
				{
					charge -= GetEnergyCost(cmd);
					spentCharge += GetEnergyCost(cmd);
					Properties["Charge"] = charge.ToString();
					if (Map.GoPosition(CurPosition, ToMoveForward(), out var cube, false))
					{
						if ((cube.CurrentRelief == Reliefs.rlfNone) && CheckOutObjectCube(ref cube, ref ArrayObject))
						{
							// The target cell must be empty and free of blocking objects, and it
							// must stand on a solid cube, or the step counts as an obstacle.
							if (Map.ToPositionCube(cube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
							{
								Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
								Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);
								CurPosition = cube.CurPosition;
                                Notify(DefenderKeyEvents.on_Walk, CurPosition);
							}
							else
							{
								flagWarning = true;
								textError = "Препятствие";
							}
						}
						else
						{
							flagWarning = true;
							textError = "Препятствие";
						}
					}
					else
					{
						flagWarning = true;
						textError = "Препятствие";
					}
				}
				else
				{
					flagWarning = true;
					textError = "Нет энергии";
				}
				break;
			case Commands.cmdTurnLeft:
				if (charge >= GetEnergyCost(cmd))
				{
					charge -= GetEnergyCost(cmd);
					spentCharge += GetEnergyCost(cmd);
					Properties["Charge"] = charge.ToString();
					// Turning left counts the direction down and wraps from north to west. This
					// assumes the four directions are consecutive values from north to west.
					if (direction == Directions.dirNorth)
					{
						direction = Directions.dirWest;
					}
					else
					{
						direction--;
					}
					Properties["Direction"] = ((int)direction).ToString();
                    Notify(DefenderKeyEvents.on_TurnLeft, direction);
				}
				else
				{
					flagWarning = true;
					noEnergy = true;
					textError = "Нет энергии";
				}
				break;
			case Commands.cmdTurnRight:
				if (charge >= GetEnergyCost(cmd))
				{
					charge -= GetEnergyCost(cmd);
					spentCharge += GetEnergyCost(cmd);
					Properties["Charge"] = charge.ToString();
					// Turning right counts up and wraps from west to north, the mirror of the left
					// turn.
					if (direction == Directions.dirWest)
					{
						direction = Directions.dirNorth;
					}
					else
					{
						direction++;
					}
					Properties["Direction"] = ((int)direction).ToString();
                    Notify(DefenderKeyEvents.on_TurnRight, direction);
                }
				else
				{
					flagWarning = true;
					textError = "Нет энергии";
				}
				break;
			case Commands.cmdActivate:
				if (charge >= GetEnergyCost(cmd))
				{
					charge -= GetEnergyCost(cmd);
					spentCharge += GetEnergyCost(cmd);
					Properties["Charge"] = charge.ToString();
					// Passing cmdNone to GoPosition looks up the defender's own cell, and the
					// objects on it are what this command activates.
					if (Map.GoPosition(CurPosition, Commands.cmdNone, out var cubeG))
					{
						var flag = false;
						foreach (var str in cubeG.MasNamebject)
						{
							if (ArrayObject[str].Type == TypeGameObject.tgoTeleport)
							{
								flag = true;
								var teleport = (TTeleport)ArrayObject[str];
								// The target is the position of the object whose index the
								// teleport returns. The defender moves there only if that cell is
								// free of blocking objects.
								var trackerPosCube = ArrayObject[teleport.GetIndexTeleport()].CurPosition;
								var trackerCube = Map.ToPositionCube(trackerPosCube);
								if (CheckOutObjectCube(ref trackerCube, ref ArrayObject))
								{
									Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
									trackerCube.AddObject(Properties["Name"]);
									CurPosition = trackerPosCube;
									Notify(DefenderKeyEvents.on_Teleport, CurPosition);
								}
								else
								{
									flagWarning = true;
									textError = "Препятствие";
								}
								// After a teleport the loop stops, so no other objects on the old
								// cell are activated. Switches and lamps do not stop the loop, so
								// one command can trigger several of them.
								break;
							}
							if (ArrayObject[str].Type == TypeGameObject.tgoSwitch)
							{
								flag = true;
								var currentSWitch = (TSWitch)ArrayObject[str];
								currentSWitch.ApplySwitch(ref Map, ref ArrayObject);
                                Notify(DefenderKeyEvents.on_PullArmDown);
							}
							if (ArrayObject[str].Type == TypeGameObject.tgoLamp)
							{
								flag = true;
								var currentLamp = (TLamp)ArrayObject[str];
								currentLamp.Action(ref Map, ref ArrayObject, Actions.actNone);
                                Notify(DefenderKeyEvents.on_PullArmDown);
                            }
                        }
                        // If the cell has no teleport, switch or lamp, the command is logged as a
                        // warning with the text "Пусто".
                        if (!flag)
						{
							flagWarning = true;
							textError = "Пусто";
						}
					}
					else
					{
						flagWarning = true;
						textError = "Препятствие";
					}
				}
				else
				{
					flagWarning = true;
					textError = "Нет энергии";
				}
				break;
			case Commands.cmdJump:
				if (charge >= GetEnergyCost(cmd))
				{
					charge -= GetEnergyCost(cmd);
					spentCharge += GetEnergyCost(cmd);
					Properties["Charge"] = charge.ToString();
					if (Map.GoPosition(CurPosition, ToMoveForward(), out var cubeGo) && CheckOutObjectCube(ref cubeGo, ref ArrayObject))
					{
						// When the forward cell is a cube, the jump goes up: the cell above it
						// must be empty and unblocked.
						if (cubeGo.CurrentRelief == Reliefs.rlfCube)
						{
							if (Map.GoPosition(cubeGo.CurPosition.Top(), Commands.cmdNone, out cubeGo) && (cubeGo.CurrentRelief == Reliefs.rlfNone) && CheckOutObjectCube(ref cubeGo, ref ArrayObject))
							{
								Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
								Map.ToPositionCube(cubeGo.CurPosition).AddObject(Properties["Name"]);
								CurPosition = cubeGo.CurPosition;
                                Notify(DefenderKeyEvents.on_JumpUp, CurPosition);
							}
							else
							{
								flagWarning = true;
								textError = "Препятствие";
							}
						}
						else if (cubeGo.CurrentRelief == Reliefs.rlfNone)
						{
							// When the forward cell is empty, the jump goes down. The defender
							// falls until the cell below is not empty. For example, forward at
							// height 3 with heights 2 and 1 empty and a cube at 0 lands at height
							// 1.
							if (Map.GoPosition(cubeGo.CurPosition.Bottom(), Commands.cmdNone, out cubeGo) && (cubeGo.CurrentRelief == Reliefs.rlfNone) && CheckOutObjectCube(ref cubeGo, ref ArrayObject))
							{
								var flag2 = true;
								TCube cube3;
								while (true)
								{
									// Falling off the map or meeting a blocking object cancels the
									// jump. The charge is still spent.
									if (!Map.GoPosition(cubeGo.CurPosition.Bottom(), Commands.cmdNone, out cube3))
									{
										flag2 = false;
										break;
									}
									if (cube3.CurrentRelief != Reliefs.rlfNone)
									{
										break;
									}
									if (!CheckOutObjectCube(ref cube3, ref ArrayObject))
									{
										flag2 = false;
										break;
									}
									cubeGo = cube3;
								}
								if (flag2)
								{
									Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
									Map.ToPositionCube(cubeGo.CurPosition).AddObject(Properties["Name"]);
									CurPosition = cubeGo.CurPosition;
                                    Notify(DefenderKeyEvents.on_JumpDown, CurPosition);
								}
								else
								{
									flagWarning = true;
									textError = "Препятствие";
								}
							}
							else
							{
								flagWarning = true;
								textError = "Препятствие";
							}
						}
						else
						{
							flagWarning = true;
							textError = "Препятствие";
						}
					}
					else
					{
						flagWarning = true;
						textError = "Препятствие";
					}
				}
				else
				{
					flagWarning = true;
					textError = "Нет энергии";
				}
				break;
			case  Commands.cmdShield:
				if (charge >= GetEnergyCost(cmd))
				{
					// Raising the shield fills it to the command's cost and takes that much
					// charge. A second activation while the shield is up is refused and costs
					// nothing.
					if (!isShieldActive)
					{   
                        _Shield = GetEnergyCost(cmd);
						charge -= GetEnergyCost(cmd);
                        spentCharge += GetEnergyCost(cmd);
						Properties["Charge"] = charge.ToString();
						Properties["Shield"] = _Shield.ToString();
						isShieldActive = true;
						Notify(DefenderKeyEvents.on_ActivateShield);
					}
					else
					{
						flagWarning = true;
                        textError = "Щит уже активен";
					}
				}
				else
				{
					flagWarning = true;
					textError = "Нет энергии";
				}
				break;
        }
        // Only commands that actually spent charge add to the run total and send the spent-energy
        // event.
        if (spentCharge != 0)
		{
			SpentChargeAll += spentCharge;
            buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, spentCharge);
        }
            LogsExecution.TypeMessage typeM;
            // Every command writes one log line: a warning with its reason text, or info with
            // "Успешно."
            if (flagWarning)
            {
                typeM = LogsExecution.TypeMessage.Warning;
                Notify(DefenderKeyEvents.on_Warning);
            }
            else
            {
                typeM = LogsExecution.TypeMessage.Info;
                textError = "Успешно.";
            }
            buffer.Notify(keyEvents.on_GamePlay_AddLogsExecution, new LogsExecution.LineData(typeM, cmd, posDef, IndexObject, currentQuant, textError));
        // Empty charge deactivates the defender after this command. The energy and shield bars are
        // refreshed every quant, whatever the result.
        if (charge <= 0)
		{
			DeActive();
		}
		Notify(DefenderKeyEvents.on_ChangeValueEnergy);
        Notify(DefenderKeyEvents.on_ChangeValueShield);
        if (Countdown == 0)
		{
			active = false;
		}
        
        // false means the program should keep running, even when the command failed or the
        // defender has just been deactivated.
        return false;
    }
}
