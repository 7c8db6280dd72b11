/*
 * Builds and runs the on-screen side of a gameplay level in Unity: the 3D scene of blocks and
 * objects, the camera, and the canvas UI for code, memory, quants, logs and results. Initial
 * builds the whole canvas once through InitialViewElements, then subscribes handlers to the event
 * buffer, so everything else is driven by buffer notifications. On a show-level event,
 * SwitchViewLevel tears down the previous level and starts the LoadState coroutine. LoadState
 * builds terrain, relief blocks and object adapters a few per frame while updating the loading
 * window. It then moves animated groups out of the batched map, builds the per-player memory
 * panels through ShowInterfaceView, places the camera and starts slides. Later events reuse the
 * shared state left by loading: currentViewLevel, viewGO, GroupObject, arrayPanelsMenagers and the
 * victory condition controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.View.Controllers;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory;
using Constructor;
using DefaultNamespace;
using DefaultNamespace.Game_States.Game_Play.View.Environment;
using NLog;
using GalbeVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Implements IView, so the outer game flow calls Initial once and then Show and Clear as the
/// gameplay state is entered and left. The class is a MonoBehaviour, so Unity also calls Update on
/// it each frame while it is enabled.
/// </summary>
public class UIGamePlay : MonoBehaviour, IView
{ //данные для инициализации
    /// <summary>
    /// Created in InitialViewElements on the code panel. CreateWindowsMemoryPlayer adds one line
    /// controller per player to it, DestroyOldViewLevel clears it, and on_SetCurrentPlayer switches
    /// which player's code it shows.
    /// </summary>
    private CodeController codeController;

    private bool activeCodePanel;
    /// <summary>
    /// Mirrors whether gamePlayWindow is active. It is written only through SetActive, and
    /// RefreshConfigs does nothing while it is false, so config changes made outside gameplay are
    /// applied on the next Show.
    /// </summary>
    private bool ActiveObjects;
    /// <summary>
    /// Taken from the loaded level's viewLevel in LoadState and left null when the level has no
    /// animations. CreateBlock, ResetLevelView, ShowMessageVictory and ShowPromocodeWindow test it
    /// for null before using it.
    /// </summary>
    private AnimationsController animationsController;

    /// <summary>
    /// Maps a player key from currentViewLevel.playersState to the panel manager that owns that
    /// player's memory UI. CreateWindowsMemoryPlayer rebuilds it on each level load. SwitchPlayers
    /// indexes it directly, so a player id missing from it throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, PanelManagerController> arrayPanelsMenagers;
    /// <summary>
    /// The event bus for this view. Initial assigns it before InitialViewElements runs, because
    /// many controllers built there receive it by reference and subscribe or publish through it.
    /// </summary>
    public IBuffer buffer;
    private GameObject buttonHelp;
    private GameObject buttonScenario;

    private GameObject buttonQuants;
    /// <summary>
    /// Created at the very end of InitialViewElements, so Show, Clear and the camera helpers may
    /// only run after Initial has completed. DestroyOldViewLevel points it at the origin, and
    /// InitialTargetCamera aims it at the new level.
    /// </summary>
    public CameraMove cameraMove;

    /// <summary>
    /// Transparent panel over the 3D view. SetRectTargetCamera passes its anchors to cameraMove,
    /// and it also hosts the touchpad resource and the message window.
    /// </summary>
    private GameObject cameraMoveWindow;

    private GameObject codePanel;

    private GameObject draftPanel;

    /// <summary>
    /// Instance of the environment's terrain prefab. It is created in ApplyEnvironment, shown or
    /// hidden by the terrainActive config, and destroyed and nulled in DestroyOldViewLevel so that
    /// the next level creates its own.
    /// </summary>
    private GameObject _terrain;

    private readonly NLog.Logger _log = LoggerFactory.GetLogger(nameof(UIGamePlay));

    //данные для вывода результата
    private UIMemoryController.commandSprite[] commandsSprite;
    /// <summary>
    /// Together with commandsSprite above, this lookup table is filled once in InitialViewElements
    /// from the memory UI atlas. The same arrays are handed by reference to the UIMemoryController
    /// of every player panel.
    /// </summary>
    private UIMemoryController.constructionSprite[] constructionsSprite;

    private Material currentSkyBox;
    /// <summary>
    /// The level view data for the level being shown. SwitchViewLevel sets it before any teardown
    /// or loading, and most later handlers read the current player, camera settings, access tools
    /// and player states from it.
    /// </summary>
    public ViewLevel currentViewLevel;
    private DraftController draftController;
    private GameObject gamePlayWindow;
    private GameObject windowMessage;
    private GameObject victoryWindow;
    private GameObject gameOverWindow;

    //окона связанные с конструкциями
    private GameObject forWindow;
    private GameObject whileWindow;
    private GameObject ifWindow;
    private GameObject ifElseWindow;

    /// <summary>
    /// Maps a levelConstructObject index to the group GameObject made by GetGroupObject. It is
    /// replaced with a new dictionary on each LoadState, and GroupObjectPosition in LoadState uses
    /// the same keys to compute each group's centre.
    /// </summary>
    public Dictionary<int, GameObject> GroupObject;
    private ControllerScripts helpScripts;
    private UILogsExecution logsExecutionController;
    public MainMemory mainMemory;
    private ManagerBreakPointAndFastStart managerBreapPointAndFastStart;
    private GameObject nameLevelWindow;

    private Assets.Scripts.Game_States.Game_Play.View.Controllers.PromocodeWindowController promocodeWindowController;

    private QuantPanelController quantPanelController;

    /// <summary>
    /// Maps a map position to the GRelief component of the block drawn there. LoadState fills it
    /// and later uses it to find which blocks must be reparented into animated groups.
    /// </summary>
    public Dictionary<Position, GRelief> reliefObjectView;
    public ResultWindowController resultControllerWindow;
    private GameObject resultWindow;
    private ControllerScripts scenarioScripts;
    private UIScrollViewButton ScrollCodeController;
    private GameObject ScrollViewVictoryCondition;
    private GameObject mainMemoryWindow;
    private GameObject backStateButton;

    private GameObject certificateWindow;

    private ScrollControllerSelectedPlayers selectedPlayersController;
    public GameObject slidesParent;
    public GameObject slidesParentScenario;
    public GameObject slidesParentHelp;
    private Sprite[] sprytes;
    private GameObject targetConnect;
    public GameObject taskTreeSpriteOne;
    public GameObject taskTreeSpriteTwo;
    public GameObject taskTreeSpriteThree;

    private Text textCode;

    private Text textTitleCode;
    public UIBuilder UIBuilderCur;

    private GameObject _cubePrefab;
    private GameObject _gameCube;

    public UIWindowConstructController UIControllerWindows;

    public UIShowMessage uiShowMessage;

    public Dictionary<string, List<int>> valuesDocStantion;

    /// <summary>
    /// Built in UpdateVictoryConditionScrollView, in the same order as the level's victory
    /// condition list. on_RefreshResultGame indexes it by the position of each result, so the
    /// result list must not be longer than this list.
    /// </summary>
    private List<VictoryConditionController> victoryConditionControllers;
    /// <summary>
    /// Maps the key of each entry in level.arrayObject to the adapter created for it. LoadState
    /// publishes the same dictionary as GOAdapter.arrayAdapters, and camera following and player
    /// switching look players up in it by key.
    /// </summary>
    public Dictionary<string, GOAdapter> viewGO;

    private GameObject viewMap;
    private VisibleGroupController visibleGroupController;
    private UIVerticalGroup windowModifyUI;

    private SpriteAtlas memoryUiAtlas;
    private Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory.VariableController _variableController;
    /// <summary>
    /// Root object for adapters, animated groups and their blocks. GetLevelParent creates it on
    /// demand. After DestroyOldViewLevel destroys it, Unity's overloaded null comparison makes the
    /// field read as null, so the next call builds a fresh root.
    /// </summary>
    private GameObject _levelParent;

    private DefaultNamespace.Game_States.Game_Play.View.Environment.Environment _environment;

    /// <summary>
    /// Initial must run before Show or any buffer event reaches this view. The order of steps
    /// matters: the buffer and atlas are stored before InitialViewElements uses them, and the
    /// handlers are subscribed only after the controllers they touch exist.
    /// </summary>
    public void Initial(ref UIBuilder UIBuilder, ref IBuffer buffer)
    {
        this.buffer = buffer;
        UIBuilderCur = UIBuilder;
        viewGO = new Dictionary<string, GOAdapter>();
        viewMap = null;
        // GetSpriteFromAtlas reads this atlas while InitialViewElements builds the command and
        // construction sprite tables, so it has to be loaded first.
        memoryUiAtlas = Resources.Load<SpriteAtlas>("UIElements");
        InitialViewElements();

        // A show-level notification carries a TLevel payload, and SwitchViewLevel starts the whole
        // teardown and load sequence from it.
        buffer.Subscribe(keyEvents.on_GamePlay_View_ShowLevel, SwitchViewLevel);
        buffer.Subscribe(keyEvents.on_GameOver, ShowMessageGameOver);
        buffer.Subscribe(keyEvents.on_View_VictoryGame, ShowMessageVictory);
        buffer.Subscribe(keyEvents.on_NoConnection_View_VictoryGame, ShowMessageNoConnectionVictory);
        buffer.Subscribe(keyEvents.on_StartExecution, LogsLock);
        buffer.Subscribe(keyEvents.on_GamePlay_StopExecution, LogsUnlock);
        // Two handlers share on_GamePlay_StopExecution: LogsUnlock and RefreshAdapters. Pausing
        // execution also calls RefreshAdapters, so the adapters resync with the model on both stop
        // and pause.
        buffer.Subscribe(keyEvents.on_GamePlay_StopExecution, RefreshAdapters);
        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetLevelView, ResetLevelView);
        buffer.Subscribe(keyEvents.on_SetCurrentPlayer, on_SetCurrentPlayer);
        buffer.Subscribe(keyEvents.on_GamePlay_View_StartExecution, on_StartExecution);
        buffer.Subscribe(keyEvents.on_GamePlay_View_StartExecutionStepByStep, on_StartExecutionStepByStep);
        buffer.Subscribe(keyEvents.on_RefreshResultGame, on_RefreshResultGame);
        buffer.Subscribe(keyEvents.on_GamePlay_View_SwitchSelectLevels, on_SwitchSelectLevels);
        buffer.Subscribe(keyEvents.on_GamePlay_PauseExecution, RefreshAdapters);
        buffer.Subscribe(keyEvents.on_View_Championship_Victory, ShowPromocodeWindow);
        // These two handlers subscribe on GameManager.DataChannel.Buffer rather than the buffer
        // passed to Initial. Both react to on_RefreshConfigs, one reapplying display settings and
        // one switching the code language.
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_RefreshConfigs, RefreshConfigs);
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_RefreshConfigs, RefreshCode);

        // The code language is set from config only when Language has not been initialised yet.
        // Later language changes arrive through RefreshCode.
        if (!Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.Language.IsInitialized())
        {
            string codeLanguage = Configs.GetParametr<string>("CodeLanguage");
            Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.Language.ChangeLanguage(codeLanguage);
        }

        // These prefabs are used by CreateBlock for plain cubes: GameCube when the cube has a
        // single material name, CubePrefab when the faces carry separate materials.
        _cubePrefab = Resources.Load<GameObject>("CubePrefab");
        _gameCube = Resources.Load<GameObject>("GameCube");
    }

    /// <summary>
    /// Points the camera input rect at the camera window panel, then activates the window if it is
    /// hidden. RefreshConfigs runs last because it does nothing until ActiveObjects is true, which
    /// SetActive sets just before.
    /// </summary>
    public void Show()
    {
        _log.sbDebug("Opening gameplay scene");
        SetRectTargetCamera();
        if (!ActiveObjects)
        {
            SetActive(true);
        }

        RefreshConfigs();
    }

    /// <summary>
    /// Undoes Show and the loaded level. The time scale goes back to 1 because RefreshConfigs may
    /// have raised it, and the camera rect goes back to the full screen. visibleGroupController is
    /// dropped so that RefreshRoofCamera, called from Update, stops driving the old level's roof.
    /// </summary>
    public void Clear()
    {
        quantPanelController.gameObject.SetActive(false);
        Time.timeScale = 1f;
        SetRectTargetCameraRestart();
        DestroyOldViewLevel();
        if (ActiveObjects)
        {
            SetActive(false);
        }

        visibleGroupController = null;
    }

    /// <summary>
    /// Converts 0–255 channel values to Unity's 0–1 Color. For example, (255, 204, 153) gives (1,
    /// 0.8, 0.6, 1), because the alpha defaults to 255.
    /// </summary>
    public Color getColorRGB(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Drops the handlers on per-level display, unit and map events before a new level is built.
    /// Without this, listeners from the previous level's view objects would stay subscribed next to
    /// the ones the new load registers.
    /// </summary>
    private void UnsubscribeAllViewInterface()
    {
        buffer.UnsubscribeAll(keyEvents.on_Human_Event);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsHP);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsEnergy);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsCrystals);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsBattery);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsRepairs);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsShield);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueParamsAmmo);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueCompas);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_SetValueRelativelyRangeFinder);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_UpdateVictoryCondition);
        buffer.UnsubscribeAll(keyEvents.on_GamePlay_View_ResetMap);
        buffer.UnsubscribeAll(keyEvents.on_SetCurrentCommandOrConstruction);
        buffer.UnsubscribeAll(keyEvents.on_Human_Event);
        buffer.UnsubscribeAll(keyEvents.on_EnergyBot_Event);
        buffer.UnsubscribeAll(keyEvents.on_Parasite_Event);
        buffer.UnsubscribeAll(keyEvents.on_Turret_Event);
        buffer.UnsubscribeAll(keyEvents.on_Barrier_Event);
        buffer.UnsubscribeAll(keyEvents.on_Resource_Event);
        buffer.UnsubscribeAll(keyEvents.on_Picker_Event);
        buffer.UnsubscribeAll(keyEvents.on_Teleport_Event);
        buffer.UnsubscribeAll(keyEvents.on_Trap_Event);
        buffer.UnsubscribeAll(keyEvents.on_Defender_Event);
        buffer.UnsubscribeAll(keyEvents.on_Repairer_Event);
        buffer.UnsubscribeAll(keyEvents.on_Warrior_Event);
    }

    /// <summary>
    /// Releases everything tied to the shown level: memory UI, code and draft lines, the batched
    /// map root, the level parent, logs, slides and terrain. Unity's Destroy takes effect at the
    /// end of the frame. LoadState waits before it touches these objects again, so the old and new
    /// scenes do not overlap.
    /// </summary>
    private void DestroyOldViewLevel()
    {
        mainMemory.DestroyMemory();
        // The camera target is reset to the origin so it no longer points at a transform that is
        // about to be destroyed.
        cameraMove.SetTarget(0, 0, 0);
        viewGO.Clear();
        codeController.Clear();
        draftController.Clear();
        if (viewMap != null)
        {
            Destroy(viewMap.gameObject);
        }

        if(GetLevelParent() != null)
        {
            Destroy(GetLevelParent());
        }
        
        logsExecutionController.Clear();

        // Slide children are built by the level's help and scenario scripts, so they are removed
        // here and the next level's scripts can fill the same parents.
        foreach (Transform child in slidesParentHelp.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in slidesParentScenario.transform)
        {
            Destroy(child.gameObject);
        }

        if (_terrain != null)
        {
            Destroy(_terrain);
            _terrain = null;
        }
    }

    //методы для работы
    private void SwitchViewLevel(object value)
    {
        // The payload must be a TLevel. With any other type, the as-cast yields null and the
        // following line throws. currentViewLevel is set before teardown and unsubscribing, so
        // that the loading coroutine and the interface built later read the new level.
        TLevel pLevel = value as TLevel;
        currentViewLevel = pLevel.viewLevel;
        DestroyOldViewLevel();
        UnsubscribeAllViewInterface();
        StartCoroutine(LoadState(pLevel));
    }

    private void ClearParent()
    {
        // Removes leftovers under the level parent. LoadState calls it after a short wait, by
        // which time a root destroyed in DestroyOldViewLevel reads as null and GetLevelParent has
        // created an empty one.
        foreach (Transform child in GetLevelParent().transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Creates the root lazily and reuses it until it is destroyed. Callers can therefore parent
    /// objects to it without checking for existence first.
    /// </summary>
    private GameObject GetLevelParent()
    {
        if (_levelParent != null) return _levelParent;
      
        _levelParent = new GameObject();
        _levelParent.name = "LevelParent";

        return _levelParent;
    }
    
    /// <summary>
    /// Coroutine that builds the scene in stages and yields between batches so the loading window
    /// can redraw. Progress is split into ranges: terrain blocks 0–50%, objects 50–90%, animations
    /// 75%, and resources 90–100%. The level must already be set in currentViewLevel, because
    /// ShowInterfaceView and InitialTargetCamera read it near the end.
    /// </summary>
    private IEnumerator LoadState(TLevel level)
    {
        BuildSettings SSettings = SpecialBuildSettings.Instance.BuildSettings;
        UIGlobal.SetActiveLoadWindow(true, 1f);
        promocodeWindowController.gameObject.SetActive(false);

        UIGlobal.SetTextLoadWindow("Загрузка ландшафта...");
        // This first wait lets the frame finish, so objects destroyed by DestroyOldViewLevel are
        // gone before the new scene is built.
        yield return new WaitForSeconds(0.1f);
        
        ApplyEnvironment(level.viewLevel.GetEnvironment());
        
        //формирование сцены
        //рельеф
        //отображаем рельеф за кадры
        int allBlock = level.map.Map.Count / 100;
        // Progress for blocks is counted in units of 100 map entries, while the yield happens
        // after every 101 rendered blocks. For example, a map of 2500 entries gives allBlock = 25
        // and procOne = 0.04. Each batch adds 0.04, which shows as 2% in the loading window
        // because currentProc is halved.
        float procOne = 1f / allBlock;
        int countBlockFrame = 100;
        int currentBlock = 0;
        float currentProc = 0;

        reliefObjectView = new Dictionary<Position, GRelief>();

        ClearParent();

        viewMap = new GameObject(level.nameLevel);
        GroupObject = new Dictionary<int, GameObject>();
        Dictionary<int, List<Position>> GroupObjectPosition = new Dictionary<int, List<Position>>();
        foreach (var currentCube in level.map.Map)
        {
            // Print builds skip primitive cubes entirely, so they get no view object and no group
            // entry.
            if (SSettings.PrintVer && (currentCube.Value is TPrimitive))
            {
                continue;
            }
            
            // Only cubes with a relief or walls are drawn. Empty cells are skipped, and they do
            // not add to a group's bounding box either.
            if (currentCube.Value.CurrentRelief != Reliefs.rlfNone || currentCube.Value is TWall)
            {
                reliefObjectView.Add(currentCube.Value.CurPosition, CreateBlock(level.nameLevel, currentCube.Value));
                currentBlock++;
                if (!GroupObject.ContainsKey(currentCube.Value.levelConstructObject))
                {
                    // Called for its side effect of creating the group object under viewMap. The
                    // returned transform is not needed here.
                    GetGroupObject(currentCube.Value.levelConstructObject);
                }

                if (!GroupObjectPosition.ContainsKey(currentCube.Value.levelConstructObject))
                {
                    GroupObjectPosition.Add(currentCube.Value.levelConstructObject, new List<Position>());
                }

                // Positions are gathered per group so that, when the level has animations, the
                // group's centre can be computed from their bounding box further down.
                GroupObjectPosition[currentCube.Value.levelConstructObject].Add(currentCube.Value.CurPosition);
            }

            if (currentBlock > countBlockFrame)
            {
                currentBlock = 0;
                currentProc += procOne;
                UIGlobal.SetTextLoadWindow("Загрузка ландшафта...", false, currentProc * 0.5f);
                yield return new WaitForEndOfFrame();
            }
        }

        UIGlobal.SetTextLoadWindow("Загрузка объектов...", false, 0.5f);
        yield return new WaitForEndOfFrame();
        // Teleport and barrier colours are reset before any adapter is created, so the colour
        // choice for the new level starts fresh.
        GTeleport.ResetColors();
        GBarrier.ResetColors();
        yield return new WaitForEndOfFrame();

        //объекты
        //отображаем объекты за кадры

        allBlock = level.arrayObject.Count;
        // Object progress advances by 1/count per batch, and a batch is two objects because the
        // check is currentObjects > 1. For example, 10 objects give 5 yields and currentProc 0.5,
        // so the window ends this stage at 0.5 + 0.5 × 0.4 = 70%.
        procOne = 1f / allBlock;
        currentProc = 0;

        int countObjectsFrame = 1;
        int currentObjects = 0;
        foreach (var CurObject in level.arrayObject)
        {
            // Each model object activates its events before its adapter is created and subscribes
            // through the buffer.
            CurObject.Value.SetActiveEvents();
            viewGO.Add(CurObject.Key, CreateUdapterObject(level.nameLevel, CurObject.Value, ref level.arrayObject));
            currentObjects++;
            if (!GroupObject.ContainsKey(CurObject.Value.levelConstructObject))
            {
                GetGroupObject(CurObject.Value.levelConstructObject);
            }
            if (!GroupObjectPosition.ContainsKey(CurObject.Value.levelConstructObject))
            {
                GroupObjectPosition.Add(CurObject.Value.levelConstructObject, new List<Position>());
            }
            GroupObjectPosition[CurObject.Value.levelConstructObject].Add(CurObject.Value.CurPosition);

            if (currentObjects > countObjectsFrame)
            {
                currentProc += procOne;
                UIGlobal.SetTextLoadWindow("Загрузка объектов...", false, 0.5f + (currentProc * 0.4f));
                yield return new WaitForEndOfFrame();
                currentObjects = 0;
            }
        }

        // A second pass runs after every adapter exists, so InitialResorces can look up other
        // objects in viewGO and level.arrayObject.
        foreach (var g in viewGO)
        {
            g.Value.InitialResorces(g.Key, viewGO, level.arrayObject);
        }

        //добавление анимаций
        animationsController = null;
        // The level's view data supplies the animation controller. Initial(this) gives it access
        // to this view, for example to GroupObject, before any group is moved.
        if (level.viewLevel.animationsController != null)
        {
            animationsController = level.viewLevel.animationsController;
            animationsController.Initial(this);
        }

        //добавление контроллера скрывающего групп объектов
        visibleGroupController = null;
        // The visible-group controller comes from the level view as well. It stays null for levels
        // without one, and RefreshRoofCamera then does nothing.
        if (level.viewLevel.visibleGroupController != null)
        {
            visibleGroupController = level.viewLevel.visibleGroupController;
            visibleGroupController.Initial(this);
        }

        //попытка проивзести оптимизацию линейную за поправление объектов
        if (animationsController != null)
        {
            // The rest of this block runs only for levels with animations. It computes a centre
            // for each animated group and moves the blocks and objects of those groups under the
            // group, so they move with it.
            UIGlobal.SetTextLoadWindow("Создание анимаций...", false, 0.75f);
            yield return new WaitForSeconds(0.1f);
            Dictionary<int, Vector3> middlePositionGroup = new Dictionary<int, Vector3>();
            foreach (var CurrentGroupObjectPosition in GroupObjectPosition)
            {
                if (!animationsController.GetAllUseGroup().Contains(CurrentGroupObjectPosition.Key))
                    continue;

                //находим минимальный и максимальный x
                Vector3 middlePosition = new Vector3(0, 0, 0);
                // The bounding box starts from the first recorded position. Every group key here
                // came with at least one position, so ElementAt(0) exists.
                int minX = CurrentGroupObjectPosition.Value.ElementAt(0).x;
                int maxX = CurrentGroupObjectPosition.Value.ElementAt(0).x;
                int minY = CurrentGroupObjectPosition.Value.ElementAt(0).y;
                int maxY = CurrentGroupObjectPosition.Value.ElementAt(0).y;
                int minZ = CurrentGroupObjectPosition.Value.ElementAt(0).z;
                int maxZ = CurrentGroupObjectPosition.Value.ElementAt(0).z;
                foreach (var position in CurrentGroupObjectPosition.Value)
                {
                    if (position.x > maxX)
                    {
                        maxX = position.x;
                    }

                    if (position.y > maxY)
                    {
                        maxY = position.y;
                    }

                    if (position.z > maxZ)
                    {
                        maxZ = position.z;
                    }

                    if (position.x < minX)
                    {
                        minX = position.x;
                    }

                    if (position.y < minY)
                    {
                        minY = position.y;
                    }

                    if (position.z < minZ)
                    {
                        minZ = position.z;
                    }
                }

                // Worked example: positions (2,4,1) and (6,8,3) give x = (2+6)/2 = 4, y = (4+8)/2
                // = 6 and z = min 1. The group therefore sits at the middle of its footprint and
                // at its lowest layer.
                middlePosition.x = (minX + maxX) / 2f;
                middlePosition.y = (minY + maxY) / 2f;
                middlePosition.z = minZ;

                middlePositionGroup.Add(CurrentGroupObjectPosition.Key, middlePosition);
                // An animated group leaves viewMap, which is static-batched at the end of loading,
                // so its blocks and objects still move with it.
                GroupObject[CurrentGroupObjectPosition.Key].transform.SetParent(GetLevelParent().transform);
                // The model's (x, y, z) becomes the world position (y, z, x), the same swizzle
                // CreateBlock uses for blocks, so the model's z is the world's vertical axis. With
                // the example above, the group is placed at (6, 1, 4).
                GroupObject[CurrentGroupObjectPosition.Key].transform.position =
                    new Vector3(middlePosition.y, middlePosition.z, middlePosition.x);
                GroupObject[CurrentGroupObjectPosition.Key].GetComponent<AIMovements>().Initial(animationsController);
                GroupObject[CurrentGroupObjectPosition.Key].GetComponent<AIMovements>()
                    .RefreshStartPosition(new Vector3(middlePosition.y, middlePosition.z, middlePosition.x));
            }

            yield return new WaitForEndOfFrame();

            //переносим все объекты и рельефы в их родительские группы
            Dictionary<int, Transform> listOptimization = new Dictionary<int, Transform>();
            // The whole map is scanned, but only positions with a drawn block in reliefObjectView
            // are reparented. Cells skipped during drawing are ignored.
            foreach (var pos in level.map.Map)
            {
                if (!animationsController.GetAllUseGroup().Contains(pos.Value.levelConstructObject))
                    continue;

                if (!listOptimization.ContainsKey(pos.Value.levelConstructObject))
                {
                    listOptimization.Add(pos.Value.levelConstructObject,
                        GroupObject[pos.Value.levelConstructObject].transform.GetChild(0));
                }

                Transform nParentGameObject = listOptimization[pos.Value.levelConstructObject];

                if (reliefObjectView.ContainsKey(pos.Value.CurPosition))
                {
                    reliefObjectView[pos.Value.CurPosition].transform.SetParent(nParentGameObject);
                }
            }

            // Objects of animated groups are moved the same way. viewGO shares its keys with
            // level.arrayObject, so the lookup by objGO.Key finds the adapter created earlier.
            foreach (var objGO in level.arrayObject)
            {
                if (!animationsController.GetAllUseGroup().Contains(objGO.Value.levelConstructObject))
                    continue;

                if (!listOptimization.ContainsKey(objGO.Value.levelConstructObject))
                {
                    listOptimization.Add(objGO.Value.levelConstructObject,
                        GroupObject[objGO.Value.levelConstructObject].transform.GetChild(0));
                }

                Transform nParentGameObject = listOptimization[objGO.Value.levelConstructObject];
                viewGO[objGO.Key].transform.SetParent(nParentGameObject);
            }
        }
        
        // The interface needs the adapters and memory controllers in place before the camera and
        // the level reset are applied. For that reason ShowInterfaceView runs before
        // InitialTargetCamera and ResetLevelView.
        yield return new WaitForEndOfFrame();
        ShowInterfaceView();
        UIGlobal.SetTextLoadWindow("Загрузка ресурсов...", false, 0.9f);
        yield return new WaitForEndOfFrame();
        InitialTargetCamera();
        cameraMove.SetActive(true);
        ResetLevelView(null);

        // The loading window is shown again at full opacity, since the interface built just before
        // may have been drawn over it.
        UIGlobal.SetActiveLoadWindow(true, 1f);
        UIGlobal.SetTextLoadWindow("Загрузка ресурсов...", false, 0.95f);
        yield return new WaitForEndOfFrame();
        // The static adapter registry points at this view's dictionary, so later additions or
        // removals in viewGO are seen through GOAdapter.arrayAdapters too.
        GOAdapter.arrayAdapters = viewGO;
        buffer.Notify(keyEvents.on_GamePlay_ResetLevel, null);

        //подгружаем вид уровня, если он есть
        helpScripts = null;
        // Help slides get a light background and no linked script. The help button is coloured
        // orange when help exists and grey when it does not.
        if (level.helpScripts != null)
        {
            helpScripts = level.helpScripts;
            helpScripts.Initial(this, slidesParentHelp, UIBuilder.getColorRGB(234, 211, 155), null);
            UIBuilder.SetColorButton(buttonHelp.GetComponent<Button>(), UIBuilder.orange);
        }
        else
        {
            UIBuilder.SetColorButton(buttonHelp.GetComponent<Button>(), Color.grey);
        }

        scenarioScripts = null;
        // Scenario slides are linked to the help script. They start automatically only the first
        // time a level is opened, because IsOpenCurrentLevel is set to true just below. Without a
        // scenario, help plays on first open instead, if the level has help.
        if (level.scenarioScripts != null)
        {
            scenarioScripts = level.scenarioScripts;
            scenarioScripts.Initial(this, slidesParentScenario, Color.white, helpScripts);
            if (!ExecutionController.IsOpenCurrentLevel)
            {
                PlaySlide();
                GameManager.slidesParent.SetActive(true);
            }
            else
            {
                GameManager.slidesParent.SetActive(false);
            }

            UIBuilder.SetColorButton(buttonScenario.GetComponent<Button>(), UIBuilder.orange);
        }
        else
        {
            if (helpScripts != null && !ExecutionController.IsOpenCurrentLevel)
            {
                helpScripts.Play(false);
                GameManager.slidesParent.SetActive(true);
            }
            else
            {
                GameManager.slidesParent.SetActive(false);
            }

            UIBuilder.SetColorButton(buttonScenario.GetComponent<Button>(), Color.grey);
        }

        // Marks the level as opened, so reloading the same level skips the automatic slides.
        ExecutionController.IsOpenCurrentLevel = true;
        UIGlobal.SetTextLoadWindow("Загрузка ресурсов...", false, 1);
        yield return new WaitForEndOfFrame();
        UIGlobal.SetActiveLoadWindow(false, 0.7f);
        
        // Static batching runs last, after every block under viewMap has its final transform.
        // Objects batched here must not move afterwards, which is why animated groups were moved
        // out from under viewMap earlier.
        StaticBatchingUtility.Combine(viewMap);
        RefreshRoofCamera();
    }

    /// <summary>
    /// Instantiates the view object for one map cell, with three kinds: walls, primitives and
    /// relief cubes. It positions the object with the same swizzle as groups, (Pos.y, Pos.z,
    /// Pos.x), names it "y_z_x", parents it, rotates it and attaches a GRelief initialised with the
    /// model. The caller stores the returned GRelief in reliefObjectView.
    /// </summary>
    public GRelief CreateBlock(string NameLevel, TCube model)
    {
        Position Pos = model.CurPosition;
        Reliefs TypeBlock = model.CurrentRelief;
        string material = model.CurMaterial;

        int angleY = 0;
        int angleX = 0;
        int angleZ = 0;

        // The group transform is not used below, but the call makes sure a group exists for this
        // cell's levelConstructObject.
        Transform GroupObject = GetGroupObject(model.levelConstructObject);

        GameObject BlockObject = null;

        Color color = Color.white;

        // The colour index is used only to tint primitives. For example, 2 selects blue. A value
        // of -1 or an index outside 0–5 leaves white.
        if (model.CurMaterialColor != -1)
        {
            switch (model.CurMaterialColor)
            {
                case 0:
                    color = Color.red;
                    break;
                case 1:
                    color = Color.green;
                    break;
                case 2:
                    color = Color.blue;
                    break;
                case 3:
                    color = Color.yellow;
                    break;
                case 4:
                    color = Color.grey;
                    break;
                case 5:
                    color = Color.white;
                    break;
            }
        }

        if (model is TWall)
        {
            BlockObject =
                Instantiate(Resources.Load("Wall"),
                    new Vector3(Pos.y, Pos.z, Pos.x), Quaternion.identity) as GameObject;
            // The wall's box collider is turned off as soon as it is created, and the
            // WallController gets the model's access flag.
            BlockObject.GetComponent<BoxCollider>().enabled = false;

            WallController wallController = BlockObject.GetComponent<WallController>();
            wallController.Initial(((TWall) model).accessdDeniedTransition);
        }
        else if (model is TPrimitive)
        {
            Vector3 currentPointBuilder = new Vector3(Pos.y, Pos.z, Pos.x);
            BlockObject =
                Instantiate(Resources.Load(model.primitiveName), currentPointBuilder,
                    Quaternion.identity) as GameObject;
            BlockObject.GetComponentInChildren<UVMaterialApplier>()
                .ApplyUVMap(MaterialsCube.GetUVMapperByName(model.CurMaterial));

            Renderer rend = BlockObject.GetComponentInChildren<Renderer>();
            // material is this renderer's own copy, so each primitive keeps its own tint and the
            // prefab's shared material is left as it is.
            rend.material.color = color;
            // Quarter turns come from the model's direction counts, and the axes are swapped like
            // the position: CurDirX drives the world Y angle and CurDirY drives the world X angle.
            // For example, CurDirX = 1, CurDirY = 2 and CurDirZ = 0 give euler angles (180, 90,
            // 0).
            angleY = ((TPrimitive)model).CurDirX * 90;
            angleX = ((TPrimitive) model).CurDirY * 90;
            angleZ = ((TPrimitive) model).CurDirZ * 90;
        }
        else
        {
            switch (TypeBlock)
            {
                case Reliefs.rlfNone:
                    break;
                case Reliefs.rlfCube:
                {
                    // A cube with a single material name uses the GameCube prefab with a UV map. A
                    // cube with an empty name uses CubePrefab and takes a separate material for
                    // each of its six faces.
                    if (model.CurMaterial != string.Empty)
                    {
                        BlockObject = Instantiate(_gameCube, new Vector3(Pos.y, Pos.z, Pos.x), Quaternion.identity);
                        BlockObject.GetComponent<UVMaterialApplier>().ApplyUVMap(MaterialsCube.GetUVMapperByName(model.CurMaterial));
                    }
                    else
                    {
                        BlockObject = Instantiate(_cubePrefab, new Vector3(Pos.y, Pos.z, Pos.x), Quaternion.identity);
                        CubeController cubeController = BlockObject.GetComponent<CubeController>();
                        cubeController.SetMaterial(CubeController.AxisCube.x_minus, model.matX_m);
                        cubeController.SetMaterial(CubeController.AxisCube.x_plus, model.matX_p);
                        cubeController.SetMaterial(CubeController.AxisCube.y_minus, model.matY_m);
                        cubeController.SetMaterial(CubeController.AxisCube.y_plus, model.matY_p);
                        cubeController.SetMaterial(CubeController.AxisCube.z_minus, model.matZ_m);
                        cubeController.SetMaterial(CubeController.AxisCube.z_plus, model.matZ_p);
                    }
                    
                    
                    // North is 0°, East 90°, South 180° and West -90°. Top and bottom leave the
                    // block unrotated.
                    switch (model.CurDir)
                    {
                        case Directions.dirNorth:
                            angleY = 0;
                            break;
                        case Directions.dirEast:
                            angleY = 90;
                            break;
                        case Directions.dirSouth:
                            angleY = 180;
                            break;
                        case Directions.dirWest:
                            angleY = -90;
                            break;
                        case Directions.dirTop:
                            break;
                        case Directions.dirBottom:
                            break;
                    }
                    break;
                }
            }
        }

        // The name uses the same y_z_x order as the world position, so the object can be matched
        // to its map cell in the hierarchy.
        BlockObject.name = $"{Pos.y}_{Pos.z}_{Pos.x}";

        // Cells of animated groups go under the level parent, so they are not combined by the
        // static batching of viewMap. Everything else goes under viewMap.
        if (animationsController != null &&
            animationsController.GetAllUseGroup().Contains(model.levelConstructObject))
        {
            BlockObject.transform.SetParent(GetLevelParent().transform);
        }
        else
        {
            BlockObject.transform.SetParent(viewMap.transform);
        }

        // The rotation is set after parenting and through eulerAngles, so the angles are world
        // angles regardless of the parent.
        BlockObject.transform.eulerAngles = new Vector3(angleX, angleY, angleZ);
        BlockObject.AddComponent<GRelief>().Initial(model);

        return BlockObject.GetComponent<GRelief>();
    }
    
    /// <summary>
    /// Returns the transform of the group for an index, creating it from the Group_Prefub resource
    /// under viewMap at local zero if it is missing. viewMap must already exist, which LoadState
    /// ensures before drawing.
    /// </summary>
    private Transform GetGroupObject(int indexGroup)
    {
        Transform transform = null;
        if (!GroupObject.ContainsKey(indexGroup))
        {
            GameObject GObject =
                Instantiate(Resources.Load("Group_Prefub"), Vector3.zero, Quaternion.identity) as GameObject;
            GObject.name = "Group_" + indexGroup;
            GObject.transform.SetParent(viewMap.transform);
            GObject.transform.localPosition = Vector3.zero;
            GroupObject.Add(indexGroup, GObject);
        }

        transform = GroupObject[indexGroup].transform;
        return transform;
    }

    /// <summary>
    /// Creates the adapter for one game object by type, then gives it its id, its reset position
    /// and direction, the buffer and the shared connection marker, and parents it to the level
    /// parent. Units that use energy also get a low-energy indicator. The arrayObjects map is
    /// passed to switches and teleports so they can resolve linked objects.
    /// </summary>
    public GOAdapter CreateUdapterObject(string NameLevel, TGameObject CurObject,
        ref Dictionary<string, TGameObject> arrayObjects)
    {
        GOAdapter adapter = null;

        Transform GroupObject = GetGroupObject(CurObject.levelConstructObject);

        //загрузка объекта
        GameObject BlockObject = null;
        Directions directionObject = Directions.dirNull;
        int rotationY = 0;

        TypeGameObject typeGO = CurObject.Type;
        switch (CurObject.Type)
        {
            case TypeGameObject.tgoHuman:
                adapter = GHuman.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;

            case TypeGameObject.tgoRobot:
                adapter = GRobot.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;

            case TypeGameObject.tgoPicker:
                adapter = GPiker.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;

            case TypeGameObject.tgoEnergyBot:
                adapter = GEnergyBot.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;

            case TypeGameObject.tgoScout:
                directionObject =
                    (Directions) Int32.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (directionObject)
                {
                    case Directions.dirNorth:
                        rotationY = -90;
                        break;
                    case Directions.dirEast:
                        rotationY = 0;
                        break;
                    case Directions.dirSouth:
                        rotationY = 90;
                        break;
                    case Directions.dirWest:
                        rotationY = 180;
                        break;
                }

                BlockObject = (GameObject) Instantiate(Resources.Load("Scout"),
                    new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z, CurObject.CurPosition.x),
                    Quaternion.Euler(0, rotationY, 0));
                // The scout adapter is both stored on the model's GA field and returned. Other
                // types get their adapter from their own GetInstance.
                adapter = (CurObject as TScout).GA = BlockObject.GetComponent<GScout>();
                break;

            case TypeGameObject.tgoSwitch:
                adapter = GSwitch.GetInstance(ref CurObject, ref arrayObjects);
                break;


            case TypeGameObject.tgoResource:
                adapter = GResource.GetInstance(ref CurObject);
                break;

            case TypeGameObject.tgoBarrier:
                adapter = GBarrier.GetInstance(ref CurObject);
                break;

            case TypeGameObject.tgoTeleport:
                adapter = GTeleport.GetInstance(ref CurObject, ref arrayObjects);
                break;
            case TypeGameObject.tgoTurret:
                adapter = GTurret.GetInstance(ref CurObject);
                break;
            case TypeGameObject.tgoLamp:
                adapter = GLamp.GetInstance(ref CurObject);
                break;
            case TypeGameObject.tgoTrap:
                adapter = GTrap.GetInstance(ref CurObject);
                break;
            case TypeGameObject.tgoDefender:
                adapter = GDefender.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;
            case TypeGameObject.tgoRepairer:
                adapter = GRepairer.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;
            case TypeGameObject.tgoWarrior:
                adapter = GWarrior.GetInstance(ref CurObject);
                SetLowEnergyController(adapter.transform, CurObject.IndexObject);
                break;
        }

        adapter.idGameObject = CurObject.IndexObject;

        Position startPosition = CurObject.StartPosition;
        Directions startDirection = Directions.dirNull;

        //находим направление
        string directionString;
        // The start direction stays dirNull unless the Direction start property exists and parses
        // as an integer. For example, "2" becomes (Directions)2, while "north" or a missing key
        // leaves dirNull.
        int directionInt;
        if (CurObject.StartProperties.TryGetValue("Direction", out directionString) &&
            int.TryParse(directionString, out directionInt))
        {
            startDirection = (Directions) int.Parse(directionString);
        }

        adapter.InitialResetPosition(startPosition, startDirection);
        adapter.InitialAdapter(ref buffer);
        // All adapters share the single targetConnect object created in InitialViewElements.
        adapter.targetConnect = targetConnect;

        adapter.gameObject.transform.SetParent(GetLevelParent().transform);
        return adapter;
    }

    private void SetLowEnergyController(Transform gameObject, string id)
    {
        // The indicator is created as a child of the unit's transform and gets the unit's id and
        // the buffer, so it can receive notifications through the buffer for that id.
        GameObject controller = Instantiate(Resources.Load<GameObject>("LowEnergyController"), new Vector3(0, 0, 0), Quaternion.identity, gameObject);
        controller.GetComponent<DefaultNamespace.Game_States.Game_Play.View.LowEnergyController>().Initialize(id, buffer);
    }

    private void ApplyEnvironment(DefaultNamespace.Game_States.Game_Play.View.Environment.Environment environment)
    {
        // Stores the environment, instantiates its terrain and copies its ambient colours and
        // intensity into RenderSettings. The terrain follows the terrainActive config, and print
        // builds force it off after that.
        _environment = environment;

        _terrain = Instantiate(_environment.TerrainPrefab);
        _terrain.name = "Terrain";

        bool terrainActive = Configs.GetParametr<bool>("terrainActive");
        if (_terrain != null)
        {
            _terrain.SetActive(terrainActive);
        }

        if (SpecialBuildSettings.Instance.BuildSettings.PrintVer && _terrain != null)
        {
            _terrain.SetActive(false);
        }

        RenderSettings.ambientSkyColor = _environment.SkyColor;
        RenderSettings.ambientEquatorColor = _environment.EquatorColor;
        RenderSettings.ambientGroundColor = _environment.GroundColor;
        RenderSettings.ambientIntensity = _environment.ColorIntecity;
    }

    public void PlaySlide()
    {
        // Does nothing when the level has no scenario.
        if (scenarioScripts != null)
        {
            scenarioScripts.Play();
        }
    }

    /// <summary>
    /// Applies the level's accessTools list to the UI. The code panel is shown for all, none or
    /// code. Breakpoints and fast start need all or breakPointsAndFastStart and are turned off in
    /// championship mode. The quant button is orange only with all or quants and without NoQuants.
    /// The variable panel and repetition options follow the variable flags.
    /// </summary>
    private void ShowAccessTools()
    {
        List<accessTools> accessTools = currentViewLevel.accessTools;
        if (accessTools.Contains(global::accessTools.all) || accessTools.Contains(global::accessTools.none) ||
            accessTools.Contains(global::accessTools.code))
        {
            codePanel.SetActive(true);
            textTitleCode.gameObject.SetActive(true);
        }
        else
        {
            codePanel.SetActive(false);
            textTitleCode.gameObject.SetActive(false);
        }

        if (accessTools.Contains(global::accessTools.all) ||
            accessTools.Contains(global::accessTools.breakPointsAndFastStart))
        {
            if (!UserData.GetInstance().IsChampionship)
            {
                managerBreapPointAndFastStart.Activate();
            }
            else
            {
                managerBreapPointAndFastStart.DeActivate();
            }
        }
        else
        {
            managerBreapPointAndFastStart.DeActivate();
        }

        // The quant button starts grey and turns orange only under the rule below. For example, a
        // list containing quants and NoQuants keeps it grey. The click handler in
        // InitialViewElements applies the same test, so the colour and the behaviour match.
        UIBuilder.SetColorButton(buttonQuants.GetComponent<Button>(), UIBuilder.middleGrey);
        if (accessTools.Contains(global::accessTools.all) || accessTools.Contains(global::accessTools.quants))
        {
            if (!accessTools.Contains(global::accessTools.NoQuants))
            {
                UIBuilder.SetColorButton(buttonQuants.GetComponent<Button>(), UIBuilder.orange);
            }
            else
            {
                UIBuilder.SetColorButton(buttonQuants.GetComponent<Button>(), UIBuilder.middleGrey);
            }
        }
        else
        {
            UIBuilder.SetColorButton(buttonQuants.GetComponent<Button>(), UIBuilder.middleGrey);
        }

        if (accessTools.Contains(global::accessTools.VariablesAndRepetitionsFor) ||
            accessTools.Contains(global::accessTools.VariablesOnlyFor) ||
            accessTools.Contains(global::accessTools.VariablesInConditions))
        {
            _variableController.SetActive(true);
        }
        else
        {
            _variableController.SetActive(false);
        }

        // The checks are made in order and the first match wins. VariablesAndRepetitionsFor gives
        // (true, false, false), VariablesOnlyFor gives (false, false, true), and any other list
        // gives (true, true, false).
        if (accessTools.Contains(global::accessTools.VariablesAndRepetitionsFor)) //доступ к переменным и циклу for
        {
            UIControllerWindows.SetRepetitionsActive(true, false, false);
        } else if (accessTools.Contains(global::accessTools.VariablesOnlyFor)) //только доступ к цилу for
        {
            UIControllerWindows.SetRepetitionsActive(false, false, true);
        } else if (accessTools.Contains(global::accessTools.RepetitionsOnlyFor)) //только циклы
        {
            UIControllerWindows.SetRepetitionsActive(true, true, false);
        }
        else
        {
            UIControllerWindows.SetRepetitionsActive(true, true, false);
        }

        if (accessTools.Contains(global::accessTools.VariablesInConditions)) //доступ к переменным в условиях
        {
            UIControllerWindows.SetAccessToVariablesInConditions(true);
        }
        else
        {
            UIControllerWindows.SetAccessToVariablesInConditions(false);
        }
    }

    /// <summary>
    /// The order matters. CreateWindowsMemoryPlayer fills arrayPanelsMenagers, and SwitchPlayers,
    /// which runs next, indexes it. The current player is then announced on the buffer so other
    /// views can select it too.
    /// </summary>
    private void ShowInterfaceView()
    {
        UpdateVictoryConditionScrollView(currentViewLevel.victoryCondition);
        UpdateSelectedPlayersScrollView(currentViewLevel.playersState);
        SetNameLevelView(ExecutionController.currentLevel.nameLevel, ExecutionController.currentLevel.id.ToString());
        CreateWindowsMemoryPlayer();
        SwitchPlayers(currentViewLevel.currentPlayer);
        ShowAccessTools();

        buffer.Notify(keyEvents.on_View_SetCurrentPlayer, currentViewLevel.currentPlayer);

        SetSkyBox(currentViewLevel.indexSkyBox);
        RefreshCodeTitle();
    }

    private void SetSkyBox(SkyBoxs newSkyBox)
    {
        // The first material found under that resource path becomes the level's sky. ShowSkyBox
        // decides whether it is actually used.
        Material[] _Spase_Skybox_blue = Resources.LoadAll<Material>("Space_Skybox_blue");
        currentSkyBox = _Spase_Skybox_blue[0];

        ShowSkyBox();
    }

    private void ShowSkyBox()
    {
        // The victory condition rows are recoloured to contrast with the background: white text
        // over the skybox, black text over the plain white sky used when the skybox is off or the
        // build is a print build.
        VictoryConditionController[] vcontrolls = UIBuilderCur.canvas.transform.GetComponentsInChildren<VictoryConditionController>();

        bool skyBoxActive = Configs.GetParametr<bool>("skyBoxActive");
        if (SpecialBuildSettings.Instance.BuildSettings.PrintVer)
        {
            skyBoxActive = false;
        }

        if (skyBoxActive)
        {
            RenderSettings.skybox = currentSkyBox;
            foreach (var vcontroll in vcontrolls)
            {
                vcontroll.SetColor(Color.white);
            }
        }
        else
        {
            RenderSettings.skybox = Resources.Load<Material>("White");
            foreach (var vcontroll in vcontrolls)
            {
                vcontroll.SetColor(Color.black);
            }
        }
    }

    //функции задающие параметры для инициализации объектов отображения
    private void SetNameLevelView(string nameLevel, string id)
    {
        // Displays the id and name as "id: name". For example, id "3" and name "Bridge" show "3:
        // Bridge".
        nameLevelWindow.GetComponent<Text>().text = $"{id}: {nameLevel}";
    }

    /// <summary>
    /// Searches the sprites loaded from Resources/Sprites in order and returns the first with a
    /// matching name, or null when none matches. sprytes must already be loaded, which happens near
    /// the start of InitialViewElements.
    /// </summary>
    public Sprite getSpriteByName(string name)
    {
        Sprite sprite = null;

        foreach (var curSprite in sprytes)
        {
            if (curSprite.name == name)
            {
                sprite = curSprite;
                break;
            }
        }

        return sprite;
    }

    private void SetActiveCodePanel()
    {
        activeCodePanel = true;
        codePanel.SetActive(true);
    }

    private void DrawMainBackground()
    {
        Sprite currenFrame_Upper = null;
        Sprite currenFrame_Right = null;
        Sprite currenFrame_Bottom = null;
        // The 5:4 and 4:3 ratios share one set of frame sprites, while 3:2, 16:9 and 16:10 share
        // the other. If no case matches, the sprites stay null.
        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
            {
                currenFrame_Upper = getSpriteByName("4_3_mf_upper");
                currenFrame_Right = getSpriteByName("4_3_mf_right");
                currenFrame_Bottom = getSpriteByName("4_3_mf_bottom");
            }
                break;
            case UIBuilder.AspectRatio.a4_3:
            {
                currenFrame_Upper = getSpriteByName("4_3_mf_upper");
                currenFrame_Right = getSpriteByName("4_3_mf_right");
                currenFrame_Bottom = getSpriteByName("4_3_mf_bottom");
            }
                break;
            case UIBuilder.AspectRatio.a3_2:
            {
                currenFrame_Upper = getSpriteByName("16_9_mf_upper");
                currenFrame_Right = getSpriteByName("16_9_mf_right");
                currenFrame_Bottom = getSpriteByName("16_9_mf_bottom");
            }
                break;
            case UIBuilder.AspectRatio.a16_9:
            {
                currenFrame_Upper = getSpriteByName("16_9_mf_upper");
                currenFrame_Right = getSpriteByName("16_9_mf_right");
                currenFrame_Bottom = getSpriteByName("16_9_mf_bottom");
            }
                break;
            case UIBuilder.AspectRatio.a16_10:
            {
                currenFrame_Upper = getSpriteByName("16_9_mf_upper");
                currenFrame_Right = getSpriteByName("16_9_mf_right");
                currenFrame_Bottom = getSpriteByName("16_9_mf_bottom");
            }
                break;
        }

        UIBuilderCur.DrawImage(0.0f, 0.868f, 0.5035f, 1f, currenFrame_Upper, gamePlayWindow,
            Color.white, false, "Gameplay_MainFrame_Upper");
        UIBuilderCur.DrawImage(0.5035f, 0.0f, 1f, 1f, currenFrame_Right, gamePlayWindow,
            Color.white, false, "Gameplay_MainFrame_Right");
        UIBuilderCur.DrawImage(0.0f, 0.0f, 0.5035f, 0.1756f, currenFrame_Bottom, gamePlayWindow,
            Color.white, false, "Gameplay_MainFrame_Bottom");
    }

    /// <summary>
    /// Builds the whole gameplay canvas once and wires its controllers to the buffer. The window is
    /// hidden at the end until Show is called. Many fields used by level loading are created here,
    /// including mainMemory, codeController, draftController, logsExecutionController,
    /// quantPanelController, cameraMove and the slide parents, so this must finish before any level
    /// is shown.
    /// </summary>
    private void InitialViewElements()
    {
        Color transparentColor = new Color(0, 0, 0, 0);
        gamePlayWindow = UIBuilderCur.DrawPanel(0f, 0f, 1, 1, null, "GamePlay_MainPanel");
        Sprite currenElement = null;

        // Loaded before any getSpriteByName call below, since the lookup reads this array.
        sprytes = Resources.LoadAll<Sprite>("Sprites");

        currenElement = getSpriteByName("TaskTree");
        taskTreeSpriteOne = UIBuilderCur.DrawImage(0.05f, 0.873f, 0.0665401f, 0.928f, currenElement,
            gamePlayWindow, Color.white, false, "GamePlay_taskTreeSpriteOne");
        taskTreeSpriteOne.GetComponent<Image>().type = Image.Type.Filled;
        taskTreeSpriteTwo = UIBuilderCur.DrawImage(0.05f, 0.8413249f, 0.0665401f, 0.8996498f, currenElement,
            gamePlayWindow, Color.white, false, "GamePlay_taskTreeSpriteTwo");
        taskTreeSpriteTwo.GetComponent<Image>().type = Image.Type.Filled;
        taskTreeSpriteThree = UIBuilderCur.DrawImage(0.05f, 0.808325f, 0.0665401f, 0.8663249f, currenElement,
            gamePlayWindow, Color.white, false, "GamePlay_taskTreeSpriteThree");
        taskTreeSpriteThree.GetComponent<Image>().type = Image.Type.Filled;

        Sprite framePanelsUp = getSpriteByName("Ramka_okna_1");
        Sprite backgroundPanelsUp = getSpriteByName("Zalivka_okna_1");

        DrawMainBackground();

        cameraMoveWindow = UIBuilderCur.DrawImage(0, 0.15f, 0.51f, 1f, null, gamePlayWindow,
            new Color(0, 0, 0, 0), true, "GamePlay_CameraMovePanel");
        UIBuilderCur.DrawLoadResources(0, 0, 1, 1, "MoveTouchpad", cameraMoveWindow, "MoveTouchpad");

        // A single connection marker, parked at (1000, 0, 0) away from the playfield, shared by
        // every adapter through CreateUdapterObject.
        targetConnect = (GameObject) Instantiate(Resources.Load("targetConnect"),
            new Vector3(1000, 0, 0), Quaternion.identity);
        targetConnect.name = "targetConnect";

        GameObject PanelLeft = UIBuilderCur.DrawPanel(0f, 0.75f, 0.504f, 1.0f, gamePlayWindow, "GamePlay_PanelLeft");
        GameObject ChooseLevelButton = UIBuilderCur.DrawButton(0.0046f, 0.4873751f, 0.08717393f, 0.983f,
            getSpriteByName("choose_level_btn"),
            Color.white, Color.grey,
            "", PanelLeft,
            FontStyle.Normal, "GamePlay_PanelLeft_ChooseLevelButton", 14, TextAnchor.MiddleCenter);
        ChooseLevelButton.GetComponent<Image>().type = Image.Type.Filled;
        // Clicking the choose-level button publishes on_GamePlay_View_SwitchSelectLevels, which
        // on_SwitchSelectLevels handles.
        ChooseLevelButton.AddComponent<UIWrapper>()
            .Initial(ref buffer, TypeChangeInput.none, String.Empty, TypeChangeOutput.Click,
                keyEvents.on_GamePlay_View_SwitchSelectLevels);
        GameObject PanelLeftUpIndicators = UIBuilderCur.DrawPanel(0.09157494f, 0, 1, 1, PanelLeft,
            "GamePlay_PanelLeft_UpIndicators");

        windowMessage = UIBuilderCur.DrawPanel(0.25f, 0.25f, 0.75f, 0.75f, cameraMoveWindow,
            "GamePlay_WindowMessage");
        GameObject windowMessageText = UIBuilderCur.DrawText(0.25f, 0.6f, 0.75f, 0.9f, string.Empty, windowMessage,
            "Untagged", Color.white, FontStyle.Normal, "GamePlay_WindowMessage_Text", 14, TextAnchor.MiddleCenter);
        // The message window lives inside the camera window panel and shows text through its own
        // controller on the buffer.
        windowMessage.AddComponent<WindowMessageController>().Initial(ref buffer, windowMessageText);

        GameObject PanelLeftUpIndicatorVictoryWindowScroll =
            UIBuilderCur.DrawPanel(0.03f, 0f, 1f, 0.75f, PanelLeftUpIndicators,
                "GamePlay_VictoryConditionWindow");
        ScrollViewVictoryCondition = UIBuilderCur.DrawScrollView(0f, 0.2522842f, 1f, 0.7522842f,
            PanelLeftUpIndicatorVictoryWindowScroll, "GamePlay_ScrollVictoryCondition", true, false, false, false);

        GameObject PanelLeftUpIndicatorNameLevel = UIBuilderCur.DrawPanel(0.005991823f, 0.8085178f,
            0.6275256f, 0.969856f, PanelLeftUpIndicators,
            "GamePlay_NameAndStatistics");
        nameLevelWindow = UIBuilderCur.DrawText(0.006871272f, 0.1076688f, 1f, 1f, "Название уровня",
            PanelLeftUpIndicatorNameLevel, "Untagged",
            Color.white, FontStyle.Normal, "GamePlay_TitleLevelText", 20, TextAnchor.MiddleLeft);

        GameObject PanelLeftUpIndicatorStatisticsWindow = UIBuilderCur.DrawPanel(0f, 0.6115175f,
            0.6704608f, 0.7922999f, PanelLeftUpIndicators,
            "GamePlay_StatisticWindow");

        GameObject PanelLeftUpIndicatorStatisticsKvantsPanel = UIBuilderCur.DrawPanel(0, 0, 0.3156796f, 1,
            PanelLeftUpIndicatorStatisticsWindow,
            "GamePlay_QuantsViewPanel");
        GameObject PanelLeftUpIndicatorStatisticsEnergyPanel = UIBuilderCur.DrawPanel(0.3162363f, 0.06936065f,
            0.6323655f, 1.069361f,
            PanelLeftUpIndicatorStatisticsWindow, "GamePlay_EnergyViewPanel");

        UIBuilderCur.DrawImage(0.06012257f, 0.04988021f, 0.3064804f, 0.9572824f,
            getSpriteByName("StatisticsKvants"),
            PanelLeftUpIndicatorStatisticsKvantsPanel, Color.white, true, "GamePlay_QuantsViewPanel_Image", true, false);
        GameObject PanelLeftUpIndicatorStatisticsValueKvantsPanelText =
            UIBuilderCur.DrawText(0.3064804f, 0f, 1f, 1f, string.Empty, PanelLeftUpIndicatorStatisticsKvantsPanel,
                "Untagged", Color.white,
                FontStyle.Normal, "GamePlay_QuantsViewPanel_Text", 20, TextAnchor.MiddleCenter);
        // The score and item indicators below subscribe through GameManager.DataChannel.Buffer,
        // while the statistics panel just above uses this view's buffer.
        IBuffer Buffer = GameManager.DataChannel.Buffer;

        UIBuilderCur.DrawImage(0.0f, 0.0f, 0.2271743f, 0.9f,
            getSpriteByName("StatisticsEnergy"),
            PanelLeftUpIndicatorStatisticsEnergyPanel, Color.white, true, "GamePlay_EnergyViewPanel_Image", true, false);
        GameObject PanelLeftUpIndicatorStatisticsValueEnergyPanelText =
            UIBuilderCur.DrawText(0.2271743f, 0f, 1f, 0.9f, string.Empty, PanelLeftUpIndicatorStatisticsEnergyPanel,
                "Untagged", Color.white,
                FontStyle.Normal, "GamePlay_EnergyViewPanel_Text", 20, TextAnchor.MiddleCenter);

        // StatisticController listens for spent-energy and quant updates and writes them into the
        // two text objects created above.
        PanelLeftUpIndicatorStatisticsWindow.AddComponent<StatisticController>().Initial(ref buffer,
            ref PanelLeftUpIndicatorStatisticsValueEnergyPanelText, ref PanelLeftUpIndicatorStatisticsValueKvantsPanelText,keyEvents.on_GamePlay_View_UpdateSpentEnergy, keyEvents.on_GamePlay_View_UpdateQuant);

        GameObject PanelLeftUpIndicatorStatisticsScorePanel = UIBuilderCur.DrawPanel(0.632084f, 0, 1, 1,
            PanelLeftUpIndicatorStatisticsWindow,
            "GamePlay_ScoreViewPanel");

        UIBuilderCur.DrawImage(0f, 0.04988042f, 0.215f, 0.9572824f,
            getSpriteByName("scoreIcon"),
            PanelLeftUpIndicatorStatisticsScorePanel, Color.white, true, "GamePlay_ScoreViewPanel_Image", true, false);
        GameObject PanelLeftUpIndicatorStatisticsValueScorePanelText =
            UIBuilderCur.DrawText(0.215f, 0.04988042f, 1f, 0.9572824f, string.Empty,
                PanelLeftUpIndicatorStatisticsScorePanel, "Untagged", Color.white,
                FontStyle.Normal, "GamePlay_ScoreViewPanel_Text", 20, TextAnchor.MiddleCenter);
        PanelLeftUpIndicatorStatisticsScorePanel.AddComponent<IndicatorItem>()
            .Initial(ref Buffer, ref PanelLeftUpIndicatorStatisticsValueScorePanelText, (int) IndicatorItemValue.Score,
                keyEvents.on_AddItem);

        GameObject PanelLeftUpItemsIndicatorsWindow = UIBuilderCur.DrawPanel(0.6275256f, 0.8085178f,
            1f,
            0.9943319f, PanelLeftUpIndicators, "GamePlay_ItemsIndicatorsWindow");

        GameObject PanelLeftUpItemsIndicatorsWindowTaskIndicator = UIBuilderCur.DrawPanel(0f, 0f, 0.5f,
            1f,
            PanelLeftUpItemsIndicatorsWindow,
            "GamePlay_IndicatorValueOne");
        UIBuilderCur.DrawImage(0.04615291f, 0.056816f, 0.3307726f, 0.9f, getSpriteByName("coin"),
            PanelLeftUpItemsIndicatorsWindowTaskIndicator,
            Color.white, true, "GamePlay_IndicatorValueOne_Image");
        GameObject PanelLeftUpItemsIndicatorsWindowTaskIndicatorText = UIBuilderCur.DrawText(0.3307726f, 0f, 1f,
            0.9f, "-",
            PanelLeftUpItemsIndicatorsWindowTaskIndicator,
            "Untagged", Color.white, FontStyle.Normal, "GamePlay_IndicatorValueOne_Text", 20,
            TextAnchor.MiddleCenter);
        PanelLeftUpItemsIndicatorsWindowTaskIndicator.AddComponent<IndicatorItem>()
            .Initial(ref Buffer, ref PanelLeftUpItemsIndicatorsWindowTaskIndicatorText, (int) IndicatorItemValue.Task,
                keyEvents.on_AddItem);

        GameObject PanelLeftUpItemsIndicatorsWindowDamageIndicator = UIBuilderCur.DrawPanel(0.5f, 0f, 1,
            1,
            PanelLeftUpItemsIndicatorsWindow,
            "GamePlay_IndicatorValueTwo");
        UIBuilderCur.DrawImage(0f, 0.03522574f, 0.2897869f, 0.9f, getSpriteByName("appearenceCoin"),
            PanelLeftUpItemsIndicatorsWindowDamageIndicator,
            Color.white, true, "GamePlay_IndicatorValueTwo_Image");
        GameObject PanelLeftUpItemsIndicatorsWindowDamageIndicatorText = UIBuilderCur.DrawText(0.2897869f,
            0.03522574f, 1f, 0.9f,
            "-",
            PanelLeftUpItemsIndicatorsWindowDamageIndicator,
            "Untagged", Color.white, FontStyle.Normal, "GamePlay_IndicatorValueTwo_Text", 20,
            TextAnchor.MiddleCenter);
        PanelLeftUpItemsIndicatorsWindowDamageIndicator.AddComponent<IndicatorItem>()
            .Initial(ref Buffer, ref PanelLeftUpItemsIndicatorsWindowDamageIndicatorText,
                (int) IndicatorItemValue.Damage, keyEvents.on_AddItem);

        GameObject PanelDown = UIBuilderCur.DrawPanel(0f, 0f, 1f, 0.2066751f, gamePlayWindow, "GamePlay_PanelDown");
        GameObject PanelSelectedPlayersWindow = UIBuilderCur.DrawPanel(0.001f, 0.009728847f, 0.504f, 1f, PanelDown,
            "GamePlay_SelectedPlayersWindow");
        GameObject ScrollSelectedPlayers = UIBuilderCur.DrawScrollView(0.05f, 0f, 0.95f, 1f,
            PanelSelectedPlayersWindow, "GamePlay_ScrollSelectedPlayers", false, true, false, false);

        Button buttonAreaLeft_SelectedPlayers = UIBuilderCur.DrawButton(0.0023f, 0.01184334f, 0.05f, 0.8196314f,
            getSpriteByName("scroll_btn_left"), Color.grey,
            Color.grey, "", PanelSelectedPlayersWindow, FontStyle.Bold,
            "GamePlay_ScrollSelectedPlayers_Button_Left", 12, TextAnchor.MiddleCenter,
            Color.black).GetComponent<Button>();
        UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                getSpriteByName("scroll_arrow_left"), buttonAreaLeft_SelectedPlayers.gameObject,
                getColorRGB(63, 40, 66), false, "GamePlay_ScrollSelectedPlayers_Button_Left_Arrow").GetComponent<Image>()
            .type = Image.Type.Filled;
        Button buttonAreaRight_SelectedPlayers =
            UIBuilderCur.DrawButton(0.95f, 0.01184334f, 0.9974f, 0.8196314f,
                getSpriteByName("scroll_btn_right"), Color.grey, Color.grey, "",
                PanelSelectedPlayersWindow,
                FontStyle.Bold,
                "GamePlay_ScrollSelectedPlayers_Button_Right", 12, TextAnchor.MiddleCenter,
                Color.black).GetComponent<Button>();
        UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                getSpriteByName("scroll_arrow_right"), buttonAreaRight_SelectedPlayers.gameObject,
                getColorRGB(63, 40, 66), false, "GamePlay_ScrollSelectedPlayers_Button_Right_Arrow").GetComponent<Image>()
            .type = Image.Type.Filled;
        selectedPlayersController = PanelSelectedPlayersWindow.AddComponent<ScrollControllerSelectedPlayers>();
        // The selected-players strip publishes on_SetCurrentPlayer, which on_SetCurrentPlayer
        // handles to switch memory panels, code and camera target.
        selectedPlayersController.Initial(ref buffer, keyEvents.on_SetCurrentPlayer,
            buttonAreaRight_SelectedPlayers.GetComponent<Button>(), buttonAreaLeft_SelectedPlayers.GetComponent<Button>(),
            ScrollSelectedPlayers.GetComponent<ScrollRect>());

        GameObject PanelRight = UIBuilderCur.DrawPanel(0.5f, 0f, 1f, 1f, gamePlayWindow, "GamePlay_PanelRight");

        mainMemoryWindow = UIBuilderCur.DrawPanel(0.475f, 0f, 1, 1, PanelRight, "GamePlay_MemoryWindow");
        backStateButton =
            UIBuilderCur.DrawButton(0.8441811f, 0.9249f, 0.991f, 0.995f, null,
                Color.red,
                Color.red, string.Empty, mainMemoryWindow,
                FontStyle.Bold, "GamePlay_ExitMainMenu", 30, TextAnchor.MiddleCenter, Color.white);
        UIBuilderCur.DrawText(0f, 0f, 0.8735448f, 1f, "X", backStateButton.gameObject, "Untagged",
            Color.white, FontStyle.Bold,
            "GamePlay_ExitMainMenu_Text", 35, TextAnchor.MiddleCenter).GetComponent<Text>().font =
            UIBuilderCur.codeFont;
        // The exit button does not leave directly. It opens a confirmation, and confirming
        // publishes on_GamePlay_SwitchMainMenu while cancelling publishes keyEvents.none.
        backStateButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            _log.sbDebug("Quit button clicked");
            UIShowMessage.ShowQuestionMessage("<color=red>Предупреждение</color>",
                "Вы действительно хотите выйти в главное меню?", keyEvents.on_GamePlay_SwitchMainMenu,
                keyEvents.none);
        });

        //выбор команд и конструкций в элементы
        commandsSprite = new UIMemoryController.commandSprite[]
        {
            new UIMemoryController.commandSprite
            {
                // Pairs each command with its icon from the memory UI atlas. The table is handed
                // to the UIMemoryController of every player panel.
                command = Commands.cmdMoveForward, sprite = GetSpriteFromAtlas("1")
            },
            new UIMemoryController.commandSprite
                {command = Commands.cmdTurnLeft, sprite = GetSpriteFromAtlas("2")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdTurnRight, sprite = GetSpriteFromAtlas("3")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdJump, sprite = GetSpriteFromAtlas("4")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdActivate, sprite = GetSpriteFromAtlas("5")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdMoveLeft, sprite = GetSpriteFromAtlas("6")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdMoveRight, sprite = GetSpriteFromAtlas("7")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdMoveBackward, sprite = GetSpriteFromAtlas("8")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdPick, sprite = GetSpriteFromAtlas("9")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdAttack, sprite = GetSpriteFromAtlas("10")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdRecharge, sprite = GetSpriteFromAtlas("11")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdSelfRecharge, sprite = GetSpriteFromAtlas("12")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdTurnTop, sprite = GetSpriteFromAtlas("13")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdTurnBottom, sprite = GetSpriteFromAtlas("14")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdMoveTop, sprite = GetSpriteFromAtlas("15")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdMoveBottom, sprite = GetSpriteFromAtlas("16")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdFunction, sprite = GetSpriteFromAtlas("$1")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdHack, sprite = GetSpriteFromAtlas("18")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdPlus, sprite = GetSpriteFromAtlas("plus")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdRepair, sprite = GetSpriteFromAtlas("24")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdReload, sprite = GetSpriteFromAtlas("25")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdShield, sprite = GetSpriteFromAtlas("26")},
            new UIMemoryController.commandSprite
                {command = Commands.cmdScan, sprite = GetSpriteFromAtlas("27")},
        };

        // Pairs each construction with its atlas icon, in the same way as the command table.
        constructionsSprite = new UIMemoryController.constructionSprite[]
        {
            new UIMemoryController.constructionSprite
            { 
                construction = Constructions._for,
                sprite = GetSpriteFromAtlas("19")
            },
            new UIMemoryController.constructionSprite 
            {
                construction = Constructions._while, 
                sprite = GetSpriteFromAtlas("20")
            },
            new UIMemoryController.constructionSprite
            {
                construction = Constructions._if, 
                sprite = GetSpriteFromAtlas("21")
            },
            new UIMemoryController.constructionSprite
            {
                construction = Constructions._ifElse,
                sprite = GetSpriteFromAtlas("22_else")
            },
            new UIMemoryController.constructionSprite
            {
                construction = Constructions._Function,
                sprite = GetSpriteFromAtlas("function")
            }
        };

        //mainMemory - mainMemoryWindow
        mainMemory = mainMemoryWindow.AddComponent<MainMemory>();
        // on_StepComplete is subscribed before mainMemory is initialised, and it redraws carriages
        // and target marks after each execution step.
        buffer.Subscribe(keyEvents.on_StepComplete, on_StepComplete);
        mainMemory.Initial(ref buffer);

        //панель правая
        GameObject mainControllWindow =
            UIBuilderCur.DrawPanel(0, 0, 1, 1, gamePlayWindow, "GamePlay_MainControllWindow");
        GameObject StartButtonsPanel = UIBuilderCur.DrawPanel(0.5062702f, 0.005f,
            0.7360001f,
            0.1683249f, mainControllWindow, "GamePlay_StartButtons_Panel");

        // These buttons publish the start, reset, step, pause and continue events. The view
        // handles the start and step events in on_StartExecution and on_StartExecutionStepByStep.
        StartButtonsPanel.AddComponent<ExecutionControllerButtons>()
            .Initial(this, keyEvents.on_GamePlay_View_StartExecution, keyEvents.on_GamePlay_ResetLevel,
                keyEvents.on_GamePlay_View_StartExecutionStepByStep, keyEvents.on_GamePlay_PauseExecution,
                keyEvents.on_GamePlay_ContinueExecution);

        //лупа и брейк-поинты
        managerBreapPointAndFastStart =
            UIBuilderCur.DrawPanel(0.5062702f, 0.005f, 0.7360001f, 0.1683249f, gamePlayWindow,
                "GamePlay_ManagerBreapPointAndStartPosition_Panel").AddComponent<ManagerBreakPointAndFastStart>();
        // Shares the start buttons' rectangle. ShowAccessTools later activates or deactivates it
        // per level.
        managerBreapPointAndFastStart.Initial();

        GameObject RightSidePosition = UIBuilderCur.DrawImage(0, 0.490571f, 0.04360713f, 0.7405049f,
            getSpriteByName("obvodka"), gamePlayWindow, Color.white, true, "GamePlay_Obvodka", true);


        buttonQuants = UIBuilderCur.DrawButton(0.05386663f, 0.5100806f, 0.9561759f, 0.9720158f,
            getSpriteByName("obvodka_B1"),
            UIBuilder.orange, UIBuilder.orange, "", RightSidePosition, FontStyle.Normal,
            "GamePlay_QuantButton", 14,
            TextAnchor.MiddleCenter);
        // The click repeats the access test from ShowAccessTools, so a greyed quant button does
        // not open the panel.
        buttonQuants.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (currentViewLevel.accessTools.Contains(accessTools.all) ||
                currentViewLevel.accessTools.Contains(accessTools.quants))
            {
                if (!currentViewLevel.accessTools.Contains(accessTools.NoQuants))
                {
                    quantPanelController.Show();
                }
            }
        });
        buttonQuants.GetComponent<Button>().image.type = Image.Type.Filled;

        GameObject SupportButton = UIBuilderCur.DrawButton(0.05386663f, 0.02612345f, 0.9561759f, 0.4870439f,
            getSpriteByName("obvodka_B2"),
            UIBuilder.orange, UIBuilder.lightGrey, "", RightSidePosition, FontStyle.Bold,
            "GamePlay_SupportButton", 20,
            TextAnchor.MiddleCenter, Color.black);
        SupportButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            GameManager.SetActiveSettingsWindow(true);
        });
        SupportButton.GetComponent<Button>().image.type = Image.Type.Filled;
        buttonHelp = UIBuilderCur.DrawButton(0.05386663f, 0.5100806f, 0.9561759f, 0.9720158f,
            getSpriteByName("obvodka_B3"),
            UIBuilder.orange, UIBuilder.lightGrey, "", RightSidePosition, FontStyle.Normal,
            "GamePlay_HelpButton", 14,
            TextAnchor.MiddleCenter);
        // Replays help slides, if the level has any. The help and scenario scripts are read at
        // click time, so the handler follows whichever level is loaded.
        buttonHelp.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (helpScripts != null)
            {
                helpScripts.Play(false);
            }
        });
        buttonHelp.GetComponent<Button>().image.type = Image.Type.Filled;
        buttonScenario = UIBuilderCur.DrawButton(0.05386663f, 0.02612345f, 0.9561759f, 0.4870439f,
            getSpriteByName("obvodka_B4"),
            UIBuilder.orange, UIBuilder.lightGrey, "", RightSidePosition, FontStyle.Bold,
            "GamePlay_ScenarioButton", 20,
            TextAnchor.MiddleCenter, Color.black);
        buttonScenario.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (scenarioScripts != null)
            {
                scenarioScripts.Play(false);
            }
        });
        buttonScenario.GetComponent<Button>().image.type = Image.Type.Filled;
        UIBuilderCur.DrawImage(0.07347923f, 0.1448299f, 0.8760509f, 0.6381339f, getSpriteByName("quantIcon"),
            buttonQuants,
            Color.black, true, "GamePlay_QuantButton_Image", false);
        UIBuilderCur.DrawImage(0.1125141f, 0.3634993f, 0.8953334f, 0.916314f, getSpriteByName("settingsIcon"),
            SupportButton,
            Color.black, true, "GamePlay_SupportButton_Image", false);

        UIBuilderCur.DrawImage(0.07347923f, 0.1448299f, 0.8760509f, 0.6381339f, getSpriteByName("helpIcon"),
            buttonHelp,
            Color.black, true, "GamePlay_HelpButton_Image", false);
        UIBuilderCur.DrawImage(0.1125141f, 0.3634993f, 0.8953334f, 0.916314f, getSpriteByName("infoIcon"),
            buttonScenario,
            Color.black, true, "GamePlay_ScenarioButton_Image", false);

        textTitleCode = UIBuilderCur.DrawText(0.504f, 0.95f, 0.7376f, 1f, "Исходный код", gamePlayWindow,
            "Untagged", Color.white,
            FontStyle.Normal, "GamePlay_CodePanel_Title", 20, TextAnchor.MiddleCenter).GetComponent<Text>();

        codePanel = UIBuilderCur.DrawImage(0.005f, 0.31f, 0.48f, 0.95f, null, PanelRight,
            transparentColor, true, "GamePlay_CodePanel");
        

        codePanel.GetComponent<Image>().type = Image.Type.Filled;
        codeController = codePanel.AddComponent<CodeController>();
        // The code controller is built once here. Players are added later per level by
        // CreateWindowsMemoryPlayer, after DestroyOldViewLevel has cleared it.
        codeController.Initial(this);

        GameObject variablePanel = UIBuilderCur.DrawPanel(0.012f, 0.24f, 0.471f, 0.31f, PanelRight,
            "GamePlay_VariablePanel");
        
        Button addNewVariableButton = UIBuilderCur.DrawButton(0f, 0f, 0.16f, 1f,
                getSpriteByName("cellBackground"),
        getColorRGB(70, 208, 175),
                getColorRGB(11, 141, 110),
                "VAR", variablePanel,
                FontStyle.Bold, "GamePlay_AddNewVariable_Button", 20,
                TextAnchor.MiddleCenter)
            .GetComponent<Button>();
        UIBuilder.AddUpTitle(addNewVariableButton.gameObject, UIBuilder.dictionaryTitles["GamePlay_AddNewVariable_Button"]);
        
        _variableController = variablePanel.AddComponent<Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory.VariableController>();
        // The variable controller gets the add-variable button. ShowAccessTools shows or hides it
        // per level, and UpdateVariablePanel points it at the current player's memory.
        _variableController.Initialize(UIBuilderCur, ref buffer, addNewVariableButton, null);

        draftPanel = UIBuilderCur.DrawImage(0.007540056f, 0.1716499f, 0.476885f, 0.95167f, null, PanelRight,
            transparentColor, true, "GamePlay_DraftPanel");
        draftController = draftPanel.AddComponent<DraftController>();
        draftController.Initial(this);
        // The draft panel exists but starts hidden. Its controller gets players added per level,
        // just like the code controller.
        draftPanel.SetActive(false);

        GameObject WindowConstructLock = UIBuilderCur.DrawImage(0, 0, 1, 1, null, gamePlayWindow,
            new Color(0, 0, 0, 0.7f), true,
            "GamePlay_WindowConstruct_Bacground_Lock", false, true);
        GameObject WindowConstruct = UIBuilderCur.DrawImage(0.025f, 0.025f, 0.775f, 0.975f, null, WindowConstructLock,
            Color.white, true,
            "GamePlay_WindowConstruct", true);
        // The construct window and the condition window start hidden. UIControllerWindows and
        // ConditionController receive their panels now and show them when a construction is being
        // edited.
        WindowConstructLock.SetActive(false);
        GameObject MainConditionPanel = UIBuilderCur.DrawPanel(0, 0, 1, 1, gamePlayWindow, "GamePlay_Condition_MainPanel");
        GameObject MainConditionPanelBackground =
            UIBuilderCur.DrawImage(0, 0, 1, 1, null, MainConditionPanel, new Color(0, 0, 0, 0.75f),
                false, "GamePlay_Condition_BackgroundMain", false, true);
        GameObject Romb = UIBuilderCur.DrawImage(0,0,1,1, UIBuilder.getSpriteByName("DS_Arrow"), MainConditionPanel, Color.white, true, "GamePlay_Condition_Romb_Arrow", true);
        Romb.transform.localEulerAngles = new Vector3(0,0,117.65f);
        GameObject WindowCondition = UIBuilderCur.DrawPanel(0.125f, 0.025f, 0.875f, 0.975f,
            MainConditionPanel, "GamePlay_Condition");

        WindowCondition.SetActive(false);
        MainConditionPanelBackground.SetActive(false);
        Romb.SetActive(false);
        UIControllerWindows = WindowConstruct.AddComponent<UIWindowConstructController>();
        WindowCondition.AddComponent<ConditionController>().Initial(this, UIControllerWindows, MainConditionPanel);
        UIControllerWindows.Initial(UIBuilderCur, windowModifyUI, mainMemory, this, WindowConstruct, MainConditionPanel);

        resultWindow = UIBuilderCur.DrawPanel(0, 0, 1, 1, gamePlayWindow, "GamePlay_ResultWindow");
        resultControllerWindow = resultWindow.AddComponent<ResultWindowController>();
        resultControllerWindow.Initial(this);

        GameObject quantsWindow = UIBuilderCur.DrawPanel(0.25f, 0.1f, 0.75f, 0.9f, gamePlayWindow, "GamePlay_QuantsWindow");
        quantPanelController = quantsWindow.AddComponent<QuantPanelController>();
        quantPanelController.Initial(this);
        // The quants window starts hidden. It opens only through the quant button, and Clear hides
        // it again.
        quantsWindow.SetActive(false);

        // The logs panel and its scroll buttons sit inside the memory window under fixed names.
        // CreateWindowsMemoryPlayer relies on those names to keep them when it clears that window.
        GameObject LogsPanel = UIBuilderCur.DrawPanel(0.18f, 0, 0.833f, 0.242f, mainMemoryWindow, "GamePlay_LogsPanel");
        Button ScrollLogs_ButtonAreaLeft = UIBuilderCur.DrawButton(0.833f, 0.006675042f, 0.9856379f, 0.06f,
            getSpriteByName("scroll_btn_down"),
            Color.grey,
            Color.grey,
            "", mainMemoryWindow,
            FontStyle.Bold, "GamePlay_ScrollLogs_Button_Left", 12, TextAnchor.MiddleCenter,
            Color.black)
            .GetComponent<Button>();

        UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                getSpriteByName("scroll_arrow_down"),
                ScrollLogs_ButtonAreaLeft.gameObject, getColorRGB(63, 40, 66), false,
                "GamePlay_ScrollLogs_Button_Left_Arrow")
            .GetComponent<Image>()
            .type = Image.Type.Filled;
        Button ScrollLogs_ButtonAreaRight = UIBuilderCur.DrawButton(0.833f, 0.066f, 0.9856379f, 0.122f,
            getSpriteByName("scroll_btn_up"), Color.grey,
            Color.grey, "", mainMemoryWindow, FontStyle.Bold,
            "GamePlay_ScrollLogs_Button_Right", 12, TextAnchor.MiddleCenter,
            Color.black).GetComponent<Button>();
        UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                getSpriteByName("scroll_arrow_up"), ScrollLogs_ButtonAreaRight.gameObject,
                getColorRGB(63, 40, 66), false, "GamePlay_ScrollLogs_Button_Right_Arrow")
            .GetComponent<Image>()
            .type = Image.Type.Filled;
        ScrollLogs_ButtonAreaLeft.image.type = Image.Type.Filled;
        ScrollLogs_ButtonAreaRight.image.type = Image.Type.Filled;
        logsExecutionController = LogsPanel.AddComponent<UILogsExecution>();
        // The up arrow button (named Right) is passed before the down arrow button (named Left).
        logsExecutionController.Initial(this, ScrollLogs_ButtonAreaRight, ScrollLogs_ButtonAreaLeft);
        // Each line of the execution log arrives as on_GamePlay_ShowLogsExecution and is forwarded
        // by ShowLogsExecution.
        buffer.Subscribe(keyEvents.on_GamePlay_ShowLogsExecution, ShowLogsExecution);

        //панель воспроизведения слайдов
        GameManager.slidesParent = UIBuilderCur.DrawPanel(0, 0, 1, 1, null, "GamePlay_SlidesParent_Panel");
        // The slides root is created with no canvas parent and stored on GameManager, so LoadState
        // and the slide scripts can toggle it. Help and scenario slides each get a full-size child
        // panel.
        slidesParentHelp = UIBuilderCur.DrawPanel(0, 0, 1, 1, GameManager.slidesParent, "GamePlay_SlidesParentHelp_Panel");
        slidesParentScenario = UIBuilderCur.DrawPanel(0, 0, 1, 1, GameManager.slidesParent, "GamePlay_SlidesParentScenario_Panel");

        //открыть в редакторе
        if (SpecialBuildSettings.Instance.BuildSettings.AllowConstructor)
        {
            // Available only in builds that allow the constructor. The button stores the current
            // level for the constructor scene before loading it.
            var openConstructorButton = UIBuilderCur.DrawButton(0.3823151f, 0.8996498f, 0.5f, 0.9452594f, null, Color.white, getColorRGB(70,208,175), "Открыть в конструкторе", gamePlayWindow, FontStyle.Normal,
                "fsfd", 14, TextAnchor.MiddleCenter);
            openConstructorButton.GetComponent<Button>().onClick.AddListener(()=>
                {
                    MainControllerConstructor.preLoadLevel = ExecutionController.currentLevel;
                    SceneManager.LoadScene("Constructor");
                }
            );
        }
        
        //панель окна с результатом прохождения уровня
        GameObject certificateWrapper = UIBuilderCur.DrawPanel(0, 0, 1, 1, gamePlayWindow,
            "gameplay_Certificate_Wrapper");
         // Result certificate and promocode window. It is hidden again at the start of each
         // LoadState and opened through ShowPromocodeWindow.
         promocodeWindowController = 
             certificateWrapper.AddComponent<Assets.Scripts.Game_States.Game_Play.View.Controllers.PromocodeWindowController>();
        promocodeWindowController.Initial(ref buffer, 
            this, ref certificateWrapper);
        
        //Все установки выполнены
        cameraMove = CameraMove.Init();
        // The camera is created last, once the camera window exists. The whole gameplay window is
        // then hidden until Show.
        windowMessage.SetActive(false);
        SetActive(false);
     }

    private void ShowLogsExecution(object value = null)
    {
        // The payload must be a LogsExecution.LineData, because the explicit cast throws on any
        // other type.
        LogsExecution.LineData lineData = (LogsExecution.LineData) value;
        logsExecutionController.Set(lineData);
    }

    /// <summary>
    /// Rebuilds the memory UI for every player of the current level. It keeps the fixed children of
    /// the memory window (exit button, background, logs panel and log scroll buttons) and destroys
    /// the rest. Each player gets a panel manager wired to code, draft, memory and edit
    /// controllers. After the loop, the quant panel receives every player's quants and the current
    /// player's panel is shown.
    /// </summary>
    private void CreateWindowsMemoryPlayer()
    {
        Color transparentColor = new Color(0, 0, 0, 0);
        arrayPanelsMenagers = new Dictionary<string, PanelManagerController>();
        // Main memory is initialised again for the new level before player memories are added to
        // it with AddMemory below.
        mainMemory.Initial(ref buffer);
        Dictionary<string, List<int>> quants = new Dictionary<string, List<int>>();
        foreach (Transform obj in mainMemoryWindow.transform)
        {
            // Children are matched by name, so renaming any of these kept objects in
            // InitialViewElements would get it destroyed here.
            if (obj.name != "GamePlay_ExitMainMenu" && obj.name != "MemoryFon" && obj.name != "GamePlay_LogsPanel" &&
                obj.name != "GamePlay_ScrollLogs_Button_Left" && obj.name != "GamePlay_ScrollLogs_Button_Right")
            {
                Destroy(obj.gameObject);
            }
        }

        foreach (var playerState in currentViewLevel.playersState)
        {
            ViewPlayer viewPlayer_currentPlayer = playerState.Value;
            GameObject playerMemoryBackgroundSprite = UIBuilderCur.DrawPanel(0, 0, 1, 1,
                mainMemoryWindow, "GamePlay_PlayerMemoryWindow");
            PanelManagerController currentPanelManagerController =
                playerMemoryBackgroundSprite.AddComponent<PanelManagerController>();
            SelectedCommandOrConstructionController currentSelectedCommandOrContructionController =
                playerMemoryBackgroundSprite.AddComponent<SelectedCommandOrConstructionController>();
            // The panel manager and the selection controller reference each other, so either can
            // reach the other when a command or construction is picked.
            currentPanelManagerController.controllerCommandOrConstruction = currentSelectedCommandOrContructionController;
            currentSelectedCommandOrContructionController.controllerPanel = currentPanelManagerController;
            currentSelectedCommandOrContructionController.Initial(ref buffer,
                ref viewPlayer_currentPlayer, keyEvents.on_SetCurrentCommandOrConstruction);

            GameObject playerMemory_LeftTextPanelName = UIBuilderCur.DrawPanel(0.003590503f, 0, 0.183f, 1f,
                playerMemoryBackgroundSprite,
                "GamePlay_LeftMemoryPanel");
            GameObject playerStatisticMemory = UIBuilderCur.DrawPanel(0.837f, 0.127f, 1f, 1f,
                playerMemoryBackgroundSprite,
                "GamePlay_RightMemoryPanel");

            GameObject playerMemoryPanel = UIBuilderCur.DrawPanel(0.18f, 0.24f, 0.837f, 1f,
                playerMemoryBackgroundSprite,
                "GamePlay_MiddleMemoryPanel");

            GameObject FunctionLinkPanel = UIBuilderCur.DrawPanel(0, 0,
                1f, 0.431675f, playerMemory_LeftTextPanelName, "GamePlay_FunctionLinkPanel");
            // The function button is coloured teal when the player may use functions and grey when
            // not. Only the allowed case gets the controller that adds functions.
            bool isFunctionSelected = playerState.Value.accessConstructions[Constructions._Function];
            GameObject addFunction =
                UIBuilderCur.DrawButton(0.04f,
                    0.8161197f,
                    0.96f, 0.9922394f, null, isFunctionSelected ? getColorRGB(70, 208, 175) : Color.grey,
                    getColorRGB(70, 208, 175), String.Empty,
                    FunctionLinkPanel, FontStyle.Normal, "GamePlay_AddFunctionButton", 14,
                    TextAnchor.MiddleCenter);
            UIBuilderCur.DrawImage(0, 0, 1, 1, getSpriteByName("function"), addFunction, Color.black, true,
                "GamePlay_Memory_ButtonPrevState_Image");
            UIBuilder.AddUpTitle(addFunction, UIBuilder.dictionaryTitles["GamePlay_AddFunctionButton"]);
            if (isFunctionSelected)
            {
                addFunction.AddComponent<AddFunctionController>().Initial(ref buffer, ref currentPanelManagerController);
            }

            GameObject ScrollSelectedFunctionCommand = UIBuilderCur.DrawScrollView(0f, 0.1316409f, 1f,
                0.6844788f,
                FunctionLinkPanel, "GamePlay_ScrollSelectedFunctionCommand", true, false, false, false);
            GameObject ScrollSelectedFunctionCommandDown = UIBuilderCur.DrawButton(0.06f, 0.01552132f,
                0.94f, 0.1316409f,
                getSpriteByName("scroll_btn_down"), Color.grey, Color.grey, "", FunctionLinkPanel,
                FontStyle.Bold,
                "GamePlay_ScrollSelectedFunctionCommand_Button_Down", 12, TextAnchor.MiddleCenter,
                Color.black);
            ScrollSelectedFunctionCommandDown.GetComponent<Button>().image.type = Image.Type.Filled;
            UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                    getSpriteByName("scroll_arrow_down"), ScrollSelectedFunctionCommandDown.gameObject,
                    getColorRGB(63, 40, 66), false, "GamePlay_ScrollSelectedFunctionCommand_Button_Down_Arrow")
                .GetComponent<Image>()
                .type = Image.Type.Filled;
            GameObject ScrollSelectedFunctionCommandUp = UIBuilderCur.DrawButton(0.04f, 0.6844788f,
                0.94f, 0.808359f,
                getSpriteByName("scroll_btn_up"), Color.grey, Color.grey, "", FunctionLinkPanel,
                FontStyle.Bold,
                "GamePlay_ScrollSelectedFunctionCommand_Button_Up", 12, TextAnchor.MiddleCenter,
                Color.black);
            ScrollSelectedFunctionCommandUp.GetComponent<Button>().image.type = Image.Type.Filled;
            UIBuilderCur.DrawImage(0.25f, 0.25f, 0.75f, 0.75f,
                    getSpriteByName("scroll_arrow_up"), ScrollSelectedFunctionCommandUp.gameObject,
                    getColorRGB(63, 40, 66), false, "GamePlay_ScrollSelectedFunctionCommand_Button_Up_Arrow")
                .GetComponent<Image>()
                .type = Image.Type.Filled;
            ScrollRect TempScrollAreaFunctionCommand = ScrollSelectedFunctionCommand.GetComponent<ScrollRect>();
            Button TempButtonAreaUpFunctionCommand = ScrollSelectedFunctionCommandUp.GetComponent<Button>();
            Button TempButtonAreaDownFunctionCommand = ScrollSelectedFunctionCommandDown.GetComponent<Button>();
            UIScrollViewButton ScrollMemoryAvaibleCommandController =
                ScrollSelectedFunctionCommand.AddComponent<UIScrollViewButton>();
            // The function-link list scrolls top to bottom, and the last argument is 3.
            ScrollMemoryAvaibleCommandController.Intial(ref TempScrollAreaFunctionCommand,
                ref TempButtonAreaUpFunctionCommand, ref TempButtonAreaDownFunctionCommand,
                Scrollbar.Direction.TopToBottom, 3);
            currentPanelManagerController.scrollFunctionLink = ScrollMemoryAvaibleCommandController;

            GameObject AccessMemoryWindow = UIBuilderCur.DrawImage(0f, 0.915f, 1f, 0.997f, null,
                playerMemory_LeftTextPanelName, transparentColor, true, "GamePlay_AccessMemoryWindow");
            AccessMemoryWindow.GetComponent<Image>().type = Image.Type.Filled;
            GameObject AccessMemoryWindowTextAvaibleSpace = UIBuilderCur.DrawText(0.1f, 0.1f, 0.9f, 0.9f, "",
                AccessMemoryWindow, "Untagged",
                Color.white, FontStyle.Normal, "GamePlay_TextAvaibleSpaceWindows", 25, TextAnchor.MiddleCenter);

            GameObject ScrollMemoryAvaibleCommand = UIBuilderCur.DrawScrollView(0f, 0.065f, 1f, 0.935f,
                playerMemoryPanel, "GamePlay_ScrollMemory", true, false, false, false);
            GameObject ScrollMemoryAvaibleCommandDown = UIBuilderCur.DrawButton(0.01650994f, 0.008839271f,
                0.9834901f, 0.063f,
                getSpriteByName("scroll_btn_down"), Color.grey, Color.grey, "", playerMemoryPanel,
                FontStyle.Bold,
                "GamePlay_ScrollMemory_Button_Down", 12, TextAnchor.MiddleCenter, Color.black);
            UIBuilderCur.DrawImage(0.43f, 0.2f, 0.57f, 0.8f,
                    getSpriteByName("scroll_arrow_down"), ScrollMemoryAvaibleCommandDown.gameObject,
                    getColorRGB(63, 40, 66), false, "GamePlay_ScrollMemory_Button_Down_Arrow")
                .GetComponent<Image>().type = Image.Type.Filled;
            ScrollMemoryAvaibleCommandDown.GetComponent<Button>().image.type = Image.Type.Filled;
            GameObject ScrollMemoryAvaibleCommandUp = UIBuilderCur.DrawButton(0.01650994f, 0.937f, 0.9834901f,
                0.9911606f,
                getSpriteByName("scroll_btn_up"), Color.grey, Color.grey, "", playerMemoryPanel, FontStyle.Bold,
                "GamePlay_ScrollMemory_Button_Up", 12, TextAnchor.MiddleCenter, Color.black);
            UIBuilderCur.DrawImage(0.43f, 0.2f, 0.57f, 0.8f,
                    getSpriteByName("scroll_arrow_up"), ScrollMemoryAvaibleCommandUp.gameObject,
                    getColorRGB(63, 40, 66), false, "GamePlay_ScrollMemory_Button_Up_Arrow")
                .GetComponent<Image>().type = Image.Type.Filled;
            ScrollMemoryAvaibleCommandUp.GetComponent<Button>().image.type = Image.Type.Filled;
            ScrollRect ScrollAreaMemoryAvaibleCommand = ScrollMemoryAvaibleCommand.GetComponent<ScrollRect>();
            Button ButtonAreaUpMemoryAvaibleCommand = ScrollMemoryAvaibleCommandUp.GetComponent<Button>();
            Button ButtonAreaDownMemoryAvaibleCommand = ScrollMemoryAvaibleCommandDown.GetComponent<Button>();
            UIScrollViewButton ScrollMemoryAvaibleCommandController1 =
                ScrollMemoryAvaibleCommand.AddComponent<UIScrollViewButton>();
            // The same value, 9, is set for every aspect ratio. The memory scroll uses it as its
            // count argument.
            int maxCountOfferPanel = 9;
            switch (UIBuilder.currentAspectRatio)
            {
                //максимальное количество памяти влезающее в UI
                case UIBuilder.AspectRatio.a5_4:
                    maxCountOfferPanel = 9;
                    break;
                case UIBuilder.AspectRatio.a4_3:
                    maxCountOfferPanel = 9;
                    break;
                case UIBuilder.AspectRatio.a3_2:
                    maxCountOfferPanel = 9;
                    break;
                case UIBuilder.AspectRatio.a16_9:
                    maxCountOfferPanel = 9;
                    break;
                case UIBuilder.AspectRatio.a16_10:
                    maxCountOfferPanel = 9;
                    break;
            }

            ScrollMemoryAvaibleCommandController1.Intial(ref ScrollAreaMemoryAvaibleCommand,
                ref ButtonAreaUpMemoryAvaibleCommand, ref ButtonAreaDownMemoryAvaibleCommand,
                Scrollbar.Direction.TopToBottom, maxCountOfferPanel, false, true);
            // The memory controller gets the free-space text, the player's name, scrolling,
            // function access, construction windows, sprite tables and the variable controller.
            // The panel manager reaches it through controllerUIMemoryController.
            UIMemoryController controllerUiMemory = ScrollMemoryAvaibleCommand.AddComponent<UIMemoryController>();
            controllerUiMemory.avaibleSpaceText = AccessMemoryWindowTextAvaibleSpace.GetComponent<Text>();
            controllerUiMemory.Initial(viewPlayer_currentPlayer.name, this);
            controllerUiMemory.scroll = ScrollMemoryAvaibleCommandController1;
            controllerUiMemory.isFunctionActive = viewPlayer_currentPlayer.accessConstructions[Constructions._Function];
            controllerUiMemory.forWindow = forWindow;
            controllerUiMemory.whileWindow = whileWindow;
            controllerUiMemory.ifWindow = ifWindow;
            controllerUiMemory.ifElseWindow = ifElseWindow;
            controllerUiMemory.panelMenagerController = currentPanelManagerController;
            controllerUiMemory.commandsSprite = commandsSprite;
            controllerUiMemory.constructionsSprite = constructionsSprite;
            controllerUiMemory.controllerWindow = UIControllerWindows;
            controllerUiMemory.variableController = _variableController;

            currentPanelManagerController.mainMemory = mainMemory;
            currentPanelManagerController.controllerUIMemoryController = controllerUiMemory;
            currentPanelManagerController.myFruit = sprytes;
            currentPanelManagerController.codeText = textCode;
            currentPanelManagerController.scrollFunctionLink = ScrollMemoryAvaibleCommandController;

            // A code line and a draft line are added for this player before the panel manager
            // fetches them by the same key.
            codeController.AddPlayer(playerState.Key);
            draftController.AddPlayer(playerState.Key);
            currentPanelManagerController.codeController = codeController.GetControllerPlayerLine(playerState.Key);
            currentPanelManagerController.draftController = draftController.GetControllerPlayerLine(playerState.Key);

            currentPanelManagerController.draftController.panelManager = currentPanelManagerController;

            GameObject SelectedMemoryWindow = UIBuilderCur.DrawImage(0f, 0.258f, 0.978f, 0.579f, null,
                playerStatisticMemory,
                transparentColor, true, "GamePlay_SelectedMemoryMode");
            GameObject SelectedMemoryWindowScroll = UIBuilderCur.DrawScrollView(0f, 0f, 1f, 1f,
                SelectedMemoryWindow, "GamePlay_ScrollSelectedMemoryMode", true, false, false,
                false);
            SelectedMemoryWindow.GetComponent<Image>().type = Image.Type.Filled;
            SelectedMemoryWindowScroll.GetComponent<ScrollRect>().viewport.GetComponent<Mask>().enabled = false;
            SelectedMemoryEditMode selectedMemoryEditModeController =
                SelectedMemoryWindow.AddComponent<SelectedMemoryEditMode>();
            selectedMemoryEditModeController.Initial(ref buffer,
                keyEvents.on_SetCurrentModeEdit, ref currentPanelManagerController);
            currentPanelManagerController.controllerMemoryEditMode = selectedMemoryEditModeController;

            GameObject SelectedMemoryWindowDelete =
                UIBuilderCur.DrawPanel(0, 0.625f, 1, 0.75f, SelectedMemoryWindow,
                    "GamePlay_SelectedMemoryMode_Delete_Panel");
            GameObject SelectedMemoryWindowDeleteBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f,
                    getSpriteByName("cellBackground"), SelectedMemoryWindowDelete,
                    getColorRGB(255, 204, 153), true, "GamePlay_SelectedMemoryMode_Delete_Background", false, true);
            SelectedMemoryWindowDeleteBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedMemoryWindowDeleteSprite = UIBuilderCur.DrawImage(0f, 0f, 1f, 1f,
                getSpriteByName("Remove"), SelectedMemoryWindowDelete,
                Color.black, true, "GamePlay_SelectedMemoryMode_Delete_Image");
            if (currentViewLevel.accessTools.Contains(accessTools.all) ||
                currentViewLevel.accessTools.Contains(accessTools.delete_EditMemory))
            {
                SelectedMemoryWindowDelete.AddComponent<SelectedElementMemoryEditMode>().Initial(ref buffer,
                    MemoryEditMode.Delete, ref selectedMemoryEditModeController,
                    SelectedMemoryWindowDeleteBackgroundSprite.GetComponent<Image>(),
                    getColorRGB(255, 204, 153), Color.white);
                // The edit modes a level does not allow are greyed and left out of childs, so the
                // edit-mode controller cannot switch to them. Delete and clear follow this rule,
                // and so does gun below.
                selectedMemoryEditModeController.childs.Add(MemoryEditMode.Delete, SelectedMemoryWindowDelete);
            }
            else
            {
                SelectedMemoryWindowDeleteBackgroundSprite.GetComponent<Image>().color = UIBuilder.middleGrey;
            }

            UIBuilderCur.AddElementInScrollView(SelectedMemoryWindowScroll,
                SelectedMemoryWindowDelete,
                1, 0.25f);

            GameObject SelectedMemoryWindowClear =
                UIBuilderCur.DrawPanel(0, 0.625f, 1, 0.75f, SelectedMemoryWindow,
                    "GamePlay_SelectedMemoryMode_Clear_Panel");
            GameObject SelectedMemoryWindowClearBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f,
                    getSpriteByName("cellBackground"), SelectedMemoryWindowClear,
                    getColorRGB(255, 204, 153), true, "GamePlay_SelectedMemoryMode_Clear_Background", false, true);
            SelectedMemoryWindowClearBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedMemoryWindowClearSprite = UIBuilderCur.DrawImage(0f, 0f, 1f, 1f,
                getSpriteByName("Clear"), SelectedMemoryWindowClear,
                Color.black, true, "GamePlay_SelectedMemoryMode_Clear_Image");
            if (currentViewLevel.accessTools.Contains(accessTools.all) ||
                currentViewLevel.accessTools.Contains(accessTools.clear_EditMemory))
            {
                SelectedMemoryWindowClear.AddComponent<SelectedElementMemoryEditMode>().Initial(ref buffer,
                    MemoryEditMode.Clear, ref selectedMemoryEditModeController,
                    SelectedMemoryWindowClearBackgroundSprite.GetComponent<Image>(),
                    getColorRGB(255, 204, 153), Color.white);
                selectedMemoryEditModeController.childs.Add(MemoryEditMode.Clear, SelectedMemoryWindowClear);
            }
            else
            {
                SelectedMemoryWindowClearBackgroundSprite.GetComponent<Image>().color = UIBuilder.middleGrey;
            }

            UIBuilderCur.AddElementInScrollView(SelectedMemoryWindowScroll, SelectedMemoryWindowClear, 1, 0.25f);

            GameObject SelectedMemoryWindowPush =
                UIBuilderCur.DrawPanel(0, 0.625f, 1, 0.75f, SelectedMemoryWindow,
                    "GamePlay_SelectedMemoryMode_Push_Panel");
            GameObject SelectedMemoryWindowPushBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f,
                    getSpriteByName("cellBackground"), SelectedMemoryWindowPush,
                    getColorRGB(255, 204, 153), true, "GamePlay_SelectedMemoryMode_Push_Background", false, true);
            SelectedMemoryWindowPushBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedMemoryWindowPushSprite = UIBuilderCur.DrawImage(0f, 0f, 1f, 1f,
                getSpriteByName("Push"), SelectedMemoryWindowPush,
                Color.black, true, "GamePlay_SelectedMemoryMode_Push_Image");
            // Push (Add) has no access check, so every player can use it.
            SelectedMemoryWindowPush.AddComponent<SelectedElementMemoryEditMode>().Initial(ref buffer,
                MemoryEditMode.Add, ref selectedMemoryEditModeController,
                SelectedMemoryWindowPushBackgroundSprite.GetComponent<Image>(), getColorRGB(255, 204, 153),
                Color.white);
            selectedMemoryEditModeController.childs.Add(MemoryEditMode.Add, SelectedMemoryWindowPush);

            UIBuilderCur.AddElementInScrollView(SelectedMemoryWindowScroll, SelectedMemoryWindowPush, 1, 0.25f);

            GameObject SelectedMemoryWindowGun = UIBuilderCur.DrawImage(0f, 0.625f, 1f, 0.75f, null,
                SelectedMemoryWindow, transparentColor, true, "GamePlay_SelectedMemoryMode_Gun_Panel");
            GameObject SelectedMemoryWindowGunBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f, getSpriteByName("cellBackground"),
                    SelectedMemoryWindowGun, getColorRGB(255, 204, 153), true, "GamePlay_SelectedMemoryMode_Gun_Background", false, true);
            SelectedMemoryWindowGunBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedMemoryWindowGunSprite = UIBuilderCur.DrawImage(0f, 0f, 1f, 1f,
                getSpriteByName("Gun"),
                SelectedMemoryWindowGun, Color.black, true, "GamePlay_SelectedMemoryMode_Gun_Image");
            if (currentViewLevel.accessTools.Contains(accessTools.all) ||
                currentViewLevel.accessTools.Contains(accessTools.gun_EditMemory))
            {
                SelectedMemoryWindowGun.AddComponent<SelectedElementMemoryEditMode>().Initial(ref buffer,
                    MemoryEditMode.Gun, ref selectedMemoryEditModeController,
                    SelectedMemoryWindowGunBackgroundSprite.GetComponent<Image>(),
                    getColorRGB(255, 204, 153), Color.white);
                selectedMemoryEditModeController.childs.Add(MemoryEditMode.Gun, SelectedMemoryWindowGun);
            }
            else
            {
                SelectedMemoryWindowGunBackgroundSprite.GetComponent<Image>().color = UIBuilder.middleGrey;
            }

            UIBuilderCur.AddElementInScrollView(SelectedMemoryWindowScroll, SelectedMemoryWindowGun, 1,
                0.25f);
            // The player's memory is registered with main memory only after its UI controller is
            // configured. The push button is then clicked, which makes Add the starting edit mode.
            mainMemory.AddMemory(playerState.Value.id, ref playerState.Value.currentMemory, ref controllerUiMemory);

            //выбор режима вставки
            SelectedMemoryWindowPush.GetComponent<SelectedElementMemoryEditMode>().OnClick();
            GameObject SelectedCellInsertModeWindow = UIBuilderCur.DrawPanel(0f, 0.084f, 0.978f, 0.253f,
                playerStatisticMemory, "GamePlay_SelectedCellInsertModeWindow");
            GameObject SelectedCellInsertModeWindowScroll = UIBuilderCur.DrawScrollView(0f, 0f, 1f, 1f,
                SelectedCellInsertModeWindow, "GamePlay_ScrollSelectedCellInsertModeMode", true, false,
                false, false);
            SelectedMemoryWindowScroll.GetComponent<ScrollRect>().viewport.GetComponent<Mask>().enabled = false;
            SelectedCellInsertMode selectedCellInsertModeController =
                SelectedMemoryWindow.AddComponent<SelectedCellInsertMode>();
            selectedCellInsertModeController.Initial(ref buffer, keyEvents.on_SetCurrentModeCellInsert,
                ref currentPanelManagerController);
            currentPanelManagerController.controllerCellInsertMode = selectedCellInsertModeController;

            // Insert is gated by all or insert_EditMemory, while replace is always added. Clicking
            // replace at the end selects it as the starting insert mode.
            GameObject SelectedCellInsertModeWindowInsert =
                UIBuilderCur.DrawPanel(0f, 0f, 0, 0, null,
                    "GamePlay_SelectedCellInsertModeWindow_Insert_Panel");
            GameObject SelectedCellInsertModeWindowInsertBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f,
                    getSpriteByName("cellBackground"), SelectedCellInsertModeWindowInsert,
                    getColorRGB(204, 255, 102), true, "GamePlay_SelectedCellInsertModeWindow_Insert_Background", false, true);
            SelectedCellInsertModeWindowInsertBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedCellInsertModeWindowInsertSprite =
                UIBuilderCur.DrawImage(0f, 0f, 1f, 1f, getSpriteByName("Insert"),
                    SelectedCellInsertModeWindowInsert, Color.black, true,
                    "GamePlay_SelectedCellInsertModeWindow_Insert_Image");
            if (currentViewLevel.accessTools.Contains(accessTools.all) ||
                currentViewLevel.accessTools.Contains(accessTools.insert_EditMemory))
            {
                SelectedCellInsertModeWindowInsertSprite.GetComponent<Image>().type =
                    Image.Type.Filled;
                SelectedCellInsertModeWindowInsert.AddComponent<SelectedCellInsertModeElement>().Initial(ref buffer,
                    CellInsertMode.Insert, ref selectedCellInsertModeController,
                    SelectedCellInsertModeWindowInsertBackgroundSprite.GetComponent<Image>(),
                    getColorRGB(204, 255, 102), Color.white);
                selectedCellInsertModeController.childs.Add(CellInsertMode.Insert,
                    SelectedCellInsertModeWindowInsert);
            }
            else
            {
                SelectedCellInsertModeWindowInsertBackgroundSprite.GetComponent<Image>().color =
                    UIBuilder.middleGrey;
            }

            UIBuilderCur.AddElementInScrollView(SelectedCellInsertModeWindowScroll,
                SelectedCellInsertModeWindowInsert, 1, 0.5f);

            GameObject SelectedCellInsertModeWindowReplace =
                UIBuilderCur.DrawPanel(0f, 0f, 0f, 0f, null,
                    "GamePlay_SelectedCellInsertModeWindow_Replace_Panel");
            GameObject SelectedCellInsertModeWindowReplaceBackgroundSprite =
                UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9875f,
                    getSpriteByName("cellBackground"), SelectedCellInsertModeWindowReplace,
                    getColorRGB(204, 255, 102), true, "GamePlay_SelectedCellInsertModeWindow_Replace_Background", false, true);
            SelectedCellInsertModeWindowReplaceBackgroundSprite.GetComponent<Image>().type = Image.Type.Filled;
            GameObject SelectedCellInsertModeWindowReplaceSprite =
                UIBuilderCur.DrawImage(0f, 0f, 1f, 1f, getSpriteByName("Replace"),
                    SelectedCellInsertModeWindowReplace, Color.black, true,
                    "GamePlay_SelectedCellInsertModeWindow_Replace_Image");
            SelectedCellInsertModeWindowReplaceSprite.GetComponent<Image>().type = Image.Type.Filled;
            SelectedCellInsertModeWindowReplace.AddComponent<SelectedCellInsertModeElement>().Initial(ref buffer,
                CellInsertMode.Replace, ref selectedCellInsertModeController,
                SelectedCellInsertModeWindowReplaceBackgroundSprite.GetComponent<Image>(),
                getColorRGB(204, 255, 102), Color.white);
            selectedCellInsertModeController.childs.Add(CellInsertMode.Replace,
                SelectedCellInsertModeWindowReplace);
            UIBuilderCur.AddElementInScrollView(SelectedCellInsertModeWindowScroll,
                SelectedCellInsertModeWindowReplace, 1, 0.5f);
            SelectedCellInsertModeWindowReplace.GetComponent<SelectedCellInsertModeElement>().OnClick();

            // This local shadows the class field of the same name. It is the per-player step-back
            // button, greyed when the level grants neither all nor backState_EditMemory, and it is
            // passed to the panel manager below.
            GameObject backStateButton = UIBuilderCur.DrawButton(0.044f, 0.005f, 0.934f, 0.078f,
                getSpriteByName("cellBackground"),
                getColorRGB(100, 86, 192),
                Color.grey, "", playerStatisticMemory, FontStyle.Normal,
                "GamePlay_Memory_ButtonPrevState", 14, TextAnchor.MiddleCenter);
            UIBuilderCur.DrawImage(0, 0, 1, 1, getSpriteByName("Vozvrat"), backStateButton, Color.black, true,
                "GamePlay_Memory_ButtonPrevState_Image");
            UIBuilder.AddUpTitle(backStateButton, UIBuilder.dictionaryTitles["GamePlay_Memory_ButtonPrevState"]);
            if (!(currentViewLevel.accessTools.Contains(accessTools.all) ||
                  currentViewLevel.accessTools.Contains(accessTools.backState_EditMemory)))
            {
                UIBuilder.SetColorButton(backStateButton.GetComponent<Button>(), UIBuilder.middleGrey);
            }

            GameObject SelectedCommandWindowPanel = UIBuilderCur.DrawPanel(0f,
                0.431675f, 1f, 0.9108751f,
                playerMemory_LeftTextPanelName, "GamePlay_CommandWindow_Panel");
            GameObject SelectedCommandWindow = UIBuilderCur.DrawScrollView(0, 0, 1, 1, SelectedCommandWindowPanel,
                "GamePlay_ScrollSelectedCommand", true, false, false, false);
            SelectedCommandWindow.GetComponent<ScrollRect>().viewport.GetComponent<Mask>().enabled = false;

            // One tile per command in the player's access map. The enum's integer value is used
            // both for the sprite name and, through a cast, for the CommandORConstruction type, so
            // the two enums must share numbering for commands.
            foreach (var commandAccess in playerState.Value.accessCommands)
            {
                int currentSprite = (int) commandAccess.Key;
                Sprite sprite = getSpriteByName(currentSprite.ToString());
                bool accessCommand = commandAccess.Value;
                // Allowed commands get a translucent yellow background and blocked ones a dark
                // fill. The access flag is also passed to the element controller.
                Color spriteColor = accessCommand ? getColorRGB(255, 255, 0, 150) : getColorRGB(63, 40, 66);
                CommandORConstruction typeCommand = (CommandORConstruction) currentSprite;
                GameObject CommandPanel = UIBuilderCur.DrawPanel(0, 0, 1f, 1f, playerMemoryBackgroundSprite,
                    "Command_" + commandAccess.Key);
                string titleCurrentCommand = string.Empty;

                // A tooltip is added only when the title is not empty. Commands with an empty case
                // get none, and commands not listed in the switch get the literal title "none".
                switch (commandAccess.Key)
                {
                    case Commands.cmdNone:
                        break;
                    case Commands.cmdMoveForward:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdMoveForward"];
                        break;
                    case Commands.cmdTurnLeft:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdTurnLeft"];
                        break;
                    case Commands.cmdTurnRight:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdTurnRight"];
                        break;
                    case Commands.cmdJump:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdJump"];
                        break;
                    case Commands.cmdActivate:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdActivate"];
                        break;
                    case Commands.cmdMoveLeft:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdMoveLeft"];
                        break;
                    case Commands.cmdMoveRight:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdMoveRight"];
                        break;
                    case Commands.cmdMoveBackward:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdMoveBackward"];
                        break;
                    case Commands.cmdPick:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdPick"];
                        break;
                    case Commands.cmdAttack:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdAttack"];
                        break;
                    case Commands.cmdRecharge:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdRecharge"];
                        break;
                    case Commands.cmdSelfRecharge:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdSelfRecharge"];
                        break;
                    case Commands.cmdRepair:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdRepair"];
                        break;
                    case Commands.cmdReload:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdReload"];
                        break;
                    case Commands.cmdShield:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdShield"];
                        break;
                    case Commands.cmdTurnTop:
                        break;
                    case Commands.cmdTurnBottom:
                        break;
                    case Commands.cmdMoveTop:
                        break;
                    case Commands.cmdMoveBottom:
                        break;
                    case Commands.cmdFunction:
                        break;
                    case Commands.cmdHack:
                        break;
                    case Commands.cmdNothing:
                        break;
                    case Commands.cmdPlus:
                        break;
                    case Commands.cmdScan:
                        titleCurrentCommand = UIBuilder.dictionaryTitles["Command_cmdScan"];
                        break;
                    default:
                        titleCurrentCommand = "none";
                        break;
                }

                if (titleCurrentCommand != string.Empty)
                {
                    UIBuilder.AddUpTitle(CommandPanel, titleCurrentCommand);
                }

                GameObject CommandPanelBackground = UIBuilderCur.DrawImage(0.05f, 0.0125f, 0.95f, 0.9825f,
                    getSpriteByName("cellBackground"), CommandPanel, spriteColor, true, "GamePlay_Command_Background", false, true);
                CommandPanelBackground.GetComponent<Image>().type = Image.Type.Filled;
                GameObject CommandPanelSprite = UIBuilderCur.DrawImage(0f, 0f, 1f, 1f, sprite,
                    CommandPanelBackground, Color.black, true, "GamePlay_Command_Image");
                // Each command tile takes a sixth of the scroll view's height.
                UIBuilderCur.AddElementInScrollView(SelectedCommandWindow, CommandPanel, 1,
                    0.166666666666667f);
                CommandPanel.AddComponent<SelectedCommandOrContructionElementController>().
                        Initial(ref buffer,
                            typeCommand, ref currentSelectedCommandOrContructionController, spriteColor,
                            Color.white,
                            accessCommand, CommandPanelBackground.GetComponent<Image>());
                currentSelectedCommandOrContructionController.AddChild(typeCommand, ref CommandPanel);
            }

            GameObject SelectedConstructWindowPanel = UIBuilderCur.DrawPanel(0, 0.58485f,
                0.978f, 0.9086688f,
                playerStatisticMemory, "GamePlay_ConstructWindow_Panel");
            GameObject SelectedConstructWindow = UIBuilderCur.DrawScrollView(0, 0, 1, 1,
                SelectedConstructWindowPanel,
                "GamePlay_ScrollSelectedConstruct", true, false, false, false);
            SelectedConstructWindow.GetComponent<ScrollRect>().viewport.GetComponent<Mask>().enabled = false;

            foreach (var constructionAccess in playerState.Value.accessConstructions)
            {
                // A construction's sprite name and selection type are its enum value shifted by
                // CommandORConstruction._for. For example, a construction with value k maps to
                // (int)_for + k.
                int currentSprite = (int) constructionAccess.Key + (int) CommandORConstruction._for;
                CommandORConstruction typeConstruction = (CommandORConstruction) currentSprite;
                //функции рисуется отдельными кнопками, поэтому прерываем цикл
                if (typeConstruction == CommandORConstruction._Function)
                    break;
                Sprite sprite = getSpriteByName(currentSprite.ToString());
                bool accessConstruction = constructionAccess.Value;
                // Allowed constructions get a light green background and blocked ones a dark fill.
                Color ConstructPanelSpriteColor = accessConstruction
                    ? getColorRGB(153, 255, 204)
                    : getColorRGB(63, 40, 66, 255);
                GameObject ConstructButton =
                    UIBuilderCur.DrawPanel(0, 0, 1, 1, playerMemoryBackgroundSprite,
                        "Construct_" + constructionAccess.Key);
                GameObject ConstructPanel = UIBuilderCur.DrawImage(0.06f, 0.0125f, 0.94f, 0.9825f,
                    getSpriteByName("cellBackground"),
                    ConstructButton, ConstructPanelSpriteColor, true, "GamePlay_Construct_Background", false, true);
                ConstructPanel.GetComponent<Image>().type = Image.Type.Filled;
                string titleConstruct = string.Empty;
                switch (constructionAccess.Key)
                {
                    case Constructions._for:
                        titleConstruct = UIBuilder.dictionaryTitles["Construct__for"];
                        break;
                    case Constructions._while:
                        titleConstruct = UIBuilder.dictionaryTitles["Construct__while"];
                        break;
                    case Constructions._if:
                        titleConstruct = UIBuilder.dictionaryTitles["Construct__if"];
                        break;
                    case Constructions._ifElse:
                        titleConstruct = UIBuilder.dictionaryTitles["Construct__ifElse"];
                        break;
                    case Constructions._Function:
                        titleConstruct = UIBuilder.dictionaryTitles["GamePlay_AddFunctionButton"];
                        break;
                    default:
                        break;
                }

                if (titleConstruct != string.Empty)
                {
                    UIBuilder.AddUpTitle(ConstructButton, titleConstruct);
                }

                GameObject ConstructSpriteBotton = UIBuilderCur.DrawImage(0, 0, 1, 1, sprite,
                    ConstructPanel, Color.black, true, "GamePlay_Construct_Image");
                UIBuilderCur.AddElementInScrollView(SelectedConstructWindow, ConstructButton, 1,
                    0.25f);
                ConstructButton.AddComponent<SelectedCommandOrContructionElementController>().Initial(ref buffer,
                    typeConstruction,
                    ref currentSelectedCommandOrContructionController,
                    ConstructPanelSpriteColor,
                    Color.white,
                    accessConstruction,
                    ConstructPanel.GetComponent<Image>());
                currentSelectedCommandOrContructionController.AddChild(typeConstruction, ref ConstructButton);
            }

            // Quants are collected by player name, while the panel manager is registered under the
            // playersState key.
            quants.Add(playerState.Value.name, playerState.Value.quants);
            currentPanelManagerController.Initial(ref buffer, this, ref playerMemoryBackgroundSprite,
                ref SelectedCommandWindowPanel, ref SelectedConstructWindowPanel, backStateButton.GetComponent<Button>());
            arrayPanelsMenagers.Add(playerState.Key, currentPanelManagerController);

            Dictionary<string, object> parameters;
            parameters = new Dictionary<string, object>
            {
                {"id", viewPlayer_currentPlayer.id},
                {"value", viewPlayer_currentPlayer.currentSelectCommandORConstruction}
            };
            // The player's stored selection is announced with its id, so the selection controller
            // highlights it without a click.
            buffer.Notify(keyEvents.on_SetCurrentCommandOrConstruction, parameters);
        }

        quantPanelController.SetPlayers(quants);
        // Shows the current player's panel once all panels exist.
        SwitchPlayers(currentViewLevel.currentPlayer);
    }


    /// <summary>
    /// After each execution step, redraws the carriage position in every player's memory and
    /// refreshes the target marks on the adapters.
    /// </summary>
    private void on_StepComplete(object value)
    {
        mainMemory.ShowPositionsCarriageAllPlayers();
        GOAdapter.RefreshAllTargetMark();
    }

    /// <summary>
    /// A static camera aims at the level's configured target minus (0.5, 0.5, 2.5). Otherwise the
    /// camera follows the current player's adapter. For the 5:4, 4:3 and 3:2 ratios, the stored
    /// cameraDistance is raised by 5 before it is applied. For example, 15 becomes 20.
    /// </summary>
    private void InitialTargetCamera()
    {
        float x = currentViewLevel.cameraTargetX - 0.5f;
        float y = currentViewLevel.cameraTargetY - 0.5f;
        float z = currentViewLevel.cameraTargetZ - 2.5f;
        if (currentViewLevel.isStaticCamera == 1)
        {
            cameraMove.SetTarget(x, y, z);
        }
        else
        {
            cameraMove.SetTarget(viewGO[currentViewLevel.currentPlayer].transform);
        }

        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                currentViewLevel.cameraDistance += 5;
                break;
            case UIBuilder.AspectRatio.a4_3:
                currentViewLevel.cameraDistance += 5;
                break;
            case UIBuilder.AspectRatio.a3_2:
                currentViewLevel.cameraDistance += 5;
                break;
            case UIBuilder.AspectRatio.a16_9:
                break;
            case UIBuilder.AspectRatio.a16_10:
                break;
        }

        cameraMove.SetDistanceMinAndMax(currentViewLevel.cameraDistanceMin, currentViewLevel.cameraDistanceMax);
        cameraMove.SetPosition(currentViewLevel.cameraX, currentViewLevel.cameraY, currentViewLevel.cameraDistance);
    }

    /// <summary>
    /// Builds a Rect from the camera window's anchorMin and anchorMax values and gives it to
    /// cameraMove, which Clear later resets to (0, 0, 1, 1).
    /// </summary>
    private void SetRectTargetCamera()
    {
        RectTransform rectTransform = cameraMoveWindow.GetComponent<RectTransform>();
        Rect rect =
            new Rect(rectTransform.anchorMin.x, rectTransform.anchorMin.y, rectTransform.anchorMax.x,
                rectTransform.anchorMax.y);
        cameraMove.SetRect(rect);
    }

    private void SetRectTargetCameraRestart()
    {
        Rect rect =
            new Rect(0, 0, 1, 1);
        cameraMove.SetRect(rect);
    }

    /// <summary>
    /// The payload must be a player key string present in viewGO and arrayPanelsMenagers. The
    /// camera retargets only when isStaticCamera is 0, and code and draft switch to the same
    /// player.
    /// </summary>
    private void on_SetCurrentPlayer(object value)
    {
        string player = (string) value;
        currentViewLevel.currentPlayer = player;
        mainMemory.SelectMemory(player);
        SwitchPlayers(player);
        if (currentViewLevel.isStaticCamera == 0)
        {
            cameraMove.SetTarget(viewGO[player].transform);
        }

        codeController.SelectPlayer(player);
        draftController.SelectPlayer(player);
    }

    /// <summary>
    /// Hides every panel manager, then shows the selected one. The selected adapter gets a yellow
    /// rhomb target mark, and the marks on all others are cleared.
    /// </summary>
    private void SwitchPlayers(string newID)
    {
        foreach (var panelManager in arrayPanelsMenagers)
        {
            panelManager.Value.SetVisible(false);
        }

        arrayPanelsMenagers[newID].SetVisible(true);
        ShowCodeText();
        UpdateVariablePanel();

        foreach (var view in viewGO)
        {
            if (view.Key == newID)
            {
                view.Value.ActiveTargetMark(Color.yellow, TargetMarkController.TypeMark.romb);
            }
            else
            {
                view.Value.targetMark.ResetActiveMark();
            }
        }
    }

    /// <summary>
    /// Asks every adapter to update itself. Stop and pause notifications trigger it.
    /// </summary>
    private void RefreshAdapters(object value)
    {
        foreach (var n in this.viewGO)
        {
            n.Value.UpdateAdapter();
        }
    }

    /// <summary>
    /// If the result window is in bonus mode, it shows the bonus window first and remembers to go
    /// to level selection afterwards. Otherwise level selection is requested at once.
    /// </summary>
    private void on_SwitchSelectLevels(object value)
    {
        if (resultControllerWindow.isBonusWindow)
        {
            resultControllerWindow.isBonusWindowToSelectLevels = true;
            resultControllerWindow.ShowBonusWindow();
        }
        else
        {
            buffer.Notify(keyEvents.on_GamePlay_SwitchSelectLevels, null);
        }
    }

    /// <summary>
    /// The final score is the mean of percentWIN over the results, and the text lists
    /// "current/required&lt;TAB&gt;description", separated by ";" and line breaks, ending with ".".
    /// For example, results (3/3, 100) and (1/2, 50) give 75. Each result also updates the victory
    /// row at the same index.
    /// </summary>
    private void on_RefreshResultGame(object value)
    {
        List<ResultGameData> numbers = value as List<ResultGameData>;
        double finalResult = 0;
        string resultText = string.Empty;
        for (int i = 0; i < numbers.Count; i++)
        {
            ResultGameData currentValue = numbers[i];
            finalResult += currentValue.percentWIN;
            resultText += currentValue.current + "/" + currentValue.required + "\t" + currentValue.description;
            if (i != numbers.Count - 1)
            {
                resultText += ";\r\n";
            }
            else
            {
                resultText += ".";
            }

            victoryConditionControllers[i].SetValue(currentValue);
        }

        finalResult = finalResult / numbers.Count;
        resultControllerWindow.SetResultText(resultText, finalResult);
    }

    /// <summary>
    /// Only the first step of a step-by-step run resets the level, carriages, quants and logs.
    /// Later steps send an empty lock-quants dictionary, since execution has already begun.
    /// </summary>
    private void on_StartExecutionStepByStep(object value)
    {
        Dictionary<string, List<int>> lockQuants = new Dictionary<string, List<int>>();
        if (!ExecutionController.IsBeginExecution)
        {
            buffer.Notify(keyEvents.on_GamePlay_ResetLevel, null);
            mainMemory.InitialCarriageAll();
            lockQuants = quantPanelController.GetResult();
            SaveQuants();
            logsExecutionController.Clear();
        }

        buffer.Notify(keyEvents.on_GamePlay_StartExecutionStepByStep, lockQuants);
    }

    /// <summary>
    /// A full run always resets carriages, saves the chosen quants and clears the logs before
    /// publishing the start with the quants to lock.
    /// </summary>
    private void on_StartExecution(object value)
    {
        mainMemory.InitialCarriageAll();
        Dictionary<string, List<int>> lockQuants = quantPanelController.GetResult();
        SaveQuants();
        logsExecutionController.Clear();
        UpdateVariablePanel();
        
        buffer.Notify(keyEvents.on_GamePlay_StartExecution, lockQuants);
    }

    /// <summary>
    /// Copies each player's quant list out of the quant panel by player name, so later edits in the
    /// panel do not change the saved lists. A player missing from the panel's result throws
    /// KeyNotFoundException.
    /// </summary>
    public void SaveQuants()
    {
        Dictionary<string, List<int>> quants = quantPanelController.GetResult();
        foreach (var player in currentViewLevel.playersState)
        {
            player.Value.quants = new List<int>(quants[player.Value.name]);
        }
    }

    /// <summary>
    /// Publishes map and interface resets, then resets memory, victory rows and animations. A
    /// static camera goes back to its default target, and any other setting follows the current
    /// player's adapter.
    /// </summary>
    private void ResetLevelView(object value)
    {
        buffer.Notify(keyEvents.on_GamePlay_View_ResetMap, null);
        buffer.Notify(keyEvents.on_GamePlay_View_ResetInterface, null);

        mainMemory.ResetMemory();
        ResetVictoryConditions();
        if (animationsController != null)
        {
            animationsController.ResetAnimations();
        }
        
        if (currentViewLevel.isStaticCamera == 1)
        {
            cameraMove.SetTarget();
        }
        else
        {
            cameraMove.SetTarget(viewGO[currentViewLevel.currentPlayer].transform);
        }
    }

    private void ResetVictoryConditions()
    {
        foreach (VictoryConditionController victoryConditionController in victoryConditionControllers)
        {
            victoryConditionController.Reset();
        }
    }

    /// <summary>
    /// Returns true when main memory reports an empty program, after showing the collected error
    /// text in a message box. Callers can then refuse to start execution.
    /// </summary>
    public bool IsCheckProgrammIsEmpty()
    {
        bool isProgrammEmpty = mainMemory.IsEmptyProgram();
        if (isProgrammEmpty)
        {
            string errorText = "Обнаружены следующие ошибки:\r\n" + mainMemory.errorText;
            UIShowMessage.instance.ShowText("<color=red>Ошибка</color>", errorText);
        }

        return isProgrammEmpty;
    }

    private void ShowMessageGameOver(object value)
    {
        resultControllerWindow.ShowLose();
    }


    /// <summary>
    /// Shows the victory result and, if the level has animations, plays the victory animation.
    /// </summary>
    private void ShowMessageVictory(object value)
    {
        resultControllerWindow.ShowVictory(value);
        if(animationsController != null)
        {
            animationsController.PlayVictoryAnimation();
        }
    }

    /// <summary>
    /// While a level animation is playing, the promocode window is not opened here. Instead the
    /// animation controller is flagged, so it can show the window when it finishes.
    /// </summary>
    private void ShowPromocodeWindow(object value)
    {
        if (animationsController != null && animationsController.IsPlay)
        {
            animationsController.IsShowWindowPromocode = true;
        }
        else
        {
            promocodeWindowController.ShowWindow(null);
        }
    }
    
    private void ShowCertificateWindow(object value)
    {
        certificateWindow.SetActive(true);
    }

    private void ShowMessageNoConnectionVictory(object value)
    {
        resultControllerWindow.ShowNoConnectionVictory();
    }

    private void LogsUnlock(object value)
    {
    }

    private void LogsLock(object value)
    {
    }

    //отображение элементов в соответствии с доступом

    private void ShowCodeText()
    {
    }

    /// <summary>
    /// Gives the current player's variable storage the player id, then points the variable panel at
    /// that player's memory and at main memory.
    /// </summary>
    private void UpdateVariablePanel()
    {
        Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.VariableStorage variableStorage =
            currentViewLevel.GetCurrentPlayerState().currentMemory.GetVariableStorage();
        variableStorage.SetPlayerId(currentViewLevel.currentPlayer);
        _variableController.SetMemory(currentViewLevel.GetCurrentPlayerState().currentMemory, mainMemory);
    }

    /// <summary>
    /// Shows one task-tree sprite per condition, up to three. For example, two conditions show the
    /// first two sprites and hide the third. It rebuilds the rows and the
    /// victoryConditionControllers list in condition order, and each row is a third of the view's
    /// height.
    /// </summary>
    private void UpdateVictoryConditionScrollView(List<IVictoryCondition> data)
    {
        taskTreeSpriteOne.SetActive(data.Count >= 1);
        taskTreeSpriteTwo.SetActive(data.Count >= 2);
        taskTreeSpriteThree.SetActive(data.Count >= 3);
        victoryConditionControllers = new List<VictoryConditionController>();
        UIBuilderCur.ClearScrollView(ScrollViewVictoryCondition);
        for (int i = 0; i < data.Count; i++)
        {
            GameObject CaptionPanelVictoryCondition = UIBuilderCur.DrawPanel(0.1f, 0.1f, 0.9f, 0.9f,
                ScrollViewVictoryCondition,
                "GamePlay_ScrollViewVictoryCondition_Line_Panel");
            GameObject CaptionTextRequired = UIBuilderCur.DrawText(0.1f, 0f, 1f, 1f,
                data[i].getDescription(), CaptionPanelVictoryCondition, "Untagged", Color.white,
                FontStyle.Normal, "GamePlay_ScrollViewVictoryCondition_Line_Description", 17,
                TextAnchor.MiddleLeft);
            GameObject CaptionTextCurrent = UIBuilderCur.DrawText(0f, 0f, 0.1f, 1f, string.Empty,
                CaptionPanelVictoryCondition, "Untagged", Color.white,
                FontStyle.Normal, "GamePlay_ScrollViewVictoryCondition_Line_Process", 17, TextAnchor.MiddleCenter);
            VictoryConditionController temp = CaptionPanelVictoryCondition.AddComponent<VictoryConditionController>();
            temp.Initial(CaptionTextCurrent.GetComponent<Text>(), data[i].getRequired(),
                CaptionTextRequired.GetComponent<Text>());
            temp.Reset();
            victoryConditionControllers.Add(temp);
            UIBuilderCur.AddElementInScrollView(ScrollViewVictoryCondition,
                CaptionPanelVictoryCondition, 1, 0.33333333f);
        }
    }

    /// <summary>
    /// Rebuilds the player selector with one element per player, keyed by the same key used in
    /// playersState.
    /// </summary>
    private void UpdateSelectedPlayersScrollView(Dictionary<string, ViewPlayer> viewPlayers)
    {
        selectedPlayersController.ClearChilds();
        foreach (var viewPlayer in viewPlayers)
        {
            GameObject CaptionPanelSelectedPlayerNameI = UIBuilderCur.DrawPanel(0.1f, 0.1f, 0.9f, 0.9f,
                null,
                "GamePlay_ScrollSelectedPlayers_Line_Panel");
            ScrollControllerSelectedPlayersElement
                controllerCaption = CaptionPanelSelectedPlayerNameI.AddComponent<ScrollControllerSelectedPlayersElement>();
            controllerCaption.Initial(this, viewPlayer.Value, selectedPlayersController);
            selectedPlayersController.AddChild(viewPlayer.Key, ref controllerCaption);
        }
    }

    /// <summary>
    /// Applies config while the window is active. The time scale is speedAnimation + 1, so 2 gives
    /// 3×, and the camera is orthographic unless the isometric option is on. Toggling the camera
    /// off and on applies the change. Online modes restart the ping, repeating every speedAnimation
    /// + 1 seconds.
    /// </summary>
    public void RefreshConfigs(object value = null)
    {
        if (ActiveObjects)
        {
            Time.timeScale = Configs.GetParametr<int>("speedAnimation") + 1;

            ShowSkyBox();
            Camera camera = Camera.main;
            camera.orthographic = !Configs.GetParametr<bool>("isometricCameraActive");
            camera.enabled = false;
            camera.enabled = true;

            
            bool terrainActive = Configs.GetParametr<bool>("terrainActive");
            if (_terrain != null)
            {
                _terrain.SetActive(terrainActive);
            }

            if (GameManager.DataChannel.CurrentTypeGameMode != TypeGameMode.Offline)
            {
                NetworkManager.GetInstance().CancelInvoke();
                NetworkManager.GetInstance().InvokeRepeating("SendPing", 0f,
                    Configs.GetParametr<int>("speedAnimation") + 1);
            }
        }
    }

    /// <summary>
    /// Switches the code language from config, redraws the current player's code if their panel
    /// exists, and updates the code title and the tooltip dictionary.
    /// </summary>
    public void RefreshCode(object value)
    {
        string codeLanguage = Configs.GetParametr<string>("CodeLanguage");
        Language.ChangeLanguage(codeLanguage);
        if (arrayPanelsMenagers != null && arrayPanelsMenagers.ContainsKey(currentViewLevel.currentPlayer))
        {
            arrayPanelsMenagers[currentViewLevel.currentPlayer].ShowCodeText();
        }

        RefreshCodeTitle();
        UIBuilderCur.UpdateTitelesDictionary();
    }

    public void RefreshCodeTitle()
    {
        // The title shows the current language name in parentheses after the fixed label.
        textTitleCode.GetComponent<Text>().text = $"Исходный код ({Language.GetLanguageName()})";
    }

    /// <summary>
    /// Keeps the window's active state and the ActiveObjects flag together. Other code should call
    /// this instead of activating gamePlayWindow directly.
    /// </summary>
    private void SetActive(bool active)
    {
        gamePlayWindow.SetActive(active);
        ActiveObjects = active;
    }
    
    /// <summary>
    /// Turns the roof on when the camera is farther than 20 and off otherwise. For example, a
    /// distance of 25 shows the roof and 20 hides it. It does nothing when the level has no
    /// visible-group controller.
    /// </summary>
    private void RefreshRoofCamera()
    {
        if (cameraMove.distance > 20)
        {
            if(visibleGroupController != null)
            {
                visibleGroupController.ActiveRoof(true);
            }
        }
        else
        {
            if (visibleGroupController != null)
            {
                visibleGroupController.ActiveRoof(false);
            }
        }
    }

    /// <summary>
    /// Requires memoryUiAtlas, which Initial loads before building the UI.
    /// </summary>
    private Sprite GetSpriteFromAtlas(string name)
    {
        return memoryUiAtlas.GetSprite(name);
    }
    
    /// <summary>
    /// Rechecks the roof against the camera distance every frame, so zooming updates it.
    /// </summary>
    public void Update()
    {
        RefreshRoofCamera();
    }
}
