/*
 * Shows short-lived popups through one shared instance: a text message panel, an item-gained
 * panel, and a tooltip placed beside a target element. Initial stores the instance in instane,
 * builds every element through UIBuilder and hides both main panels. Each Show method hides both
 * panels, fills and activates one of them, then calls Show, which schedules CloseWindow after a
 * delay scaled by the speedAnimation setting. The tooltip is static; ShowUpWindowObject shows it
 * and it hides when the pointer leaves it.
 */
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;

public class PopUpWindow: UIController
{
    /// <summary>
    /// Other code reaches the popup through this field, so Initial must run before ShowTextMessage
    /// or ShowUpWindowObject is used.
    /// </summary>
    public static PopUpWindow instane;

    bool isAnimationCancelActive;
    bool isAnimationShowActive;

    GameObject panelMessage;
    UnityEngine.UI.Text textDescription;

    GameObject panelAddItem;
    UnityEngine.UI.Text nameItem;
    UnityEngine.UI.Image imageItem;

    /// <summary>
    /// These fields are static so the static tooltip methods can use them without an instance, but
    /// they exist only after InitialElements has run.
    /// </summary>
    static GameObject upWindowObject;
    static UnityEngine.UI.Text upWindowObjectText;

    public PopUpWindow()
    {
        
    }

    public void Initial(ref IBuffer buffer)
    {
        instane = this;

        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        
        InitialElements();
                
        // Hides both panels, so nothing shows until a Show method runs.
        Reset();
    }
    void InitialElements()
    {
        panelMessage = UIBuilder.GetInstance.DrawImage(0.5077668f, 0.7515699f, 0.9077668f, 0.9015699f, UIBuilder.getSpriteByName("Frame_buttons"), gameObject, Color.white, false, "PopUpWindow_PanelMessage_Panel", true, false);
        UIBuilder.GetInstance.DrawImage(0.003047219f, 0.01819922f, 0.9949851f, 0.9886812f, UIBuilder.getSpriteByName("background_MainMenuButtons"), panelMessage, UIBuilder.lightPurple, false, "PopUpWindow_PanelMessage_Background", true, false);
        textDescription = UIBuilder.GetInstance.DrawText(0.1f, 0.1f, 0.9f, 0.9f, string.Empty, panelMessage, "Untagged", Color.white, FontStyle.Normal,"PopUpWindow_PanelMessage_Text", 17, TextAnchor.MiddleCenter, true).GetComponent<Text>();

        panelAddItem = UIBuilder.GetInstance.DrawImage(0.8f, 0.75f, 0.95f, 0.9f, UIBuilder.getSpriteByName("baseborder"), gameObject, Color.white, false, "PopUpWindow_PanelAddItem_Panel", true, false);
        UIBuilder.GetInstance.DrawImage(0.003047219f, 0.01819922f, 0.9949851f, 0.9886812f, UIBuilder.getSpriteByName("cellBackground"), panelAddItem, UIBuilder.lightPurple, false, "PopUpWindow_PanelMessage_Background", true, false);
        nameItem = UIBuilder.GetInstance.DrawText(0.1f, 0.1f, 0.6f, 0.9f, string.Empty, panelAddItem, "Untagged", Color.white, FontStyle.Normal, "PopUpWindow_Item_Name", 17, TextAnchor.MiddleCenter, false).GetComponent<Text>();
        imageItem = UIBuilder.GetInstance.DrawImage(0.6f, 0.35f, 0.9f, 0.65f, null, panelAddItem, Color.white, false, "PopUpWindow_Item_Image", false, false).GetComponent<Image>();

        upWindowObject = UIBuilder.GetInstance.DrawImage(0.5f, 0.5f, 0.5f, 0.5f, UIBuilder.getSpriteByName("background_MainMenuButtons"), gameObject, new Color(1f,1f,1f,0.75f), false, "PopUpWindow_WindowObject_Image", true, false);
        UIBuilder.GetInstance.DrawImage(0, 0, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), upWindowObject, Color.black, false, "PopUpWindow_WindowObject_Frame", true, false);
        upWindowObjectText = UIBuilder.GetInstance.DrawText(0.02f, 0.02f, 0.98f, 0.98f, string.Empty, upWindowObject, "Untagged", Color.black, FontStyle.Normal, "PopUpWindow_WindowObject_Text", 17, TextAnchor.MiddleCenter, false).GetComponent<UnityEngine.UI.Text>();
        upWindowObjectText.supportRichText = true;

