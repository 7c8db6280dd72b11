using System;
using System.Collections.Generic;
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
/// The level constructor (scene "Constructor", start/ConstructorScene.cs), one test per job, each
/// from the start: the scene opened empty or with a level, as the gameplay screen opens it.
/// </summary>
[Collection("StandInPlayer")]
public class ConstructorTests
{
    private readonly string levels;

    public ConstructorTests()
    {
        StandInPlayer.Reset();
        StandInPlayer.Pace = 0;
        string data = Path.Combine(Path.GetTempPath(), "ConstructorTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "DictinaryObjects.txt"), Path.Combine(data, "DictinaryObjects.txt"));
        StandInPlayer.SetDataPath(data);
        levels = Path.Combine(data, "Levels", "BuildLevel");
        StandInPlayer.RegisterScene("Constructor", ConstructorScene.Build);
        StandInPlayer.RegisterScene("FirstScene", () => { });
        // what a fresh start of the game has in the constructor's statics
        MainControllerConstructor.helpScripts = null;
        MainControllerConstructor.scenarioScripts = null;
        MainControllerConstructor.IsCreateSuccess = false;
    }

    private static MainControllerConstructor Main => MainControllerConstructor.instance;

    // The scene as SceneManager.LoadScene("Constructor") builds it, after Start and Loading.
    private static void Open(TLevel level = null)
    {
        MainControllerConstructor.preLoadLevel = level;
        SceneManager.LoadScene("Constructor");
        StandInPlayer.RunFor(0.1f);
    }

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
        Main.ddTypeObject.value = kind;
    }

    // The pointer over the face whose neighbour cell is cell (TriggerPanelController.OnMouseEnter),
    // then the right mouse button.
    private static ConstructObject PlaceAt(Vector3 cell)
    {
        Main.ddTypeEditModeCreate.isOn = true;
        TriggerPanelController panel = TriggerPanelController.arrays.Last(p => p != null && p.gameObject.activeInHierarchy && p.GetGoPosition == cell);
        MainControllerConstructor.SetCurrentPosition(panel);
        Press(KeyCode.Mouse1);
        return MainControllerConstructor.GetObjects(-1)[cell];
    }

    private static ElementScrollController Row(string key) =>
        Main.scroll.content.GetComponentsInChildren<ElementScrollController>().Last(row => row.model.key == key);

    private static ElementScrollHierachy[] HierarchyRows() =>
        Main.HierarchyScroll.content.GetComponentsInChildren<ElementScrollHierachy>().Where(row => row != null).ToArray();

    private static readonly Vector3 Cell = new Vector3(0.5f, 0.5f, 0.5f);
    private static readonly Vector3 Above = new Vector3(0.5f, 0.5f, 1.5f);

