/*
 * Recreates in code the object graph of the level-constructor scene. It creates each GameObject
 * and adds the UI components, assigns them to the public and serialized fields of
 * MainControllerConstructor and the helper controllers, and subscribes their handlers to the
 * controls' events. Build runs synchronously, so every reference is in place before Unity calls
 * Start on the added components. Ui, Field, DropList, Scroll and AddButton create the smallest
 * child hierarchy each UI component needs. SetField fills private fields through reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using Constructor;
using DefaultNamespace.Game_States.Game_Play.View.Environment;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The level constructor's scene "Constructor" as Unity's editor made it: the root objects, the components of the
// inspector fields that MainControllerConstructor and its helpers read, those fields' values and the events of
// the toggles, lists, inputs and buttons that the fields name. No layout. The other buttons' public methods are
// reached with the console's "send NAME METHOD". Registered in Scenes.Register.
public static class ConstructorScene
{
    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        // The MainCamera tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var targetCubeGroup = new GameObject("TargetCubeGroup");
        // Only a MeshRenderer is added, with no mesh; the object is handed to
        // main.targetCubeGroup.
        targetCubeGroup.AddComponent<MeshRenderer>();

        var canvas = Ui("Canvas", null);
        // The canvas is a root object because Ui gets a null parent; every UI object below is
        // created under it.
        canvas.AddComponent<Canvas>();

        var messagePanel = Ui("MessagePanel", canvas);
        var messageText = Ui("MessageText", messagePanel).AddComponent<Text>();
        // The message panel starts hidden, after its text child has been created.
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
        // The group keeps exactly one edit mode on, starting with Add, so turning one toggle on
        // turns the others off.
        modeAdd.isOn = true;
        modeAdd.group = modeRemove.group = modeEdit.group = editModes;

        var typeSelectPanel = Ui("TypeSelectPanel", canvas);
        var addKinds = typeSelectPanel.AddComponent<ToggleGroup>();
        var reliefButton = Ui("ReliefButton", typeSelectPanel).AddComponent<Toggle>();
        var objectsButton = Ui("ObjectsButton", typeSelectPanel).AddComponent<Toggle>();
        // Same arrangement as the edit modes: relief is on at first, and the group keeps only one
        // of the two kinds on.
        reliefButton.isOn = true;
        reliefButton.group = objectsButton.group = addKinds;
        var typeObject = DropList("TypeObject", typeSelectPanel);

        var propertyPanel = Ui("PropertyPanel", canvas);
        var propertyScroll = Scroll("PropertyScroll", propertyPanel);
        var hierarchyScroll = Scroll("HierarchyScroll", canvas);
        var deleteButton = Ui("DeleteButton", canvas);
        // Only the Button component is added here. Its click is wired to main.DeleteSelecteObject
        // near the end, once main exists.
        deleteButton.AddComponent<Button>();

        // GroupController.Start must run before MainControllerConstructor.Start (GroupController.instance)
        var groups = Ui("Groups", canvas).AddComponent<GroupController>();
        groups.ddGroup = DropList("GroupList", groups.gameObject);
        groups.tgModify = Ui("ModifyGroup", groups.gameObject).AddComponent<Toggle>();
        // This input sits under Groups but is passed to main's private field selectedGroupInput.
        var selectedGroups = Field("SelectedGroups", groups.gameObject);

        var openFileDialog = Ui("OpenFileDialog", canvas).AddComponent<OpenFileDialogController>();
        // "scroll" names a private field. If the name is wrong, GetField returns null and SetValue
        // throws NullReferenceException.
        SetField(openFileDialog, "scroll", Scroll("FileScroll", openFileDialog.gameObject));

        var helpSlides = Ui("HelpSlides", canvas).AddComponent<HelpSlidesController>();
        var slides = helpSlides.gameObject;
        var rotate = DropList("RotateList", slides, "0", "1", "2");
        // The options are the enum names in the order Enum.GetNames returns them, which is sorted
        // by underlying value.
        var typeSlide = DropList("TypeSlideList", slides, System.Enum.GetNames(typeof(PopupScript.TypeExit)));
        var nextSlide = DropList("NextSlideList", slides);
        var targetObject = DropList("TargetObjectList", slides);
        var slideText = Field("SlideText", slides);
        var slideTextMobile = Field("SlideTextMobile", slides);
        SetField(helpSlides, "scroll", Scroll("SlidesScroll", slides));
        // Each button gets its click handler here and is also stored in one of the controller's
        // private fields.
        SetField(helpSlides, "addButton", AddButton("NewSlide", slides, helpSlides.NewSlide));
        SetField(helpSlides, "deleteButton", AddButton("DeleteSlide", slides, helpSlides.DeleteSlide));
        SetField(helpSlides, "saveButton", AddButton("CloseSlides", slides, helpSlides.Close));
        SetField(helpSlides, "rotateDropdown", rotate);
        SetField(helpSlides, "typeSlideDropdown", typeSlide);
        SetField(helpSlides, "nextSlide", nextSlide);
        SetField(helpSlides, "targetObject", targetObject);
        SetField(helpSlides, "titleTargetObject", Ui("TargetObjectTitle", slides).AddComponent<Text>());
        SetField(helpSlides, "dialogText", slideText);
        SetField(helpSlides, "dialogTextMobile", slideTextMobile);
        helpSlides.eventSlides = Field("EventSlides", slides);
        helpSlides.DDButtonMouseClick = DropList("MouseButtonList", slides, System.Enum.GetNames(typeof(PopupScript.ButtonsClickMouse)));
        // The value each event passes is discarded because these refresh handlers take no
        // argument.
        rotate.onValueChanged.AddListener(index => helpSlides.RefreshRotateDialog());
        typeSlide.onValueChanged.AddListener(index => helpSlides.RefreshTypeSlide());
        nextSlide.onValueChanged.AddListener(index => helpSlides.RefreshNextSlide());
        targetObject.onValueChanged.AddListener(index => helpSlides.RefreshTargetObject());
        helpSlides.DDButtonMouseClick.onValueChanged.AddListener(index => helpSlides.RefreshButtonMouseClick());
        slideText.onValueChanged.AddListener(text => helpSlides.RefreshDialogText());
        slideTextMobile.onValueChanged.AddListener(text => helpSlides.RefreshDialogTextMobile());
        // The object is deactivated after wiring, so any Awake or Start on HelpSlidesController
        // waits until it is first activated.
        slides.SetActive(false);

        var levelParameters = Ui("LevelParameters", canvas).AddComponent<ParametrsLevelController>();
        // The two options come in a fixed order: index 0 is "nextListId" and index 1 is
        // "byPosition".
        levelParameters.ddTypeTransition = DropList("TypeTransitionList", levelParameters.gameObject, "nextListId", "byPosition");
        levelParameters.ifNextLevel = Field("NextLevel", levelParameters.gameObject);
        levelParameters.ifExitPoint = Field("ExitPoint", levelParameters.gameObject);
        levelParameters.ddTypeTransition.onValueChanged.AddListener(index => levelParameters.OnChangeTypeTransition());
        AddButton("AddExitPoint", levelParameters.gameObject, levelParameters.AddExitPoint);

        var environment = Ui("GlobalLevelConfig", canvas).AddComponent<GlobalLevelConfigController>();
        // Loads every Environment asset from the Resources path "Environments"; if there are none,
        // the array is empty.
        environment.Environments = Resources.LoadAll<Environment>("Environments");
        environment.EnvTypeDropdown = DropList("EnvironmentList", environment.gameObject);
        environment.useTerrainToggle = Ui("UseTerrain", environment.gameObject).AddComponent<Toggle>();
        environment.useSkyboxToggle = Ui("UseSkybox", environment.gameObject).AddComponent<Toggle>();
        // These handlers are bound as method groups because they accept the value the event sends
        // (an int index or a bool).
        environment.EnvTypeDropdown.onValueChanged.AddListener(environment.SetEnvironment);
        environment.useTerrainToggle.onValueChanged.AddListener(environment.SetTerrain);
        environment.useSkyboxToggle.onValueChanged.AddListener(environment.SetSkybox);

        // The main controller is a root object outside the canvas. It is created after all
        // controls so every field can be assigned in one place.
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
        // This is the only private field of main that is filled here.
        SetField(main, "selectedGroupInput", selectedGroups);

        // Events wired in the inspector
        foreach (var mode in new[] { modeAdd, modeRemove, modeEdit })
            mode.onValueChanged.AddListener(on => main.OnRefreshTypeEditMode());
        // Only reliefButton is listened to. Because the two toggles are grouped, choosing objects
        // also turns relief off and fires this listener.
        reliefButton.onValueChanged.AddListener(on => main.RefreshTypeCreate());
        typeObject.onValueChanged.AddListener(index => main.OnRefreshTypeObject());
        staticCamera.onValueChanged.AddListener(on => main.RefreshStaticCamera());
        deleteButton.GetComponent<Button>().onClick.AddListener(main.DeleteSelecteObject);
        groups.ddGroup.onValueChanged.AddListener(index => groups.SelectedGroup());
        groups.tgModify.onValueChanged.AddListener(on => groups.On_Modify());
        // The OpenFile button is placed on the canvas, so it stays usable while the dialog object
        // is hidden.
        AddButton("OpenFile", canvas, openFileDialog.Show);
        AddButton("OpenButton", openFileDialog.gameObject, openFileDialog.OpenFile);
        AddButton("InLevelButton", openFileDialog.gameObject, openFileDialog.InLevel);
        AddButton("CloseButton", openFileDialog.gameObject, openFileDialog.CloseDialog);
        // The dialog is hidden last, after all its buttons have been created.
        openFileDialog.gameObject.SetActive(false);
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        // Created with a RectTransform so it works as a UI object. SetParent with
        // worldPositionStays false keeps the local values unchanged.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static InputField Field(string name, GameObject parent)
    {
        var field = Ui(name, parent).AddComponent<InputField>();
        // The InputField needs a textComponent to show its text, so a child named "Text" is
        // created for it.
        field.textComponent = Ui("Text", field.gameObject).AddComponent<Text>();
        return field;
    }

    private static Dropdown DropList(string name, GameObject parent, params string[] options)
    {
        var list = Ui(name, parent).AddComponent<Dropdown>();
        list.captionText = Ui("Label", list.gameObject).AddComponent<Text>();
        // Unity's default Dropdown: the hidden list "Template" with its "Item" and the item's "Item Label"
        var template = Scroll("Template", list.gameObject);
        var item = Ui("Item", template.content.gameObject).AddComponent<Toggle>();
        list.itemText = Ui("Item Label", item.gameObject).AddComponent<Text>();
        list.template = (RectTransform)template.transform;
        // The template is kept inactive so only the clones the Dropdown makes become visible.
        template.gameObject.SetActive(false);
        list.AddOptions(new List<string>(options));
        return list;
    }

    private static ScrollRect Scroll(string name, GameObject parent)
    {
        var scroll = Ui(name, parent).AddComponent<ScrollRect>();
        // The viewport is a child of the scroll object and the content a child of the viewport,
        // the nesting that ScrollRect expects.
        scroll.viewport = (RectTransform)Ui("Viewport", scroll.gameObject).transform;
        scroll.content = (RectTransform)Ui("Content", scroll.viewport.gameObject).transform;
        return scroll;
    }

    private static Button AddButton(string name, GameObject parent, UnityAction onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // A [SerializeField] field, as Unity fills it when it loads the scene
    private static void SetField(object target, string field, object value)
    {
        // Only non-public instance fields declared on the runtime type are found. A public field,
        // or a private field of a base class, makes GetField return null.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
