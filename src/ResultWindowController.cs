/*
 * Builds one hidden result window in Initial under the given UIGamePlay, and then reuses its
 * title, text and three buttons for every outcome through Show. Show sets both texts and chooses
 * which of the two navigation buttons is visible. SetResultText must run before ShowVictory or
 * ShowLose, because GetResult formats whatever text and score were stored last. Items arriving on
 * the data channel are collected in bonusItems and raise isBonusWindow, and ShowBonusWindow lists
 * them and then empties the list. Every way of closing goes through CloseAndResetAll, which clears
 * the request to continue to level selection.
 */
using System.Collections.Generic;
using GalbeVia.Net.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно итога запуска: победа (баллы, кнопки "Следующий уровень" и "К выбору уровней"),
/// поражение, победа без связи с сервером и окно бонуса - деталей, выданных сервером за время
/// игры; бонус показывается перед уходом к выбору уровней.
/// </summary>
public class ResultWindowController : MonoBehaviour
{
    /// <summary>
    /// Initial assigns this field, so it points to the window that was initialised most recently.
    /// </summary>
    public static ResultWindowController instance;

    /// <summary>
    /// on_AddItem raises this flag and ShowBonusWindow lowers it. CloseAndResetAll leaves it alone,
    /// so items still waiting to be shown survive a plain close.
    /// </summary>
    public bool isBonusWindow;
    /// <summary>
    /// Only CloseWindow reads this flag. When it is set, the close button also sends
    /// on_GamePlay_SwitchSelectLevels. Every CloseAndResetAll clears it.
    /// </summary>
    public bool isBonusWindowToSelectLevels;

    private UIGamePlay ui;
    private Text title;
    private Text text;
    private GameObject nextLevelButton;
    private GameObject levelsButton;

    private string resultText = string.Empty;
    private double result;
    /// <summary>
    /// Holds the Item objects that were received, not copies of them. An item that compares equal
    /// is kept once, and its Count is read only when the bonus window is shown.
    /// </summary>
    private readonly List<Item> bonusItems = new List<Item>();

    public void Initial(UIGamePlay ui)
    {
        instance = this;
        this.ui = ui;
        UIBuilder builder = ui.UIBuilderCur;

        // The full-screen layer with 0.6 alpha is drawn first, so it stays behind the frame.
        builder.DrawImage(0, 0, 1, 1, null, gameObject, new Color(0, 0, 0, 0.6f), true,
            "GamePlay_ResultWindow_Background");
        // The frame covers the middle of the window (x 0.3–0.7, y 0.25–0.75), and the panel fills
        // the frame completely.
        GameObject frame = builder.DrawImage(0.3f, 0.25f, 0.7f, 0.75f, UIBuilder.getSpriteByName("Ramka_SL"),
            gameObject, Color.yellow, false, "GamePlay_ResultWindow_Frame", true);
        GameObject panel = builder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Zalivka_SL"), frame,
            UIBuilder.lightPurple, false, "GamePlay_ResultWindow_Panel", true);
        // The title takes the top band of the panel (y 0.8–0.95). The body text takes y 0.25–0.8,
        // which leaves y 0.05–0.2 for the button row that DrawButton lays out.
        title = builder.DrawText(0.05f, 0.8f, 0.95f, 0.95f, string.Empty, panel, "Untagged", Color.white,
            FontStyle.Bold, "GamePlay_ResultWindow_Title", 30, TextAnchor.MiddleCenter).GetComponent<Text>();
        text = builder.DrawText(0.05f, 0.25f, 0.95f, 0.8f, string.Empty, panel, "Untagged", Color.white,
            FontStyle.Normal, "GamePlay_ResultWindow_Text", 18, TextAnchor.MiddleCenter).GetComponent<Text>();

        // This button calls CloseAndResetAll rather than CloseWindow. That clears
        // isBonusWindowToSelectLevels without sending its own notification, so only this button's
        // transition is requested.
        nextLevelButton = DrawButton(builder, 0.05f, 0.35f, "Следующий уровень", panel, "GamePlay_ResultWindow_NextLevel",
            () =>
            {
                CloseAndResetAll();
                ui.buffer.Notify(keyEvents.on_SwitchNextLevel);
            });
        // This button sends on_GamePlay_View_SwitchSelectLevels, which is a different key from the
        // one CloseWindow sends.
        levelsButton = DrawButton(builder, 0.375f, 0.625f, "К выбору уровней", panel, "GamePlay_ResultWindow_Levels",
            () =>
            {
                CloseAndResetAll();
                ui.buffer.Notify(keyEvents.on_GamePlay_View_SwitchSelectLevels);
            });
        // Show never hides this button. It takes the right part of the row (x 0.65–0.95).
        DrawButton(builder, 0.65f, 0.95f, "Закрыть", panel, "GamePlay_ResultWindow_Close", CloseWindow);

