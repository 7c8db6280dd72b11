/*
 * Runs one player character on the level map: each Do call takes the next command from the user's
 * program, turns it into a move, turn, jump, activation or scan, and reports the result to the
 * view, the execution log and the variables panel. Initial must run before Do, because it fills
 * Properties (HP, Charge, Direction, Name, costs), the command access table and the detector
 * sensor that Do reads. All runtime state lives as strings in Properties, copied from
 * StartProperties and restored from them in ResetObject. Damage methods and command branches first
 * write Properties and then call Notify, which packs each event into a dictionary and drops
 * animation events when fast start is on.
 */
using UnityEngine;
using GalbeVia;
using System;
using System.Collections.Generic;

/// <summary>
/// Человек-исполнитель команд пользователя ( Игрок )
/// </summary>
public class THuman:TPlayer
{
    /// <summary>
    /// Доступные пользователю команды
    /// </summary>
    public static Dictionary<Commands, bool> allCommands = new Dictionary<Commands, bool>()
    {
        {Commands.cmdMoveForward, false},
        {Commands.cmdTurnLeft, false},
        {Commands.cmdTurnRight, false},
        {Commands.cmdActivate, false},
        {Commands.cmdJump, false},
        {Commands.cmdScan, false}
    };

    /// <summary>
    /// Строковый индентификатор используемого клиентом MVC шаблона
    /// </summary>
    public string viewModel = "human";

