/*
 * Builds and drives the competition selection screen. Initial draws the main panel, the navigation
 * buttons, a horizontal scroll view and a hidden message overlay, then subscribes UpdateScrollView
 * to the buffer. When the buffer delivers a competition dictionary, UpdateScrollView either builds
 * the cards at once or first runs a coroutine that resolves each competition's sprite and advances
 * the load bar. ShowScrollView draws one card per competition: available cards notify the buffer
 * with their key, locked cards get a lock image, and competitions with required entries may get a
 * blocking overlay. Show and Clear toggle the screen through SetActive, and _competitionSelected
 * lets only one card click through per Show.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Selection_Competition.Inventory;
using Assets.Scripts.Network.GalbeVia.Net.Model;
using NLog;
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ItemDatabase = Assets.Scripts.Network.GalbeVia.Net.Model.ItemDatabase;

public class UISelectionCompetition : MonoBehaviour, IView
{
    /// <summary>
    /// Mirrors the last value passed to SetActive, so Show and Clear only toggle the panel when its
    /// state actually changes.
    /// </summary>
    private bool ActiveObjects;
    private IBuffer buffer;
    /// <summary>
    /// Kept as fields because Show recolours buttonUpdateList after Initial has built it, and
    /// ShowMessage and CloseMessage toggle framePanelImage.
    /// </summary>
    private GameObject buttonMoveListRight, buttonMoveListLeft, buttonUpdateList, buttonUpdateListFrame, framePanelImage;
    private UIScrollViewButton ScrollViewButtons;
    private Text textWindowMessage;
    private UIBuilder UIbuilder;
    /// <summary>
    /// Roots toggled together by SetActive. Initial adds only the main panel, so every other
    /// element is shown or hidden through the hierarchy under it.
    /// </summary>
    private List<GameObject> UIObjects;
    private GameObject _inventoryWindow, _inventoryPanelUpside;
    private UIInventory _uiInventory;
    private Button inventoryButtonButton;
    private UISmallInventory _smallInventory;

    private readonly Logger _log = LoggerFactory.GetLogger(typeof(UISelectionCompetition).Name);

    /// <summary>
    /// Show resets this flag and the first click on an available card sets it, so repeated clicks
    /// notify the buffer once per Show.
    /// </summary>
    private bool _competitionSelected;

    /// <summary>
    /// Must run before Show, Clear or any buffer update, because it creates every GameObject the
    /// other methods touch. It registers UpdateScrollView last, after the panel is built and
    /// hidden.
    /// </summary>
    public void Initial(ref UIBuilder _UIBuilder, ref IBuffer buffer)
    {
        UIbuilder = _UIBuilder;
        this.buffer = buffer;

        UIObjects = new List<GameObject>();
        var borderSprite = UIBuilder.getSpriteByName("Ramka_S");
        var fullScreenBackground = UIBuilder.getSpriteByName("MainMenuBackground");

        GameObject selectionCompetetion_Main_Panel = UIbuilder.DrawPanel(
            0f, 0f, 1f, 1f, null,
            "SelectionCompetetion_Main_Panel");

        var backgroundImage = _UIBuilder.DrawImage(0.0f, 0f, 1f, 1f, fullScreenBackground, selectionCompetetion_Main_Panel,
            Color.white, true, "SelectionCompetetion_Background_Image");

        var borderImage = _UIBuilder.DrawImage(0.0f, 0f, 1f, 1f, borderSprite, selectionCompetetion_Main_Panel,
            Color.white, false, "SelectionCompetetion_Background_Frame", true);

        UIBuilder.SetParamsElement(backgroundImage, 0.5f, 0, 0.5f, 1);

        // The fitter makes height drive width at a 10:1 ratio, so a background 1080 pixels tall
        // becomes 10800 pixels wide.
        var imageFitter = backgroundImage.AddComponent<AspectRatioFitter>();

        imageFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        imageFitter.aspectRatio = 10f;

        var buttonMainMenuFrame = _UIBuilder.DrawImage(0.3412113f, 0f, 0.6560149f, 0.1182762f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_ramka"),
            selectionCompetetion_Main_Panel, Color.white, false, "SelectionCompetetion_Button_PrevState_Frame", true);

        var buttonMainMenuFill = UIbuilder.DrawButton(0.3434232f, 0.0f, 0.6538029f, 0.115f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_zalivka"), UIBuilder.orange,
            Color.grey, "Назад", selectionCompetetion_Main_Panel, FontStyle.Normal, "SelectionCompetetion_Button_PrevState", 38, TextAnchor.MiddleCenter, Color.black); 

        // The back button closes the server connection before switching to the main menu state, so
        // leaving through it logs out every time.
        buttonMainMenuFill.GetComponent<Button>().onClick.AddListener(delegate
        {
            _log.sbDebug("Back state button clicked");
            GameManager.DataChannel.LogoutAndCloseConnection();
            GameManager.SwitchState(gameState.MainMenu);
        });

        // левая кнопка окна

        var buttonLeftFrame = _UIBuilder.DrawImage(0f, 0.35164f, 0.07367938f, 0.6795422f,
            UIBuilder.getSpriteByName("Knopka_levaya_ramka"), selectionCompetetion_Main_Panel, Color.white, false,
            "SelectionCompetetion_ScrollView_Button_Left_Frame", true);

        // правая кнопка окна

        var buttonRightFrame = _UIBuilder.DrawImage(0.9263206f, 0.35164f, 1f, 0.6795422f,
            UIBuilder.getSpriteByName("Knopka_pravaya_ramka"), selectionCompetetion_Main_Panel, Color.white, false,
            "SelectionCompetetion_ScrollView_Button_Right_Frame", true);

        var scrollView_Panel_Main = _UIBuilder.DrawScrollView(0.1f, 0.2f, 0.9f, 0.7f, selectionCompetetion_Main_Panel,
            "SelectionCompetetion_ScrollView", false, true, false, false);

        // The arrow buttons are created after the scroll view, so as later siblings under the same
        // panel they draw above it and receive raycasts first.
        buttonMoveListRight = UIbuilder.DrawButton(0.9270921f, 0.354f, 1f, 0.6773282f, UIBuilder.getSpriteByName("Knopka_pravaya_zalivka"), UIBuilder.darkGrey, UIBuilder.darkGrey, ">",
            selectionCompetetion_Main_Panel, FontStyle.Bold, "SelectionCompetetion_ScrollView_Button_Right", 20, TextAnchor.MiddleCenter, Color.black);
        buttonMoveListLeft = UIbuilder.DrawButton(0f, 0.354f, 0.07284683f, 0.6773282f, UIBuilder.getSpriteByName("Knopka_levaya_zalivka"), UIBuilder.darkGrey, UIBuilder.darkGrey, "<",
            selectionCompetetion_Main_Panel, FontStyle.Bold, "SelectionCompetetion_ScrollView_Button_Left", 20, TextAnchor.MiddleCenter, Color.black);

        UIbuilder.DrawImage(0.204f, 0.3141504f, 0.7040001f, 0.6858497f, UIBuilder.getSpriteByName("scroll_arrow_left"), buttonMoveListLeft, UIBuilder.lightGrey, false,
            "SelectionCompetetion_ScrollView_Button_Left_Arrow", true).GetComponent<Image>().type = Image.Type.Sliced;
        UIbuilder.DrawImage(0.2958781f, 0.318f, 0.8004829f, 0.6875849f, UIBuilder.getSpriteByName("scroll_arrow_right"), buttonMoveListRight, UIBuilder.lightGrey, false,
            "SelectionCompetetion_ScrollView_Button_Right_Arrow", true).GetComponent<Image>().type = Image.Type.Sliced;

        // кнопка обновить
        buttonUpdateListFrame = UIbuilder.DrawImage(0.75f, 0.05f, 0.9f, 0.15f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_ramka"), selectionCompetetion_Main_Panel, Color.white, false, "SelectionCompetetion_Button_RefreshCompetetions_Frame", true);

        buttonUpdateList = UIbuilder.DrawButton(0.75f, 0.05f, 0.9f, 0.15f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_zalivka"), UIBuilder.orange, Color.grey, "Обновить",
            selectionCompetetion_Main_Panel, FontStyle.Normal, "SelectionCompetetion_Button_RefreshCompetetions", 38, TextAnchor.MiddleCenter, Color.black);

        // Refresh clicks go through UIWrapper into the buffer under the update-competitions key
        // rather than through a local listener.
        buttonUpdateList.AddComponent<UIWrapper>().Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.on_SelectionCompetetion_UpdateCompetitionsList);

        var buttonLeft = buttonMoveListLeft.GetComponent<Button>();
        var buttonRight = buttonMoveListRight.GetComponent<Button>();

        var scrollView = scrollView_Panel_Main.GetComponent<ScrollRect>();

        // Connects the two arrow buttons to the ScrollRect for left-to-right paging.
        // ShowScrollView later fills this component through Clear and AddElement.
        ScrollViewButtons = scrollView_Panel_Main.AddComponent<UIScrollViewButton>();
        ScrollViewButtons.Intial(ref scrollView, ref buttonRight, ref buttonLeft, Scrollbar.Direction.LeftToRight, 4);

        // Full-screen black overlay at alpha 0.7 that hosts the registration message. As a child
        // of the main panel it hides with the panel, but ShowMessage and CloseMessage control its
        // own visibility.
        framePanelImage = UIbuilder.DrawImage(0, 0, 1, 1, null, selectionCompetetion_Main_Panel,
            new Color(0, 0, 0, 0.7f), false,
            "SelectionCompetetion_Background_Message_Background", true);

        UIbuilder.DrawImage(0.09f, 0.2f, 0.91f, 0.95f,
            UIBuilder.getSpriteByName("Ramka_SL"),
            framePanelImage, Color.white, false,
            "SelectionCompetetion_Background_Message_Frame", true);

        UIbuilder.DrawImage(0,0,1,1, UIBuilder.getSpriteByName("Zalivka_SL"), framePanelImage, UIBuilder.lightPurple, false, "SelectionCompetetion_Background_Message_Image", true);

        UIbuilder.DrawText(0.1f, 0.8672795f, 0.9f, 0.9672795f, "Внимание!", framePanelImage, null,
            Color.white, FontStyle.Normal, "SelectionCompetetion_Background_Message_Title", 55,
            TextAnchor.MiddleCenter, false).GetComponent<Text>();

        // The body text uses the same rectangle as the title; only the string and the font size
        // differ.
        textWindowMessage = UIbuilder.DrawText(0.1f, 0.8672795f, 0.9f, 0.9672795f,
            "Для открытия остальных соревнований, необходимо зарегистрироваться.", framePanelImage, null,
            Color.white, FontStyle.Normal, "SelectionCompetetion_Background_Message_Text", 45,
            TextAnchor.MiddleCenter, false).GetComponent<Text>();


        var buttonClose = UIbuilder.DrawButton(0.046f, 0.009417438f, 0.246f, 0.1094174f,
            UIBuilder.getSpriteByName("background_MainMenuButtons"), new Color(1f, 0.8f, 0f, 0.35f),
            Color.grey, "Назад", framePanelImage, FontStyle.Normal,
            "SelectionCompetetion_Background_Message_Button_Cancel", 45,
            TextAnchor.MiddleCenter, new Color());

        var buttonContinue = UIbuilder.DrawButton(0.754f, 0.009417438f, 0.954f, 0.1094174f,
            UIBuilder.getSpriteByName("background_MainMenuButtons"), new Color(1f, 0.8f, 0.01f, 0.75f),
            Color.grey, "Продолжить", framePanelImage, FontStyle.Normal,
            "SelectionCompetetion_Background_Message_Button_Continue", 45,
            TextAnchor.MiddleCenter, new Color());

        var buttonCloseFrame = UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), buttonClose,
            Color.white, false, "SelectionCompetetion_Background_Message_Button_Cancel_Frame", true);

        var buttonContinueFrame = UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"),
            buttonContinue,
            Color.white, false, "SelectionCompetetion_Background_Message_Button_Continue_Frame", true);

        // Continue opens an external page in the platform browser and leaves the overlay open.
        buttonContinue.GetComponent<Button>().onClick.AddListener(delegate
        {
            Application.OpenURL("http://robot-school.example");
        });
        buttonClose.GetComponent<Button>().onClick.AddListener(delegate
        {
            CloseMessage();
        });
        // The overlay starts hidden. In the code here it opens only from a click on a locked card
        // in offline mode.
        CloseMessage();

        UIObjects.Add(selectionCompetetion_Main_Panel);

        // The screen stays hidden until Show, so it can be built ahead of time.
        SetActive(false);

        // UpdateScrollView runs whenever the buffer raises this key. The payload must be a
        // Dictionary<int, Competition> keyed by competition id.
        buffer.Subscribe(keyEvents.on_SelectionCompetetion_UpdateScrollView,
            new MethodContainer(UpdateScrollView));
    }


    public void Show()
    {
        _log.sbDebug("Opening selection competition scene");
        _competitionSelected = false;
        if (!ActiveObjects) 
            SetActive(true);

        // ColorBlock is a struct, so the copy is edited and then assigned back; without that
        // assignment the change would not take effect.
        var tmp = buttonUpdateList.GetComponent<Button>().colors;

        // Outside online mode the refresh button only looks disabled: every colour state becomes
        // dark grey and the label turns grey. Interactable is left unchanged, so clicks still
        // reach the UIWrapper.
        if (GameManager.DataChannel.CurrentTypeGameMode != TypeGameMode.Online)
        {
            tmp.pressedColor = UIBuilder.darkGrey;
            tmp.normalColor = UIBuilder.darkGrey; tmp.disabledColor = UIBuilder.darkGrey;
            tmp.highlightedColor = UIBuilder.darkGrey;
            buttonUpdateList.GetComponent<Button>().colors = tmp;
            buttonUpdateList.GetComponentInChildren<Text>().color = Color.grey;
        }
        else
        {
            tmp.pressedColor = Color.grey;
            tmp.normalColor = UIBuilder.orange;
            tmp.disabledColor = UIBuilder.orange;
            tmp.highlightedColor = UIBuilder.orange;
            buttonUpdateList.GetComponent<Button>().colors = tmp;
            buttonUpdateList.GetComponentInChildren<Text>().color = Color.black;
        }
    }

    public void Clear()
    {
        // Clear only hides the screen. Cards, subscriptions and the selection flag stay as they
        // are until the next Show or update.
        if (ActiveObjects) SetActive(false);
    }

    private void ShowMessage()
    {
        framePanelImage.SetActive(true);
    }

    private void CloseMessage()
    {
        framePanelImage.SetActive(false);
    }

    /// <summary>
    /// Coroutine that assigns a sprite to every competition, advances the loading bar from 0.5 up
    /// to 1.0, and then builds the cards unless gameplay has started.
    /// </summary>
    private IEnumerator DownloadTextureCompetetion(Dictionary<int, Competition> arrayCompetetion)
    {
        var count = 0;

        // The cast applies to 0.5, so this is float division. With 4 competitions step is 0.125,
        // and the bar reads 0.625, 0.75, 0.875 and 1.0 after each one.
        var step = (float) 0.5/arrayCompetetion.Count;

        UIGlobal.SetTextLoadWindow("Загрузка списка соревнований...", true);

        foreach (var currentCompetetion in arrayCompetetion)
        {
            var nameSprite = currentCompetetion.Value.GetSpriteURL();

            // Competitions with no sprite URL fall back to a fixed sprite name.
            if (string.IsNullOrEmpty(nameSprite))
            {
                nameSprite = "ar1";
            }

            switch (Application.platform)
            {
                // On the macOS editor the name is used unchanged.
                case RuntimePlatform.OSXEditor:
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                {
                    // On Windows the path is cut to its last segment and then to the text before
                    // its first dot, so a/b/c.png becomes c. That name is looked up among loaded
                    // sprites instead of being downloaded.
                    var result = nameSprite.Split('/');

                    if (result.Length > 1)
                    {
                        nameSprite = result[result.Length - 1].Split('.')[0];
                    }

                    break;
                }
                default:
                {
                    if (string.IsNullOrEmpty(nameSprite))
                    {
                        nameSprite = "http://robot-school.example/img/logo_enot.png";
                    }
                    // Other platforms download the image only when no sprite is cached under the
                    // full URL, so later updates reuse earlier downloads.
                    if (!UIBuilder.sprites.ContainsKey(nameSprite))
                    {
                        var texture = new Texture2D(500, 500, TextureFormat.DXT5, false);
                        var www = new WWW(nameSprite);
                        yield return www;
                        if (string.IsNullOrEmpty(www.error))
                        {
                            www.LoadImageIntoTexture(texture);
                            // The rect is read after loading so it takes the texture's dimensions
                            // at that point, with the pivot at the centre.
                            var rec = new Rect(0, 0, texture.width, texture.height);
                            var pivot = new Vector2((float) 0.5, (float) 0.5);
                            var sprite = Sprite.Create(texture, rec, pivot);
                            UIBuilder.AddSprite(nameSprite, sprite);
                        }
                        else
                        {
                            // On a download error, logout is attempted with any exception
                            // swallowed. The switch to the main menu and the no-internet pop-up
                            // therefore happen even if logout throws.
                            try
                            {
                                GameManager.DataChannel.LogoutAndCloseConnection();
                            }
                            catch (System.Exception)
                            {
                            }
                            GameManager.SwitchState(gameState.MainMenu);
                            PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.NoInterner,PopUpWindow.AligmentWindow.leftUp);
                            yield return null;
                            
                        }
                    }
                }
                    break;
            }

            // Each competition adds a 0.05 second wait, so 20 competitions add about one second to
            // loading.
            yield return new WaitForSeconds(0.05f);

            // Every occurrence of com in the name is replaced with ar before the lookup, on all
            // platforms.
            if (nameSprite.Contains("com"))
                nameSprite = nameSprite.Replace("com", "ar");

            // The sprite is looked up by the final name, whether it was cached, just downloaded or
            // already loaded.
            currentCompetetion.Value.SetSprite(UIBuilder.getSpriteByName(nameSprite));

            count++;

            UIGlobal.SetStepLoad(0.5f + count*step);
        }

        // If the game state became GamePlay while the coroutine ran, only the load window closes
        // and no cards are built.
        if(GameManager.CurrentGameState != gameState.GamePlay)
            ShowScrollView(arrayCompetetion);
        else
            UIGlobal.SetActiveLoadWindow(false, 0.7f);

        yield return null;
    }
    /// <summary>
    /// Builds a full-canvas inventory window initialised with the same builder and buffer, and
    /// leaves it hidden until OpenInventory.
    /// </summary>
    private void DrawInventory()
    {
        _inventoryWindow = UIbuilder.DrawImage(0f, 0f, 1f, 1f, null, UIbuilder.canvas.gameObject, Color.gray,
            false, "Inventory_MainPanel", false, true);

        _uiInventory = _inventoryWindow.AddComponent<UIInventory>();

        _uiInventory.Initial(ref UIbuilder, ref buffer);

        _inventoryWindow.SetActive(false);
    }

    /// <summary>
    /// Requires DrawInventory to have run first, since it uses the window and component that
    /// DrawInventory stores.
    /// </summary>
    private void OpenInventory()
    {
        _inventoryWindow.SetActive(true);
        _uiInventory.Refresh();
    }

    private void ShowScrollView(Dictionary<int, Competition> arrayCompetetion)
    {
        // Clear runs before any AddElement call, so each update rebuilds the list from the
        // dictionary passed in.
        ScrollViewButtons.Clear(false);

        // Holds the button of the available competition named BuildLevel, for the automatic start
        // at the end of the method.
        Button buildLevelSelectController = null;

        foreach (var elementCompetetion in arrayCompetetion)
        {
            // Заставка соревнования
            GameObject buttonCompetition = UIbuilder.DrawPanel(0.1f, 0.1f, 0.9f, 0.9f, null,
                "SelectionCompetetion_ScrollView_Element_Panel");

            var sprite = elementCompetetion.Value.GetSprite();

            var elementCompetetionPanel =
                UIbuilder.DrawImage(0.0544143f, 0.2605439f, 0.9468255f, 0.7472976f,
                    UIBuilder.getSpriteByName("zalivka_sered"),
                    buttonCompetition, new Color(0, 0, 0, 1), true,
                    "SelectionCompetetion_ScrollView_Element_Image_Panel", true);

            // The mask clips the aspect-fitted image below to this panel's shape.
            elementCompetetionPanel.AddComponent<Mask>();


            var elementCompetetionImage =
                UIbuilder.DrawImage(0f, 0f, 1f, 1f, sprite, elementCompetetionPanel, Color.white, true,
                    "SelectionCompetetion_ScrollView_Element_Image", false, true);
            UIBuilder.SetParamsElement(elementCompetetionImage, 0.5f, 0, 0.5f, 1);
            // Height drives width at 2:1, so an image 200 pixels tall is 400 pixels wide, and the
            // parent mask trims whatever exceeds the panel.
            var imageFitter = elementCompetetionImage.AddComponent<AspectRatioFitter>();
            imageFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            imageFitter.aspectRatio = 2;

            // нижняя панель

            var elementCompetetionBackgroundDown =
                UIbuilder.DrawImage(0.06322175f, 0.06590553f, 0.9357324f, 0.253668f,
                    UIBuilder.getSpriteByName("Bolshaya_zalivka_malenkogo_okna"), buttonCompetition,
                    new Color(0, 1, 0, 0.5f), false,
                    "SelectionCompetetion_ScrollView_Element_Background_Down", true);

            // верхняя панель

            var elementCompetetionBackgroundUp =
                UIbuilder.DrawImage(0.06322175f, 0.754f, 0.9357324f, 0.9429367f,
                    UIBuilder.getSpriteByName("Bolshaya_zalivka_malenkogo_okna"), buttonCompetition,
                    new Color(1, 1, 1, 0.5f), false,
                    "SelectionCompetetion_ScrollView_Element_Background_Up", true);

            elementCompetetionBackgroundDown.GetComponent<Image>().type = Image.Type.Sliced;

            // A status of 1 opens the card; any other value draws it locked.
            var availableLevels = elementCompetetion.Value.GetStatus() == 1;

            // название
            UIbuilder.DrawText(0.1f, 0f, 0.9f, 1f, elementCompetetion.Value.GetName(),
                elementCompetetionBackgroundUp, "Untagged", Color.black,
                FontStyle.Normal, "SelectionCompetetion_ScrollView_Element_TitleLevel_AvailableLevel",
                21, TextAnchor.MiddleCenter, false);

            var frame =
                UIbuilder.DrawImage(0.04936186f, 0.05889874f, 0.9503072f, 0.95f,
                    UIBuilder.getSpriteByName("ramka_malenkogo_okna"), buttonCompetition,
                    Color.white, false,
                    "SelectionCompetetion_ScrollView_Element_Frame", true);

            Color color;

            int currentValue;

            if (availableLevels)
            {
                currentValue = elementCompetetion.Value.GetSolvedCount();
                UIbuilder.DrawText(0.1f, 0f, 0.9f, 1f,
                    currentValue + " / " + elementCompetetion.Value.GetTaskCount(),
                    elementCompetetionBackgroundDown, "Untagged", Color.black,
                    FontStyle.Normal, "SelectionCompetetion_ScrollView_Element_CountLevels_Online", 21,
                    TextAnchor.MiddleCenter, false);

                // Mathf.Max keeps a zero task count from dividing by zero. With 5 of 5 solved,
                // digit is 5 / 5 * 100 = 100, which selects the green scheme.
                var digit = currentValue / Mathf.Max(1, elementCompetetion.Value.GetTaskCount()) * 100;

                if (digit == 100)
                {
                    color = UIBuilder.getColorRGB(204, 255, 51, 255);
                    frame.GetComponent<Image>().color = UIBuilder.getColorRGB(80, 112, 19, 255);
                }
                else
                {
                    color = UIBuilder.getColorRGB(255, 204, 102, 255);
                    frame.GetComponent<Image>().color = UIBuilder.getColorRGB(102, 79, 33, 255);
                }
                elementCompetetionBackgroundDown.GetComponent<Image>().color = color;
                elementCompetetionBackgroundUp.GetComponent<Image>().color = color;

                // Since C# 5 each foreach iteration has its own elementCompetetion, so each card's
                // listener sends its own key.
                buttonCompetition.AddComponent<Button>().onClick.AddListener(delegate
                {
                    if (!_competitionSelected)
                    {
                        _log.sbDebug(string.Format("Competition with id {0} selected", elementCompetetion.Key));
                        buffer.Notify(keyEvents.on_SelectionCompetetion_ChooseCompetetion,
                            elementCompetetion.Key);
                        _competitionSelected = true;
                    }
                });

                // Only an available card can become the BuildLevel target; locked cards never get
                // a Button.
                if (elementCompetetion.Value.GetName() == "BuildLevel")
                        buildLevelSelectController = buttonCompetition.GetComponent<Button>();
            }
            else
            {
                color = UIBuilder.getColorRGB(204, 204, 204, 255);
                frame.GetComponent<Image>().color = UIBuilder.getColorRGB(102, 102, 102, 255);

                elementCompetetionBackgroundDown.GetComponent<Image>().color = color;
                elementCompetetionBackgroundUp.GetComponent<Image>().color = color;

                UIbuilder.DrawText(0.1f, 0.0f, 0.9f, 1f,
                    "0" + " / " + elementCompetetion.Value.GetTaskCount(),
                    elementCompetetionBackgroundDown, "Untagged", Color.black,
                    FontStyle.Normal, "SelectionCompetetion_ScrollView_Element_CountLevels_Online", 21,
                    TextAnchor.MiddleCenter, false);

                // The lock image ignores raycasts, so clicks reach the frame below it. In offline
                // mode that frame opens the registration message.
                UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Zamochek"), frame, color, true, "SelectionCompetetion_ScrollView_Element_Clock_Image", true).GetComponent<Image>().raycastTarget = false;

                if (GameManager.DataChannel.CurrentTypeGameMode == TypeGameMode.Offline)

                    UIBuilder.AddTrigger(frame, EventTriggerType.PointerClick,
                        delegate { ShowMessage(); });
            }

            // Each card, open or locked, is added to the scroll view before any requirements
            // overlay is drawn on it.
            ScrollViewButtons.AddElement(buttonCompetition, 0.25f, 0.98f, -1, false);

            List<string> requiredRobots = elementCompetetion.Value.GetRequiredRobots();

            // Only competitions with at least one required entry are checked, and the check may
            // still leave the card untouched.
            if (requiredRobots.Count > 0)
                CloseCompetitionAndShowRequiredParts(buttonCompetition, requiredRobots, arrayCompetetion, elementCompetetion.Value);
        }

        UIGlobal.SetActiveLoadWindow(false, 0.7f);

        // When a start level name is set, the BuildLevel card's click is invoked directly. It
        // notifies the buffer as a real click would, and then the screen is hidden.
        if (GameManager.loadLevelStartName != string.Empty)
        {
            buildLevelSelectController.onClick.Invoke();

            SetActive(false);
        }
    }

    /// <summary>
    /// Entries that parse as integers are ids of competitions that must be fully solved. Other
    /// entries are robot names that must be assembled in the inventory. Unless the requirements are
    /// met, a dark overlay listing the robots covers the card and its button is disabled.
    /// </summary>
    private void CloseCompetitionAndShowRequiredParts(GameObject panel, IEnumerable<string> requiredRobots, Dictionary<int, Competition> competitions, Competition currentCompetition)
    {
        ItemDatabase itemDatabase = ItemDatabase.Instance;
        var inv = Inventory.GetInstance();
        bool anyCompetetionComplete = false;
        bool isAllParts = true;
        bool containsUnknownRecipe = false;

        int requiredCompetitionId = 0;

        // If several numeric entries appear, the last one becomes requiredCompetitionId. Any
        // numeric entry also switches the caption to the more-information text if the overlay is
        // drawn.
        foreach (var requiredRobot in requiredRobots)
        {
            int parsedCompetitionId;
            if(int.TryParse(requiredRobot, out parsedCompetitionId))
            {
                requiredCompetitionId = parsedCompetitionId;
                anyCompetetionComplete = true;
                containsUnknownRecipe = true;
                continue;
            }

            if (!inv.IsRobotAssembled(requiredRobot))
                isAllParts = false;
        }

        // The card stays open only when every named robot is assembled, at least one competition
        // id is listed and that competition is fully solved. A list of robot names alone is always
        // overlaid, even when every robot is assembled.
        if (isAllParts)
        {
            if (anyCompetetionComplete)
            {
                if (CheckCompetitionPassed(requiredCompetitionId, competitions))
                {
                    return;
                }
            }
        }

        var panelClose = UIbuilder.DrawImage(0.02f, 0.02f, 0.98f, 0.98f, UIBuilder.getSpriteByName("Fill"),
            panel,
            UIBuilder.getColorRGB(0, 0, 0, 225), false, 
            "SelectionCompetition_Close_Panel", true, true);

        var panelFrameClose = UIbuilder.DrawImage(0f, 0f, 1f, 1f,
            UIBuilder.getSpriteByName("Frame_buttons"),panelClose, UIBuilder.getColorRGB(140, 140, 140, 255), false,
            "SelectionCompetition_Close_Frame", true, true);

        var textRequired = UIbuilder.DrawText(0f, 0.6f, 1, 1,
            "Получи больше деталей за выполнение заданий", panelClose, "Untagged",
            Color.white,
            FontStyle.Normal, "SelectionCompetition_Close_Text", 24, TextAnchor.MiddleCenter, false).GetComponent<Text>();

        var panelRequires = UIbuilder.DrawPanel(0.01f, 0f, 0.99f, 0.6f, panelClose, "SelectionCompetition_Close_Requires_grid");
                

        var layoutGrid = panelRequires.AddComponent<GridLayoutGroup>();

        // Grid cells are sized from the message overlay's pixel size. At a height of 1080 pixels,
        // each cell is 108 pixels square with 3.24-pixel spacing.
        var localScale = RectTransformUtility.PixelAdjustRect(framePanelImage.GetComponent<RectTransform>(), UIbuilder.canvas).size;

        layoutGrid.cellSize = new Vector2((localScale.y) * 0.1f, (localScale.y) * 0.1f);
        layoutGrid.spacing = new Vector2((localScale.y) * 0.003f, (localScale.y) * 0.003f);
        layoutGrid.childAlignment = TextAnchor.MiddleCenter;

        // The second pass skips competition ids, using requiredCompetitionId only as the out
        // target, and draws one icon per robot name in the grid.
        foreach (var requiredRobot in requiredRobots)
        {
            if (int.TryParse(requiredRobot, out requiredCompetitionId))
            {
                continue;
            }

            Sprite itemSprite = null;
            Color color = Color.white;

            // Known recipes show their own sprite, in a yellow frame while unassembled and a green
            // one once assembled. Unknown ones show a placeholder in a red frame and switch the
            // caption.
            if (inv.ContainsRecipe(requiredRobot))
            {
                itemSprite = UIBuilder.getSpriteByName(requiredRobot);
                color = (inv.IsRobotAssembled(requiredRobot) == false) ? new Color(1f, 0.98f, 0f) : new Color(0.08f, 1f, 0f);
            }
            else
            {
                itemSprite = UIBuilder.getSpriteByName("Unknown_recipe");
                color = new Color(1f, 0.00f, 0.06f);
                containsUnknownRecipe = true;
            }

            var panelRequireItem = UIbuilder.DrawImage(0f,
                0f,
                1f, 1f, itemSprite, panelRequires,
                Color.white, true, "SelectionCompetition_Close_Grid_item");

            panelRequireItem.AddComponent<LayoutElement>();

            var panelRequireFrame = UIbuilder.DrawImage(0f, 0f, 1f, 1f,
                UIBuilder.getSpriteByName("Frame_buttons"), panelRequireItem,
               color, false, "SelectionCompetition_Close_Grid_item_Frame", true);
        }

        if (containsUnknownRecipe)
        {
            textRequired.text = "Раздобудь больше информации, чтобы открыть это соревнование";
        }

        // Disabling the card's Button blocks selection. Locked cards have no Button, hence the
        // null check.
        var panelButton = panel.GetComponent<Button>();
        if (panelButton != null)
            panelButton.interactable = false;
    }


    /// <summary>
    /// The id must be a key in competitions, or the indexer throws KeyNotFoundException. A
    /// competition with zero tasks and zero solved counts as passed.
    /// </summary>
    private bool CheckCompetitionPassed(int requiredCompetitionId, Dictionary<int, Competition> competitions)
    {
        return competitions[requiredCompetitionId].GetSolvedCount() ==
               competitions[requiredCompetitionId].GetTaskCount();
    }

    /// <summary>
    /// One competition without a sprite sends the whole dictionary through the download coroutine,
    /// which builds the view itself. Otherwise the cards are built at once.
    /// </summary>
    private void UpdateScrollView(object value)
    {
        var arrayCompetetion = value as Dictionary<int, Competition>;

        var elementWithoutTexture = false;

        foreach (var elementCompetetion in arrayCompetetion)
        {
            if (elementCompetetion.Value.GetSprite() == null)
            {
                elementWithoutTexture = true;
                break;
            }
        }

        if (elementWithoutTexture)
            StartCoroutine(DownloadTextureCompetetion(arrayCompetetion));
        else
            ShowScrollView(arrayCompetetion);
    }

    /// <summary>
    /// Toggles every root in UIObjects and records the new state for the guards in Show and Clear.
    /// </summary>
    private void SetActive(bool active)
    {
        foreach (var elementMainMenu in UIObjects)
            elementMainMenu.SetActive(active);

        ActiveObjects = active;
    }
}
