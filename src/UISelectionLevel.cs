/*
 * Builds the level-selection screen for the current competition once, leaves it hidden, and
 * refills it each time on_SelectedLevel_UpdateScrollView delivers that competition's tasks. Each
 * task becomes a card in a scroll list that is moved left to right by UIScrollViewButton. Only
 * active tasks get a Button, and the first press after each Show sends
 * on_SelectedLevel_ChooseLevels with the task id. If a task's name equals
 * GameManager.loadLevelStartName, its card is pressed automatically one frame later and the name
 * is cleared. Show and Clear only switch the root panel on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Экран выбора уровня (задания) текущего соревнования: карточка на каждое задание с названием,
/// степенью решения и замком у закрытых. Нажатие на открытую карточку посылает
/// on_SelectedLevel_ChooseLevels с id задания, "Назад" возвращает к списку соревнований.
/// Строится один раз скрытым, как UISelectionCompetition; карточки - по
/// on_SelectedLevel_UpdateScrollView.
/// </summary>
public class UISelectionLevel : IView
{
    private IBuffer buffer;
    private UIBuilder UIbuilder;
    private GameObject mainPanel;
    private Text textTitle;
    private UIScrollViewButton ScrollViewButtons;
    /// <summary>
    /// Set by the first accepted card press and reset only by Show. As a result, a double click, or
    /// an automatic press followed by a manual one, sends at most one choice per showing.
    /// </summary>
    private bool _levelSelected;

    public void Initial(ref UIBuilder _UIBuilder, ref IBuffer buffer)
    {
        UIbuilder = _UIBuilder;
        this.buffer = buffer;

        // Root of everything this view draws; Show and Clear switch only this object.
        mainPanel = UIbuilder.DrawPanel(0f, 0f, 1f, 1f, null, "SelectionLevel_Main_Panel");

        UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("MainMenuBackground"), mainPanel,
            Color.white, true, "SelectionLevel_Background_Image");
        UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Ramka_S"), mainPanel,
            Color.white, false, "SelectionLevel_Background_Frame", true);

        textTitle = UIbuilder.DrawText(0.1f, 0.78f, 0.9f, 0.9f, string.Empty, mainPanel, "Untagged",
            Color.white, FontStyle.Normal, "SelectionLevel_Title", 45, TextAnchor.MiddleCenter, false).GetComponent<Text>();

        UIbuilder.DrawImage(0.3412113f, 0f, 0.6560149f, 0.1182762f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_ramka"),
            mainPanel, Color.white, false, "SelectionLevel_Button_PrevState_Frame", true);
        // The back button changes the game state directly instead of sending a notification
        // through the buffer.
        var buttonBack = UIbuilder.DrawButton(0.3434232f, 0.0f, 0.6538029f, 0.115f, UIBuilder.getSpriteByName("Knopka_nizhnyaya_zalivka"),
            UIBuilder.orange, Color.grey, "Назад", mainPanel, FontStyle.Normal, "SelectionLevel_Button_PrevState", 38,
            TextAnchor.MiddleCenter, Color.black);
        buttonBack.GetComponent<Button>().onClick.AddListener(() => GameManager.SwitchState(gameState.SelectedCompetition));

        UIbuilder.DrawImage(0f, 0.35164f, 0.07367938f, 0.6795422f, UIBuilder.getSpriteByName("Knopka_levaya_ramka"),
            mainPanel, Color.white, false, "SelectionLevel_ScrollView_Button_Left_Frame", true);
        UIbuilder.DrawImage(0.9263206f, 0.35164f, 1f, 0.6795422f, UIBuilder.getSpriteByName("Knopka_pravaya_ramka"),
            mainPanel, Color.white, false, "SelectionLevel_ScrollView_Button_Right_Frame", true);

        // The scroll area spans x 0.1–0.9, between the two arrow buttons at the screen edges.
        var scrollViewPanel = UIbuilder.DrawScrollView(0.1f, 0.2f, 0.9f, 0.7f, mainPanel,
            "SelectionLevel_ScrollView", false, true, false, false);

        var buttonMoveListRight = UIbuilder.DrawButton(0.9270921f, 0.354f, 1f, 0.6773282f, UIBuilder.getSpriteByName("Knopka_pravaya_zalivka"),
            UIBuilder.darkGrey, UIBuilder.darkGrey, ">", mainPanel, FontStyle.Bold, "SelectionLevel_ScrollView_Button_Right", 20,
            TextAnchor.MiddleCenter, Color.black);
        var buttonMoveListLeft = UIbuilder.DrawButton(0f, 0.354f, 0.07284683f, 0.6773282f, UIBuilder.getSpriteByName("Knopka_levaya_zalivka"),
            UIBuilder.darkGrey, UIBuilder.darkGrey, "<", mainPanel, FontStyle.Bold, "SelectionLevel_ScrollView_Button_Left", 20,
            TextAnchor.MiddleCenter, Color.black);

        // Стрелка - второй ребёнок кнопки, её берёт UIScrollViewButton.
        UIbuilder.DrawImage(0.204f, 0.3141504f, 0.7040001f, 0.6858497f, UIBuilder.getSpriteByName("scroll_arrow_left"), buttonMoveListLeft,
            UIBuilder.lightGrey, false, "SelectionLevel_ScrollView_Button_Left_Arrow", true).GetComponent<Image>().type = Image.Type.Sliced;
        UIbuilder.DrawImage(0.2958781f, 0.318f, 0.8004829f, 0.6875849f, UIBuilder.getSpriteByName("scroll_arrow_right"), buttonMoveListRight,
            UIBuilder.lightGrey, false, "SelectionLevel_ScrollView_Button_Right_Arrow", true).GetComponent<Image>().type = Image.Type.Sliced;

        var scrollRect = scrollViewPanel.GetComponent<ScrollRect>();
        var buttonRight = buttonMoveListRight.GetComponent<Button>();
        var buttonLeft = buttonMoveListLeft.GetComponent<Button>();
        // UIScrollViewButton is attached to the scroll view and receives the ScrollRect, both
        // arrow buttons and the left-to-right direction. It owns the card list that
        // UpdateScrollView clears and refills.
        ScrollViewButtons = scrollViewPanel.AddComponent<UIScrollViewButton>();
        ScrollViewButtons.Intial(ref scrollRect, ref buttonRight, ref buttonLeft, Scrollbar.Direction.LeftToRight, 4);

        // The screen stays hidden until Show.
        mainPanel.SetActive(false);

        // The subscription is made last, so UpdateScrollView never runs before textTitle and
        // ScrollViewButtons exist.
        buffer.Subscribe(keyEvents.on_SelectedLevel_UpdateScrollView, new MethodContainer(UpdateScrollView));
    }

    public void Show()
    {
        // Как у списка соревнований: за один показ выбирается один уровень.
        _levelSelected = false;
        mainPanel.SetActive(true);
    }

    public void Clear()
    {
        mainPanel.SetActive(false);
    }

    /// <summary>
    /// Перестраивает карточки по словарю заданий (id - задание) текущего соревнования.
    /// </summary>
    private void UpdateScrollView(object value)
    {
        // Only the dictionary values are used. The cards are created in the order the dictionary
        // enumerates its values.
        var tasks = value as Dictionary<int, Task>;

        // The title comes from the current competition, which GetCurrentCompetition requires to be
        // selected already.
        textTitle.text = GameManager.UserDataRepository.GetCurrentCompetition().GetName();
        // Old cards are removed before new ones are added, so repeated updates do not duplicate
        // cards.
        ScrollViewButtons.Clear(false);

        Button startLevel = null;
        foreach (var task in tasks.Values)
        {
            GameObject card = DrawLevel(task);
            ScrollViewButtons.AddElement(card, 0.25f, 0.98f, -1, false);
            // When several tasks share the start name, the last matching card wins. A locked
            // task's card has no Button, so startLevel stays null and nothing is pressed
            // automatically.
            if (task.GetName() == GameManager.loadLevelStartName)
                startLevel = card.GetComponent<Button>();
        }

        // Уровень, запущенный из конструктора: его карточка нажимается за игрока (как карточка
        // "BuildLevel" в списке соревнований), один раз и когда этот экран уже показан.
        if (startLevel != null)
        {
            // The name is cleared at once, so a later refresh of the list does not press the card
            // again.
            GameManager.loadLevelStartName = string.Empty;
            // UIbuilder runs the coroutine because this view is a plain class and cannot start one
            // itself.
            UIbuilder.StartCoroutine(PressNextFrame(startLevel));
        }
    }

    private static IEnumerator PressNextFrame(Button button)
    {
        yield return null;
        // Invoke runs the same listener a real click would, so the _levelSelected guard applies
        // here too.
        button.onClick.Invoke();
    }

    /// <summary>
    /// Карточка задания: зелёная - решено, оранжевая - не решено или решено частично, серая с
    /// замком - закрыто (не нажимается).
    /// </summary>
    private GameObject DrawLevel(Task task)
    {
        // The id is copied into a local variable so the click closure sends this card's id.
        int id = task.GetId();
        GameObject card = UIbuilder.DrawPanel(0.1f, 0.1f, 0.9f, 0.9f, null, "SelectionLevel_Level_" + id);

        var backgroundUp = UIbuilder.DrawImage(0.06322175f, 0.754f, 0.9357324f, 0.9429367f,
            UIBuilder.getSpriteByName("Bolshaya_zalivka_malenkogo_okna"), card, Color.white, false,
            "SelectionLevel_Level_Background_Up", true);
        var backgroundDown = UIbuilder.DrawImage(0.06322175f, 0.06590553f, 0.9357324f, 0.253668f,
            UIBuilder.getSpriteByName("Bolshaya_zalivka_malenkogo_okna"), card, Color.white, false,
            "SelectionLevel_Level_Background_Down", true);
        var frame = UIbuilder.DrawImage(0.04936186f, 0.05889874f, 0.9503072f, 0.95f,
            UIBuilder.getSpriteByName("ramka_malenkogo_okna"), card, Color.white, false,
            "SelectionLevel_Level_Frame", true);

        UIbuilder.DrawText(0.1f, 0f, 0.9f, 1f, task.GetName(), backgroundUp, "Untagged", Color.black,
            FontStyle.Normal, "SelectionLevel_Level_Name", 21, TextAnchor.MiddleCenter, false);

        double degree = task.GetDegreeOfSuccess();
        // A task counts as solved if it is flagged as solved or its degree reaches 1. A partial
        // degree is rounded to a whole percent, so 0.456 shows "Решено на 46%", and 0 or less
        // shows "Не решено".
        bool solved = task.GetSolved() || degree >= 1;
        string state = solved ? "Решено"
            : degree > 0 ? "Решено на " + Mathf.RoundToInt((float)degree * 100) + "%"
            : "Не решено";
        UIbuilder.DrawText(0.1f, 0f, 0.9f, 1f, state, backgroundDown, "Untagged", Color.black,
            FontStyle.Normal, "SelectionLevel_Level_State", 21, TextAnchor.MiddleCenter, false);

        Color color;
        // An inactive task gets a grey fill, a dark frame and the lock image on top. No Button is
        // added, so the card cannot be pressed.
        if (!task.active)
        {
            color = UIBuilder.getColorRGB(204, 204, 204, 255);
            frame.GetComponent<Image>().color = UIBuilder.getColorRGB(102, 102, 102, 255);
            UIbuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Zamochek"), frame, color, true,
                "SelectionLevel_Level_Lock_Image", true).GetComponent<Image>().raycastTarget = false;
        }
        else
        {
            // Solved cards get a green fill and unsolved or partly solved cards an orange fill,
            // each with a darker frame of the same shade.
            if (solved)
            {
                color = UIBuilder.getColorRGB(204, 255, 51, 255);
                frame.GetComponent<Image>().color = UIBuilder.getColorRGB(80, 112, 19, 255);
            }
            else
            {
                color = UIBuilder.getColorRGB(255, 204, 102, 255);
                frame.GetComponent<Image>().color = UIBuilder.getColorRGB(102, 79, 33, 255);
            }

            // The Button is added only to active cards. Its handler checks and sets _levelSelected
            // before sending the id, so only the first press after Show gets through.
            card.AddComponent<Button>().onClick.AddListener(() =>
            {
                if (_levelSelected)
                    return;
                _levelSelected = true;
                buffer.Notify(keyEvents.on_SelectedLevel_ChooseLevels, id);
            });
        }
        // Both text bands share the colour chosen for the task's state.
        backgroundUp.GetComponent<Image>().color = color;
        backgroundDown.GetComponent<Image>().color = color;

        return card;
    }
}