    /// <summary>
    /// Пользовательский конструктор
    /// </summary>
    /// <param name="_Trans">Интерпретатор программы пользователя</param>
    /// <param name="_CurPostion">Стартовая позиция игрока</param>
    /// <param name="_Index">Уникальный идентификатор</param>
    public THuman(Carriage _Trans, Position _CurPostion, string _Index)
    {
        isControl = true;
        Type = TypeGameObject.tgoHuman;

        // A null interpreter is replaced by a new Carriage(0), so TransPlayer is set after this
        // constructor.
        if (_Trans == null)
            this.TransPlayer = new Carriage(0);
        else
            this.TransPlayer = _Trans;

        this.StartPosition = _CurPostion;
        // The player starts on its start cell; Initial and ResetObject put it back there.
        this.CurPosition = this.StartPosition;
		this.IndexObject = _Index;

        // Created inactive; Do itself never reads this flag, it only clears it.
        this.active = false;

        //---Для работы в Json формате---------
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        // Adds a disabled entry for every Commands value; Initial later replaces this table with
        // the six-entry copy of allCommands.
        foreach (int i in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)i, false);
        }
        // MaxValue keeps the Countdown == 0 test at the end of Do from clearing active until
        // Countdown is set lower.
        Countdown = int.MaxValue;

        ListSensors = new Dictionary<TypeSensors,Sensor>();
    }

    /// <summary>
    /// Для работы с JSON
    /// </summary>
    public THuman() 
    {
        // Only Type is set here; the rest of the state comes from deserialization or from Initial.
        Type = TypeGameObject.tgoHuman;
    }
	
	/// <summary>
	/// Телепортирует игрока (без проверок)
	/// </summary>
	/// <param name="tartgetPosition"></param>
	override public void TeleportPlayer(Position tartgetPosition)
	{
		// The base call moves the player first, so the teleport event carries the new position; in
		// fast start mode Notify drops it.
		base.TeleportPlayer (tartgetPosition);

		Notify (HumanKeyEvents.on_Teleport, tartgetPosition);
	}

    /// <summary>
    /// Инициализация JSON
    /// </summary>
    private void InitializationJSON()
    {
        Type = TypeGameObject.tgoHuman;
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();

        // This full table lasts only until Initial copies allCommands over it further down.
        foreach (int i in Enum.GetValues(typeof(Commands)))
            AccessCommand.Add((Commands)i, false);

        Countdown = Int32.MaxValue;

        ListSensors = new Dictionary<TypeSensors, Sensor>();
    }

    /// <summary>
    /// Начальная инициализация
    /// </summary>
    /// <param name="PropertiesString"></param>
    override public void Initial(ref Dictionary<string, string> PropertiesString)
    {	
        // StartProperties is the caller's dictionary itself, so the HP and MaxHP defaults added
        // below also appear in the caller's copy.
        this.StartProperties = PropertiesString;
        this.InitialMemory();

        //---Для работы в JSON формате------------
        this.InitializationJSON();

        // Defaults: with neither key, HP and MaxHP both become "100"; with only HP "60", MaxHP
        // becomes "60".
        if (!this.StartProperties.ContainsKey("HP"))
            this.StartProperties.Add("HP", "100");

        // PropertiesString is the same object as StartProperties, so this read sees an HP added
        // just above.
        if (!this.StartProperties.ContainsKey("MaxHP"))
            this.StartProperties.Add("MaxHP", PropertiesString["HP"]);

        // A separate copy, so damage, charge and direction changes never touch StartProperties,
        // which ResetObject uses to restore the starting values.
        this.Properties = new Dictionary<string, string>(this.StartProperties);
        // Every command starts disabled from the static table and only the numbers listed in
        // AccessCommands are enabled (an empty list enables none); a missing key or a non-number
        // entry throws.
        this.AccessCommand = new Dictionary<Commands, bool>(allCommands);

        //---Команды пользователя-----
        foreach (string s in Properties["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // The indexer adds a number outside the six table entries as a new enabled key instead
            // of failing.
            AccessCommand[(Commands)Int32.Parse(s)] = true;
        }

        //---Имя человека в игре-----
        this.Name = this.StartProperties["Name"];
      
        //---Инициализация интерфейса----
        this.activeEvents = true;

        //---Игра еще не началась--------
        this.CurPosition = this.StartPosition;
        // MaxValue keeps the Countdown == 0 test in Do from clearing active until Countdown is set
        // lower.
        Countdown = Int32.MaxValue;
        this.active = false;

        InitialSensors();
        // The cmdScan branch of Do casts this entry to SDetector, so it has to be present before
        // the first scan.
        ListSensors.Add(TypeSensors.SDetector, new SDetector());
     

        //---------ПОДПИСКА НА СОБЫТИЯ-------
        this.buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, new MethodContainer((data) =>
        {
            // activeEvents gates these refreshes; after the unsubscribe event clears it, only a
            // later Initial sets it back.
            if (activeEvents)
            {
                Notify(HumanKeyEvents.on_ChangeValueHP);
                Notify(HumanKeyEvents.on_ChangeValueEnergy);
            }
        }));

        this.buffer.Subscribe(keyEvents.on_UnsubscribeAllView, new MethodContainer((data) =>
        {
            this.activeEvents = false;
        }));

    }

    /// <summary>
    /// Завершен
    /// </summary>
    override public void NotifyCompleted()
    {
        // on_Completed is a speedRun event, so in fast start mode nothing reaches on_Human_Event.
        Notify(HumanKeyEvents.on_Completed); 
    }

    /// <summary>
    /// Уменьшает здоровье игрока, если предел здоровья опустился на 0 или ниже, то игрок умирает
    /// </summary>
    /// <param name="_Damage"></param>
    override public void DamageHP(int _Damage)
    {
        // A missing or non-numeric HP throws; a negative _Damage raises HP with no cap against
        // MaxHP.
        int _HP = Int32.Parse(Properties["HP"]);
        _HP -= _Damage;

        // Example: HP 30 and damage 50 give -20, clamped to 0; the player turns inactive and
        // on_Dying goes out before the stored HP and the HP event are updated.
        if (_HP <= 0)
        {
            _HP = 0;
            this.active = false;

            //отобразим интерфейс смерти и уведомим миссию о смерти игрока
            Notify(HumanKeyEvents.on_Dying);
        }

        // Written before notifying because Notify reads HP from Properties and ignores the value
        // passed in.
        Properties["HP"] = _HP.ToString();
        Notify(HumanKeyEvents.on_ChangeValueHP, _HP);
        Notify(HumanKeyEvents.on_Damage);
    }

    /// <summary>
    /// Same clamp-at-zero rule as DamageHP, applied to Charge, but reaching zero raises an HP
    /// refresh instead of a dying event, and no damage event is sent.
    /// </summary>
    override public void DamageCharge(int _Damage)
    {
        int _Charge = Int32.Parse(Properties["Charge"]);
        _Charge -= _Damage;

        if (_Charge <= 0)
        {
            _Charge = 0;
            this.active = false;
            this.HPChanged();
        }

        Properties["Charge"] = _Charge.ToString();
        // Notify reads Charge from Properties for this key, hence the write just before.
        Notify(HumanKeyEvents.on_ChangeValueEnergy, _Charge);
    }

    /// <summary>
    /// Only re-sends the current charge from Properties to the view; no state changes.
    /// </summary>
    override public void EnergyChanged()
    {
        Notify(HumanKeyEvents.on_ChangeValueEnergy);
    }

    /// <summary>
    /// Only re-sends the current HP from Properties to the view; no state changes.
    /// </summary>
    override public void HPChanged()
    {
        Notify(HumanKeyEvents.on_ChangeValueHP);
    }

    /// <summary>
    /// Вычисляет в какое направляние можно двигаться
    /// </summary>
    /// <returns></returns>
    private Commands ToMoveForward()
    {
        // Turns the stored facing into the absolute command GoPosition takes: North gives
        // cmdMoveForward, East cmdMoveRight, South cmdMoveBackward, West cmdMoveLeft; any other
        // value keeps the cmdMoveForward default.
        string _Direction = Properties["Direction"];
        Directions _Dir = (Directions)Int32.Parse(_Direction);

        Commands cmdFor = Commands.cmdMoveForward;

        switch (_Dir)
        {
            case Directions.dirNorth:
                cmdFor = Commands.cmdMoveForward;
                break;
            case Directions.dirEast:
                cmdFor = Commands.cmdMoveRight;
                break;
            case Directions.dirSouth:
                cmdFor = Commands.cmdMoveBackward;
                break;
            case Directions.dirWest:
                cmdFor = Commands.cmdMoveLeft;
                break;
        }

        return cmdFor;
    }

    /// <summary>
    /// Возвращает объект на стартовую позицию, вызывается если игрок умер
    /// </summary>
    override public void ResetObject(TLevel level)
    {
        this.ResetPositionMap(level.map);

        // A fresh copy again, so changes after the reset still leave StartProperties untouched.
        this.Properties = new Dictionary<string, string>(this.StartProperties);
        this.CurPosition = new Position(this.StartPosition);
        this.TransPlayer.ResetPosition(true);
        this.active = false;

        // The spent-energy total starts over for the new attempt.
        SpentChargeAll = 0;
    }
	
	
	/// <summary>
	/// Системное оповещение о событиях
	/// </summary>
	/// <param name="key"></param>
	protected void Notify(HumanKeyEvents key, object value = null)
	{
        // speedRun marks animation-style events that are dropped when
        // ExecutionController.isFastStart is set; keys left false, such as on_Scan, which has no
        // case, always go out.
        bool speedRun = false;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("id", IndexObject);

		switch (key) 
		{
		    case HumanKeyEvents.on_ToIdle:	            
            case HumanKeyEvents.on_Warning:   
            case HumanKeyEvents.on_Start:
            case HumanKeyEvents.on_Completed:
            case HumanKeyEvents.on_Damage:
                speedRun = true;
                break;

			case HumanKeyEvents.on_Walk: 
				dict.Add ("Position", value);
                speedRun = true;
				break;
			case HumanKeyEvents.on_TurnRight: 
				dict.Add ("Direction", value);				
                speedRun = true;
				break;
			case HumanKeyEvents.on_TurnLeft: 
				dict.Add ("Direction", value);				
                speedRun = true;
				break;
			case HumanKeyEvents.on_JumpUp: 
				dict.Add ("Position", value);				
                speedRun = true;
				break;
			case HumanKeyEvents.on_JumpDown: 
				dict.Add ("Position", value);				
                speedRun = true;
				break;
			case HumanKeyEvents.on_Dying: 				
                speedRun = true;
				break;
			case HumanKeyEvents.on_PullArmDown: 				
                speedRun = true;
				break;
			case HumanKeyEvents.on_Teleport: 	
				dict.Add ("Position", value);				
                speedRun = true;
				break;
            case HumanKeyEvents.on_ChangeValueEnergy:
                {
                    // Energy goes on its own view channel with current and max charge from
                    // Properties, and the return skips the general on_Human_Event.
                    Dictionary<string, object> dictEnergy = new Dictionary<string, object>
                    {
                        { "id", IndexObject },
                        { "value", Properties["Charge"] },
                        { "max", Properties["MaxCharge"] }
                    };

                    buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsEnergy, dictEnergy);
                    return;
                }
            case HumanKeyEvents.on_ChangeValueHP:
                {
                    // Unlike the energy case this ends in break, so with speedRun false an HP
                    // change also goes out as on_Human_Event with its key.
                    Dictionary<string, object> dictHP = new Dictionary<string, object>
                    {
                        { "id", IndexObject },
                        { "value", Properties["HP"] },
                        { "max", Properties["MaxHP"] }
                    };

                    buffer.Notify(keyEvents.on_GamePlay_View_SetValueParamsHP,dictHP);
                    break;
                }

		}
	
        if (speedRun && ExecutionController.isFastStart)
            return;

		//основное сообщение
		dict.Add ("key", key);
		// Uses the class's own buffer, not the buffer that Do receives as a parameter.
		buffer.Notify (keyEvents.on_Human_Event, dict);
	}
	
	
   /// <summary>
   /// Выполняет очередную команду программы пользователя
   /// </summary>
   /// <param name="Map"></param>
   /// <returns>Вернет true если последняя команда произведена и человек закончил свое существование на карте</returns>
   override public bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
    {
        //Если человек стоит на позиции начала игры и еще ни разу ничего не сделал
        if (this.TransPlayer.isStartPosition)
        {
            // Checked before GetCommand, so the start event goes out before the first command is
            // taken.
            this.Notify(HumanKeyEvents.on_Start);
        }

        Commands c = this.TransPlayer.GetCommand(ArrayObject);
		//программа кончилась
		if (c == Commands.cmdNone) {
			// cmdNone means the program has ended: Do returns true only here, and no energy, log
			// or variable updates follow.
			Notify (HumanKeyEvents.on_Completed);
			return true;
		}


       // The interpreter position is taken before the command runs, for the log line below.
       PositionCor CurPositionCor = this.TransPlayer.ShowPosition();

       
       string status = string.Empty;

	   Position nextPos;
       TCube cube,cn;

        int energy = 0;

        // Charge and MaxCharge must be present and numeric, or parsing throws.
        int CurrentCharge = Int32.Parse(Properties["Charge"]);
        int MaxCharge = Int32.Parse(Properties["MaxCharge"]);

        string[] arrCmdCostsEnergy = Properties["CommandEnergyCosts"].Split(',');
        Directions CurrentDirection = (Directions)Int32.Parse(Properties["Direction"]);
        
        //загружаем энергозатраты
        Dictionary<Commands, int> CmdEnergyCost = new Dictionary<Commands, int>();
        string[] arrCost = null;
        // CommandEnergyCosts is a comma list of command=cost pairs, e.g. "0=1,1=2" maps command 0
        // to cost 1 and command 1 to cost 2; a pair with a non-number cost is skipped, an entry
        // without '=' (an empty one from a trailing comma too) throws on arrCost[1], and a
        // repeated command throws on Add.
        foreach (string s in arrCmdCostsEnergy)
        {
            arrCost = s.Split('=');
            int r;
            if (Int32.TryParse(arrCost[1], out r))
            {
                CmdEnergyCost.Add((Commands)Int32.Parse(arrCost[0]), Int32.Parse(arrCost[1]));
            }
        }

        // Every failing branch sets isWarning with a status text; on success the status is
        // overwritten after the switch.
        bool isWarning = false;
        // Commands with no case here, such as the absolute move commands, change nothing and are
        // logged as a success.
        switch (c)
        {
            //--------MOVE FORWARD-------------------------------------------
            case Commands.cmdMoveForward:
                // The cost is charged first, so charge is spent even if the step is then blocked;
                // a command missing from the cost table throws here.
                if (CurrentCharge >= CmdEnergyCost[c])
                {
                    CurrentCharge -= CmdEnergyCost[c];
                    energy += CmdEnergyCost[c];

                    Properties["Charge"] = CurrentCharge.ToString();

                    // 1.Берем следующую клетку
                    if (Map.GoPosition(CurPosition, ToMoveForward(), out cube, false) == true
                        && cube.CurrentRelief == Reliefs.rlfAbsent
                        && CheckOutObjectCube(ref cube, ref ArrayObject))
                    {
                        //проверка кубов вверх
                        //Берем куб следующей клетки снизу
                        Position bottomPosition = cube.CurPosition.Bottom();
                        // The target must be empty and free of blocking objects; the cell beneath
                        // it then decides whether the step lands.
                        TCube destTransCube = Map.ToPositionCube(bottomPosition);

                        // The step goes ahead when the cell below is a solid cube or the vertical
                        // passage between the two cells is closed; an open drop counts as an
                        // obstacle, so walking never falls and dropping down is left to cmdJump.
                        if (destTransCube.CurrentRelief == Reliefs.rlfCube ||
                            !cube.IsAccessExitTransition(Directions.dirBottom) ||
                            !destTransCube.IsAccessExitTransition(Directions.dirTop))
                        {
                            // The name moves between map cells before CurPosition changes, so the
                            // old cell is still found from CurPosition.
                            Map.ToPositionCube(this.CurPosition).DelObject(Properties["Name"]);
                            Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);

                            CurPosition = cube.CurPosition;

                            Notify(HumanKeyEvents.on_Walk, CurPosition);
                        }
                        else
                        {
                            isWarning = true;
                            status = "Препятствие";
                        
                        }
                    }
                    else
                    {
                        isWarning = true;
                        status = "Препятствие";
                    }

                }
                else
                {
                    isWarning = true;
                    status = "Нет энергии";
                }
                break;


            //--------TURN LEFT-------------------------------------------
           case Commands.cmdTurnLeft:
                if (CurrentCharge >= CmdEnergyCost[c])
                {
                    CurrentCharge -= CmdEnergyCost[c];
                    energy += CmdEnergyCost[c];

                    Properties["Charge"] = CurrentCharge.ToString();
                   
                    // The heading stays within North..West only if those four Directions values
                    // are consecutive in that order, as this wrap and the step down by one assume.
                    if (CurrentDirection == Directions.dirNorth)
                        CurrentDirection = Directions.dirWest;
                    else
                        CurrentDirection = (Directions)((int)CurrentDirection - 1);
                    
                    // Stored as an int string; ToMoveForward and the next Do parse it back.
                    Properties["Direction"] = ((int)CurrentDirection).ToString();
                    Notify(HumanKeyEvents.on_TurnLeft, CurrentDirection);
                }
                else
                {
                    isWarning = true;
                    status = "Нет энергии";
                }
                break;

               
                //--------TURN RIGHT-------------------------------------------
           case Commands.cmdTurnRight:
                if (CurrentCharge >= CmdEnergyCost[c])
                {
                    CurrentCharge -= CmdEnergyCost[c];
                    energy += CmdEnergyCost[c];

                    Properties["Charge"] = CurrentCharge.ToString();

                    // Mirror of the left turn: West wraps to North, any other heading steps up by
                    // one.
                    if (CurrentDirection == Directions.dirWest)
                        CurrentDirection = Directions.dirNorth;
                    else
                        CurrentDirection = (Directions)((int)CurrentDirection + 1);
                    
                    Properties["Direction"] = ((int)CurrentDirection).ToString();
                    Notify(HumanKeyEvents.on_TurnRight, CurrentDirection);
                }
                else
                {
                    isWarning = true;
                    status = "Нет энергии";
                }
                break;


				//--------ACTIVATE-------------------------------------------
			case Commands.cmdActivate:{
					if (CurrentCharge >= CmdEnergyCost[c]) {
						CurrentCharge -= CmdEnergyCost[c];
						energy += CmdEnergyCost[c];
						
						Properties["Charge"] = CurrentCharge.ToString();

						// 1.Берем следующую клетку
						if (Map.GoPosition(CurPosition,Commands.cmdNone,out cube,false) == true)
						{
							// Records whether any object in the cell GoPosition returned for
							// cmdNone responded; none gives the status Пусто.
							bool isReact = false;

							foreach(string idObject in cube.MasNamebject)
							{
								if(ArrayObject[idObject].Type == TypeGameObject.tgoTeleport)
								{
									isReact = true;
									TTeleport telecube =  ArrayObject[idObject] as TTeleport;

									// The teleport's paired object supplies the destination; the
									// player lands there only if that cell passes
									// CheckOutObjectCube.
									nextPos = ArrayObject [telecube.GetIndexTeleport ()].CurPosition;
									cube = Map.ToPositionCube (nextPos);
								
									if(CheckOutObjectCube(ref cube, ref ArrayObject))
									{

										Map.ToPositionCube(this.CurPosition).DelObject(Properties["Name"]);
										cube.AddObject(Properties["Name"]);
										CurPosition = nextPos;

										Notify(HumanKeyEvents.on_Teleport,CurPosition);
									}
									else
									{
										isWarning = true;
										status = "Препятствие";
									}
									// Leaves the loop after the first teleport, whether it worked
									// or not, so later objects in the cell are not activated.
									break;
								}

                                // Switches and lamps do not break, so every one of them in the
                                // cell is triggered in one activation.
                                if (ArrayObject[idObject].Type == TypeGameObject.tgoSwitch)
                                {
                                    isReact = true;
                                    TSWitch SwitchCube = ArrayObject[idObject] as TSWitch;
                                    SwitchCube.ApplySwitch(ref Map, ref ArrayObject);
                                    
                                    Notify(HumanKeyEvents.on_PullArmDown);
                                }

                                if (ArrayObject[idObject].Type == TypeGameObject.tgoLamp)
                                {
                                    isReact = true;
                                    TLamp LampCube = ArrayObject[idObject] as TLamp;
                                    LampCube.Action(ref Map,ref ArrayObject, Actions.actNone);

                                    Notify(HumanKeyEvents.on_PullArmDown);
                                }

							}

							if(!isReact)
							{
								isWarning = true;
								status = "Пусто";
							}
						}
						else
						{
							isWarning = true;
							status = "Препятствие";
						}
					}
					else
					{
						isWarning = true;
						status = "Нет энергии";
					}
					break;
				}

			//--------JUMP-------------------------------------------
			case Commands.cmdJump:{
					if (CurrentCharge >= CmdEnergyCost[c]) {
						CurrentCharge -= CmdEnergyCost[c];
						energy += CmdEnergyCost[c];
						
						Properties["Charge"] = CurrentCharge.ToString();

						// 1.Берем следующую клетку впереди
						if (Map.GoPosition(CurPosition,ToMoveForward(),out cube,true) == true  && CheckOutObjectCube(ref cube, ref ArrayObject))
						{
							//если блок то на него
							if(cube.CurrentRelief == Reliefs.rlfCube)
							{
								// A block ahead is climbed: the cell on top of it must be empty,
								// free and enterable from the current heading, and the player ends
								// one level up.
								if(Map.GoPosition(cube.CurPosition.Top(), Commands.cmdNone, out cube, true) == true && cube.CurrentRelief == Reliefs.rlfAbsent && CheckOutObjectCube(ref cube, ref ArrayObject))
								{
									if(cube.IsAccessTransition(CurrentDirection))
									{
										Map.ToPositionCube(this.CurPosition).DelObject(Properties["Name"]);
										Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);
										CurPosition = cube.CurPosition;
										
										Notify(HumanKeyEvents.on_JumpUp,CurPosition);
									}
									else
									{
										isWarning = true;
										status = "Препятствие";
									}
								}
								else
								{
									isWarning = true;
									status = "Препятствие";
								}
							}
							else
							{

								//если это пустая клетка
								if(cube.CurrentRelief == Reliefs.rlfAbsent)
								{
										//если выход и вход удовлетворяют переходу
										if(Map.ToPositionCube(CurPosition).IsAccessExitTransition(CurrentDirection) && cube.IsAccessTransition(CurrentDirection))
										{
											//иначе падаем вниз
											if(Map.GoPosition(cube.CurPosition.Bottom(), Commands.cmdNone, out cube, true) == true  && cube.CurrentRelief == Reliefs.rlfAbsent && CheckOutObjectCube(ref cube, ref ArrayObject))
											{
                                                //Если после падения под ногами пустота то продолжаем дальше падать
												bool Pruv= true;
                                                // The cell under the target is already known to be
                                                // empty; this loop sinks while the next cell down is
                                                // empty and free, and lands on any other relief.
                                                // Example: target empty, two empty cells below it,
                                                // then a cube: the player ends two levels below the
                                                // target.
                                                while (true)
                                                {
                                                    if (Map.GoPosition(cube.CurPosition.Bottom(), Commands.cmdNone, out cn, true) == true)
                                                    {
                                                        if (cn.CurrentRelief == Reliefs.rlfPrimitive)
                                                        {
                                                            // A primitive surface under the landing cell cancels
                                                            // the whole jump instead of serving as ground.
                                                            Pruv = false;
                                                            break;
                                                        }

                                                        if (cn.CurrentRelief == Reliefs.rlfAbsent)
                                                        {
                                                            if (CheckOutObjectCube(ref cn, ref ArrayObject))
                                                            {
                                                                cube = cn;
                                                                continue;
                                                            }
                                                            else
                                                            {
                                                                Pruv = false;
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // Running off the map while falling also cancels the
                                                        // jump.
                                                        Pruv = false;
                                                        break;
                                                    }
                                                }

                                                if (Pruv)
                                                {
                                                    Map.ToPositionCube(this.CurPosition).DelObject(Properties["Name"]);
                                                    Map.ToPositionCube(cube.CurPosition).AddObject(Properties["Name"]);
                                                    CurPosition = cube.CurPosition;

                                                    Notify(HumanKeyEvents.on_JumpDown, CurPosition);
                                                }
												else
												{
													isWarning = true;
													status = "Препятствие";
												}
											}
											else
											{
												// Also reached when the cell right under the target
												// is not empty, so a jump forward onto the same
												// level with ground below is refused.
												isWarning = true;
												status = "Препятствие";
											}
										}
										else
										{
											isWarning = true;
											status = "Препятствие";
										}
								}
								else
								{
									isWarning = true;
									status = "Препятствие";
								}
							}
						}
						else
						{
							isWarning = true;
							status = "Препятствие";
						}
					}
					else
					{
						isWarning = true;
						status = "Нет энергии";
					}
					break;
				}


		    // Scan spends no charge and never warns; it relies on the SDetector entry added in
		    // Initial.
		    case Commands.cmdScan:
                    (ListSensors[TypeSensors.SDetector] as SDetector).ScanAndShowHiddenObjects(this, Map, ArrayObject);
					Notify (HumanKeyEvents.on_Scan);
					break;
		}

        // energy is nonzero only when a cost was charged; SpentChargeAll keeps the total that
        // ResetObject clears. This and the following messages use the buffer passed to Do.
        if (energy != 0)
        {
            SpentChargeAll += energy;
            buffer.Notify(keyEvents.on_GamePlay_UpdateSpentEnergy, energy);
        }


		LogsExecution.TypeMessage typeMessage;

        if(isWarning)
		{
			typeMessage = LogsExecution.TypeMessage.Warning;

			Notify(HumanKeyEvents.on_Warning);
		}
		else
		{
			typeMessage = LogsExecution.TypeMessage.Info;
			status = "Успешно.";
		}

    		// One log line per command, with the interpreter position taken before the command
    		// ran.
    		buffer.Notify (keyEvents.on_GamePlay_AddLogsExecution, new LogsExecution.LineData (typeMessage, c, CurPositionCor, IndexObject, currentQuant, status));

            // The player id is stamped on the interpreter's storage just before it is sent.
            TransPlayer._storage.SetPlayerId(IndexObject);
            buffer.Notify(keyEvents.on_Variables_Update, TransPlayer._storage);

            // Uses the charge after this command, so a cost that brings it exactly to zero
            // deactivates the player even though the command ran.
            if (CurrentCharge <= 0)
                DeActive();

            Notify(HumanKeyEvents.on_ChangeValueEnergy, CurrentCharge);

            //Игрок не может выполить инструкции если это не последний кадр предыдущей миссии, т.е. он неактивен
            if (Countdown == 0)
                this.active = false;
	
			// Always false here; true comes only from the end of the program above.
			return false;
        }

}
