using System;
using System.IO;
using System.Linq;
using Constructor;
using GalbeVia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level constructor (scene "Constructor", start/ConstructorScene.cs), one test per job, each from the start:
/// the demo's first level on the gameplay screen, its "Открыть в конструкторе" button, and for most jobs the
/// constructor's "clear" that leaves it empty. The rows, hierarchy and file dialog rows are the prefabs' own
/// wiring; the scene's other buttons are the public methods they call.
/// </summary>
[Collection("StandInPlayer")]
public class ConstructorTests : IDisposable
{
    /// <summary>
    /// The BuildLevel folder under the started game's path. It is set only by OpenFromGame, so
    /// ReadLevel and every file check need OpenFromGame or Open to have run first.
    /// </summary>
    private string levels;

    /// <summary>
    /// xUnit builds a new instance for each fact, so this runs before every fact, while the statics
    /// below keep their values from the previous fact.
    /// </summary>
    public ConstructorTests()
    {
        // what a fresh start of the game has in the statics that outlive a scene
        MainControllerConstructor.helpScripts = null;
        MainControllerConstructor.scenarioScripts = null;
        // This must start false so that SavingTheLevelWritesItsObjectsConditionsAndTags shows it
        // was CreateLevel that set it.
        MainControllerConstructor.IsCreateSuccess = false;
        // Two facts check that this is still empty after leaving the constructor, so it has to
        // start empty.
        GameManager.loadLevelStartName = string.Empty;
    }

    // No job's path logs an error or exception.
    public void Dispose() => Assert.True(StandInPlayer.LoggedErrors.Count == 0, string.Join("\n", StandInPlayer.LoggedErrors));

    /// <summary>
    /// This reads the static instance on every use, so after a reload (Clear, or opening a file) it
    /// returns the new scene's controller rather than a stale one.
    /// </summary>
    private static MainControllerConstructor Main => MainControllerConstructor.instance;

    // The demo's "Шаг вперёд" on the gameplay screen, then "Открыть в конструкторе" (AllowConstructor is on).
    private void OpenFromGame()
    {
        // The levels folder is Levels/BuildLevel inside the path that StartGame returns. Saved
        // levels and _map.tmap are looked for there.
        levels = Path.Combine(TestHost.StartGame(), "Levels", "BuildLevel");
        // Each "wait" gives the next screen time to appear before the following click looks for
        // its button by name.
        TestHost.Run("click MainMenu_Button_Input_Off", "wait 0.5", "click Первые шаги", "wait 0.5", "click Шаг вперёд", "wait 0.5",
            "click Открыть в конструкторе", "wait 0.1");
    }

    // The constructor opened empty.
    private void Open()
    {
        OpenFromGame();
        // After this, group 0 holds no objects, so each fact sees only the objects it places
        // itself.
        Clear();
    }

    // The "clear" button: the scene reloaded without a level.
    private static void Clear()
    {
        Main.ClearAll();
        // A tenth of a second of play time lets the reload finish before the next step reads Main.
        StandInPlayer.RunFor(0.1f);
    }

