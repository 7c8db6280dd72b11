// Stand-in for Unity (UnityEngine.UI): uGUI components that keep their state and raise their events;
// nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;
        Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic
    {
        bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        Sprite m_Sprite, m_OverrideSprite;
        Type m_Type;
        FillMethod m_FillMethod = FillMethod.Radial360;
        float m_FillAmount = 1f;
        bool m_PreserveAspect, m_FillClockwise = true, m_FillCenter = true;
        int m_FillOrigin;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set => m_OverrideSprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise { get => m_FillClockwise; set => m_FillClockwise = value; }
        public bool fillCenter { get => m_FillCenter; set => m_FillCenter = value; }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        Font m_Font;
        int m_FontSize = 14, m_MinSize = 10, m_MaxSize = 40;
        FontStyle m_FontStyle;
        TextAnchor m_Alignment;
        bool m_BestFit, m_RichText = true;
        float m_LineSpacing = 1f;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public int resizeTextMinSize { get => m_MinSize; set => m_MinSize = value; }
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
    }

    public class Mask : UIBehaviour
    {
        bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f, fadeDuration = 0.1f
        };
    }

    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        /// <summary>
        /// Only the interactable flag counts here; Unity also returns false when a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        // as Unity: a selectable without a target graphic takes the Graphic on its object
        protected virtual void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        /// <summary>
        /// Calls the current EventSystem with no checks; Unity returns without selecting when there
        /// is no current EventSystem or one is already changing the selection.
        /// </summary>
        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    /// <summary>
    /// Only pointer clicks invoke onClick here; Unity's Button also invokes it on submit events
    /// from the keyboard or gamepad.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (m_Group != null && IsActive())
                {
                    if (value) { m_IsOn = true; m_Group.NotifyToggleOn(this); }
                    else if (!m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this); }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        IEnumerable<Toggle> Members() => GameObject.live.Where(g => !g.destroyed).SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this);
        public IEnumerable<Toggle> ActiveToggles() => Members().Where(t => t.isOn);
        public bool AnyTogglesOn() => ActiveToggles().Any();
        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in Members().ToList()) t.isOn = false;
            m_AllowSwitchOff = old;
        }
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in Members().Where(t => t != on && t.isOn).ToList()) t.isOn = false;
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        static InputField focused;
        string m_Text = "";
        Text m_TextComponent;
        Graphic m_Placeholder;
        ContentType m_ContentType;
        LineType m_LineType;
        int m_CharacterLimit;
        bool m_ReadOnly;
        Color m_SelectionColor = new Color(0.66f, 0.81f, 1f, 0.75f);
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnValidateInput onValidateInput { get; set; }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public Color selectionColor { get => m_SelectionColor; set => m_SelectionColor = value; }
        public bool isFocused => focused == this && isActiveAndEnabled;

        // As Unity: line breaks go on single-line fields, each character passes onValidateInput (or
        // the content type's check), the character limit applies; onValueChanged fires on a change.
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\r", "").Replace("\t", "");
                if (onValidateInput != null || m_ContentType != ContentType.Standard)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (char ch in value)
                    {
                        char c = onValidateInput != null ? onValidateInput(sb.ToString(), sb.Length, ch) : Validate(sb.ToString(), sb.Length, ch);
                        if (c != 0) sb.Append(c);
                    }
                    value = sb.ToString();
                }
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        char Validate(string t, int pos, char ch)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    return char.IsDigit(ch) || ch == '-' && pos == 0 && !t.Contains("-") && m_ContentType == ContentType.IntegerNumber ? ch : '\0';
                case ContentType.DecimalNumber:
                    return char.IsDigit(ch) || ch == '-' && pos == 0 && !t.Contains("-") || (ch == '.' || ch == ',') && !t.Contains(".") && !t.Contains(",") ? ch : '\0';
                case ContentType.Alphanumeric:
                    // Any letter or digit that char.IsLetterOrDigit accepts passes, non-ASCII ones
                    // included; Unity's alphanumeric check lets through only A–Z, a–z and 0–9.
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                // Name, EmailAddress and the other content types pass every character unchanged;
                // Unity checks Name and EmailAddress characters against its own rules.
                default: return ch;
            }
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        public override void Select() { base.Select(); ActivateInputField(); }
        /// <summary>
        /// Focus takes effect at once; Unity only flags the field for activation and applies it on
        /// the field's next update.
        /// </summary>
        public void ActivateInputField() { if (isActiveAndEnabled) focused = this; }
        /// <summary>
        /// Clears focus without invoking onEndEdit, which this stub never raises; in Unity, losing
        /// focus fires onEndEdit with the current text.
        /// </summary>
        public void DeactivateInputField() { if (focused == this) focused = null; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) Select(); }
        internal static void ClearFocus() => focused = null;
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_MinValue, m_MaxValue = 1f, m_Value;
        bool m_WholeNumbers;
        Direction m_Direction;
        RectTransform m_FillRect, m_HandleRect;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => m_MaxValue == m_MinValue ? 0 : (value - m_MinValue) / (m_MaxValue - m_MinValue);
            set => this.value = m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value);
        }
        void Set(float input)
        {
            float v = m_MinValue < m_MaxValue ? Mathf.Clamp(input, m_MinValue, m_MaxValue) : Mathf.Clamp(input, m_MaxValue, m_MinValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float m_Value, m_Size = 0.2f;
        int m_NumberOfSteps;
        Direction m_Direction;
        RectTransform m_HandleRect;
        ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set => m_NumberOfSteps = value; }
        public float value
        {
            get => m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(this.value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content, m_Viewport;
        bool m_Horizontal = true, m_Vertical = true;
        Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        Vector2 m_Position = new Vector2(0, 1);
        float m_ScrollSensitivity = 1f;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // A linked scrollbar holds the position (as Unity keeps them in step).
        public float horizontalNormalizedPosition
        {
            get => m_HorizontalScrollbar != null ? m_HorizontalScrollbar.value : m_Position.x;
            set => SetPosition(0, value);
        }
        public float verticalNormalizedPosition
        {
            get => m_VerticalScrollbar != null ? m_VerticalScrollbar.value : m_Position.y;
            set => SetPosition(1, value);
        }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetPosition(0, value.x); SetPosition(1, value.y); }
        }
        void SetPosition(int axis, float v)
        {
            v = Mathf.Clamp01(v);
            var bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (axis == 0) m_Position.x = v; else m_Position.y = v;
            if (bar != null) bar.value = v;
            // Fires on every call, even when the clamped value is unchanged, and twice for one
            // normalizedPosition assignment; Unity raises onValueChanged from its late update,
            // once, and only when the content has moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }
        /// <summary>
        /// Empty: this stub keeps no scroll velocity to stop, while Unity sets its velocity to
        /// zero.
        /// </summary>
        public void StopMovement() { }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string m_Text;
            public Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        Text m_CaptionText, m_ItemText;
        RectTransform m_Template;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public RectTransform template { get => m_Template; set => m_Template = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
        }
        // As Unity: a copy of the template named "Dropdown List" beside it, an item per option copied
        // from the template's Toggle ("Item i: text", its label showing the text); choosing one sets
        // value and hides the list.
        GameObject m_List;
        public void Show()
        {
            // Unity also places a full-screen blocker behind the list so that a click outside
            // closes it; this stub creates none.
            if (m_List != null || m_Template == null || !IsActive() || !IsInteractable()) return;
            m_List = Object.Instantiate(m_Template.gameObject, m_Template.parent);
            m_List.name = "Dropdown List";
            m_List.SetActive(true);
            var itemTemplate = m_List.GetComponentInChildren<Toggle>(true);
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = Object.Instantiate(itemTemplate.gameObject, itemTemplate.transform.parent);
                item.name = "Item " + i + ": " + m_Options[i].text;
                item.SetActive(true);
                var label = item.GetComponentsInChildren<Text>(true).FirstOrDefault(t => m_ItemText == null || t.name == m_ItemText.name);
                if (label != null) label.text = m_Options[i].text;
                var toggle = item.GetComponent<Toggle>();
                toggle.isOn = i == m_Value;
                int index = i;
                toggle.onValueChanged.AddListener(on => { if (!on) toggle.isOn = true; value = index; Hide(); });
            }
            itemTemplate.gameObject.SetActive(false);
        }
        public void Hide()
        {
            // The list is destroyed at once; Unity fades it out and destroys it after a short
            // delay.
            if (m_List != null) Object.Destroy(m_List);
            m_List = null;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Show();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        bool m_IgnoreLayout;
        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
        public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
        public float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }
        public float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        TextAnchor m_ChildAlignment;
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        float m_Spacing;
        bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
        public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }
        public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
        Constraint m_Constraint;
        int m_ConstraintCount = 2;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }
        AspectMode m_AspectMode;
        float m_AspectRatio = 1f;
        public AspectMode aspectMode { get => m_AspectMode; set => m_AspectMode = value; }
        public float aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }
    }
}
