/*
 * Builds and controls the shared overlay UI: Initial creates a full-screen loading window
 * (caption, animated image, horizontal fill bar and cancel button), then a message window, a
 * settings window, several prefab panels under the Canvas object and a popup window. Initial
 * stores the component in the static instance field. The static methods SetActiveLoadWindow,
 * SetTextLoadWindow and SetStepLoad reach the built objects through that field, so Initial must
 * run before any of them. The load window is hidden at the end of setup and shown by
 * SetActiveLoadWindow, which first closes any open popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGlobal : MonoBehaviour {

    public enum TypeLoadWIndow {small,normal};
    /// <summary>
    /// Set by Initial. SetStepLoad and SetTextLoadWindow do nothing while it is null, but
    /// SetActiveLoadWindow dereferences it directly.
    /// </summary>
    public static UIGlobal instance;

    private GameObject buttonCancel;
    private Image frameLoadIndicator;
    private Image loadIndicator;
    private GameObject loadWindow;
    private GameObject loadWindowSmall;
    private PopUpWindow popUpWindow;
    private UISettings settingsWindow;
    /// <summary>
    /// Every sprite under the Resources folder Sprites, loaded once in Initial and searched by
    /// getSpriteByName.
    /// </summary>
    private Sprite[] sprites;
    private Text textLoadWindow;
    private Text textLoadWindowSmall;
    private UIBuilder uiBuilder;
    private UIShowMessage uiShowMessage;

    /// <summary>
    /// Linear search by sprite name that returns the first match, or null when no loaded sprite has
    /// that name.
    /// </summary>
    private Sprite getSpriteByName(string name) {
        Sprite result = null;
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name == name)
            {
                result = sprite;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds every window in a fixed order. The sprite array must load before the frame and
    /// background lookups, and instance must be set before the SetActiveLoadWindow(false) call
    /// further down, because that static method reads it.
    /// </summary>
    public void Initial(ref UIBuilder uiBuilder)
    {
        instance = this;
        this.uiBuilder = uiBuilder;
        sprites = Resources.LoadAll<Sprite>("Sprites");
        Sprite frame = getSpriteByName("Frame_buttons");
        Sprite background = getSpriteByName("background_MainMenuButtons");

        loadWindow = uiBuilder.DrawPanel(0, 0, 1, 1, null, "LoadWindow_Panel");

        // loadWindow is reassigned from the panel to the semi-transparent black image drawn into
        // it. From here on, loadWindow names that image, and later elements are drawn into it. It
        // is the object SetActiveLoadWindow recolors through GetComponent<Image>() and shows or
        // hides.
        loadWindow = uiBuilder.DrawImage(0, 0, 1, 1, null, loadWindow, new Color(0, 0, 0, 0.7f), false, "LoadWindow_Background");
        GameObject loadWindoFrame = uiBuilder.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, frame, loadWindow, Color.white, false, "LoadWindow_Frame", true);
        GameObject loadWindowBackGround = uiBuilder.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, background, loadWindow, UIBuilder.lightPurple, false, "LoadWindow_Background2", true);


        this.textLoadWindow = uiBuilder.DrawText(0.2f, 0.2f, 0.8f, 0.4f, "Загрузка...", loadWindow, "Untagged", Color.white, FontStyle.Normal, "LoadWindow_Text", 35, TextAnchor.MiddleCenter).GetComponent<Text>();

        // The robot image is drawn with no sprite; its look comes from the animator controller
        // loaded from Resources.
        GameObject loadWindoRobot = uiBuilder.DrawImage(0.4f, 0.4f, 0.6f, 0.6f, null, loadWindow, Color.white, false, "LoadWindow_Robot");
        Animator animator = loadWindoRobot.AddComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Image");

        // The bar uses the Filled type with a horizontal fill, so fillAmount between 0 and 1 sets
        // how much of its width is drawn; for example, 0.25 shows a quarter.
        loadIndicator = uiBuilder.DrawImage(0.15f, 0.4f, 0.85f, 0.5f, UIBuilder.getSpriteByName("Operand_zalivka"), loadWindow, Color.green, true, "LoadWindow_IndicatorLoad").GetComponent<Image>();
        loadIndicator.type = Image.Type.Filled;
        loadIndicator.fillMethod = Image.FillMethod.Horizontal;
        // Drawn after the bar in the same rectangle, so the frame renders on top of it.
        frameLoadIndicator = uiBuilder.DrawImage(0.15f, 0.4f, 0.85f, 0.5f, UIBuilder.getSpriteByName("Frame_buttons"), loadWindow, Color.white, false, "LoadWindow_FrameIndicatorLoad", true).GetComponent<Image>();

        this.buttonCancel = uiBuilder.DrawButton(0, 1, 0, 1, UIBuilder.getSpriteByName("background_MainMenuButtons"), Color.yellow, UIBuilder.lightGrey, "Отмена", loadWindowBackGround, FontStyle.Bold, "LoadWindow_ButtonCancel", 35, TextAnchor.MiddleCenter);
        // The frame overlay has raycastTarget turned off so clicks reach the button underneath.
        uiBuilder.DrawImage(0, 1, 0, 1, UIBuilder.getSpriteByName("Frame_buttons"), buttonCancel, Color.white, false, "LoadWindow_ButtonCancel_Frame", true).GetComponent<Image>().raycastTarget=false;
        buttonCancel.GetComponent<Button>().onClick.AddListener(() => GameManager.ResetToMainMenu(null));

        SetActiveLoadWindow(false);
        GameObject showMessageWindow = uiBuilder.DrawPanel(0.3f, 0.2f, 0.7f, 0.9f, null, "GamePlay_ShowMessageWindow");
        uiShowMessage = showMessageWindow.AddComponent<UIShowMessage>();
        // The message window is built and then closed right away, staying hidden until it is
        // opened elsewhere.
        uiShowMessage.Initial();
        uiShowMessage.CloseWindow();

        GameObject SettingsWindow = uiBuilder.DrawPanel(0, 0, 1, 1, null, "SettingsWindow");
        settingsWindow= SettingsWindow.AddComponent<UISettings>();
        InitialSettingWindow();
        SetActiveSettingsWindow(false);

        // Needs a scene object named Canvas; GameObject.Find returns null otherwise, and reading
        // .transform then throws.
        Transform Canvas = GameObject.Find("Canvas").transform;

        // Each prefab is renamed to drop the "(Clone)" suffix Unity appends. The modal and freeze
        // panels start hidden, while the progress bar and quick message panels keep their prefab's
        // active state.
        GameObject ServerMessageWindow = (GameObject)Instantiate(Resources.Load("Sprites/ServerMessage/modalPanel"), Canvas);
        ServerMessageWindow.name = "ModalPanel";

        ServerMessageWindow.SetActive(false);

        GameObject ServerMessageLockWindow = (GameObject)Instantiate(Resources.Load("Sprites/ServerMessage/FreezePanel"), Canvas);
        ServerMessageLockWindow.name = "FreezePanel";
        ServerMessageLockWindow.SetActive(false);

        GameObject ServerMessageIndicatorLoadWindow = (GameObject)Instantiate(Resources.Load("Sprites/ServerMessage/OnscreenProgressBar"), Canvas);
        ServerMessageIndicatorLoadWindow.name = "OnscreenProgressBar";


        GameObject QuickMessagePanel = (GameObject)Instantiate(Resources.Load("Sprites/ServerMessage/QuickMessagePanel"), Canvas);
        QuickMessagePanel.name = "QuickMessagePanel";

        GameObject PopUpWindow= uiBuilder.DrawPanel(0, 0, 1, 1, null, "PopIpWindow");
        popUpWindow = PopUpWindow.AddComponent<PopUpWindow>();
        IBuffer dataChannel= GameManager.DataChannel.Buffer;
        popUpWindow.Initial(ref dataChannel);
        // Made the last sibling so the popup draws above every window built earlier under the same
        // parent.
        popUpWindow.transform.SetAsLastSibling();

    }

    /// <summary>
    /// Shows the bar and its frame and sets the fill fraction; Image.fillAmount clamps step to the
    /// 0 to 1 range.
    /// </summary>
    public static void SetStepLoad(float step) {
        if (instance != null)
        {
            instance.loadIndicator.gameObject.SetActive(true);
            instance.frameLoadIndicator.gameObject.SetActive(true);
            instance.loadIndicator.fillAmount = step;
        }
    }

    private void InitialSettingWindow()
    {
        settingsWindow.Initial(uiBuilder);
    }

    /// <summary>
    /// When showing, this closes any open popup and sets the cancel button's visibility. The
    /// background alpha is applied on both show and hide, so hiding with the default argument
    /// leaves it at 0.7. The ActiveLoadWindow coroutine does its work before its first yield, so
    /// the visibility change happens inside StartCoroutine itself.
    /// </summary>
    public static void SetActiveLoadWindow(bool active,float transparency=0.7f,bool buttonCancelActive=true)
    {
        if (active) {

            if (PopUpWindow.instane != null) {
                PopUpWindow.instane.CloseWindow();
            }

            if (buttonCancelActive)
            {
                
                instance.buttonCancel.SetActive(true);
            }
            else
            {
                instance.buttonCancel.SetActive(false);
            }
        }

        instance.loadWindow.GetComponent<Image>().color= new Color(0,0,0,transparency);
        instance.StartCoroutine(instance.ActiveLoadWindow(active));
    }

    private IEnumerator ActiveLoadWindowSmall(bool active) {

        if (!active)
        {
            loadWindowSmall.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            yield return new WaitForEndOfFrame();
            loadWindowSmall.SetActive(active);
        }
        else {
            loadWindowSmall.SetActive(active);
            loadWindowSmall.GetComponent<Image>().color = new Color(1, 1, 1, 0.7f);
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    private IEnumerator ActiveLoadWindow(bool active)
    {

        if (!active)
        {
            loadWindow.SetActive(active);
        }
        else
        {
            loadWindow.SetActive(active);
        }

        yield return null;
    }

    /// <summary>
    /// With autoAddingText, the caption is one random exclamation from a fixed list of four, a
    /// fixed connecting word, then text; otherwise text is shown as is. A step of -1 (the default)
    /// hides the bar and its frame. Any other value shows them with that fill; for example, 0.6
    /// fills 60 percent.
    /// </summary>
    public static void SetTextLoadWindow(string text,bool autoAddingText=true,float step=-1) {
        if (instance != null)
        {
            if (autoAddingText)
            {
                List<string> temp = new List<string>();
                temp.Add("Ура");
                temp.Add("Круто");
                temp.Add("Клёво");
                temp.Add("Классно");

                // Random.Range with integer bounds excludes the upper bound, giving an index from
                // 0 to 3.
                var HasCaption = temp[UnityEngine.Random.Range(0, temp.Count)];
                instance.textLoadWindow.text = HasCaption + "! Идёт " + text;
            }
            else
            {
                instance.textLoadWindow.text = text;
            }

            if (step!=-1)
            {
                instance.loadIndicator.gameObject.SetActive(true);
                instance.frameLoadIndicator.gameObject.SetActive(true);
                instance.loadIndicator.fillAmount = step;
            }
            else 
            {
                instance.loadIndicator.gameObject.SetActive(false);
                instance.frameLoadIndicator.gameObject.SetActive(false);
            }

        }
    }

    public void SetActiveSettingsWindow(bool active)
    {
        if (active)
        {
            settingsWindow.OpenWindow();
        }
        else 
        {
            settingsWindow.CloseWindow();
        }
    }
}
