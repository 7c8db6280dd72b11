/*
 * Builds the main menu at runtime through UIBuilder and wires its buttons. The menu has a
 * background, login and password fields with a remember-me toggle stored through Configs, and
 * buttons for online login, demo, token entry, group login, settings and exit. It also has a
 * banner, a token-entry overlay and a group-selection overlay. Initial must run first: it loads
 * the sprites, creates mainMenuWindow and the UIObjects list that Show, Clear and SetActive use,
 * attaches the authorization controllers with the shared IBuffer and their event keys, and leaves
 * everything hidden. Update watches for F2 and runs CreateLandCSV, which turns a
 * semicolon-separated grid file into one command string saved as a level text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Scripts.UIScripte;
using Assets.Scripts.UIScripte.ServerMessages;
using DefaultNamespace;

using GalbeVia;

using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

using Image = UnityEngine.UI.Image;
using Scrollbar = UnityEngine.UI.Scrollbar;
using Slider = UnityEngine.UI.Slider;
using Text = UnityEngine.UI.Text;
using Toggle = UnityEngine.UI.Toggle;

/// <summary>
/// Implements IView through Show and Clear, which only toggle the window built once by Initial.
/// </summary>
public class UIMainMenu : MonoBehaviour, IView {
    /// <summary>
    /// Set in Initial, so it refers to the most recently initialized menu and is null before any
    /// Initial call.
    /// </summary>
    public static UIMainMenu instance;
    private readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(UIMainMenu).Name);
    /// <summary>
    /// Tracks the visibility last applied by SetActive, so Show and Clear only toggle the objects
    /// when the state actually changes.
    /// </summary>
    private bool ActiveObjects;
    /// <summary>
    /// Kept from Initial and passed by reference to the controllers attached to the login buttons.
    /// </summary>
    private IBuffer buffer;
    /// <summary>
    /// The login, password and token fields are handed by reference to OnlineController and
    /// TokenAuthorizationController, which read the entered values from them.
    /// </summary>
    private GameObject loginInput;
    private GameObject passwordInput;
    private GameObject tokenInput;

    private GameObject mainMenuWindow;

    /// <summary>
    /// Assigned in Initial; Show reaches the OfflineController attached to offlineButton to press
    /// it programmatically.
    /// </summary>
    public GameObject onlineButton;
    public GameObject offlineButton;

    /// <summary>
    /// Both overlay panels are children of mainMenuWindow, so hiding the window hides them too;
    /// their own visibility is switched by the button listeners.
    /// </summary>
    public GameObject mainMenu_ChampionshipWindowPanel;
    public GameObject mainMenu_GroupAuthWindowPanel;

    /// <summary>
    /// Filled once in Initial from the Resources "Sprites" folder; getSpriteByName only searches
    /// this array.
    /// </summary>
    private Sprite[] sprites;
    /// <summary>
    /// Receives only mainMenuWindow, so SetActive toggles the whole menu tree through that single
    /// root.
    /// </summary>
    private List<GameObject> UIObjects;

    public UIMainMenu() {
    }

    /// <summary>
    /// Builds the entire menu. The order matters: sprites must load before any getSpriteByName
    /// call, the tile prefab is deactivated only after GroupAuthController gets it, and the final
    /// SetActive(false) needs UIObjects to already hold the window.
    /// </summary>
    public void Initial(ref UIBuilder UIbuilder, ref IBuffer buffer) {
        this.buffer = buffer;
        this.UIObjects = new List<GameObject>();

        instance = this;
        // Positions throughout are fractions of the parent, with 0,0,1,1 used for elements that
        // cover their whole parent, as this root panel does.
        this.mainMenuWindow = UIbuilder.DrawPanel(0, 0, 1, 1, null);
        this.mainMenuWindow.name = "MainMenuWindow";

        // Each getSpriteByName call below returns null for a name absent from this folder, and
        // that null is passed straight on to the drawing calls.
        this.sprites = Resources.LoadAll<Sprite>("Sprites");

        var BackgroundInputs = this.getSpriteByName("Zalivka_okna_1");
        var MainBackground = this.getSpriteByName("MainBackground");
        var logo = this.getSpriteByName("logo");

        var FonRamki = this.getSpriteByName("Ramka_okna_1");

        // Instruction text shown in the token overlay; it sits in the same rectangle as the
        // overlay title and the error text.
        string welcomeString =
            @"Введите полученный токен, чтобы войти в игру. Токен вы можете получить у вашего преподавателя.";

        UIbuilder.DrawImage(0, 0, 1, 1, MainBackground, this.mainMenuWindow, Color.white, false, "MainMenu_Background");
        UIbuilder.DrawImage(0, 0, 1, 1, logo, this.mainMenuWindow, Color.white, false, "MainMenu_Logo");

        UIbuilder.DrawText(0.6263632f, 0.0826494f, 0.7910749f, 0.1336406f,
            "Версия " + Configs.versionApplication, this.mainMenuWindow, null, Color.white, FontStyle.Normal,
            "MainMenu_InfoPanel_Version_Text", 17, TextAnchor.MiddleRight);

        // Kept in a variable because a click trigger that opens the project website is attached to
        // it near the end of Initial.
        GameObject AuthorText = UIbuilder.DrawText(0.6263632f, 0f, 1f, 0.0826494f,
            "Все права защищены www.edu-studio.example", this.mainMenuWindow, null, Color.white, FontStyle.Normal,
            "MainMenu_InfoPanel_Author_Text", 17, TextAnchor.MiddleRight);

       UIbuilder.DrawImage(0.469f, 0.5472711f, 0.9519899f, 1 - 0.0321057f, this.getSpriteByName("logo_enot"),
           this.mainMenuWindow, Color.white, false, "MainMenu_InfoPanel_Logo_Enot");

        // This frame is the parent of the input panel, so every login control below is laid out
        // inside its bounds rather than the full screen.
        GameObject FonMenu = UIbuilder.DrawImage(0.05f, 0.05f, 0.4129783f, 19f / 20f, FonRamki, this.mainMenuWindow,
            Color.white, false, "MainMenu_Frame");

        // The recovered-sessions page is created hidden; CreateTestButtons takes it as the panel
        // its LocalSessions button reveals.
        GameObject csPanel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RecoveredSessions/MainMenu_RecoveredSessionsPage"), mainMenuWindow.transform);
        csPanel.SetActive(false);

        GameObject BackGroundMenu = UIbuilder.DrawImage(0, 0, 1, 1, BackgroundInputs, FonMenu,
            UIBuilder.getColorRGB(127, 127, 127, 127), false, "MainMenu_Frame_Background");

        var PanelMenu = UIbuilder.DrawPanel(0, 0, 1, 1, FonMenu);
        PanelMenu.name = "MainMenu_InputPanel";
        UIbuilder.DrawText(0.05f, 0.8910432f, 0.303052f, 0.95f, "Главное меню", PanelMenu, "Untagged", Color.white,
            FontStyle.Normal, "MainMenu_Title", 27);

        string loginText = string.Empty;
        string passwordText = string.Empty;

        // With remember-me on, the stored login and password prefill the fields; otherwise both
        // start empty.
        if (Configs.GetParametr<bool>("rememberMeActive")) {
            loginText = Configs.GetParametr<string>("loginRememberMeActive");
            passwordText = Configs.GetParametr<string>("passwordRememberMeActive");
        }

        this.loginInput = UIbuilder.DrawInputField(0.05f, 0.82f, 0.95f, 0.92f, loginText, "Логин", Color.white, false,
            PanelMenu, name: "MainMenu_LoginInputField");
        this.passwordInput = UIbuilder.DrawInputField(0.05f, 0.68f, 0.95f, 0.78f, passwordText, "Пароль", Color.white,
            true, PanelMenu, name: "MainMenu_PasswordInputField");

        GameObject verticalLayoutGameObject = UIbuilder.DrawVerticalLayout(PanelMenu);
        verticalLayoutGameObject.name = "MainMenu_Vertical_Layout";


        // The toggle and its label share the row from 0.5876326 to 0.6676326 (0.6676326 minus
        // 0.08), just under the password field, which ends at 0.68.
        GameObject toggleRememberMeGameObject = UIbuilder.DrawToggle(0.05f,
            0.6676326f-0.08f, 0.15f, 0.6676326f, Configs.GetParametr<bool>("rememberMeActive"), PanelMenu);
        toggleRememberMeGameObject.name = "MainMenu_Toggle_Remember_Me";

        GameObject toggleTextGameObject = UIbuilder.DrawText(0.1793867f, 0.6676326f - 0.08f, 0.95f, 0.6676326f,
                            "Запомнить меня", PanelMenu, "Untagged", Color.white, FontStyle.Normal,
                            "MainMenu_Toggle_Remember_Me_Text", 25);

        // Stores the toggle state on every change. Turning it off also erases the stored login and
        // password; this listener only clears them and never writes them.
        toggleRememberMeGameObject.GetComponent<Toggle>().onValueChanged.AddListener(data => {
            Configs.SetParametr("rememberMeActive", data);

            if (!data) {
                Configs.SetParametr("loginRememberMeActive", string.Empty);
                Configs.SetParametr("passwordRememberMeActive", string.Empty);
            }
        });

        // The authorization frame (x 0.05 to 0.7) and the group frame (x 0.72 to 0.95) share one
        // row from y 0.47 to 0.57, below the remember-me row.
        GameObject authorization_Frame_Window = UIbuilder.DrawImage(0.05f, 0.68f - 0.21f, 0.7f, 0.68f - 0.11f,
            this.getSpriteByName("Frame_buttons"), PanelMenu, Color.white, false, "MainMenu_Authorization_Frame");
        
        GameObject groupAuth_Frame_Window = UIbuilder.DrawImage(0.72f, 0.68f - 0.21f, 0.95f, 0.68f - 0.11f,
            this.getSpriteByName("Frame_buttons"), PanelMenu, Color.white, false, "MainMenu_GroupAuth_Frame");

        GameObject offlineWindow = UIbuilder.DrawImage(0.05f, 0.35f, 0.95f, 0.45f, this.getSpriteByName("Frame_buttons"),
            PanelMenu, Color.white, false, "MainMenu_Offline_Frame");

        GameObject testCaseWindow = UIbuilder.DrawImage(0.05f, 0.05f, 0.95f, 0.15f, this.getSpriteByName("Frame_buttons"),
            PanelMenu, Color.white, false, "MainMenu_TestCase_Frame");

        GameObject settingsWindow = UIbuilder.DrawImage(0.05f, 0.1735304f, 0.95f, 0.2735304f, this.getSpriteByName("Frame_buttons"),
            PanelMenu, Color.white, false, "MainMenu_Settings_Frame");

        GameObject exitWindow = UIbuilder.DrawImage(0.05f, 0.05f , 0.95f,
            0.15f, this.getSpriteByName("Frame_buttons"), PanelMenu, Color.white, false, "MainMenu_Exit_Frame");

        // Each frame above gets a button filling it completely (0,0,1,1), so the frame rectangles
        // set the button layout.
        this.onlineButton = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, "Авторизация", authorization_Frame_Window, FontStyle.Normal,
            "MainMenu_Button_Input", 25, TextAnchor.MiddleCenter, Color.black);

        // The group button has no caption; the group icon drawn inside it at 10% to 90% of each
        // side serves as its label.
        GameObject groupAuth_Window = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, string.Empty, groupAuth_Frame_Window, FontStyle.Normal,
            "MainMenu_Button_GroupAuth", 25, TextAnchor.MiddleCenter, Color.black);

        GameObject groupAuth_image =
            UIbuilder.DrawImage(0.1f, 0.1f, 0.9f, 0.9f, this.getSpriteByName("Group"),
                groupAuth_Window, UIBuilder.darkGrey, true, "MainMenu_GroupAuth_image", false, false);

        this.offlineButton = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, "Демо", offlineWindow, FontStyle.Normal, "MainMenu_Button_Input_Off",
            25, TextAnchor.MiddleCenter, Color.black);

        GameObject Test_case_Button = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, "Вход по токену", testCaseWindow, FontStyle.Normal, "MainMenu_Button_Test_Case",
            25, TextAnchor.MiddleCenter, Color.black);

        GameObject Support_Button = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, "Настройки", settingsWindow, FontStyle.Normal, "MainMenu_Button_Support",
            25, TextAnchor.MiddleCenter, Color.black);

        GameObject Quit_Button = UIbuilder.DrawButton(0, 0, 1, 1, this.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.orange, "Выйти", exitWindow, FontStyle.Normal, "MainMenu_Button_Exit",
            25, TextAnchor.MiddleCenter, Color.black);

        // The banner belongs to mainMenuWindow rather than to the login frame, so it sits on the
        // right half of the screen.
        var BannerGameObject = UIbuilder.DrawImage(0.43f, 0.61f, 0.98f, 0.91f,
            Resources.Load<Sprite>("Sprites/Banner"), this.mainMenuWindow, Color.white, true, "MainMenu_Banner", false, false);

        var mainMenu_BannerButton = UIbuilder.DrawButton(0.51f, 0.07f, 0.78f, 0.36f,
            Resources.Load<Sprite>("Sprites/BannerButton"), Color.white, Color.yellow, string.Empty,
            BannerGameObject, FontStyle.Normal, "MainMenu_BannerButton", 14);

        // Simple type with preserveAspect keeps the banner button image at its own proportions
        // inside the button rectangle.
        var mainMenu_BannerButtonImage = mainMenu_BannerButton.GetComponent<Image>();
        mainMenu_BannerButtonImage.preserveAspect = true;
        mainMenu_BannerButtonImage.type = Image.Type.Simple;

        // Clicking the banner logs the click and opens a promotional web page in the system
        // browser.
        mainMenu_BannerButton.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Banner clicked");
            Application.OpenURL(
                "http://edu-studio.example/site/course?utm_source=promo&utm_medium=banner&utm_campaign=promo");
        });

        // Full-window overlay for token login; it is built here but hidden near the end of Initial
        // and opened by the token button.
        this.mainMenu_ChampionshipWindowPanel =
            UIbuilder.DrawPanel(0, 0, 1, 1, this.mainMenuWindow);
        this.mainMenu_ChampionshipWindowPanel.name = "mainMenu_ChampionshipWindowPanel";

        // A sprite-less tinted image covers the whole overlay behind the token frame.
        var mainMenu_ChampionshipWindow_BackgroundPanel = UIbuilder.DrawImage(0, 0, 1, 1,
            null, this.mainMenu_ChampionshipWindowPanel, UIBuilder.getColorRGB(1, 1, 1, 127), false,
            "MainMenu_Championship_BackgroundPanel");

        var mainMenu_ChampionshipWindow_Frame = UIbuilder.DrawImage(0.05f, 0.45f,
            0.95f, 0.95f, FonRamki, this.mainMenu_ChampionshipWindowPanel, Color.white, name: "mainMenu_ChampionshipWindowFrame");

        var mainMenu_ChampionshipWindow_BackGround = UIbuilder.DrawImage(0, 0, 1,
            1, BackgroundInputs, mainMenu_ChampionshipWindow_Frame.gameObject, UIBuilder.getColorRGB(127, 127, 127, 255),
            false, "MainMenu_Championship_Background");

        var mainMenu_ChampionshipWindow = UIbuilder.DrawPanel(0, 0, 1, 1,
            mainMenu_ChampionshipWindow_Frame);
        mainMenu_ChampionshipWindow.name = "mainMenu_ChampionshipWindow";

        var mainMenu_ChampionshipLabel = UIbuilder.DrawText(0, 0.8f, 1f, 1, "Вход по токену",
            mainMenu_ChampionshipWindow, "Untagged", Color.white, FontStyle.Normal,
            "mainMenu_ChampionshipLabel", 25);
        UIbuilder.DrawText(0, 0.8f, 1f, 1, welcomeString,
            mainMenu_ChampionshipWindow, "Untagged", Color.white, FontStyle.Normal,
            "mainMenu_ChampionshipString", 25);

        // Red error line that starts empty; nothing in this class writes text into it.
        UIbuilder.DrawText(0, 0.8f, 1f, 1,
            string.Empty,
            mainMenu_ChampionshipWindow, "Untagged", Color.red, FontStyle.Normal,
            "mainMenu_ChampionshipErrorString", 25);

        this.tokenInput = UIbuilder.DrawInputField(0.05f, 0.82f, 0.95f, 0.92f, string.Empty, "Токен", Color.white,
            false, mainMenu_ChampionshipWindow, name: "MainMenu_ChampionshipTokenField");

        var mainMenu_ChampionshipButton_Frame = UIbuilder.DrawImage(0.25f, 0.05f, 0.95f, 0.75f,
            this.getSpriteByName("Frame_buttons"), mainMenu_ChampionshipWindow, Color.white, false, "MainMenu_ChampionshipButton_Frame");

        // The connect and cancel buttons fill the same frame and share one name; the tokenInput
        // listener below keeps only one of them visible based on whether the field has text.
        var mainMenu_ChampionshipButton = UIbuilder.DrawButton(0f, 0f, 1f, 1f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange, UIBuilder.orange, "Подключиться",
            mainMenu_ChampionshipButton_Frame, FontStyle.Normal, "mainMenu_Championship_Button",
            25, TextAnchor.MiddleCenter, Color.black);

        var mainMenu_ChampionshipButtonCancel = UIbuilder.DrawButton(0f, 0f, 1f, 1f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange, UIBuilder.orange, "Отмена",
            mainMenu_ChampionshipButton_Frame, FontStyle.Normal, "mainMenu_Championship_Button",
            25, TextAnchor.MiddleCenter, Color.black);

        // The member-name card sits at the top right of the window (x 0.43 to 0.72, y 0.63 to
        // 0.95); GroupAuthController receives it as memberNamePanel.
        var memberNamePanel = UIbuilder.DrawImage(0.43f, 0.95f - 0.32f, 0.95f - 0.23f, 0.95f,
            this.getSpriteByName("Ramka_okna_1"), this.mainMenuWindow, Color.white, false, "mainMenu_MemberName_panel", false, false);
        var memberNamePanel_bg = UIbuilder.DrawImage(0, 0, 1, 1,
                this.getSpriteByName("Zalivka_okna_1"), memberNamePanel, UIBuilder.getColorRGB(127, 127, 127, 127),
            false, "mainMenu_MemberName_bg", false, false);
        var memberNamePanel_layout = UIbuilder.DrawPanel(0.047f, 0, 0.85f, 0.9f,
            memberNamePanel_bg);
        memberNamePanel_layout.name = "mainMenu_MemberName_Layout";
        // The VerticalLayoutGroup stacks the three name lines and overrides the 0,0,1,1 rectangles
        // they are drawn with.
        memberNamePanel_layout.AddComponent<VerticalLayoutGroup>();
        // The surname, first name and patronymic lines start empty and shrink their font to fit
        // through resizeTextForBestFit.
        var member_LastName = UIbuilder.DrawText(0, 0, 1, 1,
            string.Empty, memberNamePanel_layout, "Untagged", Color.black, name: "member_LastName", anchor: TextAnchor.MiddleLeft);
        member_LastName.GetComponent<Text>().resizeTextForBestFit = true;
        var member_FirstName = UIbuilder.DrawText(0, 0, 1, 1,
            string.Empty, memberNamePanel_layout, "Untagged", Color.black, name: "member_FirstName", anchor: TextAnchor.MiddleLeft);
        member_FirstName.GetComponent<Text>().resizeTextForBestFit = true;
        var member_Patronymic = UIbuilder.DrawText(0, 0, 1, 1,
            string.Empty, memberNamePanel_layout, "Untagged", Color.black, name: "member_Patronymic", anchor: TextAnchor.MiddleLeft);

        member_Patronymic.GetComponent<Text>().resizeTextForBestFit = true;
        // This close button hides only the name card; the group overlay stays open.
        var memberNameCloseButton = UIbuilder.DrawButton(0.82f, 0.75f, 1f, 0.93f,
            getSpriteByName("Clear"), UIBuilder.getColorRGB(255, 137, 137, 255),
            UIBuilder.getColorRGB(161, 69, 69, 255), string.Empty, memberNamePanel_bg, FontStyle.Normal,
            "memberNameCloseButton");
        memberNameCloseButton.GetComponent<Image>().type = Image.Type.Simple;
        memberNameCloseButton.GetComponent<Image>().preserveAspect = true;

        // Group-selection overlay, opened by the group button and closed by its own close button.
        this.mainMenu_GroupAuthWindowPanel = UIbuilder.DrawPanel(0, 0, 1, 1, this.mainMenuWindow);
        mainMenu_GroupAuthWindowPanel.name = "mainMenu_GroupAuthWindowPanel";
        var mainMenu_GroupAuthWindow_BackgroundPanel = UIbuilder.DrawImage(0, 0, 1, 1, null, this.mainMenu_GroupAuthWindowPanel, UIBuilder.getColorRGB(1, 1, 1, 127), false, "MainMenu_GroupAuth_BackgroundPanel");
        var mainMenu_GroupAuthFrame = UIbuilder.DrawImage(0.05f, 0.05f, 0.95f, 0.95f, null, this.mainMenu_GroupAuthWindowPanel, Color.white, false, "mainMenu_GroupAuthWindowFrame");
        var mainMenu_GroupAuthWindow = UIbuilder.DrawImage(0, 0, 1, 1, null, mainMenu_GroupAuthFrame, UIBuilder.getColorRGB(127, 127, 127, 255), false, "mainMenu_GroupAuth_Window", false, false);
        var mainMenu_GroupAuthLabel = UIbuilder.DrawText(0, 0.95f, 0.9f, 1, "Группы", mainMenu_GroupAuthWindow, "Untagged", Color.white, FontStyle.Normal, "mainMenu_GroupAuthLabel", 25, TextAnchor.MiddleLeft);
        var groupAuthCloseButton = UIbuilder.DrawButton(0.9f, 0.93f, 0.99f, 0.99f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.getColorRGB(238, 112, 112, 255), UIBuilder.getColorRGB(112, 112, 112, 255), "Закрыть", mainMenu_GroupAuthWindow, FontStyle.Normal, "MainMenu_GroupAuth_CloseButton", fontSize: 20);

        // Cell size is one fifth of the frame width, read once during Initial; for a frame 1000
        // units wide the tiles become 200 by 200, and later resizing does not change it.
        var groupList_panel_width = (mainMenu_GroupAuthFrame.GetComponent<RectTransform>().rect.width / 5) - 0;

        // The scroll view stays vertical, but its scrollbar is detached from ScrollRect and
        // hidden, so the list can scroll only by dragging or the wheel.
        var mainMenu_GroupAuthScroll = UIbuilder.DrawScrollView(0.05f, 0.05f, 0.95F, 0.95F, mainMenu_GroupAuthWindow,
            "GroupAuth_Window_Scroll");
        ScrollRect mainMenu_GroupAuthScroll_component = mainMenu_GroupAuthScroll.GetComponent<ScrollRect>();
        mainMenu_GroupAuthScroll_component.vertical = true;
        mainMenu_GroupAuthScroll_component.verticalScrollbar = null;

        var mainMenu_GroupAuthScroll_viewport = mainMenu_GroupAuthScroll.transform.Find("Viewport").gameObject;
        mainMenu_GroupAuthScroll.transform.Find("Scrollbar Vertical").gameObject.SetActive(false);
        var mainMenu_GroupAuth_GroupList_panel = UIbuilder.DrawPanel(0, 0, 1, 0.95f, mainMenu_GroupAuthScroll_viewport,
            "mainMenu_GroupAuth_GroupList_panel");
        var mainMenu_GroupAuth_GroupList_panel_rectTransform = mainMenu_GroupAuth_GroupList_panel.GetComponent<RectTransform>();
        // Anchoring to the top edge with a top pivot lets the ContentSizeFitter below grow the
        // list downward as tiles are added, while the first row stays at the top of the viewport.
        mainMenu_GroupAuth_GroupList_panel_rectTransform.anchorMin =
            new Vector2(0, 1);
        mainMenu_GroupAuth_GroupList_panel_rectTransform.anchorMax =
	        new Vector2(1, 1);
        mainMenu_GroupAuth_GroupList_panel_rectTransform.pivot =
	        new Vector2(0.5f, 1);

        // Square tiles of groupList_panel_width with 5-unit gaps, centered horizontally.
        var groupList_layout = mainMenu_GroupAuth_GroupList_panel.AddComponent<GridLayoutGroup>();
        groupList_layout.cellSize = new Vector2(groupList_panel_width, groupList_panel_width);
        groupList_layout.childAlignment = TextAnchor.UpperCenter;
        groupList_layout.spacing = new Vector2(5f, 5f);

        var mainMenu_GroupAuthScroll_contentSizeFitter = mainMenu_GroupAuth_GroupList_panel.AddComponent<ContentSizeFitter>();
        mainMenu_GroupAuthScroll_contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        // ScrollRect moves only the rect set as content, so the group list must be assigned here
        // to scroll.
        mainMenu_GroupAuthScroll_component.content = mainMenu_GroupAuth_GroupList_panel.GetComponent<RectTransform>();

        // A second grid with fixed 120-unit cells that starts hidden; no code in this class shows
        // it.
        var mainMenu_GroupAuthScroll_memberPanel = UIbuilder.DrawPanel(0, 0, 1, 1, mainMenu_GroupAuthWindow, "mainMenu_GroupAuth_MemberList_panel");
        var mainMenu_GroupAuthScroll_memberPanel_layout = mainMenu_GroupAuthScroll_memberPanel.AddComponent<GridLayoutGroup>();
        mainMenu_GroupAuthScroll_memberPanel_layout.cellSize = new Vector2(120, 120);
        mainMenu_GroupAuthScroll_memberPanel_layout.spacing = new Vector2(5f, 5f);
        mainMenu_GroupAuthScroll_memberPanel_layout.childAlignment = TextAnchor.UpperCenter;
        mainMenu_GroupAuthScroll_memberPanel.SetActive(false);

        // Tile template created under the group list: a yellow image with a centered best-fit text
        // child named "TextField".
        var TilePrefab = UIbuilder.DrawPanel(0, 0, 1, 1, mainMenu_GroupAuth_GroupList_panel);
        var tilePrefabImage = TilePrefab.AddComponent<Image>();
        var tilePrefabText = UIbuilder.DrawText(0.1f, 0.1f, 0.9f,
            0.9f, string.Empty, TilePrefab, "Untagged", Color.black, name: "TextField", fontSize: 24);
        // The text ignores raycasts, so clicks on a tile reach the tile's image.
        tilePrefabText.GetComponent<Text>().raycastTarget = false;
        tilePrefabText.GetComponent<Text>().resizeTextForBestFit = true;
        tilePrefabImage.sprite = BackgroundInputs;
        tilePrefabImage.color = Color.yellow;

        // GroupAuthController gets the tile template and the name card, the only two references it
        // is given here.
        mainMenu_GroupAuthWindow.AddComponent<GroupAuthController>().tilePrefab = TilePrefab;
        mainMenu_GroupAuthWindow.GetComponent<GroupAuthController>().memberNamePanel = memberNamePanel;

        // The template is deactivated only after it has been handed to the controller, so it never
        // shows as a tile itself.
        TilePrefab.SetActive(false);

        Support_Button.GetComponent<Button>().onClick.AddListener(() => {
            GameManager.SetActiveSettingsWindow(true);
        });

        memberNamePanel.SetActive(false);

        mainMenu_ChampionshipButtonCancel.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Closing promo window");
            mainMenu_ChampionshipWindowPanel.SetActive(false);
        });

        Test_case_Button.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Opening promo window");

            this.mainMenu_ChampionshipWindowPanel.SetActive(true);
        });

        Quit_Button.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Quit button clicked");
            Application.Quit();
        });

        // Opening group login shows both the name card and the group overlay; the overlay's close
        // button hides both again.
        groupAuth_Window.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Group auth button clicked");
            memberNamePanel.SetActive(true);
            mainMenu_GroupAuthWindowPanel.SetActive(true);
        });

        // A non-empty token shows the connect button and hides cancel; clearing the field reverses
        // it. A null value counts as empty.
        tokenInput.GetComponent<InputField>().onValueChanged.AddListener(data => {
            if (data != null && data.Length > 0) {
                mainMenu_ChampionshipButton.SetActive(true);
                mainMenu_ChampionshipButtonCancel.SetActive(false);
            } else {
                mainMenu_ChampionshipButton.SetActive(false);
                mainMenu_ChampionshipButtonCancel.SetActive(true);
            }
        });

        groupAuthCloseButton.GetComponent<Button>().onClick.AddListener(() => {
            _log.sbDebug("Group auth close button clicked");
            memberNamePanel.SetActive(false);
            this.mainMenu_GroupAuthWindowPanel.SetActive(false);
        });


        memberNameCloseButton.GetComponent<Button>().onClick.AddListener(() => {
            memberNamePanel.SetActive(false);
        });

        // Both overlays are hidden only after all their listeners and children exist, so the menu
        // opens with only the login frame visible.
        mainMenu_ChampionshipWindowPanel.SetActive(false);
        mainMenu_GroupAuthWindowPanel.SetActive(false);

        UIBuilder.AddTrigger(AuthorText, EventTriggerType.PointerClick, data => {
            Application.OpenURL("http://edu-studio.example");
        });

        // Each controller receives the shared buffer and the keyEvents value for its login path:
        // online, offline or token.
        this.onlineButton.AddComponent<OnlineController>().Initial(ref buffer, ref this.loginInput, ref passwordInput,
            keyEvents.on_MainMenu_ToComeInOnline);

        this.offlineButton.AddComponent<OfflineController>()
            .Initial(ref buffer, keyEvents.on_MainMenu_ToComeInOffline);

        mainMenu_ChampionshipButton.AddComponent<TokenAuthorizationController>().Initial(ref buffer,
            ref tokenInput, keyEvents.on_MainMenu_ToComeInChampionship);

        // Only the root window goes into UIObjects; every element above is its descendant and is
        // toggled with it.
        this.UIObjects.Add(this.mainMenuWindow);

        // The group button stays visible but can be clicked only when the build settings allow
        // groups.
        groupAuth_Window.GetComponent<Button>().interactable = SpecialBuildSettings.Instance.BuildSettings.AllowGroups;
        
        // Initial leaves the menu hidden; it appears only when Show is called.
        this.SetActive(false);
    }

    /// <summary>
    /// Adds a column of five buttons at x 0.8 to 0.95, each 0.1 tall and stepping 0.15 downward
    /// (0.85–0.95, 0.70–0.80, 0.55–0.65, 0.40–0.50, 0.25–0.35). The first opens the
    /// recovered-sessions panel; the other four each queue one kind of server message.
    /// </summary>
    private void CreateTestButtons(UIBuilder UIbuilder, GameObject csPanel) {
        var LocalSessionsButton = UIbuilder.DrawButton(0.8f, 0.95f - 0.1f, 0.95f, 0.95f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange,
            UIBuilder.orange, "LocalSessions", this.mainMenuWindow, FontStyle.Normal, "MainMenu_Button_CachedSessions",
            25, TextAnchor.MiddleCenter, Color.black);
        // Besides showing the recovered-sessions page, this sets the data channel's game mode to
        // Recovered.
        LocalSessionsButton.GetComponent<Button>().onClick.AddListener(() => {
            csPanel.SetActive(true);
            GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Recovered);
        });

        var GarageButton = UIbuilder.DrawButton(0.8f, 0.95f - 0.25f, 0.95f, 0.95f - 0.15f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange,
            UIBuilder.orange, "+SSM", this.mainMenuWindow, FontStyle.Normal, "MainMenu_Button_Garage",
            25, TextAnchor.MiddleCenter, Color.black);
        // The three numeric arguments are passed as given to SwitchServerMessage; their meaning is
        // defined by that class.
        GarageButton.GetComponent<Button>().onClick.AddListener(
            () => { MessageController.AddMessage(new SwitchServerMessage("Входящее сообщение о переключении уровня", 5, -1)); });

        var FreezerButton = UIbuilder.DrawButton(0.8f, 0.95f - 0.4f, 0.95f, 0.95f - 0.3f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange,
            UIBuilder.orange, "+FSM", this.mainMenuWindow, FontStyle.Normal, "MainMenu_Button_Garage",
            25, TextAnchor.MiddleCenter, Color.black);
        FreezerButton.GetComponent<Button>().onClick.AddListener(() => {
            MessageController.AddMessage(new FreezeServerMessage("Аккаунт заморожен", 5f));
        });

        var DefreezeButton = UIbuilder.DrawButton(0.8f, 0.95f - 0.55f, 0.95f, 0.95f - 0.45f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange,
            UIBuilder.orange, "+DfSM", this.mainMenuWindow, FontStyle.Normal, "MainMenu_Button_Garage",
            25, TextAnchor.MiddleCenter, Color.black);
        DefreezeButton.GetComponent<Button>().onClick.AddListener(() => {
            MessageController.AddMessage(new DefreezeServerMessage("Разморозка через 10 секунд", 10));
        });

        var AttentionButton = UIbuilder.DrawButton(0.8f, 0.95f - 0.7f, 0.95f, 0.95f - 0.6f,
            this.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange,
            UIBuilder.orange, "+ASM", this.mainMenuWindow, FontStyle.Normal, "MainMenu_Button_Garage",
            25, TextAnchor.MiddleCenter, Color.black);
        AttentionButton.GetComponent<Button>().onClick.AddListener(() => {
            MessageController.AddMessage(new AttentionServerMessage("Attention", 6));
        });

    }

    /// <summary>
    /// Called through IView. Shows the menu if it is hidden, hides the token overlay in every case,
    /// and schedules the deferred-solve check.
    /// </summary>
    public void Show() {
        _log.sbDebug("Menu opening");

        if (this.ActiveObjects == false) {
            this.SetActive(true);
        }
        // A pending start level bypasses the menu: the demo button is pressed for the player.
        if (GameManager.loadLevelStartName != string.Empty) {
            offlineButton.GetComponent<OfflineController>().OnClick();
        }
        mainMenu_ChampionshipWindowPanel.SetActive(false);
        // Unity's Invoke finds the method by its string name one second later, so renaming
        // CheckDefferedSolves without updating this string silently stops the call.
        Invoke("CheckDefferedSolves", 1);
    }

    /// <summary>
    /// Runs once per Show, one second later, and hands the check to NetworkManager.
    /// </summary>
    private void CheckDefferedSolves()
    {
        NetworkManager.GetInstance().CheckDefferedSolves();
    }

    /// <summary>
    /// The counterpart to Show: it hides the whole menu tree only if it is currently shown.
    /// </summary>
    public void Clear() {
        if (this.ActiveObjects != false) {
            this.SetActive(false);
        }
    }

    /// <summary>
    /// Linear search that returns the first sprite with an exact, case-sensitive name match, or
    /// null when none matches; it needs Initial to have loaded sprites first.
    /// </summary>
    private Sprite getSpriteByName(string name) {
        Sprite result = null;
        foreach (var sprite in this.sprites) {
            if (sprite.name == name) {
                result = sprite;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Applies the visibility to every root in UIObjects and records it, so Show and Clear can skip
    /// redundant calls.
    /// </summary>
    private void SetActive(bool active) {
        foreach (var gameObject in this.UIObjects) {
            gameObject.SetActive(active);
        }

        this.ActiveObjects = active;
    }

    /// <summary>
    /// Polled every frame while this component is enabled; pressing F2 rebuilds the level file from
    /// the CSV.
    /// </summary>
    public void Update() {
        if (Input.GetKeyDown(KeyCode.F2)) {
            this.CreateLandCSV();
        }
    }

    /// <summary>
    /// Reads Builder/To.csv under the data folder using code page 1251. Every line except the last
    /// two is a grid row, with row index i as y, and each semicolon-separated cell in it has column
    /// index j as x. Each cell becomes block add and delete commands plus an optional object
    /// command.
    /// </summary>
    private void CreateLandCSV() {
        List<string> CommandData = new List<string>();
        List<string> DataTextСSV = new List<string>();
        StreamReader sr = new StreamReader(Application.dataPath + "/Builder/To.csv", Encoding.GetEncoding(1251));

        int resCount = 0,
            SWCount = 0,
            lampCount = 0;

        // The whole file is loaded before parsing because its last two lines hold the map code and
        // map number, not grid rows.
        while (!sr.EndOfStream) {
            DataTextСSV.Add(sr.ReadLine());
        }

        sr.Close();

        string codeMap = "1";

        // The second-to-last line gives codeMap: the text between the first pair of double quotes
        // if it has a quote, otherwise its first semicolon field. With fewer than two lines these
        // lookups throw, and they sit outside the try block.
        if (DataTextСSV[DataTextСSV.Count - 2].Split('"').Length > 1) {
            codeMap = DataTextСSV[DataTextСSV.Count - 2].Split('"')[1];
        } else {
            codeMap = DataTextСSV[DataTextСSV.Count - 2].Split(';')[0];
        }

        // The first semicolon field of the last line becomes numberMap, which names the output
        // file.
        string numberMap = DataTextСSV[DataTextСSV.Count - 1].Split(';')[0];


        try {
            for (int i = 0; i < DataTextСSV.Count - 2; i++) {
                string Text = DataTextСSV[i];
                var stringBlock = Text.Split(';');

                for (int j = 0; j < stringBlock.Length; j++) {
                    string command = string.Empty;
                    // A cell is split by spaces: token 0 holds the heights, token 1 the object
                    // code with an optional height, and later tokens the object's arguments.
                    var parametrsBlock = stringBlock[j].Split(' ');

                    int step = 0;
                    // Token 0 has the form step[,m]['h1,h2...]. Example: "3,2'1,4" gives step 3
                    // and m 2, so the Add command is "Add=x:j,y:i,z:0*3,r:1,m:2", followed by
                    // "Del=x:j,y:i,z:1*1,r:1" and the same for z:4.
                    string height = parametrsBlock[0].Split('\'')[0];

                    // An empty or non-numeric step becomes 0, which emits no Add command. A
                    // non-numeric m makes int.Parse throw, and that exception ends the whole
                    // conversion in the catch below before any file is written.
                    if (!int.TryParse(height.Split(',')[0], out step)) {
                        step = 0;
                    }

                    int m = 1;
                    
                    if (height.Split(',').Length > 1) {
                        m = int.Parse(height.Split(',')[1]);
                    }
                    //Cоздание блоков

                    if (step != 0) {
                        command = "Add=x:" + j + ",y:" + i +
                                       ",z:0*" + step +
                                       ",r:1,m:"+ m;
                        CommandData.Add(command);
                    }

                    //Удаление блоков
                    if (parametrsBlock[0].Split('\'').Length > 1) {
                        // One Del command is emitted per comma-separated height after the
                        // apostrophe, in the order listed.
                        foreach (var h in parametrsBlock[0].Split('\'')[1].Split(',')) {
                            command = "Del=x:" + j + ",y:" + i +
                                           ",z:" + h +"*1,r:1";
                            CommandData.Add(command);
                        }
                    }

                    //Cоздание обьектов
                    {
                        if (parametrsBlock.Length > 1) {
                            // A height after the object code (for example "k,3") replaces step for
                            // the object; without one, the object uses the block step, which may
                            // be 0.
                            var paramObject = parametrsBlock[1].Split(',');
                            string objectName = paramObject[0];
                            if (paramObject.Length > 1)
                            {
                                step = int.Parse(paramObject[1]);
                            }

                            // Unknown codes produce no command. The lamp, resource and switch
                            // counters number objects in file order, row by row and left to right,
                            // so the first "k" cell becomes Res0, the next Res1.
                            switch (objectName) {
                                case "t":
                                    // The two teleport numbers from tokens 2 and 3 become this
                                    // teleport's name and its paired teleport's name, both
                                    // prefixed "tel".
                                    int tel1 = int.Parse(parametrsBlock[2]);
                                    int tel2 = int.Parse(parametrsBlock[3]);

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>7" +
                                              "&Name>tel" + tel1 +
                                              "&Direction>0" +
                                              "&MasNameTeleport>tel" + tel2;
                                    CommandData.Add(command);
                                    break;
                            case "p":
                                    // Token 2 is copied verbatim into the lamp's Active field.
                                    string activeLamp = parametrsBlock[2];

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>9" +
                                              "&Name>Lamp" + (lampCount++) +
                                              "&Active>" + activeLamp;
                                    CommandData.Add(command);
                                    break;
                                case "b":
                                    // For "b", token 2 is the name and token 3 the direction. The
                                    // other fields are fixed values written the same for every
                                    // such object.
                                    string directionB = parametrsBlock[3];
                                    string nameB = parametrsBlock[2];


                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>0" +
                                              "&Name>"+ nameB +
                                              "&MaxHP>100" +
                                              "&HP>100" +
                                              "&AccessCommands>1,2,3,4,5" +
                                              "&Charge>150" +
                                              "&MaxCharge>150" +
                                              "&CommandEnergyCosts>0=1,1=1,2=1,3=1,4=1,5=1" +
                                              "&Direction>" + directionB;
                                    CommandData.Add(command);
                                    break;
                                case "k":
                                    // For "k", the example cell "5 k,3 50" yields
                                    // "AddO=x:j,y:i,z:3|Type>5&Name>Res0&Capacity>50" when it is
                                    // the first resource.
                                    string capacity = parametrsBlock[2];

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>5" +
                                              "&Name>Res" + (resCount++) +
                                              "&Capacity>" + capacity;
                                    CommandData.Add(command);
                                    break;
                                case "pb":
                                    string namePB = parametrsBlock[2];
                                   
                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>1" +
                                              "&Name>"+ namePB +
                                              "&MaxHP>20" +
                                              "&HP>20" +
                                              "&AccessCommands>1,6,7,8,5,9" +
                                              "&Direction>1" +
                                              "&Charge>50" +
                                              "&MaxCharge>50" +
                                              "&CommandEnergyCosts>1=1,6=1,7=1,8=1,5=1,9=1" +
                                              "&CurrentCapacity>0" +
                                              "&TakeStep>1" +
                                              "&MaxCurrentCapacity>99" +
                                              "&CostOneResorce>0";

                                    CommandData.Add(command);
                                    break;
                                case "bar":
                                    // Token 2 is appended to "bar" to form the name, and token 3
                                    // becomes Active.
                                    string activeBarrier = parametrsBlock[3];
                                    string numberBar = parametrsBlock[2];

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>8" +
                                              "&Name>bar" + numberBar +
                                              "&Active>" + activeBarrier;
                                    CommandData.Add(command);
                                    break;
                                case "sw":
                                    // Token 2 names the object this switch is linked to; the
                                    // switch's own name comes from SWCount.
                                    string associatedObjectName = parametrsBlock[2];

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>6" +
                                              "&Name>SW" + (SWCount++) +
                                              "&Action>Use" +
                                              "&AssociatedObjectName>" + associatedObjectName;

                                    CommandData.Add(command);
                                    break;
                                case "tur":
                                    // For "tur", tokens 2, 3 and 4 are the name, direction and
                                    // program text; the program token cannot contain spaces,
                                    // because spaces split the cell.
                                    string directionT = parametrsBlock[3];
                                    string program = parametrsBlock[4];
                                    string nameT = parametrsBlock[2];

                                    command = "AddO=" +
                                              "x:" + j +
                                              ",y:" + i +
                                              ",z:" + step +
                                              "|Type>4" +
                                              "&Name>" + nameT +
                                              "&MaxHP>20" +
                                              "&HP>20" +
                                              "&Charge>50" +
                                              "&PowerAttack>10" +
                                              "&Program>"+ program + //код программы
                                              "&AccessCommands>2,3,10" +
                                              "&CommandEnergyCosts>10=0,2=0,3=0" +
                                              "&Direction>" + directionT;
                                    CommandData.Add(command);
                                    break;
                            }
                        }

                    }

                }
            }


            // Overwrites Levels/Builder/O<numberMap>.txt under the data folder in code page 1251;
            // a last line starting "7;" produces O7.txt.
            StreamWriter output = new StreamWriter(Application.dataPath + "/Levels/Builder/O" + numberMap + ".txt", false, Encoding.GetEncoding(1251));
            {
                // The output is one line: codeMap, an ampersand, then each command followed by a
                // backslash. For codeMap "5" and commands A and B it is "5&A\B\".
                string group2 = codeMap + "&";
                foreach(var d in CommandData)

                    if (d != string.Empty && d[0] != '/')
                    {
                group2 += d + "\\";
                }

                output.Write(group2);
                output.Close();
            }

        } catch (Exception ) {}
    }
}
