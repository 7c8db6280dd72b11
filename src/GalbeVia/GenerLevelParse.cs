/*
 * Turns a task's level text into a TLevel plus the view data for the client. The text is split at
 * its first '&' into a name and a body, and the body is split at backslashes into lines. Each line
 * that is neither empty nor '/'-prefixed goes to a Parser that fills the map and the object
 * dictionary, then LevelDescription reads skybox, win conditions, presence area, construction
 * access and player memory. Generation fixes resource capacity keys, builds victory conditions and
 * one ViewPlayer per controlled player, then serializes the level. InitialDescription is a
 * separate pass wiring switches, teleports, lamps and resources to their visuals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    /// <summary>
    /// Reads the level's own text format; the class holds only two delimiter constants, so an
    /// instance carries no state between Generation calls.
    /// </summary>
    public class GenerLevelParse : IUdapterGenerLevel
    {
        //Разделитель при генерации объектов 
        private const char DELIMETER_LEVEL_COMMAND = '\\';
        //Разделитель списков команд и конструкций
        private const char COMMANDS_DELIMITER = ',';

        public GenerLevelParse()
        {

        }

        /// <summary>
        /// Builds the level in a fixed order: parse objects, read the description, fix object keys
        /// and resource entries, build victory conditions, build the per-player views, then
        /// serialize. The buffer is passed by ref to the parser and to each victory condition;
        /// taskLevel supplies the map text, name and id.
        /// </summary>
        public TLevel Generation(ref IBuffer buffer, Task taskLevel)
        {
            TLevel level = new TLevel();
            //Парсер уровня
            Parser Pars = new Parser();

            
            //Список игровых объектов
            Dictionary<string, TGameObject> ArrayObject = new Dictionary<string, TGameObject>();
            //Карта
            TMap CurMap = new TMap();
            //Условия победы
            List<VictoryConditions> WinConditions = new List<VictoryConditions>();
            //Скайбокс, который будет использоваться в качестве фона
            SkyBoxs CurSkyBox = SkyBoxs.skySaturnStyle;
            
            //Количество ресурсов. Нужно для расчета условия победы 
            int WinResources = 0;
            //Радиус проверки на присутствие 'out' - ключевое слово. 
            Rect3D RectCheck;
            // Filled by LevelDescription and used only by the vicInPresence condition below.
            RectCheck = new Rect3D();

            //Информация для конструкций
            Dictionary<string, List<int>> accessConstructionsPlayers = new Dictionary<string, List<int>>();

            //Память игроков
            Dictionary<string, MemorySystem.Memory> MemoryPlayers = new Dictionary<string, MemorySystem.Memory>();
 
            //Список игроков уровня
            List<string> СurrentPlayers = new List<string>();
            // Считать содержимое выбранного уровня
            string Initial = taskLevel.GetMap(); 

            // The map text must contain an '&': everything before the first one is the level name
            // and everything after is the body, e.g. "L1&a\b" gives name "L1" and body "a\b";
            // without an '&' the [1] index on the next line throws.
            string nameLevel = Initial.Split(new char[] { '&' }, 2)[0]; 
            Initial = Initial.Split(new char[] { '&' }, 2)[1]; 
            
            //Преобразовать уровень в массив строк
            string[] MasCommand = Initial.Split(DELIMETER_LEVEL_COMMAND);

            //Генерация игровых объектов
            InitialMap(ref buffer, MasCommand, ref Pars, ref CurMap, ref ArrayObject);
            // Runs after InitialMap because it receives the object dictionary that pass filled; it
            // also fills the collections declared above, which the rest of the method reads.
            Pars.LevelDescription(ref CurSkyBox, ref WinConditions, ref RectCheck,
                ref ArrayObject, ref accessConstructionsPlayers, ref MemoryPlayers, nameLevel);

            // level.arrayObject is the same dictionary instance, so the per-object edits in the
            // loop below are seen through the level.
            level.arrayObject = ArrayObject;
            level.map = CurMap;

            foreach (KeyValuePair<string, TGameObject> c in ArrayObject)
            {
                // Players are listed in dictionary enumeration order; this list becomes
                // controlsPlayers and drives the view loop further down.
                if (c.Value is TPlayer)
                {
                    СurrentPlayers.Add(c.Key);                  
                }

                // Each object learns its own dictionary key; the view loop later uses
                // player.IndexObject as the client-side id.
                c.Value.IndexObject = c.Key;

                //обработка по типу игрового объекта
                switch(c.Value.Type)
                {
                    case TypeGameObject.tgoTeleport:
                        break;
                    case TypeGameObject.tgoSwitch:
                        break;
                    case TypeGameObject.tgoResource:
                        // CapacityReal names the StartProperties key that holds the capacity; the
                        // entry is moved under the fixed key "Capacity" and CapacityReal is
                        // repointed to it. E.g. CapacityReal "cap" with StartProperties["cap"] =
                        // "5" ends as StartProperties["Capacity"] = "5". When the key is already
                        // "Capacity", remove-then-add leaves the same entry; the old key must
                        // exist for the read below.
                        var resource = (c.Value as TResource);
                        var oldValue = resource.CapacityReal;
                        var val = c.Value.StartProperties[oldValue];
                        c.Value.StartProperties.Remove(oldValue);
                        c.Value.StartProperties.Add("Capacity", val);
                        (c.Value as TResource).CapacityReal = "Capacity";
                        break;
                    case TypeGameObject.tgoBarrier:
                        break;
                    case TypeGameObject.tgoPlayer:
                        break;
                    case TypeGameObject.tgoHuman:
                        break;
                    case TypeGameObject.tgoPicker:
                        break;
                    case TypeGameObject.tgoEnergyBot:
                        break;
                    case TypeGameObject.tgoScout:
                        break;
                    case TypeGameObject.tgoTurret:
                        break;
                    case TypeGameObject.tgoLamp:
                        break;
                    case TypeGameObject.tgoNone:
                        break;
                    default:
                        break;
                }
            }

            level.controlsPlayers = СurrentPlayers;
            
            //Создать список условий победы
            List<IVictoryCondition> victConditions = new List<IVictoryCondition>();

            //заполнение условий победы
            for (int i = 0; i < WinConditions.Count; i++)
            {
                VictoryConditions v = WinConditions[i];
                
                //фабрикой заполнить все условия победы
                IVictoryCondition victoryCondition = null;
                                
                // Each condition gets i, its position in WinConditions, so positions stay tied to
                // the description even though vicNone and unmatched values add nothing and
                // victConditions can end up shorter.
                switch(v)
                {
                    case VictoryConditions.vicNone:
                        break;
                    case VictoryConditions.vicCollectAllResources:
                        victoryCondition = new VictoryConditionCollectResources( i, ref buffer, ref level);
                        break;
                    case VictoryConditions.vicInPresence:
                        // Only the presence check receives RectCheck, the area read from the level
                        // description.
                        victoryCondition = new VictoryConditionInPrecence( i, RectCheck, ref buffer, ref level);
                        break;
                    case VictoryConditions.vicActiveLamp:
                        victoryCondition = new VictoryConditionActiveLamp( i, ref buffer, ref level);
                        break;
                    default:
                        break;
                }
                if(victoryCondition != null)
                {
                    victConditions.Add(victoryCondition);
                }
            }
            
            level.victoryConditions = victConditions;
            level.nameLevel = taskLevel.GetName();
            // Always empty for levels built from text; ViewLevel copies it below.
            level.description = string.Empty;
            level.id = taskLevel.GetId();

            //заполнение для отображения на клиенте необходимых данных
            //информация о игроках, номер первого игрока
            Dictionary<string, ViewPlayer> viewArrayObject = new Dictionary<string, ViewPlayer>();

            foreach (string id in level.controlsPlayers)
            {
                // Every id in controlsPlayers was added only for a TPlayer value, so this cast
                // yields a player.
                TPlayer player = level.arrayObject[id] as TPlayer;

                // Only players with isControl get a view; uncontrolled players stay in
                // controlsPlayers but are absent from viewArrayObject.
                if (!player.isControl)
                    continue;

                ViewPlayer viewPlayer = new ViewPlayer();

                viewPlayer.id = player.IndexObject;
                viewPlayer.property = player.Properties;                
                // The "Name" property must exist; it is also the key used later to pick this
                // player's memory from MemoryPlayers.
                viewPlayer.name = viewPlayer.property["Name"];
                viewPlayer.sensors = player.ListSensors;
                
                // Types not matched below, tgoScout included, keep this empty table, so the
                // AccessCommands loop can enable nothing for them.
                viewPlayer.accessCommands = new Dictionary<Commands, bool>();

                switch(player.Type)
                {
                    case TypeGameObject.tgoHuman:
                        // Each type's allCommands table is copied into a new dictionary, so
                        // flipping entries below leaves the shared table untouched.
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
                    default:
                        break;
                }

                viewPlayer.typePlayers = player.Type;
                
                // AccessCommands is a comma-separated list of command numbers. Each is parsed as
                // an int and enabled only when that command is already in the type's table, so
                // unknown numbers are ignored. E.g. "0,3" sets entries 0 and 3 to true if present;
                // an empty property or a non-numeric item makes int.Parse throw.
                foreach(string comm in viewPlayer.property["AccessCommands"].Split(COMMANDS_DELIMITER))
                {
                    Commands val = (Commands)int.Parse(comm);
                    bool st;
                    if( viewPlayer.accessCommands.TryGetValue(val, out st))
                    {
                        viewPlayer.accessCommands[val] = true;
                    }
                }


                //просмотр своих квантов
                viewPlayer.quants = new List<int>() { 1 };

                // All five constructions start disabled; only those listed for this player in
                // accessConstructionsPlayers are switched on below.
                viewPlayer.accessConstructions = new Dictionary<Constructions, bool>()
                {
                {Constructions._for, false },
                        { Constructions._while, false },
                        { Constructions._if, false },
                        { Constructions._ifElse, false },
                        { Constructions._Function, false }
                };



                List<int> accessCons;
                // Stays empty when the player has no entry, so every controlled player still gets
                // an "AccessConstructions" start property.
                string allowedConstructions = string.Empty;
                //если есть доступные конструкции
                if (accessConstructionsPlayers.TryGetValue(id, out accessCons))
                {
                //добавляем игроку информацию о разрешенных конструкциях
                for (int i = 0; i < accessCons.Count; i++)
                    {
                        // Builds a comma-joined list alongside the flags, e.g. accessCons [0, 2]
                        // yields "0,2" and sets the constructions with values 0 and 2 to true.
                        int v = accessCons[i];
                        
                        //добавить информацию в конструкцию
                        if (i != 0)
                            allowedConstructions += COMMANDS_DELIMITER;

                        allowedConstructions += v;
                    
                        // A value outside the five preset keys is added as a new entry by the
                        // indexer rather than rejected.
                        viewPlayer.accessConstructions[(Constructions)v] = true;
                    }
                }

            //Для всех игроков добавляем через запятую разрешенные конструкции
            level.arrayObject[id].StartProperties.Add("AccessConstructions", allowedConstructions);
            

            //Обработка MemorySystem
            viewPlayer.beginStateMemory = null;
//Копия входной памяти должна быть отсылаться с сервера                    
                viewPlayer.currentMemory = MemoryPlayers[viewPlayer.name];
                // Memory is looked up by the player's Name, not by its object id, and must exist
                // for every controlled player; its MaxCells becomes the "AccessMemoryCells" start
                // property as a string.
                level.arrayObject[id].StartProperties.Add("AccessMemoryCells", viewPlayer.currentMemory.MaxCells.ToString());
            viewPlayer.CurrentLinkIDFunction = -1;

            viewArrayObject.Add(id, viewPlayer);

            }

            // The view bundles the level's id, name, description and victory conditions with the
            // chosen skybox and the per-player views; the last argument is an empty string.
            ViewLevel viewLevel = new ViewLevel(
                level.id,
                level.nameLevel,
                level.description,
                level.victoryConditions,
                CurSkyBox,
                viewArrayObject,
                string.Empty
                );

            level.viewLevel = viewLevel;

            // Serialization runs only after viewLevel is attached, so the JSON is taken from the
            // fully built level.
            string json = SerializationAPI.Serialize(level);
            // The JSON is passed, keyed by the task id, to the network manager only in online
            // mode; in other modes it is built and then dropped.
            if (GameManager.DataChannel.CurrentTypeGameMode == TypeGameMode.Online)
            {
                (GameManager.DataChannel.source as NetworkManager).SetJsonMap(taskLevel.GetId(), json);
            }

            return level;
        }

        //Первоначальная инициализация карты и объектов, уровень в виде массива строк MasCommand
        private void InitialMap(ref IBuffer buffer, string[] MasCommand,
            ref Parser Pars, ref TMap CurMap, ref Dictionary<string, TGameObject> ArrayObject)
        {
            for (int i = 0; i < MasCommand.Length; i++)
            {
                string str = MasCommand[i];
                // Skips empty lines, such as the one a trailing backslash leaves, and lines
                // starting with '/'. The empty check comes first, so str[0] is never read on an
                // empty string.
                if ((str == string.Empty) || (str[0] == '/')) continue; 

                //остальная обработка
                Pars.AddObject(ref buffer, ref CurMap, ref ArrayObject, str);
            }

            // Map extents come from the maxima the parser tracked while adding objects. The Z
            // extent is one more than the parser's maxZ, e.g. a parser maxZ of 3 gives map.maxZ 4.
            CurMap.maxX = Pars.maxX;
            CurMap.maxY = Pars.maxY;
            CurMap.maxZ = Pars.maxZ + 1;
        }

        //Анализ свойств объектов, сделан он для того, чтобы объекты работали связка турель-выключатель
        private void InitialDescription(ref Dictionary<string, TGameObject> ArrayObject,
            ref List<string> СurrentPlayers, ref int WinResources)
        {
            // Sets up visuals and links between objects in three passes over the dictionary. Later
            // passes depend on the first: a switch copies its target's BasicColor, which the first
            // pass sets to black for teleports and barriers.
            Color CurrentColor;
            string IDnextObj = string.Empty;
            // CurrentAction and IDnextObj live outside the loop, so an Action value that matches
            // no case keeps the action of the previously handled switch.
            Actions CurrentAction = Actions.actNone;
            foreach (KeyValuePair<string, TGameObject> c in ArrayObject)
            {
                //Все живые объекты
                if (c.Value is TTurret)
                {
                    // Turrets are added in this first pass and other players in the second, so
                    // turrets come first in the players list.
                    СurrentPlayers.Add(c.Key);
                }

                //ресурсы, список ресурсов и их количество
                if (c.Value is TResource)
                {
                    // Capacity is read from "Capacity" first, otherwise from a second spelling of
                    // the key, and must parse as an int. The same number is added to WinResources
                    // and passed to the resource visual.
                    string Capacity = string.Empty;
                    if (!c.Value.Properties.TryGetValue("Capacity", out Capacity))
                    if (!c.Value.Properties.TryGetValue("Сapacity", out Capacity))
                    Capacity = c.Value.Properties["Сapacity"];

                    WinResources = WinResources + int.Parse(Capacity);
                    int level = int.Parse(Capacity);
                    
                    (c.Value.GA as GResource).Initial(level);
                }

                if (c.Value is TBarrier)
                {
                    (c.Value.GA as GBarrier).Initial(c.Value.active);
                }

                // Если какие либо телепорты или преграды
                if ((c.Value is TTeleport) || (c.Value is TBarrier))
                {
                    // Teleports and barriers get a black basic colour before any switch copies
                    // colours in the next pass.
                    CurrentColor = Color.black;
                    c.Value.GA.SetBasicColor(CurrentColor);
                }
            }

            foreach (KeyValuePair<string, TGameObject> c in ArrayObject)
            {
                if ((c.Value is TPlayer) && !(c.Value is TTurret))
                {
                    СurrentPlayers.Add(c.Key);
                }

                // A lamp starts active unless its "Active" property is exactly "0"; a missing
                // property also means active. The colour is set before Initial.
                if (c.Value is TLamp)
                {
                    //Установка для начала цвета и состояния лампы
                    bool Active = true;
                    string TransitActive;
                    if (c.Value.Properties.TryGetValue("Active", out TransitActive))
                    {
                        if (TransitActive == "0")
                        {
                            Active = false;
                        }
                    }
                    
                    (c.Value.GA as GLamp).SetColor(Color.blue);
                    (c.Value.GA as GLamp).Initial(Active);
                }

                // A switch needs an "AssociatedObjectName" that is another key in the dictionary;
                // that object is its target.
                if (c.Value is TSWitch)
                {
                    IDnextObj = c.Value.Properties["AssociatedObjectName"];
                    string TransitAction = string.Empty;
                    if (c.Value.Properties.TryGetValue("Action", out TransitAction))
                    {
                        // Recognised actions are "TurnOn", "Select" and "Use". The switch icon is
                        // chosen from the target's type together with the action, and only when an
                        // Action property exists.
                        switch (TransitAction)
                        {
                            case "TurnOn":
                                CurrentAction = Actions.actTurnOn;
                                break;
                            default:
                                break;
                            case "Select":
                                CurrentAction = Actions.actSelect;
                                break;
                            case "Use":
                                CurrentAction = Actions.actUse;
                                break;
                        }

                        //установление правильной иконки выключателя
                        (c.Value.GA as GSwitch).SetMaterial(ArrayObject[IDnextObj].Type, CurrentAction);
                        
                    }

                    //изменение направления просмотра в GameObject
                    c.Value.GA.DirectionObject = new Vector3(ArrayObject[IDnextObj].CurPosition.y, ArrayObject[IDnextObj].CurPosition.z, ArrayObject[IDnextObj].CurPosition.x);
                    // The switch is pointed at its target's position with the components reordered
                    // as (y, z, x). The target is pointed back at the switch unless it is a
                    // teleport, whose direction the teleport branch sets.
                    if (!(ArrayObject[IDnextObj] is TTeleport))
                    {
                        //изменение направления просмотра в GameObject
                        ArrayObject[IDnextObj].GA.DirectionObject = new Vector3(c.Value.CurPosition.y, c.Value.CurPosition.z, c.Value.CurPosition.x);
                    }
                    // A switch takes its target's basic colour, except when the target is a
                    // turret.
                    if (!(ArrayObject[IDnextObj] is TTurret))
                    {
                        (c.Value.GA as GSwitch).SetColor(ArrayObject[IDnextObj].GA.BasicColor);
                    }
                }

                if (c.Value is TTeleport)
                {

                    // A teleport and its partner are pointed at each other; when the partner also
                    // names this teleport, both branches run and set the same pair of directions
                    // twice.
                    var IDnextTeleport = (c.Value as TTeleport).GetIndexTeleport();

                    //изменение направления просмотра в GameObject
                    c.Value.GA.DirectionObject = new Vector3(ArrayObject[IDnextTeleport].CurPosition.y, ArrayObject[IDnextTeleport].CurPosition.z, ArrayObject[IDnextTeleport].CurPosition.x);

                    //изменение направления просмотра в GameObject
                    ArrayObject[IDnextTeleport].GA.DirectionObject = new Vector3(c.Value.CurPosition.y, c.Value.CurPosition.z, c.Value.CurPosition.x);
                }
            }

            //Считать в TTeleport эталонную ориентацию телепорта (А потом смотреть на соответствия кол-ва телепортов и счетчика)
            foreach (KeyValuePair<string, TGameObject> c in ArrayObject)
            {
                // Runs as a separate pass, so every teleport direction from the pass above is
                // already set when each teleport refreshes against the whole dictionary.
                if (c.Value is TTeleport)
                {
                    (c.Value as TTeleport).RefreshDirectionTeleport(ref ArrayObject);
                }
            }

            {
                // Collects the non-turret players. For each one, it adds an empty list to Cell and
                // builds the list of command numbers j for which AccessCommand[(Commands)j] is
                // true, checking j from 0 up to the table's count.
                List<string> currentPlayersTransit = new List<string>();
                foreach (string id in СurrentPlayers)
                {
                    if (!(ArrayObject[id] is TTurret))
                    {
                        currentPlayersTransit.Add(id);
                    }
                }
                List<List<int>> Cell = new List<List<int>>();
                for (int i = 0; i < currentPlayersTransit.Count; i++)
                {
                    TPlayer p = ArrayObject[currentPlayersTransit[i]] as TPlayer;

                    List<int> Temp = new List<int>();
                    Cell.Add(Temp);
                }

                List<List<int>> AccessCommand = new List<List<int>>();
                for (int i = 0; i < currentPlayersTransit.Count; i++)
                {
                    TPlayer p = ArrayObject[currentPlayersTransit[i]] as TPlayer;
                    int count = p.AccessCommand.Count;
                    List<int> Temp = new List<int>();
                    for (int j = 0; j < count; j++)
                    {
                        if (p.AccessCommand[(Commands)j])
                        {
                            Temp.Add(j);
                        }
                    }
                    AccessCommand.Add(Temp);
                }
            }

        }
    }//class
}//namespace