    // A cube with a humanoid on it and an exit point beside it: the smallest level CreateLevel accepts.
    private static void BuildSmallLevel(string name)
    {
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.human);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.targetFinish);
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        Main.ifNameLevel.text = name;
    }

    private TLevel ReadLevel(string name)
    {
        TLevel level = SerializationAPI.Deserialize<TLevel>(File.ReadAllText(Path.Combine(levels, name + ".txt")));
        IBuffer buffer = new Buffer();
        level.Initialization(ref buffer);
        return level;
    }

    [Fact]
    public void OpeningAnEmptyConstructorShowsTheGridAndAGhostCube()
    {
        Open();

        Assert.Equal(400, TriggerPanelController.arrays.Count(p => p != null && p.parentGO == null && p.gameObject.activeInHierarchy));
        Assert.NotNull(GameObject.Find("Axis"));
        Assert.IsType<Cube>(MainControllerConstructor.selectedObject);
        Assert.Equal(new[] { "0" }, GroupController.instance.ddGroup.options.Select(o => o.text));
        Assert.Equal(5, Main.helpSlidesController.GetComponentsInChildren<Dropdown>(true).First(d => d.name == "TargetObjectList").options.Count);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void OpeningTheCurrentLevelRebuildsItsBlocksObjectsAndName()
    {
        Open();
        BuildSmallLevel("Small");
        Main.CreateLevel();

        Open(ReadLevel("Small"));

        Assert.IsType<Cube>(MainControllerConstructor.GetObjects(0)[Cell]);
        Assert.Equal("Human_0", MainControllerConstructor.GetObjects(0)[Above].nameObject);
        Assert.IsType<TargetFinishObject>(MainControllerConstructor.GetObjects(0)[new Vector3(1.5f, 0.5f, 0.5f)]);
        Assert.Equal("Small", Main.ifNameLevel.text);
        Assert.Single(HierarchyRows());
        Assert.Equal("Уровень успешно заружен", Main.messagePanel_text.text);
    }

    [Fact]
    public void ChoosingAKindMakesAGhostWithItsPropertyRows()
    {
        Open();

        Choose(false, (int)MainControllerConstructor.TypeObject.barrier);
        StandInPlayer.Frame();

        Assert.Equal(17, Main.ddTypeObject.options.Count);
        Assert.IsType<Barrier>(MainControllerConstructor.selectedObject);
        Assert.True(MainControllerConstructor.selectedObject.isTempObject);
        Assert.Equal(MainControllerConstructor.selectedObject.array.Select(e => e.key),
            Main.scroll.content.GetComponentsInChildren<ElementScrollController>().Select(row => row.model.key));
    }

    [Fact]
    public void PlacingAnObjectAddsItToTheGroupSelectsItAndListsIt()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.picker);

        ConstructObject picker = PlaceAt(Above);

        Assert.IsType<Picker>(picker);
        Assert.False(picker.isTempObject);
        Assert.Equal(MainControllerConstructor.TypeEdit.edit, MainControllerConstructor.currentType);
        Assert.Same(picker, MainControllerConstructor.selectedObject);
        Assert.Equal("Picker_0 - Constructor.Picker", HierarchyRows().Single().GetComponentInChildren<Text>().text);
        Assert.Equal(2, MainControllerConstructor.GetObjects(0).Count);
    }

    [Fact]
    public void ShiftClickOnAHoveredObjectSelectsIt()
    {
        Open();
        ConstructObject cube = PlaceAt(Cell);
        Main.ddTypeEditModeSelected.isOn = true;

        MainControllerConstructor.SetCurrentObject(cube);
        Press(KeyCode.LeftShift, KeyCode.Mouse0);

        Assert.Same(cube, MainControllerConstructor.selectedObject);
        Assert.True(Main.propertyPanel.activeSelf);
        Assert.True(Main.buttonDelete.activeSelf);
        Assert.Equal("Material", Row("Material").text.text);
    }

    [Fact]
    public void EditingRowsAndHotkeysChangeTheObject()
    {
        Open();
        PlaceAt(Cell);
        Choose(false, (int)MainControllerConstructor.TypeObject.human);
        Human human = (Human)PlaceAt(Above);

        ElementScrollController name = Row("Name");
        name.inputField.text = "Robo";
        name.OnValueChangeIF();
        Press(KeyCode.Alpha2);
        Row("Direction").OnValueChangeDD();

        Assert.Equal("Robo", human.nameObject);
        Assert.Equal(Directions.dirSouth, human.direction);
        Assert.Equal("3", human.GetObject().StartProperties["Direction"]);
    }

    [Fact]
    public void ASwitchIsLinkedToABarrierThroughItsTargetList()
    {
        Open();
        PlaceAt(Cell);
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        Choose(false, (int)MainControllerConstructor.TypeObject.barrier);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.Switch);
        Switch lever = (Switch)PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));

        ElementScrollController target = Row("AssociatedObjectName");
        StandInPlayer.Pointer(target.dropDown.name, EventTriggerType.PointerDown);
        target.dropDown.value = 1;
        target.OnValueChangeDD();

        Assert.Equal(new[] { "Пусто", "Barrier_0" }, target.dropDown.options.Select(o => o.text));
        Assert.Equal("Barrier_0", lever.GetObject().StartProperties["AssociatedObjectName"]);
    }

    [Fact]
    public void DeletingRemovesTheObjectAndItsHierarchyRow()
    {
        Open();
        PlaceAt(Cell);
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        Choose(false, (int)MainControllerConstructor.TypeObject.crystals);
        PlaceAt(Above);
        ConstructObject second = PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));

        Press(KeyCode.Delete);
        Main.ddTypeEditModeDelete.isOn = true;
        MainControllerConstructor.SetCurrentObject(MainControllerConstructor.GetObjects(0)[Above]);
        Press(KeyCode.Mouse1);
        StandInPlayer.Frame();

        Assert.True(second == null);
        Assert.False(MainControllerConstructor.GetObjects(0).ContainsKey(Above));
        Assert.Equal(2, MainControllerConstructor.GetObjects(0).Count);
        Assert.Empty(HierarchyRows());
    }

    [Fact]
    public void GroupsAreAddedCopiedMovedRotatedAndDeleted()
    {
        Open();
        GroupController.instance.AddGroup();
        ConstructObject cube = PlaceAt(Cell);
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));

        GroupController.instance.CopyGroup();
        Assert.Equal(new[] { "0", "1", "2" }, GroupController.instance.ddGroup.options.Select(o => o.text));
        Assert.True(MainControllerConstructor.GetObjects(2).ContainsKey(new Vector3(0.5f, 0.5f, 3.5f)));

        GroupController.instance.ddGroup.value = 1;
        GroupController.instance.On_Modify(true);
        Press(KeyCode.UpArrow);
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0.5f), cube.GetPosition);
        Press(KeyCode.LeftShift, KeyCode.Q);
        Assert.Single(MainControllerConstructor.GetObjects(1).Keys.Select(p => p.x).Distinct());

        GroupController.instance.ddGroup.value = 2;
        GroupController.instance.DelGroup();
        Assert.Equal(new[] { "0", "1" }, GroupController.instance.ddGroup.options.Select(o => o.text));
    }

    [Fact]
    public void WallsAroundALayerKeepOnlyTheOuterFaces()
    {
        Open();
        ConstructObject west = PlaceAt(Cell);
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        MainControllerConstructor.selectedObject = west;

        MainControllerConstructor.CreateOfWallsInThePlane();

        Wall left = (Wall)MainControllerConstructor.GetObjects(0)[Above];
        Wall right = (Wall)MainControllerConstructor.GetObjects(0)[new Vector3(1.5f, 0.5f, 1.5f)];
        Assert.False(left.W_Active);
        Assert.True(left.E_Active && left.N_Active && left.S_Active && !left.U_Active);
        Assert.False(right.E_Active);
        Assert.False(right.controller.east.activeSelf);
        Assert.Equal(new[] { Directions.dirNorth, Directions.dirEast, Directions.dirSouth },
            ((TWall)left.GetObjectMap()).accessdDeniedTransition.Select(f => f.Key).OrderBy(d => d));
    }

    [Fact]
    public void ArrowKeysMoveTheCameraTarget()
    {
        Open();

        Press(KeyCode.UpArrow);
        Press(KeyCode.PageUp);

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
        Main.if_accessTools.text += ",quants,nothing";
        Main.CreateLevel();

        Assert.Equal(new[] { accessTools.code, accessTools.quants }, ReadLevel("Tools").viewLevel.accessTools);
    }

    [Fact]
    public void HelpSlidesMadeInThePanelAreSavedWithTheLevel()
    {
        Open();
        BuildSmallLevel("Help");

        Main.OpenHelpPanel();
        Main.helpSlidesController.NewSlide();
        Main.helpSlidesController.Close();
        Main.CreateLevel();

        Assert.False(HelpSlidesController.IsOpen);
        Assert.Equal("Slide 1", ReadLevel("Help").helpScripts.slides[1].nameSlide);
    }

    [Fact]
    public void SavingTheMapWritesTheCurrentGroupsBlocks()
    {
        Open();
        PlaceAt(Cell);
        Choose(true, (int)MainControllerConstructor.TypeRelief.Wall);
        PlaceAt(Above);

        Main.CreateMap();

        TMap map = SerializationAPI.Deserialize<TMap>(File.ReadAllText(Path.Combine(levels, "_map.tmap")));
        Assert.Equal("<color=green>УСПЕШНО</color>", Main.info_text.text);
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
        Assert.Equal(201, level.id);
        Assert.Equal(new Position(0, 0, 1), level.arrayObject["Human_0"].StartPosition);
        Assert.Equal(0, level.map.Map[new Position(0, 0, 0)].levelConstructObject);
        Assert.IsType<VictoryConditionInPrecence>(level.victoryConditions.Single());
        Assert.Equal(new[] { "Гуманоид" }, level.tegs);
    }

    [Fact]
    public void ALevelWithoutWinConditionsIsNotSaved()
    {
        Open();
        PlaceAt(Cell);
        Main.ifNameLevel.text = "Empty";

        Main.CreateLevel();

        Assert.False(File.Exists(Path.Combine(levels, "Empty.txt")));
        Assert.Equal("<color=red>ОШИБКА</color>", Main.info_text.text);
    }

    [Fact]
    public void OpeningALevelFileFromTheDialogReloadsTheScene()
    {
        Open();
        BuildSmallLevel("FromFile");
        Main.CreateLevel();
        Open();

        Main.openFileDialog.Show();
        Main.openFileDialog.GetComponentsInChildren<ElementScrollOpenFileDialog>().Single().OnClick();
        Main.openFileDialog.OpenFile();
        StandInPlayer.RunFor(0.1f);

        Assert.Equal("FromFile", Main.ifNameLevel.text);
        Assert.Equal("Human_0", MainControllerConstructor.GetObjects(0)[Above].nameObject);
    }

    [Fact]
    public void OpeningAMapFileReloadsItsBlocks()
    {
        Open();
        PlaceAt(Cell);
        Main.CreateMap();
        Open();

        Main.openFileDialog.Show();
        Main.openFileDialog.GetComponentsInChildren<ElementScrollOpenFileDialog>().Single().OnClick();
        Main.openFileDialog.OpenFile();
        StandInPlayer.RunFor(0.1f);

        Assert.IsType<Cube>(MainControllerConstructor.GetObjects(0)[Cell]);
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
        Open();

        MainControllerConstructor.AddInLevel(new FileInfo(Path.Combine(levels, "Part.txt")));

        Assert.Empty(MainControllerConstructor.GetObjects(0));
        Assert.Equal("Human_0", MainControllerConstructor.GetObjects(1)[Above].nameObject);
        Assert.IsType<Trap>(MainControllerConstructor.GetObjects(1)[new Vector3(0.5f, 1.5f, 0.5f)]);
        Assert.Equal(2, HierarchyRows().Length);
    }

    [Fact]
    public void ClearingReloadsAnEmptyScene()
    {
        Open();
        PlaceAt(Cell);

        Main.ClearAll();
        StandInPlayer.RunFor(0.1f);

        Assert.Empty(MainControllerConstructor.GetObjects(0));
        Assert.Single(MainControllerConstructor.allGroup);
    }

    [Fact]
    public void GoingBackToTheGameLoadsTheFirstSceneWithNoStartLevel()
    {
        Open();
        GameManager.loadLevelStartName = "old";

        Main.OnSwitchToTORVILORBot();
        StandInPlayer.Frame();

        Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
        Assert.Equal(string.Empty, GameManager.loadLevelStartName);
    }

    [Fact]
    public void PlayingTheSavedLevelPassesItsNameToTheGame()
    {
        Open();
        BuildSmallLevel("Play");
        Main.OpenLevelToTORVILORBot();
        Assert.Equal("Constructor", SceneManager.GetActiveScene().name);

        Main.CreateLevel();
        Main.OpenLevelToTORVILORBot();
        StandInPlayer.Frame();

        Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Play", GameManager.loadLevelStartName);
        Assert.True(File.Exists(Path.Combine(levels, "Play.txt")));
    }

    // §7 slips on these paths

    [Fact]
    public void AVersatileCubeKeepsItsDirectionThroughSaveAndLoad()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.cubeVersatile);
        CubeVersatile cube = (CubeVersatile)PlaceAt(Cell);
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
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));

        GroupController.instance.CopyGroup();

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
        Defender defender = (Defender)PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        defender.GetElement("InPrecence").IsOn = false;

        Warrior reloaded = Warrior.Initial(Main.gameObject, Above, (TWarrior)warrior.GetObject());

        Assert.False(reloaded.IsEnemies());
        Assert.False(((TWarrior)reloaded.GetObject()).isEnemies);
        Assert.Equal("7", reloaded.GetObject().StartProperties["RequiredCells"]);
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
        PlaceAt(new Vector3(1.5f, 0.5f, 0.5f));
        Choose(false, (int)MainControllerConstructor.TypeObject.astronaut);
        PlaceAt(Above);
        Choose(false, (int)MainControllerConstructor.TypeObject.parasite);
        PlaceAt(new Vector3(1.5f, 0.5f, 1.5f));
        Choose(false, (int)MainControllerConstructor.TypeObject.crystals);
        PlaceAt(new Vector3(0.5f, 1.5f, 0.5f));
        Main.ifNameLevel.text = "Lamps";

        Main.CreateLevel();

        Assert.IsType<VictoryConditionActiveLamp>(ReadLevel("Lamps").victoryConditions.Single());
    }

    [Fact]
    public void ExitOptionsAndTheLoadedIdSurviveRepeatedSaves()
    {
        Open();
        BuildSmallLevel("Options");
        Main.parametrsLevelController.ifNextLevel.text = "7";
        Main.parametrsLevelController.AddExitPoint();
        Main.CreateLevel();
        TLevel first = ReadLevel("Options");
        first.id = 42;
        Open(first);

        Main.CreateLevel();
        Main.CreateLevel();

        TLevel saved = ReadLevel("Options");
        Assert.Equal(42, saved.id);
        Assert.Equal(7, saved.optionsLevel.globalExitPoint.nextLevelByPosition);
    }

    [Fact]
    public void AWallIsParentedWithoutErrors()
    {
        Open();
        Choose(true, (int)MainControllerConstructor.TypeRelief.Wall);

        Wall wall = (Wall)PlaceAt(Cell);

        Assert.Same(Main.transform, wall.transform.parent);
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
