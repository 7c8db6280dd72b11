using System.Reflection;
using Constructor;
using DefaultNamespace.Game_States.Game_Play.View.Environment;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Сцена "Constructor" (конструктор уровней), как её собрал редактор Unity: корневые объекты, компоненты
/// полей инспектора MainControllerConstructor и его помощников, назначения этих полей и события кнопок,
/// переключателей и списков (без раскладки). Регистрация: StandInPlayer.RegisterScene("Constructor", ConstructorScene.Build).
/// </summary>
public static class ConstructorScene
{
    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var targetCubeGroup = new GameObject("TargetCubeGroup");
        targetCubeGroup.AddComponent<MeshRenderer>();

        var canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();

        var messagePanel = Ui("MessagePanel", canvas);
        var messageText = Ui("MessageText", messagePanel).AddComponent<Text>();
        messagePanel.SetActive(false);
        var infoText = Ui("InfoText", canvas).AddComponent<Text>();
        var nameLevel = Field("NameLevel", canvas);
        var accessTools = Field("AccessTools", canvas);
        var accessToolsList = DropList("AccessToolsList", canvas);
        var staticCamera = Ui("StaticCamera", canvas).AddComponent<Toggle>();

        var editModes = Ui("EditMode", canvas).AddComponent<ToggleGroup>();
        var modeAdd = Ui("ModeAdd", editModes.gameObject).AddComponent<Toggle>();
        var modeRemove = Ui("ModeRemove", editModes.gameObject).AddComponent<Toggle>();
        var modeEdit = Ui("ModeEdit", editModes.gameObject).AddComponent<Toggle>();
        modeAdd.isOn = true;
        modeAdd.group = modeRemove.group = modeEdit.group = editModes;

        var typeSelectPanel = Ui("TypeSelectPanel", canvas);
        var addKinds = typeSelectPanel.AddComponent<ToggleGroup>();
        var reliefButton = Ui("ReliefButton", typeSelectPanel).AddComponent<Toggle>();
        var objectsButton = Ui("ObjectsButton", typeSelectPanel).AddComponent<Toggle>();
        reliefButton.isOn = true;
        reliefButton.group = objectsButton.group = addKinds;
        var typeObject = DropList("TypeObject", typeSelectPanel);

        var propertyPanel = Ui("PropertyPanel", canvas);
        var propertyScroll = Scroll("PropertyScroll", propertyPanel);
        var hierarchyScroll = Scroll("HierarchyScroll", canvas);
        var deleteButton = Ui("DeleteButton", canvas);
        deleteButton.AddComponent<Button>();

        // Start групп должен пройти раньше Start главного контроллера (GroupController.instance)
        var groups = Ui("Groups", canvas).AddComponent<GroupController>();
        groups.ddGroup = DropList("GroupList", groups.gameObject);
        groups.tgModify = Ui("ModifyGroup", groups.gameObject).AddComponent<Toggle>();
        var selectedGroups = Field("SelectedGroups", groups.gameObject);

        var openFileDialog = Ui("OpenFileDialog", canvas).AddComponent<OpenFileDialogController>();
        SetField(openFileDialog, "scroll", Scroll("FileScroll", openFileDialog.gameObject));

        var helpSlides = Ui("HelpSlides", canvas).AddComponent<HelpSlidesController>();
        SetField(helpSlides, "scroll", Scroll("SlidesScroll", helpSlides.gameObject));
        SetField(helpSlides, "addButton", Ui("NewSlide", helpSlides.gameObject).AddComponent<Button>());
        SetField(helpSlides, "deleteButton", Ui("DeleteSlide", helpSlides.gameObject).AddComponent<Button>());
        SetField(helpSlides, "saveButton", Ui("CloseSlides", helpSlides.gameObject).AddComponent<Button>());
        SetField(helpSlides, "rotateDropdown", DropList("RotateList", helpSlides.gameObject));
        SetField(helpSlides, "typeSlideDropdown", DropList("TypeSlideList", helpSlides.gameObject));
        SetField(helpSlides, "nextSlide", DropList("NextSlideList", helpSlides.gameObject));
        SetField(helpSlides, "targetObject", DropList("TargetObjectList", helpSlides.gameObject));
        SetField(helpSlides, "titleTargetObject", Ui("TargetObjectTitle", helpSlides.gameObject).AddComponent<Text>());
        SetField(helpSlides, "dialogText", Field("SlideText", helpSlides.gameObject));
        SetField(helpSlides, "dialogTextMobile", Field("SlideTextMobile", helpSlides.gameObject));
        helpSlides.eventSlides = Field("EventSlides", helpSlides.gameObject);
        helpSlides.DDButtonMouseClick = DropList("MouseButtonList", helpSlides.gameObject);
        helpSlides.gameObject.SetActive(false);