    /// <summary>
    /// Every key is pressed before the single Frame, so combinations such as LeftShift with Mouse0
    /// or Q arrive in the same frame.
    /// </summary>
    private static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
            StandInPlayer.PressKey(key);
        StandInPlayer.Frame();
    }

    // "ReliefButton"/"ObjectsButton" and the kind list, as the user picks them.
    private static void Choose(bool relief, int kind)
    {
        (relief ? Main.ReliefButton : Main.ObjectsButton).isOn = true;
        // Callers pass a TypeObject or TypeRelief member cast to int, and it is used directly as
        // the dropdown index.
        Main.ddTypeObject.value = kind;
    }

    // The pointer over the face whose neighbour cell is cell (what TriggerPanelController.OnMouseEnter
    // calls), then the right mouse button.
    private static ConstructObject PlaceAt(Vector3 cell)
    {
        // Create mode is switched on at every placement, so a fact that turned on select or delete
        // mode is back in create mode the next time it places something.
        Main.ddTypeEditModeCreate.isOn = true;
        // Only active panels whose neighbour cell equals cell are matched, and Last takes the most
        // recently registered one. The null check skips destroyed entries. If no active panel
        // faces cell, Last throws, so each cell must touch an existing block or the empty grid.
        TriggerPanelController panel = TriggerPanelController.arrays.Last(p => p != null && p.gameObject.activeInHierarchy && p.GetGoPosition == cell);
        MainControllerConstructor.SetCurrentPosition(panel);
        Press(KeyCode.Mouse1);
        // The placed object is looked up by its cell in GetObjects(-1).
        return MainControllerConstructor.GetObjects(-1)[cell];
    }

    /// <summary>
    /// This finds the current property row with the given model key. Last takes the latest match.
    /// </summary>
    private static ElementScrollController Row(string key) =>
        Main.scroll.content.GetComponentsInChildren<ElementScrollController>().Last(row => row.model.key == key);

    /// <summary>
    /// Rows that have been destroyed compare equal to null and are left out.
    /// </summary>
    private static ElementScrollHierachy[] HierarchyRows() =>
        Main.HierarchyScroll.content.GetComponentsInChildren<ElementScrollHierachy>().Where(row => row != null).ToArray();

    /// <summary>
    /// Cells are addressed by their centres. The saved level maps Cell to Position(0,0,0) and Above
    /// to Position(0,0,1), so z is the layer above, and Beside is one step along x.
    /// </summary>
    private static readonly Vector3 Cell = new Vector3(0.5f, 0.5f, 0.5f);
    private static readonly Vector3 Above = new Vector3(0.5f, 0.5f, 1.5f);
    private static readonly Vector3 Beside = new Vector3(1.5f, 0.5f, 0.5f);

    // A cube with a humanoid on it and an exit point beside it: the smallest level CreateLevel accepts.
    private static void BuildSmallLevel(string name)
    {
        // The order matters. The cube comes first with the default ghost, so there are panels
        // facing Above and Beside, and Choose runs before each PlaceAt so that the new ghost is of
        // the chosen kind.
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.human);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.targetFinish);
        PlaceAt(Beside);
        // CreateLevel saves to "<name>.txt" in the levels folder, so this name is also the one
        // ReadLevel later opens.
        Main.ifNameLevel.text = name;
    }

    // A saved level as the game reads it.
    private TLevel ReadLevel(string name)
    {
        // This deserializes the saved text and then calls Initialization with a fresh Buffer. The
        // facts read viewLevel, controlsPlayers and helpScripts only after that call.
        TLevel level = SerializationAPI.Deserialize<TLevel>(File.ReadAllText(Path.Combine(levels, name + ".txt")));
        IBuffer buffer = new Buffer();
        level.Initialization(ref buffer);
        return level;
    }

    private void OpenFileFromDialog(string file)
    {
        // Show lists the folder's files. Single throws unless exactly one row shows the given
        // name, and clicking the row selects it for OpenFile.
        Main.openFileDialog.Show();
        Main.openFileDialog.GetComponentsInChildren<ElementScrollOpenFileDialog>().Single(row => row.GetComponentInChildren<Text>().text == file).GetComponent<Button>().onClick.Invoke();
        Main.openFileDialog.OpenFile();
        // OpenFile reloads the scene, so play time is run before anything reads Main.
        StandInPlayer.RunFor(0.1f);
    }

    [Fact]
    public void OpeningTheCurrentLevelFromTheGameRebuildsItsBlocksRobotAndExit()
    {
        OpenFromGame();

        // The demo level has four versatile cubes in a row along y at x 0.5, z 0.5. The robot
        // stands above the last one, at y 3.5, and the exit stands above the first.
        for (int y = 0; y < 4; y++)
            Assert.IsType<CubeVersatile>(MainControllerConstructor.GetObjects(0)[new Vector3(0.5f, y + 0.5f, 0.5f)]);
        Human robot = (Human)MainControllerConstructor.GetObjects(0)[new Vector3(0.5f, 3.5f, 1.5f)];
        Assert.Equal("Robot", robot.nameObject);
        Assert.Equal(Directions.dirNorth, robot.direction);
        Assert.IsType<TargetFinishObject>(MainControllerConstructor.GetObjects(0)[Above]);
        Assert.Equal("Шаг вперёд", Main.ifNameLevel.text);
        // Single shows that only the robot gets a hierarchy row, in the form "name - full type
        // name"; the cubes and the exit get none.
        Assert.Equal("Robot - Constructor.Human", HierarchyRows().Single().GetComponentInChildren<Text>().text);
        Assert.Equal("Уровень успешно заружен", Main.messagePanel_text.text);
    }

    // Also the "clear" job: the constructor is opened empty by clearing the level it was opened with.
    [Fact]
    public void OpeningAnEmptyConstructorShowsTheGridAndAGhostCube()
    {
        OpenFromGame();

        Clear();

        Assert.Equal(string.Empty, Main.ifNameLevel.text);
        Assert.Empty(HierarchyRows());
        Assert.Single(MainControllerConstructor.allGroup);
        // The empty grid is 400 active trigger panels that belong to no object.
        Assert.Equal(400, TriggerPanelController.arrays.Count(p => p != null && p.parentGO == null && p.gameObject.activeInHierarchy));
        Assert.Empty(MainControllerConstructor.GetObjects(0));
        Assert.IsType<Cube>(MainControllerConstructor.selectedObject);
        // After clearing, only group "0" is left in the group dropdown.
        Assert.Equal(new[] { "0" }, GroupController.instance.ddGroup.options.Select(o => o.text));
        // The help panel's target list already has 5 entries when the level holds no objects.
        Assert.Equal(5, Main.helpSlidesController.GetComponentsInChildren<Dropdown>(true).First(d => d.name == "TargetObjectList").options.Count);
    }

    [Fact]
    public void ChoosingAKindMakesAGhostWithItsPropertyRows()
    {
        Open();

        TestHost.Run("click ObjectsButton", "click TypeObject", "click Барьер");
        StandInPlayer.Frame();

        // The object kind list has 17 entries. Picking "Барьер" replaces the ghost with a
        // temporary Barrier.
        Assert.Equal(17, Main.ddTypeObject.options.Count);
        Assert.IsType<Barrier>(MainControllerConstructor.selectedObject);
        Assert.True(MainControllerConstructor.selectedObject.isTempObject);
        // The property rows appear in the same order as the ghost's element keys.
        Assert.Equal(MainControllerConstructor.selectedObject.array.Select(e => e.key),
            Main.scroll.content.GetComponentsInChildren<ElementScrollController>().Select(row => row.model.key));
    }

    [Fact]
    public void PlacingAnObjectAddsItToTheGroupSelectsItAndListsIt()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.picker);

        // The picker lands on the cube's top face, which only exists because the cube was placed
        // first.
        ConstructObject picker = PlaceAt(Above);

        Assert.IsType<Picker>(picker);
        Assert.False(picker.isTempObject);
        // After a placement the mode changes to edit and the new object becomes the selection.
        Assert.Equal(MainControllerConstructor.TypeEdit.edit, MainControllerConstructor.currentType);
        Assert.Same(picker, MainControllerConstructor.selectedObject);
        // The name is the kind followed by a counter, starting at Picker_0.
        Assert.Equal("Picker_0 - Constructor.Picker", HierarchyRows().Single().GetComponentInChildren<Text>().text);
        // Group 0 holds two objects: the cube and the picker.
        Assert.Equal(2, MainControllerConstructor.GetObjects(0).Count);
    }

    [Fact]
    public void ShiftClickOnAHoveredObjectSelectsIt()
    {
        Open();
        ConstructObject cube = PlaceAt(Cell);
        Main.ddTypeEditModeSelected.isOn = true;

        // This stands in for the hover, in the way the object's mouse-enter handler sets the
        // current object.
        MainControllerConstructor.SetCurrentObject(cube);
        Press(KeyCode.LeftShift, KeyCode.Mouse0);

        Assert.Same(cube, MainControllerConstructor.selectedObject);
        Assert.True(Main.propertyPanel.activeSelf);
        Assert.True(Main.buttonDelete.activeSelf);
        // The Material row's label shows its own key.
        Assert.Equal("Material", Row("Material").text.text);
    }

    [Fact]
    public void EditingRowsAndHotkeysChangeTheObject()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.human);
        Human human = (Human)PlaceAt(Above);

        Row("Name").inputField.text = "Robo";
        // Alpha2 is a hotkey that turns the selected humanoid to dirSouth, which is stored in
        // StartProperties as "3".
        Press(KeyCode.Alpha2);

        Assert.Equal("Robo", human.nameObject);
        Assert.Equal(Directions.dirSouth, human.direction);
        Assert.Equal("3", human.GetObject().StartProperties["Direction"]);

        Choose(false, (int)MainControllerConstructor.TypeObject.turret);
        Turret turret = (Turret)PlaceAt(Beside);
        // The toggle row writes straight into the saved TTurret, without any separate apply step.
        Row("IsControl").toggle.isOn = true;
        Assert.True(((TTurret)turret.GetObject()).isControl);

        // The shield switched off keeps its cost in the saved data.
        Choose(false, (int)MainControllerConstructor.TypeObject.defender);
        // This is placed one step along y, against the first cube's side face.
        Defender defender = (Defender)PlaceAt(new Vector3(0.5f, 1.5f, 0.5f));
        Row("Shield").inputField.text = "30";
        Main.scroll.content.GetComponentsInChildren<ElementScrollController>().Single(row => row.model.keyToggle == "26").toggle.isOn = false;
        Assert.Contains("26=30", defender.GetObject().StartProperties["CommandEnergyCosts"]);

        Choose(false, (int)MainControllerConstructor.TypeObject.warrior);
        // z −0.5 is the cell under the first cube, reached through its bottom face.
        Warrior warrior = (Warrior)PlaceAt(new Vector3(0.5f, -0.5f, 0.5f));
        // The warrior's default allowed commands, as written into StartProperties.
        Assert.Equal("1,2,3,4,5,10,25", warrior.GetObject().StartProperties["AccessCommands"]);
    }

    [Fact]
    public void ASwitchIsLinkedToABarrierThroughItsTargetList()
    {
        Open();
        PlaceAt(Cell);
        PlaceAt(Beside);
        Choose(false, (int)MainControllerConstructor.TypeObject.barrier);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.Switch);
        Switch lever = (Switch)PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));

        ElementScrollController target = Row("AssociatedObjectName");
        // PointerDown on the dropdown fills its options before "click Dropdown" opens it.
        StandInPlayer.Pointer(target.dropDown.name, EventTriggerType.PointerDown);
        TestHost.Run("click Dropdown", "click Barrier_0");

        // The list offers "Пусто" followed by the level's barriers by name.
        Assert.Equal(new[] { "Пусто", "Barrier_0" }, target.dropDown.options.Select(o => o.text));
        Assert.Equal("Barrier_0", lever.GetObject().StartProperties["AssociatedObjectName"]);
    }

    [Fact]
    public void DeletingRemovesTheObjectAndItsHierarchyRow()
    {
        Open();
        PlaceAt(Cell);
        PlaceAt(Beside);
        Choose(false, (int)MainControllerConstructor.TypeObject.crystals);
        PlaceAt(Above);
        // The second crystals object goes on top of the Beside cube and stays selected.
        ConstructObject second = PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));

        // Delete removes the selected object, the second crystals. A destroyed Unity object
        // compares equal to null.
        Press(KeyCode.Delete);
        Main.ddTypeEditModeDelete.isOn = true;
        MainControllerConstructor.SetCurrentObject(MainControllerConstructor.GetObjects(0)[Above]);
        // In delete mode, a right click removes the hovered object, here the crystals at Above.
        Press(KeyCode.Mouse1);
        StandInPlayer.Frame();

        Assert.True(second == null);
        Assert.False(MainControllerConstructor.GetObjects(0).ContainsKey(Above));
        // Only the two cubes are left, and they have no hierarchy rows.
        Assert.Equal(2, MainControllerConstructor.GetObjects(0).Count);
        Assert.Empty(HierarchyRows());
    }

    [Fact]
    public void GroupsAreAddedCopiedMovedRotatedAndDeleted()
    {
        Open();
        // AddGroup makes group 1 current, and both cubes go into it.
        GroupController.instance.AddGroup();
        ConstructObject cube = PlaceAt(Cell);
        PlaceAt(Beside);

        GroupController.instance.CopyGroup();
        Assert.Equal(new[] { "0", "1", "2" }, GroupController.instance.ddGroup.options.Select(o => o.text));
        // CopyGroup adds group 2 as a copy shifted three cells up: the cube at z 0.5 reappears at
        // z 3.5.
        Assert.True(MainControllerConstructor.GetObjects(2).ContainsKey(new Vector3(0.5f, 0.5f, 3.5f)));

        GroupController.instance.ddGroup.value = 1;
        // With group 1 chosen in the dropdown, UpArrow moves that group's cubes one cell toward
        // −x, from x 0.5 to −0.5.
        Press(KeyCode.UpArrow);
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0.5f), cube.GetPosition);
        Press(KeyCode.LeftShift, KeyCode.Q);
        // After Shift+Q both cubes of group 1 share a single x.
        Assert.Single(MainControllerConstructor.GetObjects(1).Keys.Select(p => p.x).Distinct());

        GroupController.instance.ddGroup.value = 2;
        GroupController.instance.DelGroup();
        // Deleting group 2 leaves the names "0" and "1".
        Assert.Equal(new[] { "0", "1" }, GroupController.instance.ddGroup.options.Select(o => o.text));
    }

    [Fact]
    public void WallsAroundALayerKeepOnlyTheOuterFaces()
    {
        Open();
        ConstructObject west = PlaceAt(Cell);
        PlaceAt(Beside);
        // The walls go around the layer of the selected block.
        MainControllerConstructor.selectedObject = west;

        // A wall is placed above each of the layer's two blocks, at Above and at (1.5, 0.5, 1.5).
        MainControllerConstructor.CreateOfWallsInThePlane();

        Wall left = (Wall)MainControllerConstructor.GetObjects(0)[Above];
        Wall right = (Wall)MainControllerConstructor.GetObjects(0)[new Vector3(1.5f, 0.5f, 1.5f)];
        Assert.False(left.W_Active);
        // The left wall has its west and up faces off and its east, north and south faces on. The
        // right wall has its east face off, and that face's object is hidden too.
        Assert.True(left.E_Active && left.N_Active && left.S_Active && !left.U_Active);
        Assert.False(right.E_Active);
        Assert.False(right.controller.east.activeSelf);
        // The saved TWall lists exactly the three side faces that are on, as denied transitions.
        Assert.Equal(new[] { Directions.dirNorth, Directions.dirEast, Directions.dirSouth },
            ((TWall)left.GetObjectMap()).accessdDeniedTransition.Select(f => f.Key).OrderBy(d => d));
    }

    [Fact]
    public void ArrowKeysMoveTheCameraTarget()
    {
        Open();

        Press(KeyCode.UpArrow);
        Press(KeyCode.PageUp);

        // In the empty constructor, UpArrow followed by PageUp moves the camera target from the
        // origin to (0,1,1), and the target cube follows it.
        Assert.Equal(new Vector3(0, 1, 1), MainControllerConstructor.positionCamera);
        Assert.Equal(new Vector3(0, 1, 1), MainControllerConstructor.cubeCameraTarget.transform.position);
        Assert.NotNull(Camera.main.GetComponent<CameraConstructor>());
    }

    [Fact]
    public void AllowedToolsAreAddedByNameAndSaved()
    {
        Open();
        BuildSmallLevel("Tools");

        Main.DD_SelectedAccessTools.value = Main.DD_SelectedAccessTools.options.FindIndex(o => o.text == "code");
        Main.AddPropertyAccessTools();
        // "code" comes from the dropdown; "quants" and "nothing" are typed after it.
        Main.if_accessTools.text += ",quants,nothing";
        Main.CreateLevel();

        // Only recognised tool names are saved, so "nothing" is dropped and the list is code,
        // quants.
        Assert.Equal(new[] { accessTools.code, accessTools.quants }, ReadLevel("Tools").viewLevel.accessTools);
    }

    [Fact]
    public void ARobotWithEveryCommandOffLoadsInTheGameWithNone()
    {
        Open();
        BuildSmallLevel("NoCommands");
        ConstructObject human = MainControllerConstructor.GetObjects(-1)[Above];
        // Every AccessCommands element of the humanoid is switched off.
        foreach (var element in human.array.Where(element => element.key == "AccessCommands"))
            element.IsOn = false;
        Main.CreateLevel();

        TLevel level = ReadLevel("NoCommands");

        Assert.Equal(string.Empty, human.GetObject().StartProperties["AccessCommands"]);
        // The empty list is saved as an empty string, and in the game the robot gets no allowed
        // command.
        Assert.DoesNotContain(true, level.viewLevel.playersState[level.controlsPlayers[0]].accessCommands.Values);
    }

    [Fact]
    public void HelpSlidesMadeInThePanelAreSavedWithTheLevel()
    {
        Open();
        BuildSmallLevel("Help");

        Main.OpenHelpPanel();
        StandInPlayer.Click("NewSlide");
        StandInPlayer.Click("ElementHelpScripts(Clone)");
        StandInPlayer.TypeText("SlideText", "Привет");
        StandInPlayer.Click("CloseSlides");
        Main.CreateLevel();

        Assert.False(HelpSlidesController.IsOpen);
        // The slide written in the panel is saved at index 1 of the level's help slides.
        Assert.Equal("Привет", ReadLevel("Help").helpScripts.slides[1].text);
    }

    [Fact]
    public void SavingTheMapWritesTheCurrentGroupsBlocks()
    {
        Open();
        PlaceAt(Cell);
        // The relief button together with TypeRelief.Wall makes a wall ghost.
        Choose(true, (int)MainControllerConstructor.TypeRelief.Wall);
        PlaceAt(Above);

        Main.CreateMap();

        TMap map = SerializationAPI.Deserialize<TMap>(File.ReadAllText(Path.Combine(levels, "_map.tmap")));
        Assert.Equal("<color=green>УСПЕШНО</color>", Main.info_text.text);
        // The map file is always _map.tmap. The first cube is saved with the MetalGrey material,
        // and the wall sits at Position(0,0,1).
        Assert.Equal("MetalGrey", map.Map[new Position(0, 0, 0)].CurMaterial);
        Assert.IsType<TWall>(map.Map[new Position(0, 0, 1)]);
    }

    [Fact]
    public void SavingTheLevelWritesItsObjectsConditionsAndTags()
    {
        Open();
        BuildSmallLevel("Saved");

        Main.CreateLevel();

        TLevel level = ReadLevel("Saved");
        Assert.True(MainControllerConstructor.IsCreateSuccess);
        // A level made in an empty constructor is saved with id 201, while a level opened from the
        // game keeps its own id (101 in ExitOptionsAndTheLoadedIdSurviveRepeatedSaves).
        Assert.Equal(201, level.id);
        Assert.Equal(new Position(0, 0, 1), level.arrayObject["Human_0"].StartPosition);
        Assert.Equal(0, level.map.Map[new Position(0, 0, 0)].levelConstructObject);
        // The exit point gives exactly one win condition, VictoryConditionInPrecence.
        Assert.IsType<VictoryConditionInPrecence>(level.victoryConditions.Single());
        // This level with one humanoid gets the single tag "Гуманоид".
        Assert.Equal(new[] { "Гуманоид" }, level.tegs);
    }

    [Fact]
    public void ALevelWithoutWinConditionsIsNotSaved()
    {
        Open();
        PlaceAt(Cell);
        Main.ifNameLevel.text = "Empty";

        Main.CreateLevel();

        // A cube alone gives no win condition, so no file is written and the info text shows the
        // red error.
        Assert.False(File.Exists(Path.Combine(levels, "Empty.txt")));
        Assert.Equal("<color=red>ОШИБКА</color>", Main.info_text.text);
    }

    [Fact]
    public void OpeningALevelFileFromTheDialogReloadsTheScene()
    {
        Open();
        BuildSmallLevel("FromFile");
        Main.CreateLevel();
        Clear();

        // Clear leaves the field empty, so the name and Human_0 can only come back from the file.
        OpenFileFromDialog("FromFile.txt");

        Assert.Equal("FromFile", Main.ifNameLevel.text);
        Assert.Equal("Human_0", MainControllerConstructor.GetObjects(0)[Above].nameObject);
    }

    [Fact]
    public void OpeningAMapFileReloadsItsBlocks()
    {
        Open();
        PlaceAt(Cell);
        Main.CreateMap();
        Clear();

        OpenFileFromDialog("_map.tmap");

        Assert.IsType<Cube>(MainControllerConstructor.GetObjects(0)[Cell]);
        // A map file opens under the name "map".
        Assert.Equal("map", Main.ifNameLevel.text);
        Assert.Equal("Уровень успешно заружен", Main.messagePanel_text.text);
    }

    [Fact]
    public void MergingAFileAddsItsGroupsWithoutReloading()
    {
        Open();
        BuildSmallLevel("Part");
        Choose(false, (int)MainControllerConstructor.TypeObject.trap);
        PlaceAt(new Vector3(0.5f, 1.5f, 0.5f));
        Main.CreateLevel();
        Clear();

        Main.openFileDialog.Show();
        // Single expects exactly one file row; clicking it selects the file for InLevel.
        Main.openFileDialog.GetComponentsInChildren<ElementScrollOpenFileDialog>().Single().GetComponent<Button>().onClick.Invoke();
        // InLevel adds the file as a new group 1 and leaves the empty group 0 unchanged.
        Main.openFileDialog.InLevel();

        Assert.Empty(MainControllerConstructor.GetObjects(0));
        Assert.Equal("Human_0", MainControllerConstructor.GetObjects(1)[Above].nameObject);
        Assert.IsType<Trap>(MainControllerConstructor.GetObjects(1)[new Vector3(0.5f, 1.5f, 0.5f)]);
        // The humanoid and the trap each get a hierarchy row.
        Assert.Equal(2, HierarchyRows().Length);
    }

    [Fact]
    public void GoingBackToTheGameStartsItOverAtTheMainMenu()
    {
        Open();

        Main.OnSwitchToTORVILORBot();

        // The main menu has to appear within 10 seconds.
        Assert.True(TestHost.RunUntil(TestHost.MainMenuShown, 10));
        Assert.Equal(string.Empty, GameManager.loadLevelStartName);
    }

    [Fact]
    public void PlayingTheSavedLevelOpensItInTheGame()
    {
        Open();
        BuildSmallLevel("Play");
        Choose(true, (int)MainControllerConstructor.TypeRelief.cubeVersatile);
        // Direction index 2 is the 180° turn that is checked in the game below.
        PlaceAt(new Vector3(0.5f, 1.5f, 0.5f)).GetElement("Direction").IndexValue = 2;
        Main.OpenLevelToTORVILORBot();
        StandInPlayer.Frame();
        // Before the level is saved, opening it in the game stays in the Constructor scene.
        Assert.Equal("Constructor", SceneManager.GetActiveScene().name);

        Main.CreateLevel();
        Main.OpenLevelToTORVILORBot();

        // The game's title shows id 1000001 for this saved level.
        Assert.True(TestHost.RunUntil(() => GameObject.Find("GamePlay_TitleLevelText")?.GetComponent<Text>().text == "1000001: Play", 10));
        Assert.Equal(gameState.GamePlay, GameManager.CurrentGameState);
        Assert.Equal("Play", ExecutionController.currentLevel.nameLevel);
        Assert.Null(GameObject.Find("SelectionLevel_Main_Panel"));
        Assert.Equal(string.Empty, GameManager.loadLevelStartName);
        // The cube set to 180° in the constructor faces south in the game too.
        GRelief cube = GameObject.Find("Play").GetComponentsInChildren<GRelief>().Single(block => block.Model.CurDir == Directions.dirSouth);
        Assert.Equal(180f, cube.transform.eulerAngles.y, 3);
    }

    // Faults once found on these paths

    [Fact]
    public void AVersatileCubeKeepsItsDirectionThroughSaveAndLoad()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.cubeVersatile);
        CubeVersatile cube = (CubeVersatile)PlaceAt(Cell);
        // Direction index 1 is dirEast, and it has to survive GetObjectMap and Initial.
        cube.GetElement("Direction").IndexValue = 1;

        TCube saved = cube.GetObjectMap();
        CubeVersatile loaded = CubeVersatile.Initial(Main.gameObject, Cell, saved);

        Assert.Equal(Directions.dirEast, saved.CurDir);
        Assert.Equal(Directions.dirEast, loaded.direction);
        Assert.Equal(Directions.dirEast, loaded.GetObjectMap().CurDir);
    }

    [Fact]
    public void APlaneScaleMatchesTheChosenNumber()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.Plane);
        FlatPlane plane = (FlatPlane)PlaceAt(Cell);

        // Scale X index 1 gives the plane a local scale of (1, 1, 2).
        plane.GetElement("Scale X").IndexValue = 1;

        Assert.Equal(new Vector3(1, 1, 2), plane.GetComponent<Assets.Scripts.Game_States.Game_Play.View.ObjectsController.PlaneController>().plane.localScale);
    }

    [Fact]
    public void CopiesOfPlanesAndAstronautsKeepTheirKind()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.Plane);
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.astronaut);
        PlaceAt(Beside);

        GroupController.instance.CopyGroup();

        // Both copies keep their kinds at z + 3, as CopyGroup shifts them.
        Assert.IsType<FlatPlane>(MainControllerConstructor.GetObjects(1)[new Vector3(0.5f, 0.5f, 3.5f)]);
        Assert.IsType<Astronaut>(MainControllerConstructor.GetObjects(1)[new Vector3(1.5f, 0.5f, 3.5f)]);
    }

    [Fact]
    public void ReloadedRobotsKeepSideMemoryLimitAndPresence()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.warrior);
        Warrior warrior = (Warrior)PlaceAt(Above);
        warrior.GetElement("IsEnemies").IsOn = false;
        warrior.GetElement("RequiredCells").Value = "7";
        Choose(false, (int)MainControllerConstructor.TypeObject.defender);
        Defender defender = (Defender)PlaceAt(Beside);
        defender.GetElement("InPrecence").IsOn = false;

        // The warrior is rebuilt from its own saved data.
        Warrior reloaded = Warrior.Initial(Main.gameObject, Above, (TWarrior)warrior.GetObject());

        Assert.False(reloaded.IsEnemies());
        Assert.False(((TWarrior)reloaded.GetObject()).isEnemies);
        Assert.Equal("7", reloaded.GetObject().StartProperties["RequiredCells"]);
        // InPrecence switched off is saved as "0".
        Assert.Equal("0", defender.GetObject().StartProperties["InPrecence"]);
    }

    [Fact]
    public void ALoadedTrapStaysATrap()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.trap);
        Trap trap = (Trap)PlaceAt(Above);

        Trap loaded = Trap.Initial(Main.gameObject, Above, (TTrap)trap.GetObject());

        Assert.Equal(MainControllerConstructor.TypeObject.trap, loaded.typeObject);
    }

    [Fact]
    public void CrystalsWithoutAPickerKeepTheOtherWinConditions()
    {
        Open();
        PlaceAt(Cell);
        PlaceAt(Beside);
        Choose(false, (int)MainControllerConstructor.TypeObject.astronaut);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.parasite);
        PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));
        Choose(false, (int)MainControllerConstructor.TypeObject.crystals);
        PlaceAt(new Vector3(0.5f, 1.5f, 0.5f));
        Main.ifNameLevel.text = "Lamps";

        Main.CreateLevel();

        // With crystals but no picker, the level has only a lamp condition,
        // VictoryConditionActiveLamp.
        Assert.IsType<VictoryConditionActiveLamp>(ReadLevel("Lamps").victoryConditions.Single());
    }

    [Fact]
    public void ExitOptionsAndTheLoadedIdSurviveRepeatedSaves()
    {
        OpenFromGame();
        // The level is not cleared here, so the name and id of "Шаг вперёд" are kept.
        TestHost.Run("type NextLevel 7", "click AddExitPoint");

        Main.CreateLevel();
        // Saving twice checks that the second save keeps the exit options and the id.
        Main.CreateLevel();

        TLevel saved = ReadLevel("Шаг вперёд");
        Assert.Equal(101, saved.id);
        Assert.Equal(7, saved.optionsLevel.globalExitPoint.nextLevelByPosition);
    }

    [Fact]
    public void AWallIsParentedWithoutErrors()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.Wall);

        Wall wall = (Wall)PlaceAt(Cell);

        // The wall is parented directly to the controller's transform.
        Assert.Same(Main.transform, wall.transform.parent);
    }

    // The level's environment panel: its list holds the environments of Resources/Environments, its toggles build
    // the terrain and change the skybox.
    [Fact]
    public void TheEnvironmentPanelSetsTheTerrainSkyboxAndLight()
    {
        Open();

        // "show" lists the open dropdown's items, and Default is among them.
        Assert.Contains("Item Label: Default", TestHost.Run("click EnvironmentList", "show"));
        TestHost.Run("click Default", "click UseTerrain", "click UseSkybox", "send GlobalLevelConfig SetEnvironment 0");

        Assert.NotNull(GameObject.Find("Terrain"));
        Assert.Equal("Space_Skybox_blue", RenderSettings.skybox.name);
        // Environment 0 sets this ambient sky color along with the blue space skybox.
        Assert.Equal(new Color(0.6f, 0.6f, 0.7f), RenderSettings.ambientSkyColor);
    }
}