        // Детали, выданные сервером во время игры (Inventory.AddItem), показываются окном бонуса.
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_AddItem, new MethodContainer(on_AddItem));

        // The window is fully built but stays hidden until Show activates it.
        gameObject.SetActive(false);
    }

    private GameObject DrawButton(UIBuilder builder, float x1, float x2, string caption, GameObject parent, string name,
        UnityEngine.Events.UnityAction action)
    {
        // Every button uses the same vertical band (y 0.05–0.2); only the horizontal range x1..x2
        // changes.
        GameObject button = builder.DrawButton(x1, 0.05f, x2, 0.2f, UIBuilder.getSpriteByName("background_MainMenuButtons"),
            UIBuilder.orange, UIBuilder.lightGrey, caption, parent, FontStyle.Normal, name, 18,
            TextAnchor.MiddleCenter, Color.black);
        button.GetComponent<Button>().onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// Итог текущего запуска: строки условий победы и средняя доля выполнения (0..1).
    /// </summary>
    public void SetResultText(string text, double result)
    {
        // This only stores the values. Nothing is shown until ShowVictory or ShowLose formats them
        // through GetResult.
        resultText = text;
        this.result = result;
    }

    public void ShowVictory(object exitPoint)
    {
        // If exitPoint is null or of another type, the cast gives null and GamePlay.IsLastLevel
        // alone decides. For example, an exit with nextLevelByPosition 3 shows the next-level
        // button even on the last level, while -1 falls back to the last-level check.
        var exit = exitPoint as OptionsLevel.PropertyExitPoint;
        bool isNextLevel = (exit != null && exit.nextLevelByPosition != -1) || !GamePlay.IsLastLevel();
        Show("Победа!", GetResult(), isNextLevel, true);
    }

    public void ShowLose()
    {
        Show("Поражение", GetResult(), false, false);
    }

    public void ShowNoConnectionVictory()
    {
        // This message ignores the stored result and score and offers only the level-selection
        // button.
        Show("Победа!", "Нет связи с сервером. Решение сохранено и будет отправлено, когда связь восстановится.",
            false, true);
    }

    public void ShowBonusWindow()
    {
        // Each item adds a line in the form "Name (Count)". For example, items A×2 and B×1 give
        // "Получены детали:\nA (2)\nB (1)".
        string items = string.Empty;
        foreach (var item in bonusItems)
            items += "\n" + item.Name + " (" + item.Count + ")";
        Show("Бонус", "Получены детали:" + items, false, false);
        // The list is cleared after it is displayed, so a later call does not show the same items
        // again.
        isBonusWindow = false;
        bonusItems.Clear();
    }

    /// <summary>
    /// Закрывает окно без перехода (щелчок по памяти, новая правка программы).
    /// </summary>
    public void CloseAndResetAll()
    {
        // Because every close path ends here, closing the window by any route cancels a pending
        // move to level selection.
        isBonusWindowToSelectLevels = false;
        gameObject.SetActive(false);
    }

    private void CloseWindow()
    {
        // Окно бонуса, открытое по пути к выбору уровней, продолжает этот путь.
        bool toSelectLevels = isBonusWindowToSelectLevels;
        // The flag is copied first because CloseAndResetAll clears it.
        CloseAndResetAll();
        if (toSelectLevels)
            ui.buffer.Notify(keyEvents.on_GamePlay_SwitchSelectLevels);
    }

    private string GetResult()
    {
        // The score is cut down to a whole percent, not rounded. For example, result 0.876 gives
        // 87/100, not 88/100.
        return resultText + "\n\nБаллы: " + ((int)(result * 100)) + "/100";
    }

    private void Show(string title, string text, bool isNextLevel, bool isLevels)
    {
        this.title.text = title;
        this.text.text = text;
        nextLevelButton.SetActive(isNextLevel);
        levelsButton.SetActive(isLevels);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Receives what the on_AddItem channel event delivers. The value is cast to Item with no check
    /// on its type.
    /// </summary>
    private void on_AddItem(object value)
    {
        // Inventory присылает свою запись детали: повторная выдача лишь меняет её Count.
        if (!bonusItems.Contains(value as Item))
            bonusItems.Add(value as Item);
        isBonusWindow = true;
    }
}
