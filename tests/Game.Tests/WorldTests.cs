/*
 * Runs game levels for the world and victory tests. LevelRun builds a level from the text map
 * format, or from a TLevel made in code that is serialized as the task's level JSON. Before
 * building, it puts in place the GameManager state that level loading reads. Start must come
 * before Step: it resets objects, writes programs and schedules robots. Each Step then runs one
 * quant and refreshes sensors. The WorldTests cases use it to check terrain, movement, energy,
 * obstacles, picking, JSON loading and flight through positions, properties and the execution log.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// A level loaded and run the way the game does it: GenerLevelParse or JSONGenerationLevel build the
/// TLevel, and Start/Step repeat ExecutionController's reset, dock schedule and quant loop.
/// </summary>
internal class LevelRun
{
    /// <summary>
    /// Passed by ref to generation and to every Do call, so it may be replaced; the log
    /// subscription is made on whatever buffer generation leaves here.
    /// </summary>
    public IBuffer buffer = new Buffer();
    public readonly TLevel level;
    /// <summary>
    /// Holds the textError of each execution log line in the order it was published, one per
    /// command run, which lets tests index it by quant.
    /// </summary>
    public readonly List<string> log = new List<string>();
    /// <summary>
    /// Records which robots switch on at which quant; Start fills it and Step pops it.
    /// </summary>
    private readonly DocStaion docStation = new DocStaion();
    /// <summary>
    /// Starts at 0 and only Step raises it; Start leaves it as it is.
    /// </summary>
    private int quant;

    // A 5x3 floor at height 0, a cube at (3,1,1) and a human at (0,1,1) facing east.
    public const string HumanLevel =
        "Win>2{x:3,y:1,z:2}#MaxNC>Human:10#SB>0&" +
        "Add=x:0*5,y:0*3,z:0,r:1,m:0\\" +
        "Add=x:3,y:1,z:1,r:1,m:0\\" +
        "AddO=x:0,y:1,z:1|Type>0&Name>Human&Charge>20&MaxCharge>20&Direction>2&AccessCommands>1,2,3,4,5" +
        "&CommandEnergyCosts>1=1,2=1,3=1,4=2,5=1";

    public LevelRun(string map)
    {
        // SetUpGame runs before Generation so that the competition, user and channels are in place
        // when the level loads.
        Task task = new Task(1, "Тест", map, 0, 0);
        SetUpGame(task);
        level = new GenerLevelParse().Generation(ref buffer, task);
        // Subscribed only after Generation, because Generation may replace buffer through its ref;
        // each published item is cast to LogsExecution.LineData.
        buffer.Subscribe(keyEvents.on_GamePlay_AddLogsExecution, new MethodContainer(data => log.Add(((LogsExecution.LineData)data).textError)));
    }

    /// <summary>
    /// A level made in code, stored as the level JSON of a task and read back.
    /// </summary>
    public LevelRun(TLevel made)
    {
        // The map text is empty and the level is the TLevel serialized at this moment, so later
        // changes to the made objects reach only a LevelRun built afterwards.
        Task task = new Task(1, "Тест", string.Empty, 0, 0, 0, SerializationAPI.Serialize(made));
        SetUpGame(task);
        level = ((IUdapterGenerLevel)new JSONGenerationLevel()).Generation(ref buffer, task);
        buffer.Subscribe(keyEvents.on_GamePlay_AddLogsExecution, new MethodContainer(data => log.Add(((LogsExecution.LineData)data).textError)));
    }

    // What GameManager sets up before levels load, and the chosen competition with the level's task.
    private static void SetUpGame(Task task)
    {
        Competition competition = new Competition(1, "Тест", 0, 0, 0, string.Empty);
        competition.SetTasks(new List<Task> { task });
        UserData user = new UserData();
        user.SetCompetetion(new List<Competition> { competition });
        user.SetCurrentCompetition(1);
        // The static GameManager properties are set by reflection with a null target; a new Buffer
        // and DataChannel for each LevelRun keep one run's state out of the next.
        typeof(GameManager).GetProperty("UserDataRepository").SetValue(null, user);
        GamePlayState.bufferState = new Buffer();
        typeof(GameManager).GetProperty("DataChannel").SetValue(null, new DataChannel());
    }

    public TPlayer Player(string name)
    {
        // The cast throws when the named object is not a TPlayer.
        return (TPlayer)level.arrayObject[name];
    }

    /// <summary>
    /// Objects back to their start, the programs written to the robots (as ExecutionController.SetCommand
    /// does), every controlled robot switched on at quant 1.
    /// </summary>
    public void Start(params string[] namesAndPrograms)
    {
        // Every object is reset, players and others alike.
        foreach (TGameObject item in level.arrayObject.Values)
            item.ResetObject(level);
        // Arguments alternate name and program, and an odd count throws at i + 1; with no
        // arguments, robots keep their level programs, such as a Program start property.
        for (int i = 0; i < namesAndPrograms.Length; i += 2)
            Player(namesAndPrograms[i]).TransPlayer.Initial(namesAndPrograms[i + 1]);
        // Each controlled robot is scheduled for quant 1, which the first Step pops because quant
        // is raised before Pop.
        foreach (string name in level.controlsPlayers)
            docStation.AddPlayer(name, new List<int> { 1 });
        // Sensors are read here so the first quant sees the start state.
        UpdateSensors();
    }

    /// <summary>
    /// One quant; true when every active robot has finished its program.
    /// </summary>
    public bool Step()
    {
        quant++;
        docStation.Pop(quant, ref level.arrayObject);
        // ended stays true when no player is active.
        bool ended = true;
        foreach (TGameObject item in level.arrayObject.Values)
        {
            TPlayer player = item as TPlayer;
            if (player == null || !player.active)
                continue;
            // Do returns false while the program still runs. For 1(1), it returns false on quant 1
            // and true on quant 2. Only controlled robots are then switched off.
            if (!player.Do(ref level.map, ref level.arrayObject, ref buffer, quant))
                ended = false;
            else if (player.isControl)
                player.active = false;
        }
        // Other objects act after all players in the same quant and never change ended.
        foreach (TGameObject item in level.arrayObject.Values)
            if (item.active && !(item is TPlayer))
                item.Do(ref level.map, ref level.arrayObject, ref buffer, quant);
        UpdateSensors();
        return ended;
    }

    public void Steps(int count)
    {
        // Return values are dropped, so the full count always runs.
        for (int i = 0; i < count; i++)
            Step();
    }

    private void UpdateSensors()
    {
        foreach (TGameObject item in level.arrayObject.Values)
            if (item is TPlayer)
                (item as TPlayer).UpdateSenors(ref level.map, ref level.arrayObject);
    }

    public static Dictionary<string, string> Properties(params string[] keysAndValues)
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        // Keys and values alternate; a repeated key makes Add throw, and an odd count throws on
        // the missing value.
        for (int i = 0; i < keysAndValues.Length; i += 2)
            properties.Add(keysAndValues[i], keysAndValues[i + 1]);
        return properties;
    }

    /// <summary>
    /// A level as the level constructor saves it: a floor of cubes and the given objects.
    /// </summary>
    public static TLevel Made(int width, int depth, List<IVictoryCondition> victoryConditions, params TGameObject[] objects)
    {
        // viewLevel is not set here; JSON generation fills it, as JsonLevelIsReadAndRun shows.
        TLevel made = new TLevel { map = new TMap(), arrayObject = new Dictionary<string, TGameObject>(), victoryConditions = victoryConditions };
        // Made(3, 1, ...) lays cubes at (0,0,0), (1,0,0) and (2,0,0), and objects stand at z 1 on
        // top of them.
        for (int x = 0; x < width; x++)
            for (int y = 0; y < depth; y++)
                made.map.Map.Add(new Position(x, y, 0), new TCube(new Position(x, y, 0), Reliefs.rlfCube, string.Empty, Directions.dirNull, string.Empty));
        // Objects are keyed by their Name start property, so each needs one, and a repeated name
        // makes Add throw.
        foreach (TGameObject item in objects)
            made.arrayObject.Add(item.StartProperties["Name"], item);
        return made;
    }
}

public class WorldTests
{
    [Fact]
    public void TextLevelBuildsTerrainObjectsAndView()
    {
        LevelRun run = new LevelRun(LevelRun.HumanLevel);

        // x:0*5,y:0*3 at z:0 covers x 0 to 4 and y 0 to 2, so (4,2,0) is the far floor corner.
        Assert.Equal(Reliefs.rlfCube, run.level.map.ToCoordinateCube(4, 2, 0).CurrentRelief);
        Assert.Equal(Reliefs.rlfCube, run.level.map.ToCoordinateCube(3, 1, 1).CurrentRelief);
        // (2,1,1) is open air between the human and the cube.
        Assert.Equal(Reliefs.rlfNone, run.level.map.ToCoordinateCube(2, 1, 1).CurrentRelief);
        Assert.Equal(new Position(0, 1, 1), run.Player("Human").CurPosition);
        // MasNamebject lists the names of the objects in a cell.
        Assert.Contains("Human", run.level.map.ToCoordinateCube(0, 1, 1).MasNamebject);
        Assert.Equal(new List<string> { "Human" }, run.level.controlsPlayers);
        // The only controlled robot becomes the view's current player.
        Assert.Equal("Human", run.level.viewLevel.currentPlayer);
        Assert.Single(run.level.victoryConditions);
    }

    [Fact]
    public void ProgramMovesJumpsAndTurnsTheHumanAndSpendsItsEnergy()
    {
        LevelRun run = new LevelRun(LevelRun.HumanLevel);
        TPlayer human = run.Player("Human");
        run.Start("Human", "1(1,1,4,2)");

        run.Step();
        Assert.Equal(new Position(1, 1, 1), human.CurPosition);
        run.Step();
        Assert.Equal(new Position(2, 1, 1), human.CurPosition);
        run.Step();
        // The jump lifts the human onto the cube, from x 2 to 3 and from z 1 to 2.
        Assert.Equal(new Position(3, 1, 2), human.CurPosition);
        run.Step();
        Assert.Equal(((int)Directions.dirNorth).ToString(), human.Properties["Direction"]);
        // With costs 1=1, 2=1 and 4=2, the four commands take 1+1+2+1 = 5 from 20, leaving 15.
        Assert.Equal("15", human.Properties["Charge"]);
        // Each quant adds one log line.
        Assert.Equal(new[] { "Успешно.", "Успешно.", "Успешно.", "Успешно." }, run.log);
    }

    [Fact]
    public void MoveIntoACubeIsAnObstacleThatStillCostsEnergy()
    {
        LevelRun run = new LevelRun(LevelRun.HumanLevel);
        TPlayer human = run.Player("Human");
        run.Start("Human", "1(1,1,1)");

        // Two moves reach (2,1,1), and the third runs into the cube at (3,1,1).
        run.Steps(3);

        Assert.Equal(new Position(2, 1, 1), human.CurPosition);
        // All three moves are charged, the blocked one too: 20 - 3 = 17.
        Assert.Equal("17", human.Properties["Charge"]);
        // The third quant's line is the obstacle message.
        Assert.Equal("Препятствие", run.log[2]);
        // The human's name is not added to the cube's cell.
        Assert.DoesNotContain("Human", run.level.map.ToCoordinateCube(3, 1, 1).MasNamebject);
    }

    [Fact]
    public void HumanCompletesWhenItsProgramEnds()
    {
        LevelRun run = new LevelRun(LevelRun.HumanLevel);
        run.Start("Human", "1(1)");

        // The single move runs on quant 1, but the end is only reported on quant 2, when the
        // controlled human is switched off.
        Assert.False(run.Step());
        Assert.True(run.Step());
        Assert.False(run.Player("Human").active);
    }

    [Fact]
    public void DefenderCompletesWhenItsProgramEnds()
    {
        // Besides the moves, the defender is given command 26 at cost 5.
        TDefender defender = new TDefender
        {
            isControl = true,
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Defender", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "AccessCommands", "1,2,3,26", "CommandEnergyCosts", "1=1,2=1,3=1,26=5")
        };
        LevelRun run = new LevelRun(LevelRun.Made(3, 1, new List<IVictoryCondition>(), defender));
        run.Start("Defender", "1(1)");

        Assert.False(run.Step());
        Assert.True(run.Step());
        Assert.Equal(new Position(1, 0, 1), run.Player("Defender").CurPosition);

        // Without the shield command the level lists no shield cost; the defender still steps.
        defender.StartProperties["AccessCommands"] = "1,2,3";
        // defender is the same object used above, so its StartProperties change in place before it
        // is made into a second level.
        defender.StartProperties["CommandEnergyCosts"] = "1=1,2=1,3=1";
        // A new LevelRun is built rather than calling Start again, since quant and the schedule
        // are not reset.
        run = new LevelRun(LevelRun.Made(3, 1, new List<IVictoryCondition>(), defender));
        run.Start("Defender", "1(1)");
        Assert.False(run.Step());
        Assert.Equal(new Position(1, 0, 1), run.Player("Defender").CurPosition);
    }

    // A picker at (0,1,1) facing east, three crystals at (1,1,1).
    public const string PickerLevel =
        "Win>1#MaxNC>Picker:10#SB>0&" +
        "Add=x:0*5,y:0*3,z:0,r:1,m:0\\" +
        "AddO=x:1,y:1,z:1|Type>5&Name>Crystals&Capacity>3\\" +
        "AddO=x:0,y:1,z:1|Type>1&Name>Picker&Charge>30&MaxCharge>30&Direction>2&AccessCommands>1,9" +
        "&CommandEnergyCosts>1=1,9=1&CurrentCapacity>0&MaxCurrentCapacity>10&TakeStep>2&CostOneResorce>1";

    [Fact]
    public void PickerPicksCrystalsAndPaysForItsCargo()
    {
        LevelRun run = new LevelRun(PickerLevel);
        TPlayer picker = run.Player("Picker");
        run.Start("Picker", "1(1,9,9,1)");

        run.Steps(4);

        // The crystals hold 3 and TakeStep is 2, so the two picks take 2 and then the 1 left.
        Assert.Equal("3", picker.Properties["CurrentCapacity"]);
        Assert.Equal("0", run.level.arrayObject["Crystals"].Properties["Capacity"]);
        // The emptied crystal object leaves its cell's name list.
        Assert.DoesNotContain("Crystals", run.level.map.ToCoordinateCube(1, 1, 1).MasNamebject);
        // The last move carries the picker on to (2,1,1).
        Assert.Equal(new Position(2, 1, 1), picker.CurPosition);
        // 1 for the first step, 1 and 1+2 for the picks, 1+3 for the step with three crystals.
        Assert.Equal("21", picker.Properties["Charge"]);
        // SpentChargeAll holds the same 9 that brought Charge from 30 to 21.
        Assert.Equal(9, picker.SpentChargeAll);
    }

    [Fact]
    public void JumpThroughAWallFaceIsAnObstacle()
    {
        THuman human = new THuman
        {
            isControl = true,
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Human", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "AccessCommands", "1,4", "CommandEnergyCosts", "1=1,4=2")
        };
        TLevel made = LevelRun.Made(3, 1, new List<IVictoryCondition>(), human);
        Position wall = new Position(1, 0, 1);
        // The wall fills (1,0,1), the cell ahead at the human's height, and has one face on its
        // dirEast side.
        made.map.Map.Add(wall, new TWall(wall, new List<KeyValuePair<Directions, string>> { new KeyValuePair<Directions, string>(Directions.dirEast, "Wall") }));
        LevelRun run = new LevelRun(made);
        run.Start("Human", "1(4)");

        run.Step();

        // The failed jump leaves the human where it started, and the first log line is the
        // obstacle message.
        Assert.Equal(new Position(0, 0, 1), run.Player("Human").CurPosition);
        Assert.Equal("Препятствие", run.log[0]);
    }

    [Fact]
    public void JsonLevelIsReadAndRun()
    {
        THuman human = new THuman
        {
            isControl = true,
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Human", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "AccessCommands", "1,2,3", "CommandEnergyCosts", "1=1,2=1,3=1", "Program", "1(1,1)")
        };
        // A presence condition with one Rect3D; two moves take the human to x 2.
        List<IVictoryCondition> victory = new List<IVictoryCondition> { new VictoryConditionInPrecence(new List<Rect3D> { new Rect3D(2, 1, 0, 1, 1, 1) }, 1) };
        LevelRun run = new LevelRun(LevelRun.Made(3, 1, victory, human));

        // After the JSON read, the made floor cube, the view's current player and the allowed move
        // command are all present.
        Assert.Equal(Reliefs.rlfCube, run.level.map.ToCoordinateCube(2, 0, 0).CurrentRelief);
        Assert.Equal("Human", run.level.viewLevel.currentPlayer);
        Assert.True(run.level.viewLevel.playersState["Human"].accessCommands[Commands.cmdMoveForward]);
        // Nothing is won before any quant runs.
        Assert.False(run.level.victoryConditions[0].GetResult().IsWin);

        // With no arguments, the Program start property 1(1,1) drives the two moves.
        run.Start();
        run.Steps(2);

        Assert.Equal(new Position(2, 0, 1), run.Player("Human").CurPosition);
        Assert.True(run.level.victoryConditions[0].GetResult().IsWin);
    }

    [Fact]
    public void JsonLevelKeepsTheSavedStartProgram()
    {
        THuman human = new THuman
        {
            isControl = true,
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Human", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "AccessCommands", "1,2,3", "CommandEnergyCosts", "1=1,2=1,3=1", "AccessMemoryCells", "5")
        };
        TLevel made = LevelRun.Made(3, 1, new List<IVictoryCondition>(), human);
        // Sized to 5 cells, the same as AccessMemoryCells.
        MemorySystem.Memory saved = new MemorySystem.Memory(5);
        saved.AddFunctionInitial(3, true);
        // Cell 0 of every function is set to command 1.
        foreach (int function in saved.GetState().Functions.Keys)
            saved.ChangeCellCommand(function, 0, "1", false);
        // The saved memory is given as the human's begin state in the view.
        made.viewLevel = new ViewLevel { playersState = new Dictionary<string, ViewPlayer> { { "Human", new ViewPlayer { beginStateMemory = saved.GetState() } } } };

        LevelRun run = new LevelRun(made);

        // Start is never called, so loading alone must put the saved memory on the player; the two
        // are compared by their Show text.
        Assert.Equal(saved.Show(), run.Player("Human").Memory.Show());
    }

    [Fact]
    public void ScoutFromAJsonLevelFliesWithoutGround()
    {
        TScout scout = new TScout
        {
            isControl = true,
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Scout", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "AccessCommands", "1,15", "CommandEnergyCosts", "1=1,15=1", "Program", "1(15,1)")
        };
        TLevel made = LevelRun.Made(3, 1, new List<IVictoryCondition>(), scout);
        // A cube stands at (2,0,1), at the scout's height.
        made.map.Map.Add(new Position(2, 0, 1), new TCube(new Position(2, 0, 1), Reliefs.rlfCube, string.Empty, Directions.dirNull, string.Empty));
        LevelRun run = new LevelRun(made);
        // The figure gets an Animator before GScout is added, and that GScout becomes the loaded
        // scout's GA before Start.
        GameObject figure = new GameObject("Scout");
        figure.AddComponent<Animator>();
        run.Player("Scout").GA = figure.AddComponent<GScout>();
        run.Start();

        run.Steps(2);

        // After its two commands the scout ends one level up, at z 2.
        Assert.Equal(new Position(1, 0, 2), run.Player("Scout").CurPosition);
        // Two commands at cost 1 each leave 10 - 2 = 8.
        Assert.Equal("8", run.Player("Scout").Properties["Charge"]);
    }
}
