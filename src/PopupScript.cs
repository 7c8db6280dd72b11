/*
 * Builds one slide as a full-screen panel that darkens everything except a target object looked up
 * by name, leaving a clear hole over that object. Initial draws the darkening strips and a
 * transparent exit area. Depending on typeExit it also draws a button, an animated finger or an
 * animated pointer, plus an optional dialog cloud holding the text next to a robot image, and then
 * hides the panel. Play shows the panel. If Initial could not find the target, Play first rebuilds
 * the layout through RefreshInitial. Exit hides the panel and passes nextSlide to
 * ControllerScripts.StartSlide; it is reached from the button or from AnotherCheckExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupScript
{
    /// <summary>
    /// Selects the mouse button that AnotherCheckExit accepts for an areaFinger slide, and picks
    /// between the LBM and RBM finger sprite names.
    /// </summary>
    public enum ButtonsClickMouse
    {
        leftButton,
        rightButton
    }

    /// <summary>
    /// Plain data holder for one element: text, font, colour, sprite, target name and a box given
    /// by xMin, xMax, yMin and yMax, with Type holding image, area or targetFinger.
    /// </summary>
    public class dataElement
    {
        public string colorFont;

        public string data;

        public int fontSize;

        public bool isAnimation;

        public string sprite;

        public string target;

        public PopupScript.dataElement.Type type;

        public float xMax;

        public float xMin;

        public float yMax;

        public float yMin;

        public enum Type
        {
            image,
            area,
            targetFinger
        }
    }

    /// <summary>
    /// Places the pointer image relative to the target rect: one of eight compass directions, or C
    /// for the centre. Each value maps to its own 0.08 by 0.08 box in the switch.
    /// </summary>
    public enum LocationPointer
    {
        N,
        S,
        E,
        W,
        NW,
        NE,
        SW,
        SE,
        C
    }

    /// <summary>
    /// Chooses how the slide is left. areaFinger draws no button, turns off the exit area's
    /// raycasts and relies on AnotherCheckExit. The other two values draw the button, and
    /// areaPointer also draws a pointer.
    /// </summary>
    public enum TypeExit
    {
        all,
        areaPointer,
        areaFinger
    }
    /// <summary>
    /// Kept from Initial; mainPanel is drawn with this object as its parent.
    /// </summary>
    private GameObject _buildGO;
    public ButtonsClickMouse buttonClickMouse;

    public List<dataElement> elements;
    private List<GameObject> elementsGO;

    /// <summary>
    /// Name of the object the slide highlights. Left empty, the hole collapses to the single point
    /// (0.5, 0.5).
    /// </summary>
    public string exitArea = string.Empty;

    /// <summary>
    /// Transparent image placed exactly over the hole and given a UIPopupWindowGO initialised with
    /// true.
    /// </summary>
    public GameObject exitAreaGO;

    /// <summary>
    /// Used for both the button label and the dialog text.
    /// </summary>
    public int fontSize = 22;

    /// <summary>
    /// Root of everything this slide draws; the layout code leaves it inactive and Play activates
    /// it.
    /// </summary>
    public GameObject mainPanel;

    public int id;
    /// <summary>
    /// Set when Initial cannot find exitArea. RefreshInitial clears it only after a full build, so
    /// every Play retries until the target is found.
    /// </summary>
    private bool IsRefreshInitial;

    public LocationPointer locationPointer;
    private ControllerScripts mainController;

    public string nameSlide;

    /// <summary>
    /// Passed to StartSlide by Exit; the value -1 also selects the closing label for the button.
    /// </summary>
    public int nextSlide;
    /// <summary>
    /// The eight darkening strips around the hole. AnotherCheckExit ignores a click while any of
    /// them reports IsEnter.
    /// </summary>
    private List<UIPopupWindowGO> restrictedAreaElements;

    /// <summary>
    /// Suffix for the cloud and robot object names; the value 2 suppresses the cloud, the text and
    /// the robot entirely.
    /// </summary>
    public int right;

    /// <summary>
    /// On Android a non-empty textMobile is copied over this field during the build, so afterwards
    /// the field holds the mobile text.
    /// </summary>
    public string text = string.Empty;
    public string textMobile = string.Empty;

    public TypeExit typeExit;

    private UIBuilder ui;

    /// <summary>
    /// Handed to ControllerScripts.UnSubscribeTo each time Play runs.
    /// </summary>
    public keyEvents unsubscribeEvent;

    /// <summary>
    /// Builds the slide and hides it. The target rect comes back in screen pixels and is divided by
    /// Screen.width and Screen.height, so every box below is a screen fraction. On a 1920x1080
    /// screen, a target from (960, 540) to (1152, 648) gives a hole spanning 0.5 to 0.6 on both
    /// axes. If exitArea cannot be found, only the empty panel is drawn and the rest waits for
    /// Play.
    /// </summary>
    public void Initial(UIBuilder ui, ControllerScripts mainController, GameObject buildGO, Color colorDialog)
    {
        this.mainController = mainController;
        this.ui = ui;
        this._buildGO = buildGO;
        mainPanel = ui.DrawPanel(0f, 0f, 1f, 1f, buildGO, "Slide");
        // Stays the default zero rect when exitArea is empty, so finger and pointer boxes derived
        // from rect.center then land near the origin.
        Rect rect = default(Rect);
        float xMin;
        float xMax;
        float yMin;
        float yMax;
        if (exitArea != string.Empty)
        {
            string name = exitArea;
            // GameObject.Find returns only active objects, so UIBuilder.GetObject is tried next.
            GameObject gameObject = GameObject.Find(name);
            if (gameObject == null)
            {
                gameObject = UIBuilder.GetObject(name);
            }
			if (gameObject != null)
			{
				rect = UIBuilder.GetScreenCoordinates(gameObject.GetComponent<RectTransform>());
				xMin = rect.xMin / Screen.width;
				xMax = rect.xMax / Screen.width;
				yMin = rect.yMin / Screen.height;
				yMax = rect.yMax / Screen.height;
			}
			else
			{
                // Returns before any strip is drawn; Play will call RefreshInitial to do the whole
                // build later.
                IsRefreshInitial = true;
                return;
            }
        }
        else
        {
            xMin = 0.5f;
            yMin = 0.5f;
            xMax = 0.5f;
            yMax = 0.5f;
        }
        // Skipped while a deferred build is still pending from an earlier call.
        if (IsRefreshInitial == false)
        {
            exitAreaGO = ui.DrawImage(xMin, yMin, xMax, yMax, null, mainPanel, new Color(0f, 0f, 0f, 0f), false,
                "Slides_PanelExit", false, false);
            // For areaFinger the exit area takes no raycasts, so it does not catch the click
            // itself.
            exitAreaGO.GetComponent<Image>().raycastTarget = typeExit != TypeExit.areaFinger;
            exitAreaGO.AddComponent<UIPopupWindowGO>().Initial(this,
                true);
            // These 70%-opaque strips tile the screen around the hole: left and right of it, at
            // lower and higher y, then the four corners. With the hole at 0.5–0.6 on both axes,
            // the left strip spans x 0–0.5, y 0.5–0.6, and the corner from gameObject6 spans x
            // 0–0.5, y 0.6–1.
            Color color = new Color(0f, 0f, 0f, 0.7f);
            GameObject gameObject2 = ui.DrawImage(0f, yMin, xMin, yMax, null, mainPanel, color, false, null, false, false);
            GameObject gameObject3 = ui.DrawImage(xMax, yMin, 1f, yMax, null, mainPanel, color, false, null, false, false);
            GameObject gameObject4 = ui.DrawImage(xMin, yMax, xMax, 1f, null, mainPanel, color, false, null, false, false);
            GameObject gameObject5 = ui.DrawImage(xMin, 0f, xMax, yMin, null, mainPanel, color, false, null, false, false);
            GameObject gameObject6 = ui.DrawImage(0f, yMax, xMin, 1f, null, mainPanel, color, false, null, false, false);
            GameObject gameObject7 = ui.DrawImage(xMax, yMax, 1f, 1f, null, mainPanel, color, false, null, false, false);
            GameObject gameObject8 = ui.DrawImage(0f, 0f, xMin, yMin, null, mainPanel, color, false, null, false, false);
            GameObject gameObject9 = ui.DrawImage(xMax, 0f, 1f, yMin, null, mainPanel, color, false, null, false, false);
            // Each strip gets a UIPopupWindowGO initialised with false, unlike the exit area's
            // true; AnotherCheckExit polls these components.
            restrictedAreaElements = new List<UIPopupWindowGO>();
            restrictedAreaElements.Add(gameObject2.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject3.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject4.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject5.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject6.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject7.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject8.AddComponent<UIPopupWindowGO>());
            restrictedAreaElements.Add(gameObject9.AddComponent<UIPopupWindowGO>());
            using (List<UIPopupWindowGO>.Enumerator enumerator = restrictedAreaElements.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UIPopupWindowGO uipopupWindowGO = enumerator.Current;
                    uipopupWindowGO.Initial(this, false);
                }
            }

            if (typeExit != TypeExit.areaFinger)
            {
                // This local shadows the text field only inside this block. nextSlide -1 gives the
                // closing label and any other value the next label; clicking the button runs Exit.
                string text;
                text = nextSlide == -1 ? "Закрыть" : "Далее";
                GameObject button = ui.DrawButton(0f, 1f, 0f, 1f, null, UIBuilder.orange, Color.grey, text, mainPanel,
                    FontStyle.Normal, "Slides_ButtonNextSlide", fontSize, TextAnchor.MiddleCenter,
                    default(Color));
                button.GetComponent<Button>().onClick.AddListener(delegate { Exit(); });
            }

            // Writes the static finger box shared on ControllerScripts, overwriting whatever an
            // earlier slide stored there. The box is 0.1 wide around the target centre and runs
            // from 0.11 to 0.01 below it. For example, a centre at (1056, 594) on 1920x1080 gives
            // x 0.5–0.6 and y 0.44–0.54.
            if (typeExit == TypeExit.areaFinger)
            {
                ControllerScripts.xMin_Finger = rect.center.x /
                                  Screen.width - 0.05f;
                ControllerScripts.xMax_Finger = rect.center.x /
                                  Screen.width + 0.05f;
                ControllerScripts.yMin_Finger = rect.center.y /
                                  Screen.height - 0.11f;
                ControllerScripts.yMax_Finger = rect.center.y /
                                  Screen.height - 0.01f;
                // Android uses its own pair of sprite names.
                string name = buttonClickMouse == ButtonsClickMouse.leftButton ? "LBM" : "RBM";
                if (Application.platform == RuntimePlatform.Android)
                {
                    name = buttonClickMouse == ButtonsClickMouse.leftButton ? "LMBAndroid" : "RMBAndroid";
                }

                GameObject gameObject10 = ui.DrawImage(ControllerScripts.xMin_Finger, ControllerScripts.yMin_Finger, ControllerScripts.xMax_Finger, ControllerScripts.yMax_Finger,
                    UIBuilder.getSpriteByName(name), mainPanel, Color.white, true, "Slides_ImageFinger", false,
                    false);
                // With raycasts off, the finger image does not block the click it points at.
                gameObject10.GetComponent<Image>().raycastTarget = false;
                var uiAnimationPopup = gameObject10.AddComponent<UIAnimationPopup>();
                // Starts the pulsing scale animation, with the image's current scale as its lower
                // bound.
                uiAnimationPopup.InitialScale();
            }

            // The pointer is placed according to the serialised locationPointer.
            if (typeExit == TypeExit.areaPointer)
            {
                var locationPointer = this.locationPointer;
                // Each case builds a 0.08 by 0.08 box from the target centre, or from the midpoint
                // between the centre and an edge. For N with centre y 594 and rect.yMax 648 on a
                // 1080-high screen, yMax = 1242 / 2160 = 0.575 and yMin = 0.495, and the box ends
                // at the centre x. For C, the centre itself becomes the box's xMin and yMax.
                switch (locationPointer)
                {
                    case LocationPointer.N:
                        xMin = rect.center.x / Screen.width - 0.08f;
                        xMax = rect.center.x / Screen.width;
                        yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.S:
                        xMin = rect.center.x / Screen.width;
                        xMax = rect.center.x / Screen.width + 0.08f;
                        yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.E:
                        xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMin = rect.center.y / Screen.height;
                        yMax = rect.center.y / Screen.height + 0.08f;
                        break;
                    case LocationPointer.W:
                        xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMin = rect.center.y / Screen.height;
                        yMax = rect.center.y / Screen.height + 0.08f;
                        break;
                    case LocationPointer.NW:
                        xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.NE:
                        xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.SW:
                        xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.SE:
                        xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                        xMax = xMin + 0.08f;
                        yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                        yMin = yMax - 0.08f;
                        break;
                    case LocationPointer.C:
                        xMin = rect.center.x / Screen.width;
                        xMax = xMin + 0.08f;
                        yMax = rect.center.y / Screen.height;
                        yMin = yMax - 0.08f;
                        break;
                }
                

                GameObject gameObject10 = ui.DrawImage(xMin, yMin, xMax, yMax, UIBuilder.getSpriteByName("pointer"), mainPanel, Color.white, true, "Slides_Board_Pointer", false, false);
                gameObject10.GetComponent<Image>().raycastTarget = false;
                UIAnimationPopup uiAnimationPopup = gameObject10.AddComponent<UIAnimationPopup>();
                uiAnimationPopup.InitialScale();
            }
            // Collects the cloud, text and robot objects drawn below.
            elementsGO = new List<GameObject>();
            if (Application.platform == RuntimePlatform.Android && textMobile != string.Empty)
            {
                text = textMobile;
            }
            // Empty text means no cloud, text or robot is drawn.
            if (text != string.Empty)
            {
                Sprite spriteByName = mainController.ui.getSpriteByName("CloudDialog");
                if (right != 2)
                {
                    // The cloud is tinted with the colorDialog passed to Initial, and its fixed
                    // fractions keep it within x 0.048–0.5 of the screen.
                    GameObject gameObject18 = ui.DrawImage(0.04803003f, 0.257325f, 0.5f, 0.8018064f,
                        spriteByName, mainPanel, colorDialog, true, "Slides_Image_CloudDialog" + right,
                        false, false);
                    gameObject18.GetComponent<Image>().raycastTarget = false;
                    elementsGO.Add(gameObject18);

                    // The text is drawn with the cloud as its parent. Raycasts are switched off on
                    // the cloud, the text and the robot, so none of them intercepts clicks.
                    GameObject gameObject35 = ui.DrawText(0f, 0.3f, 1f, 1f, text, gameObject18, "Untagged",
                        Color.black, FontStyle.Normal, "Slides_Text", fontSize, TextAnchor.MiddleCenter, false);
                    gameObject35.GetComponent<Text>().raycastTarget = false;
                    elementsGO.Add(gameObject35);
                    spriteByName = mainController.ui.getSpriteByName("robot");
                    GameObject gameObject36 = ui.DrawImage(0.1f, 0.2f, 0.4f, 0.5f, spriteByName, mainPanel,
                        Color.white, true, "Slides_Image_Robot" + right, false, false);
                    gameObject36.GetComponent<Image>().raycastTarget = false;
                    elementsGO.Add(gameObject36);                    
                }
            }
        }
        // Built slides start hidden until Play.
        mainPanel.SetActive(false);
        return;
    }

    /// <summary>
    /// Repeats the build from Initial for a slide whose target was missing, reusing the stored ui,
    /// mainController and mainPanel. Its body mirrors Initial, so a layout change made there must
    /// be repeated here.
    /// </summary>
    private void RefreshInitial()
    {
        Rect rect = default(Rect);
        float xMin;
        float xMax;
        float yMin;
        float yMax;
        if (exitArea != string.Empty)
        {
            string name = exitArea;
            GameObject gameObject = GameObject.Find(name);
            if (gameObject == null)
            {
                gameObject = UIBuilder.GetObject(name);
            }
            if (gameObject != null)
            {
                rect = UIBuilder.GetScreenCoordinates(gameObject.GetComponent<RectTransform>());
                xMin = rect.xMin / Screen.width;
                xMax = rect.xMax / Screen.width;
                yMin = rect.yMin / Screen.height;
                yMax = rect.yMax / Screen.height;
            }
            else
            {
                // Target still absent: IsRefreshInitial stays true, so the next Play tries again.
                return;
            }
        }
        else
        {
            xMin = 0.5f;
            yMin = 0.5f;
            xMax = 0.5f;
            yMax = 0.5f;
        }
        exitAreaGO = ui.DrawImage(xMin, yMin, xMax, yMax, null, mainPanel, new Color(0f, 0f, 0f, 0f), false,
                "Slides_PanelExit", false, false);
        exitAreaGO.GetComponent<Image>().raycastTarget = typeExit != TypeExit.areaFinger;
        exitAreaGO.AddComponent<UIPopupWindowGO>().Initial(this,
            true);
        Color color = new Color(0f, 0f, 0f, 0.7f);
        GameObject gameObject2 = ui.DrawImage(0f, yMin, xMin, yMax, null, mainPanel, color, false, null, false, false);
        GameObject gameObject3 = ui.DrawImage(xMax, yMin, 1f, yMax, null, mainPanel, color, false, null, false, false);
        GameObject gameObject4 = ui.DrawImage(xMin, yMax, xMax, 1f, null, mainPanel, color, false, null, false, false);
        GameObject gameObject5 = ui.DrawImage(xMin, 0f, xMax, yMin, null, mainPanel, color, false, null, false, false);
        GameObject gameObject6 = ui.DrawImage(0f, yMax, xMin, 1f, null, mainPanel, color, false, null, false, false);
        GameObject gameObject7 = ui.DrawImage(xMax, yMax, 1f, 1f, null, mainPanel, color, false, null, false, false);
        GameObject gameObject8 = ui.DrawImage(0f, 0f, xMin, yMin, null, mainPanel, color, false, null, false, false);
        GameObject gameObject9 = ui.DrawImage(xMax, 0f, 1f, yMin, null, mainPanel, color, false, null, false, false);
        restrictedAreaElements = new List<UIPopupWindowGO>();
        restrictedAreaElements.Add(gameObject2.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject3.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject4.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject5.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject6.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject7.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject8.AddComponent<UIPopupWindowGO>());
        restrictedAreaElements.Add(gameObject9.AddComponent<UIPopupWindowGO>());
        using (List<UIPopupWindowGO>.Enumerator enumerator = restrictedAreaElements.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UIPopupWindowGO uipopupWindowGO = enumerator.Current;
                uipopupWindowGO.Initial(this, false);
            }
        }

        if (typeExit != TypeExit.areaFinger)
        {
            string text;
            text = nextSlide == -1 ? "Закрыть" : "Далее";
            GameObject button = ui.DrawButton(0f, 1f, 0f, 1f, null, UIBuilder.orange, Color.grey, text, mainPanel,
                FontStyle.Normal, "Slides_ButtonNextSlide", fontSize, TextAnchor.MiddleCenter,
                default(Color));
            button.GetComponent<Button>().onClick.AddListener(delegate { Exit(); });
        }

        // Recomputes the shared finger box from the target rect that has now been found.
        if (typeExit == TypeExit.areaFinger)
        {
            ControllerScripts.xMin_Finger = rect.center.x /
                              Screen.width - 0.05f;
            ControllerScripts.xMax_Finger = rect.center.x /
                              Screen.width + 0.05f;
            ControllerScripts.yMin_Finger = rect.center.y /
                              Screen.height - 0.11f;
            ControllerScripts.yMax_Finger = rect.center.y /
                              Screen.height - 0.01f;
            string name = buttonClickMouse == ButtonsClickMouse.leftButton ? "LBM" : "RBM";
            GameObject gameObject10 = ui.DrawImage(ControllerScripts.xMin_Finger, ControllerScripts.yMin_Finger, ControllerScripts.xMax_Finger, ControllerScripts.yMax_Finger,
                UIBuilder.getSpriteByName(name), mainPanel, Color.white, true, "Slides_ImageFinger", false,
                false);
            gameObject10.GetComponent<Image>().raycastTarget = false;
            var uiAnimationPopup = gameObject10.AddComponent<UIAnimationPopup>();
            uiAnimationPopup.InitialScale();
        }
        if (typeExit == TypeExit.areaPointer)
        {
            var locationPointer = this.locationPointer;
            switch (locationPointer)
            {
                case LocationPointer.N:
                    xMin = rect.center.x / Screen.width;
                    xMax = rect.center.x / Screen.width + 0.08f;
                    yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.S:
                    xMin = rect.center.x / Screen.width;
                    xMax = rect.center.x / Screen.width + 0.08f;
                    yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.E:
                    xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMin = rect.center.y / Screen.height;
                    yMax = rect.center.y / Screen.height + 0.08f;
                    break;
                case LocationPointer.W:
                    xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMin = rect.center.y / Screen.height;
                    yMax = rect.center.y / Screen.height + 0.08f;
                    break;
                case LocationPointer.NW:
                    xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.NE:
                    xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMax = (rect.center.y + rect.yMax) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.SW:
                    xMin = (rect.center.x + rect.xMin) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.SE:
                    xMin = (rect.center.x + rect.xMax) / (2 * Screen.width);
                    xMax = xMin + 0.08f;
                    yMax = (rect.center.y + rect.yMin) / (2 * Screen.height);
                    yMin = yMax - 0.08f;
                    break;
                case LocationPointer.C:
                    xMin = rect.center.x / Screen.width;
                    xMax = xMin + 0.08f;
                    yMax = rect.center.y / Screen.height;
                    yMin = yMax - 0.08f;
                    break;
            }


            GameObject gameObject10 = ui.DrawImage(xMin, yMin, xMax, yMax, UIBuilder.getSpriteByName("pointer"), mainPanel, Color.white, true, "Slides_Board_Pointer", false, false);
            gameObject10.GetComponent<Image>().raycastTarget = false;
            UIAnimationPopup uiAnimationPopup = gameObject10.AddComponent<UIAnimationPopup>();
            uiAnimationPopup.InitialScale();
        }

        elementsGO = new List<GameObject>();
        if (Application.platform == RuntimePlatform.Android && textMobile != string.Empty)
        {
            text = textMobile;
        }
        if (text != string.Empty)
        {
            Sprite spriteByName = mainController.ui.getSpriteByName("CloudDialog");
            if (right != 2)
            {
                GameObject gameObject18 = ui.DrawImage(0.04803003f, 0.257325f, 0.5f, 0.8018064f,
                    spriteByName, mainPanel, Color.white, true, "Slides_Image_CloudDialog" + right,
                    false, false);
                gameObject18.GetComponent<Image>().raycastTarget = false;
                elementsGO.Add(gameObject18);
                GameObject gameObject35 = ui.DrawText(0f, 0.3f, 1f, 1f, text, gameObject18, "Untagged",
                    Color.black, FontStyle.Normal, "Slides_Text", fontSize, TextAnchor.MiddleCenter, false);
                gameObject35.GetComponent<Text>().raycastTarget = false;
                elementsGO.Add(gameObject35);
                spriteByName = mainController.ui.getSpriteByName("robot");
                GameObject gameObject36 = ui.DrawImage(0.1f, 0.2f, 0.4f, 0.5f, spriteByName, mainPanel,
                    Color.white, true, "Slides_Image_Robot" + right, false, false);
                gameObject36.GetComponent<Image>().raycastTarget = false;
                elementsGO.Add(gameObject36);
            }
        }
        // Cleared only after every layer has been drawn, so later Play calls skip the rebuild.
        IsRefreshInitial = false;
    }

    /// <summary>
    /// Hides this slide, then passes nextSlide to ControllerScripts.StartSlide.
    /// </summary>
    private void Exit()
    {
        mainPanel.SetActive(false);
        mainController.StartSlide(nextSlide);
    }

    /// <summary>
    /// Shows the slide. It unsubscribes unsubscribeEvent and activates the shared
    /// GameManager.slidesParent. Then it runs any deferred build, and only after that activates
    /// mainPanel, so rebuilt layers are already in place when the panel appears.
    /// </summary>
    public void Play()
    {
        mainController.UnSubscribeTo(unsubscribeEvent);
        GameManager.slidesParent.SetActive(true);
        if (IsRefreshInitial)
        {
            RefreshInitial();
        }
        mainPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves an areaFinger slide when its configured mouse button is clicked. The switch reads the
    /// field buttonClickMouse, and both cases require the argument to match it and typeExit to be
    /// areaFinger. Any strip reporting IsEnter cancels the exit. For example, a right click on a
    /// slide set to leftButton returns at once.
    /// </summary>
    public void AnotherCheckExit(ButtonsClickMouse buttonsClickMouse)
    {
        switch (buttonClickMouse)
        {
            case ButtonsClickMouse.leftButton:
                {
                    if (buttonClickMouse != buttonsClickMouse || typeExit != TypeExit.areaFinger)
                    {
                        return;
                    }
                    using (List<UIPopupWindowGO>.Enumerator enumerator = restrictedAreaElements.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            UIPopupWindowGO uipopupWindowGO = enumerator.Current;
                            if (uipopupWindowGO.IsEnter)
                            {
                                return;
                            }
                        }
                    }
                    Exit();
                    break;
                }
            case ButtonsClickMouse.rightButton:
                {
                    if (buttonClickMouse != buttonsClickMouse || typeExit != TypeExit.areaFinger)
                    {
                        return;
                    }
                    using (List<UIPopupWindowGO>.Enumerator enumerator2 = restrictedAreaElements.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            UIPopupWindowGO uipopupWindowGO2 = enumerator2.Current;
                            if (uipopupWindowGO2.IsEnter)
                            {
                                return;
                            }
                        }
                    }
                    Exit();
                    break;
                }
            default:
                {
                    return;
                }
        }
    }
}