        // The tooltip is sized at 15% of the screen in each axis, truncated to whole pixels; for
        // example, 1920x1080 gives a width of 288 and a height of 162.
        int height = (int)(Screen.height * 0.15f);
        int width = (int)(Screen.width * 0.15f);
        UIBuilder.SetParamsElement(upWindowObject, 0.5f, 0.5f,0.5f, 0.5f, width, height, 0.5f, 0.5f);

        // The tooltip hides as soon as the pointer leaves it.
        UIBuilder.AddTrigger(upWindowObject, UnityEngine.EventSystems.EventTriggerType.PointerExit, (UnityEngine.EventSystems.BaseEventData data) =>
        {
            CloseUpWindowObject();
        });

        upWindowObject.SetActive(false);
    }
    
    public void Reset()
    {
        panelMessage.SetActive(false);
        panelAddItem.SetActive(false);
    }
    /// <summary>
    /// Takes free text, while the TypeMessage overload below builds fixed rich-text messages; both
    /// place the panel the same way.
    /// </summary>
    public void ShowTextMessage(string text, PopUpWindow.AligmentWindow aligmentWindow = AligmentWindow.leftUp)
    {
        Reset();

        textDescription.gameObject.SetActive(true);
        textDescription.text = text;

        // Each listed alignment looks up its own named coordinate entry with the same rectangle
        // values. The Coordinate built here is used only for a value outside the three cases.
        UIBuilder.Coordinate coordinate = new UIBuilder.Coordinate("PopUpWindow_PanelMessage_Panel", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
        switch (aligmentWindow)
        {
            case AligmentWindow.leftUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_UL", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
            case AligmentWindow.middleUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_US", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
            case AligmentWindow.rightUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_UR", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
        }

        UIBuilder.SetAnchorsAndStretchElem(panelMessage.GetComponent<RectTransform>(), 
            new Vector2(coordinate.minX,
            coordinate.minY),
            new Vector2(coordinate.maxX,
            coordinate.maxY));
        panelMessage.SetActive(true);

        Show();
    }
    public void ShowTextMessage(TypeMessage typeMessage, AligmentWindow aligmentWindow = AligmentWindow.leftUp)
    {
        Reset();
        textDescription.gameObject.SetActive(true);

        // Headings are drawn 30% larger than the text's font size and truncated to an integer; for
        // example, a size of 17 gives (int)22.1, which is 22.
        int sz = (int)(textDescription.fontSize * 1.3f);

        // Each case writes a red heading, or a green one for ConnectOK, in rich-text color and
        // size tags; some cases add a plain second line after a line break.
        switch (typeMessage)
        {
            case TypeMessage.NoInterner:
                textDescription.text = "<color=red><size=" + sz + ">Интернет соединение отсутствует или разорвано</size></color>";
                break;
            case TypeMessage.FailAuthorization:
                textDescription.text = "<color=red><size=" + sz + ">Ошибка авторизации</size></color>\r\nВведён неверный логин или пароль.";
                break;
            case TypeMessage.ConnectOK:
                textDescription.text = "<color=green><size=" + sz + ">Интернет соединение восстановлено.</size></color>";
                break;
            case TypeMessage.NoDataAuthorization:
                textDescription.text = "<color=red><size=" + sz + ">Введите логин и пароль.</size></color>";
                break;
            case TypeMessage.Disconnect:
                textDescription.text = "<color=red><size=" + sz + ">Cервер разорвал соединение.</size></color>";
                break;
            case TypeMessage.TimeOff:
                textDescription.text = "<color=red><size=" + sz + ">Закончилось время для аккаунта.</size></color>";
                break;
            case TypeMessage.OldVersion:
                textDescription.text = "<color=red><size=" + sz + ">Вы используете старую версию приложения.</size></color>\r\n"
                    + "Для использования онлайн режима, пожалуйста обновите приложение.";
                break;
            case TypeMessage.WrongToken:
                textDescription.text = "<color=red><size=" + sz + ">Введите корректный токен.</size></color>";
                break;
        }
        UIBuilder.Coordinate coordinate = new UIBuilder.Coordinate("PopUpWindow_PanelMessage_Panel", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
        switch (aligmentWindow)
        {
            case AligmentWindow.leftUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_UL", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
            case AligmentWindow.middleUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_US", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
            case AligmentWindow.rightUp:
                coordinate = UIBuilder.GetInstance.GetCoordinateDictionary("PopUpWindow_PanelMessage_Panel_UR", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f);
                break;
        }

        UIBuilder.SetAnchorsAndStretchElem(panelMessage.GetComponent<RectTransform>(),
            new Vector2(coordinate.minX,
            coordinate.minY),
            new Vector2(coordinate.maxX,
            coordinate.maxY));
        panelMessage.SetActive(true);

        Show();
    }

    /// <summary>
    /// Shows the count gained as "+ n" next to the sprite looked up by the item's Sprite name, so
    /// inventoryItem must not be null.
    /// </summary>
    public void ShowAddItem(Item inventoryItem)
    {
        Reset();

        nameItem.gameObject.SetActive(true);
        nameItem.text = "+ " + inventoryItem.Count;
        imageItem.gameObject.SetActive(true);
        imageItem.sprite = UIBuilder.getSpriteByName(inventoryItem.Sprite);
        panelAddItem.SetActive(true);

        Show();
    }

    public void Show()
    {        
        gameObject.SetActive(true);
        // Invoke calls CloseWindow by name after 5 * (speedAnimation + 1) seconds; a setting of 1
        // gives 10 seconds. CloseWindow hides only the two panels, so this GameObject stays
        // active.
        base.Invoke("CloseWindow", 5f * (Configs.GetParametr<int>("speedAnimation") + 1)); 
    }

    public void CloseWindow()
    {
        Reset();       
    }

    /// <summary>
    /// A click hides the panels at once, before the timed close.
    /// </summary>
    public override void OnClick()
    {
        CloseWindow();
    }

    /// <summary>
    /// Places the tooltip beside target using the rectangle from UIBuilder.RealRect. Because of the
    /// comparisons with 1 - maxX and 1 - maxY, those values are treated as normalized 0 to 1 screen
    /// fractions.
    /// </summary>
    public static void ShowUpWindowObject(GameObject target, string text)
    {
        float minX;
        float minY;
        float maxX;
        float maxY;

        UIBuilder.RealRect(target.GetComponent<RectTransform>(), out minX, out minY, out maxX, out maxY);

        float minXFinal, maxXFinal, minYFinal, maxYFinal, yCurrent, xCurrent;

        // The window goes to the side with the most room: left, below, right or above.
        if (minX > minY && minX > (1-maxX) && minX > (1-maxY))
        {
            // For example, minX 0.6, minY 0.4, maxX 0.8 and maxY 0.5 give room of 0.6 on the left,
            // 0.4 below, 0.2 on the right and 0.5 above. That picks this branch, with the centre
            // at x 0.52 and y 0.45.
            xCurrent = minX - 0.08f;
            yCurrent = (maxY + minY) / 2;
        }
        else if (minY > minX && minY > (1-maxX) && minY > (1-maxY))
        {
            yCurrent = minY - 0.08f;
            xCurrent = (maxX + minX)/2;
        }
        else if((1-maxX) > (1-maxY) && (1-maxX) > minY && (1-maxX) > minX)
        {
            xCurrent = maxX + 0.08f;
            yCurrent = (minY + maxY) / 2;
        }
        else
        {
            // Ties also reach this branch, because every test above uses a strict comparison;
            // equal room on all sides places the tooltip above.
            yCurrent = maxY+0.08f;
            xCurrent = (maxX + minX) / 2;
        }

        UIBuilder.SetParamsElement(upWindowObject,
            xCurrent,
            yCurrent, 
            xCurrent, 
            yCurrent, 
            0, 
            0, 
            0.5f, 
            0.5f);

        upWindowObjectText.text = text;
        upWindowObject.SetActive(true);

        // The tooltip was created under this popup's GameObject, so that object must be active for
        // the tooltip to show.
        PopUpWindow.instane.gameObject.SetActive(true);
    }

    public static void CloseUpWindowObject()
    {
        upWindowObject.SetActive(false);
    }

    /// <summary>
    /// Only positions along the upper edge exist, matching the UL, US and UR coordinate names used
    /// in ShowTextMessage.
    /// </summary>
    public enum AligmentWindow
    {
        leftUp,
        middleUp,
        rightUp
    }

   public enum TypeMessage
    {
        NoInterner,
        FailAuthorization,
        ConnectOK,
        NoDataAuthorization,
        Disconnect,
        TimeOff,
        OldVersion,
        WrongToken
    }
}
