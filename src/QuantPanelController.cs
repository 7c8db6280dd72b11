/*
 * Shows a panel that lists each player with an editable, comma-separated list of integer quants,
 * and keeps a parsed copy of those values. Initial must run first: it stores the game UI whose
 * builder draws every element, then builds the frame, the two buttons and the scroll view.
 * SetPlayers draws one row per player and immediately applies, so the input fields and the result
 * dictionary both hold the new values. Save turns the field text back into integer lists. Show
 * snapshots the result before redisplaying it so that Cancel can restore that snapshot, while
 * Apply saves, notifies the game UI and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuantPanelController : MonoBehaviour
{
    #region PROPERTIES: SERVICE

    /// <summary>
    /// Deep copy of result taken in Show; it stays null until Show has run.
    /// </summary>
    private Dictionary<string, List<int>> cancelResult;
    private UnityEngine.GameObject scroll;
    /// <summary>
    /// Maps each player name to the input field drawn for it; it is rebuilt from scratch on every
    /// SetPlayers call.
    /// </summary>
    private Dictionary<string, InputField> quantsValue;

    /// <summary>
    /// Parsed values per player. Save replaces it with a new dictionary rather than changing it in
    /// place, so a dictionary returned earlier by GetResult is not updated.
    /// </summary>
    private Dictionary<string, List<int>> result;
    #endregion PROPERTIES: SERVICE

    #region CONTROLS: CUSTOM

    /// <summary>
    /// Read from the game UI on every use, so nothing here can be drawn before Initial has set
    /// mainUI.
    /// </summary>
    private UIBuilder builder => mainUI.UIBuilderCur;
    private UIGamePlay mainUI;
    #endregion CONTROLS: CUSTOM

    #region METHODS: INITIAL
    /// <summary>
    /// Entry point; it must be called before SetPlayers, Show or GetResult, because all of them
    /// draw through the builder.
    /// </summary>
    public void Initial(UIGamePlay mainUI)
    {
        this.mainUI = mainUI;
        InitialElements();
    }
    private void InitialElements()
    {
        //Задний фон
        var background = builder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Quants_frame"), gameObject,
        Color.white,
        false, name: "GamePlay_QuantPanel_Background");
        //Кнопка применения
        var buttonApply = builder.DrawButton(0.55f, //Отступ Х
                                              0.05f, //Отступ Y
                                              0.9f, //Ширина
                                              0.15f, //Высота
                                              UIBuilder.getSpriteByName("background_MainMenuButtons"), //Спрайт
                                              new Color(0, 1f, 0f, 0.65f), //Цвет нормальный
                                              Color.grey, //Цвет, когда указатель над кнопкой
                                              "Принять", //Текст кнопки
                                              gameObject, FontStyle.Normal,
                                              name: "GamePlay_QuantPanel_Button_Apply");
        buttonApply.GetComponent<Button>().onClick.AddListener(delegate { Apply(); });

        //Рамка кнопки применения
        builder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), buttonApply,
        Color.white,
        false, name: "GamePlay_QuantPanel_Button_Apply_Frame", true);
        //Кнопка отмены
        var buttonCancel = builder.DrawButton(0.1f, //Отступ Х
                                              0.05f, //Отступ Y
                                              0.45f, //Ширина
                                              0.15f, //Высота
                                              UIBuilder.getSpriteByName("background_MainMenuButtons"), //Спрайт
                                              new Color(1f, 1f, 0f, 0.65f), //Цвет нормальный
                                              Color.grey, //Цвет, когда указатель над кнопкой
                                              "Отмена", //Текст кнопки
                                              gameObject, FontStyle.Normal, name: "GamePlay_QuantPanel_Button_Cancel");
        buttonCancel.GetComponent<Button>().onClick.AddListener(delegate { Cancel(); });

        //Рамка кнопки отмены
        builder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), buttonCancel,
        Color.white,
        false, name: "GamePlay_QuantPanel_Button_Cancel_Frame", true);
        //Заголовок
        builder.DrawText(0f, //Отступ Х
                         0.8f, //Отступ Y
                         1f, //Ширина
                         1f, //Высота                         
                         "Станция синхронизации", //Текст
                         gameObject, "Untagged", Color.white, FontStyle.Normal, name: "GamePlay_QuantPanel_Title");
        //Скроллбар
        scroll = builder.DrawScrollView(0.15f, 0.15f, 0.85f, 0.8f, gameObject, name: "GamePlay_QuantPanel_Scroll");
        // Turning off the viewport mask and its image stops the scroll content from being clipped
        // and hides the viewport background.
        scroll.GetComponent<ScrollRect>().viewport.GetComponent<Mask>().enabled = false;
        scroll.GetComponent<ScrollRect>().viewport.GetComponent<Image>().enabled = false;

        //Заполнение
        result = new Dictionary<string, List<int>>();
        // Both start empty, so GetResult called before SetPlayers returns an empty dictionary.
        quantsValue = new Dictionary<string, InputField>();
    }

    #endregion METHODS: INITIAL

    #region METHODS: CUSTOM

    public void SetPlayers(Dictionary<string, List<int>> values)
    {
        builder.ClearScrollView(scroll);
        quantsValue = new Dictionary<string, InputField>();
        foreach (KeyValuePair<string, List<int>> v in values) //заполняем список результата выбора
        {
            AddPlayer(v.Key, v.Value);
        }
        // Applying at once normalises the drawn text into result, calls mainUI.SaveQuants and
        // hides the panel. For example, an entry "A" with an empty list is drawn as an empty field
        // and saved as [1].
        Apply();
    }
    private void AddPlayer(string namPlayer, List<int> valueDocStantion)
    {
        var panelMain = builder.DrawPanel(0f, 0f, 1f, 1f, scroll, name: "GamePlay_QuantPanel_Player_MainPanel");
        var panel = builder.DrawPanel(0f, 0.1f, 1f, 0.9f, panelMain, name: "GamePlay_QuantPanel_Player_Panel");
        var background = builder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Quants_pole_frame"), panel,
                                            Color.white, false, name: "GamePlay_QuantPanel_Player_Background")
            .GetComponent<Image>();

        builder.DrawText(0f, 0f, 0.75f, 1f, namPlayer, //отступ Х //отступ Y  //Ширина //Высота  //Текст
                        panel, "Untagged", Color.white, FontStyle.Normal, //Контейнер,     //Тег //Цвет текста //Жирность текста
                        name: "GamePlay_QuantPanel_Player_Name", 25);

        // Joins the values with commas, so [2, 5, 7] becomes "2,5,7" and an empty list becomes an
        // empty string.
        string s = string.Empty;
        for (int i = 0; i < valueDocStantion.Count; i++)
        {
            if (i != 0)
            {
                s += ',';
            }
            s += valueDocStantion[i];
        }
        var inputField = builder.DrawInputField(0.7206955f, //отступ Х (0.722f)
                                                0.064f, //отступ Y
                                                0.9893046f, //Ширина (0.99f)
                                                0.936f, //Высота
                                                s,
                                                "Стартовый квант", //Текст
                                                Color.white, false, //Специальные переключатели
                                                panel, name: "GamePlay_QuantPanel_Player_InputField", fontSize: 25).GetComponent<InputField>();
        inputField.GetComponent<Image>().sprite = UIBuilder.getSpriteByName("cell_Background");
        // The Standard content type lets the user type the commas between values; anything that
        // does not parse is dropped later in Save.
        inputField.contentType = InputField.ContentType.Standard;
        // Keys come from a dictionary and quantsValue is reset before each rebuild, so Add does
        // not meet a duplicate name here.
        quantsValue.Add(namPlayer, inputField);

        builder.AddElementInScrollView(scroll, panelMain, 1f, 0.2f);
    }
    private void Apply()
    {
        // result is updated from the fields before the game UI is told to save.
        Save();
        mainUI.SaveQuants();
        gameObject.SetActive(false);
    }

    private void Save()
    {
        result = new Dictionary<string, List<int>>();
        foreach (KeyValuePair<string, InputField> v in quantsValue) //заполняем список результата выбора
        {
            List<int> temp = new List<int>();
            // An empty field becomes the single value 1.
            if (v.Value.text == string.Empty)
            {
                temp.Add(1);
            }
            else
            {
                // Each comma-separated cell is parsed on its own, and cells that are empty or not
                // integers are skipped. int.TryParse accepts surrounding spaces, so "3, x,,5"
                // gives [3, 5].
                string[] Cells = v.Value.text.Split(',');

                bool noEmptyRow = true;
                foreach (string Cell in Cells)
                {
                    int number;
                    if (Cell != string.Empty && int.TryParse(Cell, out number))
                    {
                        noEmptyRow = false;
                        temp.Add(number);
                    }
                }
                // If no cell parsed, the list falls back to [1], the same as an empty field, so
                // every player in quantsValue ends with at least one value.
                if (noEmptyRow)
                {
                    temp.Add(1);
                }
            }
            result.Add(v.Key, temp);
        }
    }
    /// <summary>
    /// Relies on Show having run first, because cancelResult is only filled there. The lists are
    /// copied again so the snapshot stays intact for another cancel; the fields are rebuilt from
    /// them, since GetResult reads the fields (Refresh also hides the panel).
    /// </summary>
    private void Cancel()
    {
        result = new Dictionary<string, List<int>>();
        foreach (KeyValuePair<string, List<int>> a in cancelResult)
        {
            result.Add(a.Key, new List<int>(a.Value));
        }
        Refresh();
    }
    /// <summary>
    /// Показать панель
    /// </summary>
    public void Show()
    {
        // The lists are copied so that later edits to result do not reach the snapshot.
        cancelResult = new Dictionary<string, List<int>>();
        foreach (KeyValuePair<string, List<int>> a in result)
        {
            cancelResult.Add(a.Key, new List<int>(a.Value));
        }
        // Refresh ends in Apply, which hides the panel and calls mainUI.SaveQuants, so the panel
        // is made visible only after it.
        Refresh();
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Получить значение панели
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, List<int>> GetResult()
    {
        // Re-reads the field text first, so edits that were typed but not yet applied are
        // included.
        Save();
        return result;
    }

    void Refresh()
    {
        quantsValue = new Dictionary<string, InputField>();
        // Passing result itself works because SetPlayers finishes reading it before Apply's Save
        // swaps in a new dictionary.
        SetPlayers(result);

    }
    #endregion METHODS: CUSTOM
}
