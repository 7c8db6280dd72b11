/*
 * Builds a settings window under this component's GameObject through a UIBuilder: backgrounds,
 * save and back buttons, and four scroll views, one per panelsSetting value. Each scroll view
 * holds rows, and each row binds one config key to a slider, toggle or dropdown. Initial must run
 * first, because it creates the panel and row dictionaries that AddElement, SaveSetting and Clear
 * later index. Rows take their starting values from Configs, and control handlers mark the window
 * dirty. SaveSetting writes each row's live control value back through Configs.SetParametr, raises
 * on_RefreshConfigs on the global buffer and hides the window; OpenWindow rebuilds the rows from
 * Configs when edits were left unsaved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;

public class UISettings : MonoBehaviour
{
    /// <summary>
    /// Rows per panel, keyed by config key; AddElement fills it, SaveSetting walks it and Clear
    /// empties it.
    /// </summary>
    private System.Collections.Generic.Dictionary<panelsSetting, System.Collections.Generic.Dictionary<string, ElementSettings>> arraysElements;
    private UnityEngine.GameObject backButton;
    private UnityEngine.GameObject cancelButton;
    /// <summary>
    /// Last panel passed to SelectWindow; Initial sets it to gameplay.
    /// </summary>
    private UISettings.panelsSetting currentPanelActive;
    private UnityEngine.GameObject GamePlayButton;
    /// <summary>
    /// Event buffer taken from GameManager.DataChannel; SaveSetting uses it to announce
    /// on_RefreshConfigs.
    /// </summary>
    private IBuffer globalBuffer;
    private UnityEngine.GameObject GraphicButton;
    /// <summary>
    /// Dirty flag: HasChanged sets it from control handlers; it is cleared at the end of Initial,
    /// after a save and after a cancel rebuild.
    /// </summary>
    private bool isHasChanged;
    private UnityEngine.GameObject NetworkButton;
    /// <summary>
    /// Scroll view per panel; AddElement places each new row into the one for its target panel.
    /// </summary>
    private System.Collections.Generic.Dictionary<UISettings.panelsSetting, UnityEngine.GameObject> panels;
    private UnityEngine.GameObject saveButton;
    private UnityEngine.GameObject SoundButton;
    /// <summary>
    /// Builder given to Initial; every image, text, control and scroll view in the window is drawn
    /// through it.
    /// </summary>
    private UIBuilder uiBuilder;

    /// <summary>
    /// Draws the whole window once, in order: backgrounds, buttons, scroll views, header frames and
    /// titles, then the rows, then the outer frame. Both dictionaries must exist before
    /// InitialElements runs.
    /// </summary>
    public void Initial(UIBuilder uiBuilder)
    {
        // Initial Variables
        this.uiBuilder = uiBuilder;
        // Cached here so SaveSetting can notify without going back through GameManager.
        this.globalBuffer = GameManager.DataChannel.Buffer;

        // Create Background
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_up"), base.gameObject, UIBuilder.lightPurple, true, "GamePlay_Setting_Background_Up", true, false);
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_down"), base.gameObject, UIBuilder.lightPurple, true, "GamePlay_Setting_Background_Down", true, false);
        // The four middle layers use the same sprite and full-size rectangle; only their names
        // differ.
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_middle"), base.gameObject, UIBuilder.darkPurple, true, "GamePlay_Setting_Background_Middle_UL", true, false);
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_middle"), base.gameObject, UIBuilder.darkPurple, true, "GamePlay_Setting_Background_Middle_UR", true, false);
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_middle"), base.gameObject, UIBuilder.darkPurple, true, "GamePlay_Setting_Background_Middle_DL", true, false);
        uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Setting_middle"), base.gameObject, UIBuilder.darkPurple, true, "GamePlay_Setting_Background_Middle_DR", true, false);

        // Create Buttons
        this.saveButton = uiBuilder.DrawButton(0.756f, 0.009417438f, 0.956f, 0.1094174f, UIBuilder.getSpriteByName("background_MainMenuButtons"), new Color(0f, 1f, 0f, 0.65f), Color.grey, "Сохранить", base.gameObject, FontStyle.Normal, "GamePlay_Setting_SaveButton", 25, TextAnchor.MiddleCenter, default(Color));
        // Back sits at x 0.046–0.246 and save at x 0.756–0.956, in the same vertical band as each
        // other.
        this.backButton = uiBuilder.DrawButton(0.046f, 0.009417438f, 0.246f, 0.1094174f, UIBuilder.getSpriteByName("background_MainMenuButtons"), new Color(1f, 0.8f, 0f, 0.65f), Color.grey, "Назад", base.gameObject, FontStyle.Normal, "GamePlay_Setting_BackButton", 25, TextAnchor.MiddleCenter, default(Color));
        // Frames are parented to the buttons, so they move and hide together with them.
        GameObject backButtonFrame = uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), this.backButton, Color.white, false, "GamePlay_Setting_BackButton_Frame", true, false);
        GameObject saveButtonFrame = uiBuilder.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), this.saveButton, Color.white, false, "GamePlay_Setting_SaveButton_Frame", true, false);
        // Turn off raycast
        saveButtonFrame.GetComponent<Image>().raycastTarget = false;
        // The frames are children drawn over the buttons; without turning raycast off they would
        // take the clicks meant for the Button beneath.
        backButtonFrame.GetComponent<Image>().raycastTarget = false;

        // Saving writes every row to Configs and then closes the window.
        this.saveButton.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            this.SaveSetting();
        });
        // Back only hides the window and leaves the dirty flag as it is, so the next OpenWindow
        // discards the unsaved edits.
        this.backButton.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            this.CloseWindow();
        });

        // Init Panels
        this.panels = new Dictionary<panelsSetting, UnityEngine.GameObject>();
        // Layout: gameplay upper left, graphic upper right, sound lower right, network lower left;
        // the header frames below line up with these.
        GameObject scrollView1 = uiBuilder.DrawScrollView(0.01767884f, 0.5304714f, 0.4860188f, 0.7903271f, base.gameObject, "SettingsWindow_ScrollGamePlay", true, false, false, false);
        GameObject scrollView2 = uiBuilder.DrawScrollView(0.5134264f, 0.5304714f, 0.9838211f, 0.7903271f, base.gameObject, "SettingsWindow_ScrollGraphic", true, false, false, false);
        GameObject scrollView3 = uiBuilder.DrawScrollView(0.5134264f, 0.145878f, 0.9838211f, 0.4029651f, base.gameObject, "SettingsWindow_ScrollSound", true, false, false, false);
        GameObject scrollView4 = uiBuilder.DrawScrollView(0.01767884f, 0.145878f, 0.4860188f, 0.4029651f, base.gameObject, "SettingsWindow_ScrollNetwork", true, false, false, false);
        // AddElement looks panels up by this key, so each enum value used by InitialElements needs
        // an entry here.
        this.panels.Add(panelsSetting.gameplay, scrollView1);
        this.panels.Add(panelsSetting.graphic, scrollView2);
        this.panels.Add(panelsSetting.sound, scrollView3);
        this.panels.Add(panelsSetting.network, scrollView4);

        // Title
        uiBuilder.DrawText(0f, 0.8881383f, 1f, 1f, "Настройки", base.gameObject, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Title", 40, TextAnchor.MiddleCenter, false);

        // Background For Panels
        GameObject panelGamePlayBackground = uiBuilder.DrawImage(0, 0.8139489f, 0.3782332f, 0.8950335f, UIBuilder.getSpriteByName("Ramka_srez"), base.gameObject, Color.white, true, "GamePlay_Setting_Gameplay_Frame", true, false);
        // Header strips above each scroll view; the fill and title are parented to them.
        GameObject panelGraphicBackground = uiBuilder.DrawImage(0.4983733f, 0.8139489f, 0.8807696f, 0.8959652f, UIBuilder.getSpriteByName("Ramka_srez"), base.gameObject, Color.white, true, "GamePlay_Setting_Graphic_Frame", true, false);
        GameObject panelNetworkBackground = uiBuilder.DrawImage(0, 0.4240064f, 0.3758658f, 0.5042087f, UIBuilder.getSpriteByName("Ramka_srez"), base.gameObject, Color.white, true, "GamePlay_Setting_Network_Frame", true, false);
        GameObject panelSoundBackground = uiBuilder.DrawImage(0.4983733f, 0.4240064f, 0.8807696f, 0.5042087f, UIBuilder.getSpriteByName("Ramka_srez"), base.gameObject, Color.white, true, "GamePlay_Setting_Sound_Frame", true, false);

        // Fill layer stretched over the whole of each header frame.
        uiBuilder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Zalivka_srez"), panelGamePlayBackground, UIBuilder.lightPurple, true, "GamePlay_Setting_Gameplay_Frame_Background", true, false);
        uiBuilder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Zalivka_srez"), panelGraphicBackground, UIBuilder.lightPurple, true, "GamePlay_Setting_Graphic_Frame_Background", true, false);
        uiBuilder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Zalivka_srez"), panelNetworkBackground, UIBuilder.lightPurple, true, "GamePlay_Setting_Network_Frame_Background", true, false);
        uiBuilder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Zalivka_srez"), panelSoundBackground, UIBuilder.lightPurple, true, "GamePlay_Setting_Sound_Frame_Background", true, false);

        // Panel Title
        uiBuilder.DrawText(0, 0, 1, 1, "Игровой процесс", panelGamePlayBackground, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Title_Gameplay", 25, TextAnchor.MiddleCenter, false);
        // Titles are children of the header frames and centered in them.
        uiBuilder.DrawText(0, 0, 1, 1, "Дисплей", panelGraphicBackground, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Title_Graphic", 25, TextAnchor.MiddleCenter, false);
        uiBuilder.DrawText(0, 0, 1, 1, "Сетевые параметры", panelNetworkBackground, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Title_Network", 25, TextAnchor.MiddleCenter, false);
        uiBuilder.DrawText(0, 0, 1, 1, "Звук", panelSoundBackground, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Title_Sound", 25, TextAnchor.MiddleCenter, false);


        // One empty row dictionary per panel. AddElement indexes arraysElements[target], so a
        // panel with no entry here would throw KeyNotFoundException.
        this.arraysElements = new System.Collections.Generic.Dictionary<UISettings.panelsSetting, System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>>
        {
        {
            UISettings.panelsSetting.gameplay,
            new System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>()
        },
        {
            UISettings.panelsSetting.graphic,
            new System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>()
        },
        {
            UISettings.panelsSetting.sound,
            new System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>()
        },
        {
            UISettings.panelsSetting.network,
            new System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>()
        }
        };

        // Builds the rows from current Configs values. The flag is cleared afterwards so the
        // freshly opened window starts clean.
        InitialElements();
        isHasChanged = false;
        SelectWindow(panelsSetting.gameplay);
        // Drawn last, so as the newest sibling it renders over the window; raycast is off so it
        // does not block clicks on everything beneath.
        GameObject outBackground = uiBuilder.DrawImage(0, 0, 1, 1, UIBuilder.getSpriteByName("Ramka_obschaya"), base.gameObject, Color.white, true, "GamePlay_Setting_Frame", true, false);
        outBackground.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Builds one row: a description on the left half and, on the right, a control chosen by
    /// typeValue and seeded from Configs. The row's ElementSettings is stored under _key in the
    /// panel's dictionary. A repeated _key in the same panel makes Dictionary.Add throw, after the
    /// row is already in the scroll view.
    /// </summary>
    private void AddElement(panelsSetting target, string _key, string _description, List<object> _values, ElementSettings.TypeValue typeValue)
    {
        GameObject panel = this.panels[target];
        Dictionary<string, ElementSettings> assignmentElements = this.arraysElements[target];
        // Only the string case uses it, to hold the dropdown's starting index.
        int currentValueIndex = 0;

        // Made without a parent; it is attached to the scroll view at the end of the method.
        GameObject element = uiBuilder.DrawPanel(0f, 0f, 1f, 1f, null, "SettingsWindow_Panels_Line_Panel");
        GameObject textDescription = uiBuilder.DrawText(0.01f, 0f, 0.5f, 1f, _description, element, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Panels_Line_Description", 25, TextAnchor.MiddleRight, false);

        // Stays as the stored value for _float and _double, which draw no control and are skipped
        // by SaveSetting.
        ElementSettings resultElement = new ElementSettings();

        switch(typeValue)
        {
            case ElementSettings.TypeValue._int:
                // Slider range comes from the first and last entries of _values, and entries in
                // between are ignored. For example, speedAnimation {0,1,2,3,4} gives 0–4, and the
                // sound range list gives 0–99.
                int valueInt = Configs.GetParametr<int>(_key);
                // The (int) casts unbox, so _values must hold boxed ints; an empty list fails on
                // _values[0].
                Slider sliderInt = uiBuilder.DrawSlider(0.6f, 0.3f, 0.9f, 1f, Color.white, Color.white, Color.white, (int)_values[0], (int)_values[_values.Count-1], "SettingsWindow_Panels_Line_Slider", element, Slider.Direction.LeftToRight, valueInt).GetComponent<Slider>();
                GameObject minValueSlider = uiBuilder.DrawText(0.5f, 0.3f, 0.6f, 1f, ((int)_values[0]).ToString(), element, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Panels_Line_Slider_MinValue", 23, TextAnchor.MiddleCenter, false);
                GameObject maxValueSlider = uiBuilder.DrawText(0.9f, 0.3f, 1f, 1f, ((int)_values[_values.Count - 1]).ToString(), element, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Panels_Line_Slider_MaxValue", 23, TextAnchor.MiddleCenter, false);
                // Label under the slider showing the value; the listener keeps it current.
                GameObject currentValue = uiBuilder.DrawText(0.6f, 0f, 0.9f, 0.3f, valueInt.ToString(), element, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Panels_Line_Slider_CurrentValue", 23, TextAnchor.MiddleCenter, false);
                resultElement = new ElementSettings()
                {
                    key = _key,
                    description = _description,
                    values = _values,
                    textDescription = textDescription,
                    valueGO = sliderInt.gameObject,
                    currentValue = valueInt,
                    typeValue = typeValue
                };
                // Set before the listener is attached, so this first assignment does not mark the
                // window dirty.
                sliderInt.value = valueInt;
                sliderInt.onValueChanged.AddListener(delegate (float data)
                {
                    // The cast truncates toward zero, so 2.9 shows and stores as 2.
                    int myInt = (int)data;
                    this.HasChanged();
                    currentValue.GetComponent<Text>().text = myInt.ToString();
                    // resultElement is captured by the closure and is the same instance stored in
                    // the dictionary, so this updates the stored row.
                    resultElement.currentValue = myInt;
                });
                break;
            case ElementSettings.TypeValue._bool:
                // The On/Off label is chosen from the boolean; this case never reads _values.
                bool valueBool = Configs.GetParametr<bool>(_key);
                Toggle toogle = uiBuilder.DrawToggle(0.7973686f, 0.145f, 0.9664162f, 0.8500491f, valueBool, element, "SettingsWindow_Panels_Line_Toogle", UIBuilder.getSpriteByName("Tumbler_On"), UIBuilder.getSpriteByName("Tumbler_Off"), null).GetComponent<Toggle>();
                GameObject contextDescriptionToggle = uiBuilder.DrawText(0.525f, 0f, 0.725f, 1f, valueBool ? "Вкл." : "Выкл.", element, "Untagged", Color.white, FontStyle.Normal, "SettingsWindow_Panels_Line_Slider_CurrentValue", 22, TextAnchor.MiddleCenter, false);
                resultElement = new ElementSettings()
                {
                    key = _key,
                    description = _description,
                    values = _values,
                    textDescription = textDescription,
                    valueGO = toogle.gameObject,
                    currentValue = valueBool,
                    typeValue = typeValue
                };
                // The starting state was passed to DrawToggle before this listener exists, so
                // building the row does not mark it dirty.
                toogle.onValueChanged.AddListener(delegate (bool data)
                {
                    this.HasChanged();
                    resultElement.currentValue = data;
                    contextDescriptionToggle.GetComponent<Text>().text = data ? "Вкл." : "Выкл.";
                });
                break;
            case ElementSettings.TypeValue._string:
                // Options come from _values through "as string", so any non-string entry becomes a
                // null option.
                string valueString = Configs.GetParametr<string>(_key);
                List<string> options = new List<string>();
                for (int i = 0; i < _values.Count; i++)
                    options.Add(_values[i] as string);
                // IndexOf gives -1 when the saved config string is not among the options; that -1
                // is passed to DrawDropdown and stored as currentValue.
                currentValueIndex = options.IndexOf(valueString);
                Dropdown dropDown = uiBuilder.DrawDropdown(0.5f, 0.1f, 0.95f, 0.9f, options, currentValueIndex, element, "SettingsWindow_Panels_Line_Dropdown", 19).GetComponent<Dropdown>();
                resultElement = new ElementSettings()
                {
                    key = _key,
                    description = _description,
                    values = _values,
                    textDescription = textDescription,
                    valueGO = dropDown.gameObject,
                    currentValue = currentValueIndex,
                    typeValue = typeValue
                };
                // Stores the selected index, while SaveSetting saves the caption text, so what
                // gets written is the displayed option label.
                dropDown.onValueChanged.AddListener(delegate (int data)
                {
                    this.HasChanged();
                    resultElement.currentValue = data;
                });
                break;
            case ElementSettings.TypeValue._float:
                break;
            case ElementSettings.TypeValue._double:
                break;
        }
        // Only after the control is built is the row placed into its panel's scroll view and
        // registered under _key.
        uiBuilder.AddElementInScrollView(panel, element, 1f, 0.3f);
        assignmentElements.Add(_key, resultElement);
    }

    /// <summary>
    /// Flag is set only once; later calls hit the early return and do nothing.
    /// </summary>
    private void HasChanged()
    {
        if (this.isHasChanged) return;
        this.isHasChanged = true;
    }

    /// <summary>
    /// Records the active panel; nothing else in this method changes the view.
    /// </summary>
    private void SelectWindow(panelsSetting selectWindow)
    {
        currentPanelActive = selectWindow;
    }

    /// <summary>
    /// Reads each control's live state rather than ElementSettings.currentValue: slider value cast
    /// to int, toggle isOn, dropdown caption text. Afterwards it notifies, clears the dirty flag
    /// and hides the window.
    /// </summary>
    private void SaveSetting()
    {
        foreach (System.Collections.Generic.KeyValuePair<UISettings.panelsSetting, System.Collections.Generic.Dictionary<string, UISettings.ElementSettings>> item in this.arraysElements)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, UISettings.ElementSettings> element in item.Value)
            {
                switch (element.Value.typeValue)
                {
                    case global::UISettings.ElementSettings.TypeValue._int:
                        Slider sliderWidth = element.Value.valueGO.GetComponent<Slider>();
                        int valueInt = (int)sliderWidth.value;
                        Configs.SetParametr(element.Key, valueInt);
                        break;
                    case global::UISettings.ElementSettings.TypeValue._bool:
                        Toggle toggle = element.Value.valueGO.GetComponent<Toggle>();
                        bool valueBool = toggle.isOn;
                        Configs.SetParametr(element.Key, valueBool);
                        break;
                    case global::UISettings.ElementSettings.TypeValue._string:
                        Dropdown dropdown = element.Value.valueGO.GetComponent<Dropdown>();
                        string valueStr = dropdown.captionText.text;
                        Configs.SetParametr(element.Key, valueStr);
                        break;
                    case global::UISettings.ElementSettings.TypeValue._float:
                        break;
                    case global::UISettings.ElementSettings.TypeValue._double:
                        break;
                }
            }
        }
        // Sent after all keys are written, so listeners that reload settings see the full saved
        // set.
        globalBuffer.Notify(keyEvents.on_RefreshConfigs, null);

        ResetButtons();
        this.isHasChanged = false;
        CloseWindow();
    }

    private void ResetButtons()
    {
        
    }

    /// <summary>
    /// Runs only when there are unsaved edits: it throws away every row and rebuilds from Configs,
    /// so the controls show the stored values again.
    /// </summary>
    private void CancelСhangesSetting()
    {
        if (isHasChanged == true)
        {
            Clear();
            InitialElements();
            ResetButtons();
            isHasChanged = false;
        }
    }

    /// <summary>
    /// Row dictionaries must be emptied too, because InitialElements re-adds the same keys and
    /// Dictionary.Add would throw on the old entries.
    /// </summary>
    private void Clear()
    {
        foreach (KeyValuePair<panelsSetting, Dictionary<string, ElementSettings>> item in this.arraysElements)
        {
            item.Value.Clear();
        }
        foreach (KeyValuePair<panelsSetting, UnityEngine.GameObject> item in this.panels)
        {
            uiBuilder.ClearScrollView(item.Value);
        }
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The rollback runs before activation, so the window never appears showing stale edits.
    /// </summary>
    public void OpenWindow()
    {
        CancelСhangesSetting();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Every panel is rebuilt on each call; Clear must run first whenever rows already exist.
    /// </summary>
    private void InitialElements()
    {
        this.InitialGamePlay();
        this.InitialSound();
        this.InitialGraphic();
        this.InitialNetwork();
    }

    /// <summary>
    /// Animation speed slider 0–4, plus a dropdown of names from Language.GetLanguageNames, copied
    /// into a List&lt;object&gt; because AddElement takes that type.
    /// </summary>
    private void InitialGamePlay()
    {
        AddElement(panelsSetting.gameplay, "speedAnimation", "Скорость анимации:", new List<object>() { 0, 1, 2, 3, 4 }, ElementSettings.TypeValue._int);
        List<object> alphabets = new List<object> { };
        List<string> values = Language.GetLanguageNames();
        foreach (var language in values)
        {
            alphabets.Add(language);
        }
        AddElement(panelsSetting.gameplay, "CodeLanguage", "Язык программирования:", alphabets, ElementSettings.TypeValue._string);
    }

    private void InitialSound()
    {
        List<object> range = new List<object> { };
        // Fills 0 to 99 (100 entries); the slider spans first to last, so its maximum is 99.
        for(int i = 0; i < 100; i++)
        {
            range.Add(i);
        }
        AddElement(panelsSetting.sound, "soundVolumeSFX", "Громкость звука:", range, ElementSettings.TypeValue._int);
        // Both sound rows share one list instance, which is stored in each row's values.
        AddElement(panelsSetting.sound, "soundVolumeMusic", "Громкость музыки:", range, ElementSettings.TypeValue._int);
    }

    private void InitialGraphic()
    {
        // Bool rows: these label lists are stored in values, but the bool case labels the toggle
        // by its state and never reads them.
        AddElement(panelsSetting.graphic, "skyBoxActive", "Игровой фон:", new List<object> { "Отк.", "Вкл." }, ElementSettings.TypeValue._bool);
        AddElement(panelsSetting.graphic, "isometricCameraActive", "Изометрическая камера:", new List<object> { "Выкл.", "Вкл." }, ElementSettings.TypeValue._bool);
        AddElement(panelsSetting.graphic, "terrainActive", "Поверхность", new List<object> { "Отк.", "Вкл." }, ElementSettings.TypeValue._bool);
    }

    private void InitialNetwork()
    {
        // Dropdown with a single option; a saved value not in this list gives index -1 in
        // AddElement.
        AddElement(panelsSetting.network, "targetServer", "Выбор сервера:", new List<object> { "Основной" }, ElementSettings.TypeValue._string);
    }


    /// <summary>
    /// Per-row record. It is a reference type, so control listeners that capture it update the same
    /// instance that SaveSetting and Clear see in arraysElements.
    /// </summary>
    public class ElementSettings
    {
        /// <summary>
        /// Picks the control AddElement draws and how SaveSetting reads it; _float and _double draw
        /// and save nothing.
        /// </summary>
        public enum TypeValue
        {
            _int,
            _bool,
            _string,
            _float,
            _double
        }

        /// <summary>
        /// Boxed int for sliders, bool for toggles, and the selected index, not text, for
        /// dropdowns.
        /// </summary>
        public object currentValue;

        public string description;

        public string key;

        public GameObject textDescription;

        public TypeValue typeValue;

        public GameObject valueGO;

        public List<object> values;
    }

    /// <summary>
    /// Keys for both the panels and arraysElements dictionaries.
    /// </summary>
    public enum panelsSetting
    {
        gameplay,
        sound,
        graphic,
        network
    }
}