        var levelParameters = Ui("LevelParameters", canvas).AddComponent<ParametrsLevelController>();
        levelParameters.ddTypeTransition = DropList("TypeTransitionList", levelParameters.gameObject);
        levelParameters.ddTypeTransition.AddOptions(new System.Collections.Generic.List<string> { "nextListId", "byPosition" });
        levelParameters.ifNextLevel = Field("NextLevel", levelParameters.gameObject);
        levelParameters.ifExitPoint = Field("ExitPoint", levelParameters.gameObject);

        var environment = Ui("GlobalLevelConfig", canvas).AddComponent<GlobalLevelConfigController>();
        environment.Environments = new Environment[0];
        environment.EnvTypeDropdown = DropList("EnvironmentList", environment.gameObject);
        environment.useTerrainToggle = Ui("UseTerrain", environment.gameObject).AddComponent<Toggle>();
        environment.useSkyboxToggle = Ui("UseSkybox", environment.gameObject).AddComponent<Toggle>();

        var main = new GameObject("MainController").AddComponent<MainControllerConstructor>();
        main.if_accessTools = accessTools;
        main.DD_SelectedAccessTools = accessToolsList;
        main.messagePanel = messagePanel;
        main.messagePanel_text = messageText;
        main.tgStaticCamera = staticCamera;
        main.helpSlidesController = helpSlides;
        main.parametrsLevelController = levelParameters;
        main.openFileDialog = openFileDialog;
        main.ifNameLevel = nameLevel;
        main.info_text = infoText;
        main.ddTypeEditModeCreate = modeAdd;
        main.ddTypeEditModeDelete = modeRemove;
        main.ddTypeEditModeSelected = modeEdit;
        main.ddTypeEditModeToggleGroup = editModes;
        main.typeSelectObjectPanel = typeSelectPanel;
        main.propertyPanel = propertyPanel;
        main.ddTypeObject = typeObject;
        main.canvas = canvas.GetComponent<Canvas>();
        main.scroll = propertyScroll;
        main.HierarchyScroll = hierarchyScroll;
        main.buttonDelete = deleteButton;
        main.ReliefButton = reliefButton;
        main.ObjectsButton = objectsButton;
        main.targetCubeGroup = targetCubeGroup;
        SetField(main, "selectedGroupInput", selectedGroups);

        // События, назначенные в инспекторе
        foreach (var mode in new[] { modeAdd, modeRemove, modeEdit })
            mode.onValueChanged.AddListener(on => main.OnRefreshTypeEditMode());
        reliefButton.onValueChanged.AddListener(on => main.RefreshTypeCreate());
        typeObject.onValueChanged.AddListener(index => main.OnRefreshTypeObject());
        staticCamera.onValueChanged.AddListener(on => main.RefreshStaticCamera());
        deleteButton.GetComponent<Button>().onClick.AddListener(main.DeleteSelecteObject);
        groups.ddGroup.onValueChanged.AddListener(index => groups.SelectedGroup());
        groups.tgModify.onValueChanged.AddListener(on => groups.On_Modify());
        AddButton("OpenFile", canvas, openFileDialog.Show);
        AddButton("OpenButton", openFileDialog.gameObject, openFileDialog.OpenFile);
        AddButton("InLevelButton", openFileDialog.gameObject, openFileDialog.InLevel);
        AddButton("CloseButton", openFileDialog.gameObject, openFileDialog.CloseDialog);
        openFileDialog.gameObject.SetActive(false);
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static InputField Field(string name, GameObject parent)
    {
        var field = Ui(name, parent).AddComponent<InputField>();
        field.textComponent = Ui("Text", field.gameObject).AddComponent<Text>();
        return field;
    }

    private static Dropdown DropList(string name, GameObject parent)
    {
        var list = Ui(name, parent).AddComponent<Dropdown>();
        list.captionText = Ui("Label", list.gameObject).AddComponent<Text>();
        return list;
    }

    private static ScrollRect Scroll(string name, GameObject parent)
    {
        var scroll = Ui(name, parent).AddComponent<ScrollRect>();
        scroll.viewport = (RectTransform)Ui("Viewport", scroll.gameObject).transform;
        scroll.content = (RectTransform)Ui("Content", scroll.viewport.gameObject).transform;
        return scroll;
    }

    private static void AddButton(string name, GameObject parent, UnityAction onClick)
    {
        Ui(name, parent).AddComponent<Button>().onClick.AddListener(onClick);
    }

    // Поле с [SerializeField], как его заполняет загрузка сцены Unity
    private static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
