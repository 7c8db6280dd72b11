/*
 * Holds one game level: its named objects, map, view state, victory conditions and the rules for
 * moving to the next level. Initialization builds the map, records which players are controllable
 * and fills a ViewPlayer for each from its properties: allowed commands, constructions and memory.
 * On victory, UpdateIDNextLevel picks the next level id from the transition mode and calls
 * SaveVictoryState, which snapshots every object's properties plus memory-overrun flags into a
 * StateLevel. SetDataInitialLevel hands that snapshot forward: the receiving level applies changed
 * player properties and start positions, keeps a copy as its previous state, and stores both
 * states through LocalDataProbeController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FullSerializer;
using GalbeVia;

public class TLevel
{
    
    /// <summary>
    /// Snapshot passed between levels: property maps keyed by object name, the exit point used to
    /// leave the level, whether a controlled player used more memory cells than required on this
    /// level, and the same flag from the level before.
    /// </summary>
    public class StateLevel
    {
        public Dictionary<string, Dictionary<string, string>> saveVictoryState;
        public OptionsLevel.PropertyExitPoint exitPoint;
        public bool overrunMemory;
        public bool prevOverrunMemory;

        /// <summary>
        /// Stores the given references as they are; the dictionary is not copied here, so the
        /// caller's later edits to it show through.
        /// </summary>
        public StateLevel(Dictionary<string, Dictionary<string, string>> saveVictoryState,
            OptionsLevel.PropertyExitPoint exitPoint, bool overrunMemory, bool prevOverrunMemory)
        {
            this.exitPoint = exitPoint;
            this.saveVictoryState = saveVictoryState;
            this.overrunMemory = overrunMemory;
            this.prevOverrunMemory = prevOverrunMemory;
        }

        /// <summary>
        /// Copy constructor that copies both dictionary levels and copies the exit point through
        /// its own copy constructor. If the parent or its exit point is null, every field keeps its
        /// default (null maps, null exit point, false flags), so the result is an empty snapshot,
        /// never a null reference.
        /// </summary>
        public StateLevel(StateLevel parentObject)
        {
            if (parentObject != null && parentObject.exitPoint != null)
            {
                exitPoint = new OptionsLevel.PropertyExitPoint(parentObject.exitPoint);
                saveVictoryState = new Dictionary<string, Dictionary<string,string>>();
                foreach (KeyValuePair<string, Dictionary<string,string>> ent in parentObject.saveVictoryState)
                {
                    // Copying each inner map means that later edits to this copy, such as the
                    // increases added in SetDataInitialLevel, leave the parent snapshot unchanged.
                    Dictionary<string, string> dictionary = new Dictionary<string, string>(ent.Value);
                    saveVictoryState.Add(ent.Key, dictionary);
                }
                overrunMemory = parentObject.overrunMemory;
                prevOverrunMemory = parentObject.prevOverrunMemory;
            }
            
        }        
    }

    //Нижние два поля обязательны для заполнения.
    public string nameLevel; //Имя уровня, выводится в редакторе уровней в заголовок.
    public string description; //Описание параметров уровня в сетевой игре.
    /// <summary>
    /// Keyed by object name; Initialization also writes each key into the object's IndexObject.
    /// </summary>
    public Dictionary<string, TGameObject> arrayObject;//Массив объектов на уровне.

    /// <summary>
    /// FullSerializer skips this list, so it stays empty until Initialization rebuilds it from the
    /// controllable players in arrayObject.
    /// </summary>
    [fsIgnore]
    public List<string> controlsPlayers;//Массив объектов управляемых игроком.

    public List<string> tegs;
    /// <summary>
    /// Used as the key for StorageLevels lookups of neighbouring levels and for
    /// LocalDataProbeController records.
    /// </summary>
    public int id;

    public List<IVictoryCondition> victoryConditions;
    public TMap map;
    public ViewLevel viewLevel; //Вывод состояния уровня в редактор.

    /// <summary>
    /// Created up front, so UpdateIDNextLevel takes the transition-mode branch unless this field is
    /// set to null.
    /// </summary>
    public OptionsLevel optionsLevel = new OptionsLevel();
    
    /// <summary>
    /// -1 means no next level is known; UpdateDataNextLevel and SetDataInitialLevel forward nothing
    /// while it holds -1.
    /// </summary>
    private int idNextLevel = -1;

    /// <summary>
    /// State received from the previous level; it is the baseline SetDataInitialLevel compares new
    /// incoming values against.
    /// </summary>
    private StateLevel prevStateLevel;
    /// <summary>
    /// State this level produced when it was won; null until SaveVictoryState or InitialStates
    /// runs.
    /// </summary>
    private StateLevel victoryStateLevel;
    
    public ControllerScripts helpScripts;
    public ControllerScripts scenarioScripts;

    /// <summary>
    /// Null when the level has not yet been won, or when the stored victory state is an empty copy.
    /// </summary>
    public OptionsLevel.PropertyExitPoint getVictoryExitPoint
    {
        get { return (victoryStateLevel != null) ? victoryStateLevel.exitPoint:null; }
    }
    /// <summary>
    /// Reports the overrun flag of the state received from the previous level, and false when
    /// nothing has been received.
    /// </summary>
    public bool IsPrevOverrunMemoryOnLevels
    {
        get
        {
            bool prevOverrunMemory = false;
            if (prevStateLevel != null)
            {
                try
                {
                    prevOverrunMemory = prevStateLevel.overrunMemory;
                }
                catch(Exception)
                {
                }
            }
            return prevOverrunMemory;
        }
    }
    /// <summary>
    /// Reports this level's own overrun flag from its victory snapshot, and false before the level
    /// is won.
    /// </summary>
    public bool IsOverrunMemoryOnLevels
    {
        get
        {
            bool OverrunMemory = false;
            if (!OverrunMemory && victoryStateLevel != null)
            {
                OverrunMemory = victoryStateLevel.overrunMemory;
            }
            return OverrunMemory;
        }
    }
    public int GetIdNextLevel { get { return idNextLevel; } }
    /// <summary>
    /// Builds the victory snapshot. Every object's Properties map is recorded under its name.
    /// Controlled players that carry AccessMemoryCells get it overwritten with their current count
    /// of unused cells, so the next level sees the remaining memory. The overrun flag is set by the
    /// first controlled player with RequiredCells whose used cells exceed it. Example: MaxCells 10
    /// and 3 unused cells gives 7 used; with RequiredCells 5, 7 &gt; 5, so the flag is true and the
    /// loop stops.
    /// </summary>
    public void SaveVictoryState(OptionsLevel.PropertyExitPoint propertyExitPoint)
    {
        Dictionary<string, Dictionary<string, string>> argSaveVictoryState = new Dictionary<string, Dictionary<string, string>>();
        foreach (KeyValuePair<string, TGameObject> ent in arrayObject)
        {
            Dictionary<string, string> currentStateProperties= ent.Value.Properties;
            // Keys in controlsPlayers come only from TPlayer objects in Initialization, so the
            // cast below holds.
            if(controlsPlayers.Contains(ent.Key))
            {
                if (currentStateProperties.ContainsKey("AccessMemoryCells"))
                {
                    int accessMemoryCells = (ent.Value as TPlayer).Memory.CurState.GetCountUnusedСells();
                    currentStateProperties["AccessMemoryCells"] = accessMemoryCells.ToString();
                }
            }
            argSaveVictoryState.Add(ent.Key, currentStateProperties);
        }
        bool overrunMemory=false;
        bool prevOverrunMemory = false;
        foreach(string nameHuman in controlsPlayers)
        {
            TPlayer player = arrayObject[nameHuman] as TPlayer;
            // Players without a RequiredCells limit cannot overrun and are skipped.
            if (!player.StartProperties.ContainsKey("RequiredCells"))
                continue;
            int MaxCacape= player.Memory.MaxCells;
            int CurrentISUsed = MaxCacape - player.Memory.GetState().GetCountUnusedСells();
            int RequiredCells = int.Parse(player.StartProperties["RequiredCells"]);
            if (CurrentISUsed > RequiredCells)
            {
                overrunMemory = true;
                break;
            }
        }
        // Carries the previous level's own flag forward, so each snapshot holds two levels of
        // overrun history.
        if (prevStateLevel != null)
        {
            prevOverrunMemory = prevStateLevel.overrunMemory;
        }
        victoryStateLevel=new StateLevel(argSaveVictoryState, propertyExitPoint, overrunMemory, prevOverrunMemory);
    }

    /// <summary>
    /// Championship mode only. This pushes the victory state into the next level's
    /// SetDataInitialLevel, which locks and saves under that level's id. It then resets idLevelLock
    /// to this level's id, stores copies of both states for it, and saves again.
    /// </summary>
    public void UpdateDataNextLevel()
    {
        if (UserData.GetInstance().IsChampionship)
        {
            if (idNextLevel != -1)
            {
                StorageLevels.GetLevel(idNextLevel).SetDataInitialLevel(victoryStateLevel);

                LocalDataProbeController.idLevelLock = id;                

                if (prevStateLevel != null)
                    LocalDataProbeController.GetCurrentNewDataLevel().prevStateLevel = new StateLevel(prevStateLevel);

                if (victoryStateLevel != null)
                    LocalDataProbeController.GetCurrentNewDataLevel().victoryStateLevel = new StateLevel(victoryStateLevel);

                LocalDataProbeController.SaveLocalNewDataProbe();
            }

        }
    }

    /// <summary>
    /// Recomputes the next level id from scratch. With nextListId it comes from StorageLevels list
    /// order. With byPosition, an exit point registered at the current player's position supplies
    /// it: nextLevelByPosition if it is not -1, else list order. If no exit point matches, the id
    /// stays -1. The global exit point is the default victory exit, and a matching positional one
    /// replaces it. The snapshot is taken only when some exit point applies. Example: byPosition,
    /// the player stands on an exit whose nextLevelByPosition is 7, so 7 is returned and saved with
    /// that exit.
    /// </summary>
    public int UpdateIDNextLevel(bool allowSearchInSubnodes = true)
    {
        idNextLevel = -1;
        if (optionsLevel != null)
        {
            // Relies on Initialization having set currentPlayer; the position is read before the
            // switch, so even list-order transitions need a valid current player.
            string currentPlayer = viewLevel.currentPlayer;
            Position curPositionPlayer = arrayObject[currentPlayer].CurPosition;
            OptionsLevel.PropertyExitPoint victory = null;
            if (optionsLevel.globalExitPoint != null)
                victory = optionsLevel.globalExitPoint;

            switch (optionsLevel.currentTypeTransition)
            {
                case OptionsLevel.TypeTransition.nextListId:
                    StorageLevels.TryGetNextLevelId(id, out idNextLevel, allowSearchInSubnodes);
                    break;
                case OptionsLevel.TypeTransition.byPosition:
                        {
                            if (optionsLevel.exitPoints != null && optionsLevel.exitPoints.ContainsKey(curPositionPlayer))
                            {
                                victory = optionsLevel.exitPoints[curPositionPlayer];
                                if (victory.nextLevelByPosition != -1)
                                {
                                    idNextLevel = victory.nextLevelByPosition;
                                }
                                else
                                {
                                    StorageLevels.TryGetNextLevelId(id, out idNextLevel, allowSearchInSubnodes);
                                }
                            }
                        }
                    break;
            }
            // In championship mode the lock moves to the chosen next level id, which may be -1,
            // and the current probe data is marked active with its character map ensured.
            if (victory != null)
            {
                if (UserData.GetInstance().IsChampionship)
                {
                    LocalDataProbeController.idLevelLock = idNextLevel;                    
                }


                if (UserData.GetInstance().IsChampionship)
                {
                    LocalDataProbeController.DataLevel currLevelData = LocalDataProbeController.GetCurrentNewDataLevel();
                    if (currLevelData.propertyСharacter == null)
                        currLevelData.propertyСharacter = new Dictionary<string, LocalDataProbeController.DataСharacter>();
                    currLevelData.active=true;
                    
                }
                    

                // The snapshot records whichever exit point was chosen above, and that exit point
                // later drives SetDataInitialLevel on the receiving level.
                SaveVictoryState(victory);
                
            }

        }
        else
        {
            StorageLevels.TryGetNextLevelId(id, out idNextLevel, allowSearchInSubnodes);
        }
        return idNextLevel;
    }

    private void RefreshDataNextLevel()
    {
        
    }
    //Метод передачи данных уровня из предыдущего
    //в текущий уровень
    public void SetDataInitialLevel(StateLevel statePrevLevel)
    {
        // First part, run only when this level was already played and holds both states. For each
        // property listed in its victory exit point's changePropertyPlayers, the rise from the
        // previously received value to the newly received one is added to its own saved victory
        // value. The updated state is then pushed on to the next level, which repeats this down
        // the chain. Example: Energy previously received 5, now 8, so the difference is 3 and a
        // saved victory Energy of 4 becomes 7. Zero or negative differences change nothing.
        if (victoryStateLevel != null && prevStateLevel != null)
        {
            if (victoryConditions!=null && victoryStateLevel.exitPoint!=null && victoryStateLevel.exitPoint.changePropertyPlayers != null && prevStateLevel.saveVictoryState != null && statePrevLevel?.saveVictoryState != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, int>> p in victoryStateLevel.exitPoint.changePropertyPlayers)
                {
                    foreach (KeyValuePair<string, int> property in p.Value)
                    {
                        if (statePrevLevel.saveVictoryState.ContainsKey(p.Key) && statePrevLevel.saveVictoryState[p.Key].ContainsKey(property.Key))
                        {
                            int newValueProp=int.Parse(statePrevLevel.saveVictoryState[p.Key][property.Key]);
                            int oldValueProp=int.Parse(prevStateLevel.saveVictoryState[p.Key][property.Key]);
                            int difference=newValueProp-oldValueProp;
                            if (difference > 0)
                            {
                                int curValueProp = int.Parse(victoryStateLevel.saveVictoryState[p.Key][property.Key]);
                                int sumDifference = curValueProp + difference;
                                victoryStateLevel.saveVictoryState[p.Key][property.Key] = sumDifference.ToString();
                            }
                        }
                    }
                }
            }
            //Переносим данные в следующий уровень
            if (GetIdNextLevel != -1)
            {
                StorageLevels.GetLevel(GetIdNextLevel).SetDataInitialLevel(victoryStateLevel);
            }
        }
        //Переносим данные на текущий уровень    
        if (statePrevLevel != null && statePrevLevel.exitPoint != null)
        {
            if (statePrevLevel.exitPoint.changePropertyPlayers != null)
            foreach (KeyValuePair<string, Dictionary<string, int>> ent in statePrevLevel.exitPoint.changePropertyPlayers)
            {
                string argIndexObject = ent.Key;
                if (arrayObject.ContainsKey(ent.Key))
                { 
                    if(statePrevLevel.saveVictoryState.ContainsKey(argIndexObject))
                        arrayObject[ent.Key].SetProperty(statePrevLevel.saveVictoryState[argIndexObject], statePrevLevel.exitPoint);                    
                }
            }
            // controlsPlayers must already be filled by Initialization; names absent from
            // arrayObject are skipped.
            foreach (string nameHuman in controlsPlayers)
            {
                if (!arrayObject.ContainsKey(nameHuman))
                    continue;
                TPlayer player = arrayObject[nameHuman] as TPlayer;
                ViewPlayer viewPlayer=viewLevel.playersState[nameHuman];
                // The memory view is refreshed after the properties above have been applied, so it
                // reflects the carried-over values.
                viewPlayer.RefreshMemoryState(player.Memory,viewPlayer.beginStateMemory);
                if (statePrevLevel.exitPoint.indexStartPosition != null && statePrevLevel.exitPoint.indexStartPosition.ContainsKey(nameHuman))
                {
                    // indexStartPosition maps a player name to an index into this level's
                    // startPositions; the chosen position is also recorded in the probe data for
                    // this level.
                    player.StartPosition = optionsLevel.startPositions[statePrevLevel.exitPoint.indexStartPosition[nameHuman]];
                    LocalDataProbeController.SetDataPosition(id, nameHuman, player.StartPosition);
                }                
            }
            // A copy is kept so the sender's later edits do not alter it; it becomes the baseline
            // for the difference calculation the next time this level receives data.
            prevStateLevel = new StateLevel(statePrevLevel);

            // Lock this level's id, store copies of both states and save; unlike
            // UpdateDataNextLevel, this part is not limited to championship mode.
            LocalDataProbeController.idLevelLock = id;
            if (prevStateLevel != null)
                LocalDataProbeController.GetCurrentNewDataLevel().prevStateLevel = new StateLevel(prevStateLevel);
            if (victoryStateLevel != null)
                LocalDataProbeController.GetCurrentNewDataLevel().victoryStateLevel = new StateLevel(victoryStateLevel);

            LocalDataProbeController.SaveLocalNewDataProbe();
        }
    }

    /// <summary>
    /// Restores both states from copies; null arguments yield empty StateLevel objects, not null.
    /// The next id is then taken from list order, including subnodes.
    /// </summary>
    public void InitialStates(StateLevel prev, StateLevel victory)
    {
        prevStateLevel = new StateLevel(prev);
        victoryStateLevel = new StateLevel(victory);
        StorageLevels.TryGetNextLevelId(id, out idNextLevel, true);
    }

    //Метод инициализации уровня по унаследованным данным с zScript.
    public void Initialization(ref IBuffer buffer)
    {
        
        // A level without its own map takes the current competition's map; Initial runs in either
        // case.
        if (map == null)
        {
            map = GameManager.UserDataRepository.GetCurrentCompetition().GetMap();
        }
        map.Initial();
        // Rebuilt on each call so it matches the current controllable players in arrayObject.
        controlsPlayers = new List<string>();        
        if(viewLevel==null)
            viewLevel = new ViewLevel();
        viewLevel.victoryCondition = victoryConditions;
        
        //начальный вид игрока; сохранённые с уровнем начальные программы переходят в новый вид
        Dictionary<string, ViewPlayer> savedStates = viewLevel.playersState ?? new Dictionary<string, ViewPlayer>();
        // Only beginStateMemory is carried over from the old entries in savedStates; every other
        // ViewPlayer field is rebuilt below.
        viewLevel.playersState=new Dictionary<string, ViewPlayer>();
        foreach(KeyValuePair<string,TGameObject> ent in arrayObject)
        {
            // Each object is set up from the shared buffer, map and view, then given its
            // dictionary key as IndexObject.
            ent.Value.InitialJSON(ref buffer,ref map,viewLevel);
            ent.Value.IndexObject = ent.Key;
            if (ent.Value is TPlayer)
            {                
                TPlayer player = ent.Value as TPlayer;
                if (player.isControl)
                {
                    controlsPlayers.Add(ent.Key);
                    ViewPlayer viewPlayer = new ViewPlayer();
                    if (savedStates.ContainsKey(ent.Key))
                        viewPlayer.beginStateMemory = savedStates[ent.Key].beginStateMemory;
                    viewPlayer.id = ent.Key;
                    viewPlayer.property = player.Properties;
                    // The Name property must exist; the dictionary indexer throws otherwise.
                    viewPlayer.name = viewPlayer.property["Name"];
                    viewPlayer.sensors = player.ListSensors;
                    viewPlayer.accessCommands = new Dictionary<Commands, bool>();
                    
                    // Starts from a copy of the player type's full command table, so setting
                    // entries to true below leaves the shared static table unchanged. Scouts and
                    // unlisted types keep an empty table, so no command can be enabled for them.
                    switch (player.Type)
                    {
                        case TypeGameObject.tgoRobot:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TRobot.allCommands);
                            break;
                        case TypeGameObject.tgoHuman:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(THuman.allCommands);
                            break;
                        case TypeGameObject.tgoPicker:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TPicker.allCommands);
                            break;
                        case TypeGameObject.tgoEnergyBot:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TEnergyBot.allCommands);
                            break;
                        case TypeGameObject.tgoScout:
                            break;
                        case TypeGameObject.tgoTurret:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TTurret.allCommands);
                            break;
                        case TypeGameObject.tgoDefender:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TDefender.allCommands);
                            break;
                        case TypeGameObject.tgoRepairer:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TRepairer.allCommands);
                            break;
                        case TypeGameObject.tgoWarrior:
                            viewPlayer.accessCommands = new Dictionary<Commands, bool>(TWarrior.allCommands);
                            break;
                    }
                    //Работаем с правами игрока
                    viewPlayer.typePlayers = player.Type;
                    // AccessCommands must exist and hold comma-separated integers; an empty list
                    // grants none, a non-numeric entry throws. Ids not in the type's command set
                    // are ignored, so only known commands are enabled.
                    string[] masID = viewPlayer.property["AccessCommands"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for(int i = 0; i < masID.Length; i++)
                    {
                        Commands command = (Commands)(int.Parse(masID[i]));
                        bool black;
                        if (viewPlayer.accessCommands.TryGetValue(command, out black))
                        {
                            viewPlayer.accessCommands[command] = true;
                        }
                    }                 
                    // Quants list with a single entry of 1.
                    viewPlayer.quants = new List<int>(){1};                   
                    // All five constructions start disabled; the optional AccessConstructions
                    // property turns some of them on.
                    viewPlayer.accessConstructions = new Dictionary<Constructions, bool> () 
                    {
                        {Constructions._for, false },
                        {Constructions._while, false},
                        {Constructions._if, false },
                        {Constructions._ifElse, false},
                        {Constructions._Function, false}
                    };
                    if (viewPlayer.property.ContainsKey("AccessConstructions"))
                    {
                        string[] ConstructionList = viewPlayer.property["AccessConstructions"].Split(',');
                        for (int i = 0; i < ConstructionList.Length; i++)
                        {
                            string ArrayAccessConstruction = ConstructionList[i];
                            // Parsing stops at the first empty entry, so a trailing comma is
                            // harmless, but in "0,,2" only 0 is read. Ids that match none of the
                            // five constructions are ignored.
                            if (ArrayAccessConstruction == "")
                                break;
                            Constructions Cont = (Constructions)(int.Parse(ArrayAccessConstruction));
                            bool temp;
                            if (viewPlayer.accessConstructions.TryGetValue(Cont, out temp))
                            {
                                viewPlayer.accessConstructions[Cont] = true;
                            }
                        }
                    }

                    viewPlayer.currentMemory = player.Memory;
                    // With a saved begin state, the player's memory is initialised from it;
                    // beginState is assigned even when it is null.
                    if (viewPlayer.beginStateMemory != null)
                        viewPlayer.currentMemory.InitialStartState(viewPlayer.beginStateMemory);
                    viewPlayer.currentMemory.beginState = viewPlayer.beginStateMemory;
                    viewPlayer.CurrentLinkIDFunction = -1;
                    viewLevel.playersState.Add(ent.Key, viewPlayer);

                }
            }

        }
        // The first controlled player in dictionary order becomes current, and UpdateIDNextLevel
        // reads that player's position. With no controlled players, currentPlayer is left as it
        // was.
        if (viewLevel.playersState.Count > 0)
        {
            viewLevel.currentPlayer = viewLevel.playersState.ElementAt(0).Key;
        }
        
        viewLevel.nameLevel = nameLevel;

        // Conditions are initialised after the players exist, since each receives this level; a
        // null list becomes empty.
        if (victoryConditions == null) victoryConditions = new List<IVictoryCondition>();
        foreach (IVictoryCondition vc in victoryConditions)
        {
            vc.Initial(ref buffer,this);
        }
        viewLevel.victoryCondition = victoryConditions;

        // Centres the camera when X holds int.MinValue or all three coordinates are -1. Example:
        // minX 0 and maxX 9 give X = 4 by integer division.
        if(viewLevel.cameraTargetX == int.MinValue || 
            (viewLevel.cameraTargetX == -1 && viewLevel.cameraTargetY == -1 && viewLevel.cameraTargetZ==-1))
        {
            viewLevel.cameraTargetX = (map.maxX + map.minX) / 2;
            viewLevel.cameraTargetY = (map.maxY + map.minY) / 2;
            viewLevel.cameraTargetZ = 0;
        }
    }

    /// <summary>
    /// Feeds each non-empty line that does not start with '/' to the parser, which adds objects to
    /// the map and object table. The map bounds are then copied from the parser, with Z one larger:
    /// a parser maxZ of 2 gives 3.
    /// </summary>
    private void InitialMap(ref IBuffer buffer,
        string[] MasCommand,
        ref Parser Pars,
        ref TMap CurMap,
        ref Dictionary<string, TGameObject> ArrayObject)
    {
        for (int numLines = 0; numLines < MasCommand.Length; numLines++)
        {
            string nextObject = MasCommand[numLines];
            if (nextObject == "") continue;//Пустая строка
            if (nextObject[0] == '/') continue; // Коментарий
            Pars.AddObject(ref buffer,ref CurMap, ref ArrayObject, nextObject);
        }        
        CurMap.maxX = Pars.maxX;
        CurMap.maxY = Pars.maxY;
        CurMap.maxZ = Pars.maxZ + 1;
    }

    //Поиск активных роботов

    private void InitialDescription(ref Dictionary<string, TGameObject> ArrayObject, 
        ref List<string> СurrentPlayers,
        ref int WinResources)
    {
        // Three passes over the objects. The first adds turrets to СurrentPlayers, sums resource
        // capacities into WinResources and sets up resources, barriers and black teleport/barrier
        // colours. The second appends the other players, so turrets come first, and sets up lamps,
        // switches and teleport facing. The third refreshes teleport directions once every facing
        // is set.
        Color TransitionColor;
        string Name="";
        Actions Act = Actions.actNone;
        foreach(KeyValuePair<string, TGameObject> ent in ArrayObject)
        {
            if(ent.Value is TTurret)
            {
                СurrentPlayers.Add(ent.Key);
            }
            //Работа с ресурсами
            if (ent.Value is TResource)
            {
                string Capacity="";
                // Capacity is read under either of two key spellings. Example: resources of
                // capacity 3 and 5 add 8 to WinResources.
                if (!ent.Value.Properties.TryGetValue("Capacity", out Capacity))
                {
                    if (!ent.Value.Properties.TryGetValue("Сapacity", out Capacity))
                    {
                        Capacity=ent.Value.Properties["Сapacity"];
                    }
                }
                WinResources += int.Parse(Capacity);
                int curCap = int.Parse(Capacity);

                (ent.Value.GA as GResource).Initial(curCap);
            }
            if (ent.Value is TBarrier)
            {
                (ent.Value.GA as GBarrier).Initial(ent.Value.active);
            }
            if (ent.Value is TTeleport || ent.Value is TBarrier)
            {
                TransitionColor = UnityEngine.Color.black;
                ent.Value.GA.SetBasicColor(TransitionColor);
            }
        }
        foreach (KeyValuePair<string, TGameObject> ent in ArrayObject)
        {
            if (ent.Value is TPlayer && !(ent.Value is TTurret))
            {
                СurrentPlayers.Add(ent.Key);
            }
            if(ent.Value is TLamp)
            {
                bool ActiveLamp = true;
                string ProperyAct;
                // A lamp is active unless its Active property is exactly "0".
                if(ent.Value.Properties.TryGetValue("Active",out ProperyAct))
                {
                    if(ProperyAct=="0")
                    {
                        ActiveLamp = false;
                    }
                }
                (ent.Value.GA as GLamp).SetColor(UnityEngine.Color.blue);
                (ent.Value.GA as GLamp).Initial(ActiveLamp);
            }
            if(ent.Value is TSWitch)
            { 
                // AssociatedObjectName must exist and name an object in ArrayObject. The switch
                // and its object are turned to face each other, with the vector built in (y, z, x)
                // order from positions.
                Name = ent.Value.Properties["AssociatedObjectName"];
                
                string prop;
                if (ent.Value.Properties.TryGetValue("Action", out prop))
                {
                    switch (prop)
                    {
                        case "TurnOn":
                            Act = Actions.actTurnOn;
                            break;
                        case "Select":
                            Act = Actions.actSelect;
                            break;
                        case "Use":
                            Act = Actions.actUse;
                            break;
                    }
                    (ent.Value.GA as GSwitch).SetMaterial(ArrayObject[Name].Type, Act);
                }

                //Поворачиваем объекты в сторону друг от друга (1)
                ent.Value.GA.DirectionObject = new UnityEngine.Vector3(ArrayObject[Name].CurPosition.y,
                        ArrayObject[Name].CurPosition.z, ArrayObject[Name].CurPosition.x);
                // A teleport target keeps the facing set by its teleport pass.
                if (!(ArrayObject[Name] is TTeleport))
                {
                    ArrayObject[Name].GA.DirectionObject = new UnityEngine.Vector3(ent.Value.CurPosition.y,
                            ent.Value.CurPosition.z, ent.Value.CurPosition.x);
                }

                //Подсвечиваем связанный объект
                if (!(ArrayObject[Name] is TTurret))
                {
                    (ent.Value.GA as GSwitch).SetColor(ArrayObject[Name].GA.BasicColor);
                }
            }
            // A teleport and the teleport named by its index are turned toward each other.
            if(ent.Value is TTeleport)
            {
                //Отобразим куда телепорт направлен
                string IndexTeleport = (ent.Value as TTeleport).GetIndexTeleport();
                ent.Value.GA.DirectionObject = new UnityEngine.Vector3(ArrayObject[IndexTeleport].CurPosition.y,
                        ArrayObject[IndexTeleport].CurPosition.z, ArrayObject[IndexTeleport].CurPosition.x);
                ArrayObject[IndexTeleport].GA.DirectionObject = new UnityEngine.Vector3(ent.Value.CurPosition.y,
                        ent.Value.CurPosition.z, ent.Value.CurPosition.x);
            }
        }
        foreach (KeyValuePair<string, TGameObject> ent in ArrayObject)
        {
            if (ent.Value is TTeleport)
            {
                (ent.Value as TTeleport).RefreshDirectionTeleport(ref ArrayObject);
            }
        }
        //Подготовка вывода информации
        List<string> nonTurretPlayers = new List<string>();
        // Turrets are filtered out again, so the per-player lists below cover only non-turret
        // players.
        foreach (string playerName in СurrentPlayers)
        {
            if (!(ArrayObject[playerName] is TTurret))
            {
                nonTurretPlayers.Add(playerName);
            }
        }
        List<List<int>> m = new List<List<int>>();
        for (int i = 0; i < nonTurretPlayers.Count; i++)
        {
            List<int> NewList = new List<int>();
            m.Add(NewList);
        }


        List<List<int>> mCommand = new List<List<int>>();

        // Collects the indices of enabled commands for each non-turret player, assuming ids run
        // from 0 to Count-1. Example: three entries with 0 and 2 enabled give [0, 2].
        for (int k = 0; k < nonTurretPlayers.Count; k++)
        {
            TPlayer CurSmart = ArrayObject[nonTurretPlayers[k]] as TPlayer;
            #region NewCommand
            int CountCommand = CurSmart.AccessCommand.Count;
            List<int> NewListCommand = new List<int>();
            for (int i = 0; i < CountCommand; i++)
            {
                if (CurSmart.AccessCommand[(Commands)(i)])
                {
                    NewListCommand.Add(i);
                }
            }
            mCommand.Add(NewListCommand);
            #endregion
        }
    }
}
