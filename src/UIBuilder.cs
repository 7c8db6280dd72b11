using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Рисует все экраны игры: каждый Draw* создаёт GameObject с именем и компонентами, ставит его по
/// якорям (x1, y1, x2, y2 — anchorMin и anchorMax относительно родителя, отступы нулевые; без
/// родителя — канвас) и возвращает его. Один экземпляр, на объекте сцены "UIbuilder"; GameManager
/// вызывает Initial один раз, до построения экранов.
/// Сцена должна дать: активный объект "UIbuilder" с этим компонентом и активный объект "Canvas"
/// (RectTransform + Canvas), на который указывает поле инспектора canvas (если поле пусто, Initial
/// берёт объект "Canvas"). Шрифты можно задать в инспекторе; недостающие берутся из Resources
/// "Fonts/MainFont" и "Fonts/CodeFont". Спрайты — из Resources "Sprites" и атласа Resources "UIElements".
/// </summary>
public partial class UIBuilder : MonoBehaviour
{
    public enum AspectRatio { a5_4, a4_3, a3_2, a16_9, a16_10 }

    /// <summary>
    /// Прямоугольник якорей под именем (см. GetCoordinateDictionary).
    /// </summary>
    public struct Coordinate
    {
        public string name;
        public float minX, maxX, minY, maxY;

        public Coordinate(string name, float minX, float maxX, float minY, float maxY)
        {
            this.name = name;
            this.minX = minX;
            this.maxX = maxX;
            this.minY = minY;
            this.maxY = maxY;
        }
    }

    public Canvas canvas;
    public Font mainFont;
    public Font codeFont;

    public static UIBuilder GetInstance { get; private set; }
    public static AspectRatio currentAspectRatio = AspectRatio.a16_9;
    public static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    public static Dictionary<string, string> dictionaryTitles = new Dictionary<string, string>();

    public static readonly Color orange = new Color(1f, 0.647f, 0f);
    public static readonly Color darkGrey = new Color(0.25f, 0.25f, 0.25f);
    public static readonly Color middleGrey = new Color(0.5f, 0.5f, 0.5f);
    public static readonly Color lightGrey = new Color(0.75f, 0.75f, 0.75f);
    public static readonly Color lightPurple = new Color(0.447f, 0.365f, 0.51f);
    public static readonly Color darkPurple = new Color(0.247f, 0.157f, 0.259f);

    // Цвет текста элементов управления по умолчанию в Unity.
    private static readonly Color controlTextColor = new Color(0.196f, 0.196f, 0.196f);
    private static readonly HashSet<string> builtInTags = new HashSet<string>
        { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };

    // Всё нарисованное, новое в конце: GetObject находит и неактивные элементы.
    private static readonly List<GameObject> drawn = new List<GameObject>();
    private static int pruneAt = 256;

    // Прямоугольники якорей по имени; для имени не отсюда остаются значения вызывающего.
    private readonly Dictionary<string, Coordinate> coordinates = new Dictionary<string, Coordinate>();

    private void Awake()
    {
        GetInstance = this;
    }

    public void Initial()
    {
        GetInstance = this;
        if (canvas == null)
        {
            var canvasObject = GameObject.Find("Canvas");
            if (canvasObject != null)
                canvas = canvasObject.GetComponent<Canvas>();
        }
        if (mainFont == null)
            mainFont = Resources.Load<Font>("Fonts/MainFont");
        if (codeFont == null)
            codeFont = Resources.Load<Font>("Fonts/CodeFont");

        LoadSprites();
        currentAspectRatio = GetAspectRatio(Screen.width, Screen.height);

        // Панель сообщения PopUpWindow слева, посередине или справа вверху.
        AddCoordinate(new Coordinate("PopUpWindow_PanelMessage_Panel_UL", 0.0922332f, 0.4922332f, 0.7515699f, 0.9015699f));
        AddCoordinate(new Coordinate("PopUpWindow_PanelMessage_Panel_US", 0.3f, 0.7f, 0.7515699f, 0.9015699f));
        AddCoordinate(new Coordinate("PopUpWindow_PanelMessage_Panel_UR", 0.5077668f, 0.9077668f, 0.7515699f, 0.9015699f));

        UpdateTitelesDictionary();
    }

    /// <summary>
    /// Таблица спрайтов: сначала Resources "Sprites", затем атлас "UIElements"; при одинаковых именах
    /// остаётся первый.
    /// </summary>
    private static void LoadSprites()
    {
        sprites = new Dictionary<string, Sprite>();
        foreach (var sprite in Resources.LoadAll<Sprite>("Sprites"))
            AddSprite(sprite.name, sprite);

        var atlas = Resources.Load<SpriteAtlas>("UIElements");
        if (atlas == null)
            return;
        var atlasSprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(atlasSprites);
        foreach (var sprite in atlasSprites)
        {
            if (sprite != null)
                AddSprite(sprite.name.Replace("(Clone)", string.Empty), sprite);
        }
    }

    private static AspectRatio GetAspectRatio(int width, int height)
    {
        var ratios = new Dictionary<AspectRatio, float>
        {
            { AspectRatio.a5_4, 5f / 4f }, { AspectRatio.a4_3, 4f / 3f }, { AspectRatio.a3_2, 3f / 2f },
            { AspectRatio.a16_10, 16f / 10f }, { AspectRatio.a16_9, 16f / 9f }
        };
        float ratio = height > 0 ? (float)width / height : 16f / 9f;
        var result = AspectRatio.a16_9;
        foreach (var item in ratios)
        {
            if (Mathf.Abs(item.Value - ratio) < Mathf.Abs(ratios[result] - ratio))
                result = item.Key;
        }
        return result;
    }

    /// <summary>
    /// Тексты подсказок по ключам (показываются через AddUpTitle).
    /// </summary>
    public void UpdateTitelesDictionary()
    {
        dictionaryTitles = new Dictionary<string, string>
        {
            { "GamePlay_AddNewVariable_Button", "Добавить новую переменную" },
            { "GamePlay_AddFunctionButton", "Функция: добавить новую функцию" },
            { "GamePlay_Memory_ButtonPrevState", "Отменить последнее изменение программы" },
            { "Command_cmdMoveForward", "Шаг вперёд" },
            { "Command_cmdTurnLeft", "Поворот налево" },
            { "Command_cmdTurnRight", "Поворот направо" },
            { "Command_cmdJump", "Прыжок вперёд" },
            { "Command_cmdActivate", "Активировать объект в своей клетке (телепорт, переключатель)" },
            { "Command_cmdMoveLeft", "Шаг влево" },
            { "Command_cmdMoveRight", "Шаг вправо" },
            { "Command_cmdMoveBackward", "Шаг назад" },
            { "Command_cmdPick", "Подобрать предмет" },
            { "Command_cmdAttack", "Атаковать" },
            { "Command_cmdRecharge", "Зарядить робота впереди" },
            { "Command_cmdSelfRecharge", "Подзарядить себя" },
            { "Command_cmdRepair", "Починить робота" },
            { "Command_cmdReload", "Перезарядить оружие" },
            { "Command_cmdShield", "Включить щит" },
            { "Command_cmdScan", "Сканировать местность" },
            { "Construct__for", "Цикл: повторить команды заданное число раз" },
            { "Construct__while", "Цикл: повторять команды, пока условие верно" },
            { "Construct__if", "Условие: выполнить команды, если условие верно" },
            { "Construct__ifElse", "Условие: если условие верно, выполнить одни команды, иначе другие" }
        };
    }

    #region Draw

    /// <summary>
    /// Пустой контейнер.
    /// </summary>
    public GameObject DrawPanel(float x1, float y1, float x2, float y2, GameObject parent = null, string name = null)
    {
        return NewElement(x1, y1, x2, y2, parent, name ?? "Panel");
    }

    /// <summary>
    /// Image; sliced растягивает спрайт по его границам, fillCenter оставляет середину растянутого
    /// спрайта.
    /// </summary>
    public GameObject DrawImage(float x1, float y1, float x2, float y2, Sprite sprite, GameObject parent, Color color,
        bool preserveAspect = false, string name = null, bool sliced = false, bool fillCenter = true)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Image");
        var image = go.AddComponent<Image>();
        image.sprite = sprite;
        image.color = color;
        image.preserveAspect = preserveAspect;
        image.type = sliced ? Image.Type.Sliced : Image.Type.Simple;
        image.fillCenter = fillCenter;
        return go;
    }

    /// <summary>
    /// Button на Image, его Text — ребёнок 0. spriteHigh — цвет кнопки, spritePress — её цвет под
    /// указателем и при нажатии; textColor по умолчанию — обычный тёмный текст.
    /// </summary>
    public GameObject DrawButton(float x1, float y1, float x2, float y2, Sprite sprite, Color spriteHigh, Color spritePress,
        string text, GameObject parent, FontStyle fontStyle = FontStyle.Normal, string name = null, int fontSize = 14,
        TextAnchor anchor = TextAnchor.MiddleCenter, Color textColor = default)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Button");
        var image = go.AddComponent<Image>();
        image.sprite = sprite;
        image.type = sprite != null ? Image.Type.Sliced : Image.Type.Simple;
        var button = go.AddComponent<Button>();
        button.targetGraphic = image;
        var colors = button.colors;
        colors.normalColor = spriteHigh;
        colors.highlightedColor = spritePress;
        colors.pressedColor = spritePress;
        button.colors = colors;

        DrawText(0, 0, 1, 1, text, go, "Untagged", textColor == default(Color) ? controlTextColor : textColor, fontStyle,
            "Text", fontSize, anchor);
        return go;
    }

    /// <summary>
    /// Text; tag ставится, если это встроенный тег Unity, bestFit уменьшает текст по размеру (не
    /// больше fontSize).
    /// </summary>
    public GameObject DrawText(float x1, float y1, float x2, float y2, string text, GameObject parent, string tag, Color color,
        FontStyle fontStyle = FontStyle.Normal, string name = null, int fontSize = 14,
        TextAnchor anchor = TextAnchor.MiddleCenter, bool bestFit = false)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Text");
        if (tag != null && builtInTags.Contains(tag))
            go.tag = tag;
        var label = go.AddComponent<Text>();
        label.font = mainFont;
        label.text = text;
        label.color = color;
        label.fontStyle = fontStyle;
        label.alignment = anchor;
        label.resizeTextForBestFit = bestFit;
        SetFontSize(label, fontSize);
        return go;
    }

    /// <summary>
    /// ScrollRect: "Viewport" (Image и Mask) с "Content" (группа раскладки по направлению прокрутки)
    /// и обе полосы прокрутки, видимые только по запросу.
    /// </summary>
    public GameObject DrawScrollView(float x1, float y1, float x2, float y2, GameObject parent, string name,
        bool vertical = true, bool horizontal = false, bool showVerticalBar = false, bool showHorizontalBar = false)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Scroll View");
        var scroll = go.AddComponent<ScrollRect>();
        scroll.vertical = vertical;
        scroll.horizontal = horizontal;

        var viewport = DrawImage(0, 0, 1, 1, null, go, Color.white, false, "Viewport");
        viewport.AddComponent<Mask>().showMaskGraphic = false;
        scroll.viewport = viewport.GetComponent<RectTransform>();

        var content = DrawPanel(0, 0, 1, 1, viewport, "Content");
        var contentRect = content.GetComponent<RectTransform>();
        var fitter = content.AddComponent<ContentSizeFitter>();
        HorizontalOrVerticalLayoutGroup layout;
        if (horizontal && !vertical)
        {
            SetAnchorsAndStretchElem(contentRect, new Vector2(0, 0), new Vector2(0, 1));
            contentRect.pivot = new Vector2(0, 0.5f);
            layout = content.AddComponent<HorizontalLayoutGroup>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            SetAnchorsAndStretchElem(contentRect, new Vector2(0, 1), new Vector2(1, 1));
            contentRect.pivot = new Vector2(0.5f, 1);
            layout = content.AddComponent<VerticalLayoutGroup>();
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        layout.childForceExpandWidth = false;
        layout.childForceExpandHeight = false;
        scroll.content = contentRect;

        scroll.horizontalScrollbar = DrawScrollbar(go, "Scrollbar Horizontal", Scrollbar.Direction.LeftToRight, showHorizontalBar);
        scroll.verticalScrollbar = DrawScrollbar(go, "Scrollbar Vertical", Scrollbar.Direction.BottomToTop, showVerticalBar);
        return go;
    }

    private Scrollbar DrawScrollbar(GameObject scrollView, string name, Scrollbar.Direction direction, bool show)
    {
        bool horizontal = direction == Scrollbar.Direction.LeftToRight;
        var go = DrawImage(horizontal ? 0 : 0.97f, 0, 1, horizontal ? 0.03f : 1, null, scrollView, middleGrey, false, name);
        var handle = DrawImage(0, 0, 1, 1, null, go, Color.white, false, "Handle");
        var scrollbar = go.AddComponent<Scrollbar>();
        scrollbar.targetGraphic = handle.GetComponent<Image>();
        scrollbar.handleRect = handle.GetComponent<RectTransform>();
        scrollbar.direction = direction;
        go.SetActive(show);
        return scrollbar;
    }

    /// <summary>
    /// InputField на Image с этим спрайтом и цветом, дети "Placeholder" и "Text".
    /// </summary>
    public GameObject DrawInputField(float x1, float y1, float x2, float y2, string text, string placeholder, Color color,
        bool isPassword, GameObject parent, Sprite sprite = null, string name = null,
        TextAnchor anchor = TextAnchor.MiddleLeft, int fontSize = 14)
    {
        var go = DrawImage(x1, y1, x2, y2, sprite, parent, color, false, name ?? "InputField", sprite != null);
        var hint = DrawText(0.03f, 0, 0.97f, 1, placeholder, go, "Untagged", new Color(0.196f, 0.196f, 0.196f, 0.5f),
            FontStyle.Italic, "Placeholder", fontSize, anchor);
        var label = DrawText(0.03f, 0, 0.97f, 1, string.Empty, go, "Untagged", controlTextColor, FontStyle.Normal, "Text",
            fontSize, anchor);
        label.GetComponent<Text>().supportRichText = false;

        var field = go.AddComponent<InputField>();
        field.targetGraphic = go.GetComponent<Image>();
        field.textComponent = label.GetComponent<Text>();
        field.placeholder = hint.GetComponent<Text>();
        if (isPassword)
            field.contentType = InputField.ContentType.Password;
        field.text = text;
        return go;
    }

    /// <summary>
    /// Toggle с "Background" (вид выключенного) и его "Checkmark" (виден во включённом).
    /// </summary>
    public GameObject DrawToggle(float x1, float y1, float x2, float y2, bool isOn, GameObject parent, string name = null,
        Sprite background = null, Sprite checkmark = null, ToggleGroup group = null)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Toggle");
        var back = DrawImage(0, 0, 1, 1, background, go, Color.white, true, "Background");
        var mark = DrawImage(0, 0, 1, 1, checkmark, back, Color.white, true, "Checkmark");
        var toggle = go.AddComponent<Toggle>();
        toggle.targetGraphic = back.GetComponent<Image>();
        toggle.graphic = mark.GetComponent<Image>();
        toggle.isOn = isOn;
        toggle.group = group;
        return go;
    }

    /// <summary>
    /// Slider целых чисел с "Background", "Fill" и "Handle".
    /// </summary>
    public GameObject DrawSlider(float x1, float y1, float x2, float y2, Color background, Color fill, Color handle, int min,
        int max, string name, GameObject parent, Slider.Direction direction = Slider.Direction.LeftToRight, int value = 0)
    {
        var go = NewElement(x1, y1, x2, y2, parent, name ?? "Slider");
        DrawImage(0, 0.25f, 1, 0.75f, null, go, background, false, "Background");
        var fillGO = DrawImage(0, 0.25f, 1, 0.75f, null, go, fill, false, "Fill");
        var handleGO = DrawImage(0, 0, 0, 1, null, go, handle, false, "Handle");
        handleGO.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 0);

        var slider = go.AddComponent<Slider>();
        slider.targetGraphic = handleGO.GetComponent<Image>();
        slider.fillRect = fillGO.GetComponent<RectTransform>();
        slider.handleRect = handleGO.GetComponent<RectTransform>();
        slider.direction = direction;
        slider.wholeNumbers = true;
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return go;
    }

    /// <summary>
    /// Dropdown с "Label" и скрытым списком "Template" (прокрутка переключателей "Item").
    /// </summary>
    public GameObject DrawDropdown(float x1, float y1, float x2, float y2, List<string> options, int value, GameObject parent,
        string name, int fontSize)
    {
        var go = DrawImage(x1, y1, x2, y2, null, parent, Color.white, false, name ?? "Dropdown");
        var label = DrawText(0.05f, 0, 0.95f, 1, string.Empty, go, "Untagged", controlTextColor, FontStyle.Normal, "Label",
            fontSize, TextAnchor.MiddleLeft);

        var template = DrawScrollView(0, -3, 1, 0, go, "Template");
        template.AddComponent<Image>();
        var content = template.GetComponent<ScrollRect>().content.gameObject;
        var item = DrawToggle(0, 0, 1, 1, false, content, "Item");
        var itemLabel = DrawText(0.1f, 0, 1, 1, string.Empty, item, "Untagged", controlTextColor, FontStyle.Normal,
            "Item Label", fontSize, TextAnchor.MiddleLeft);
        template.SetActive(false);

        var dropdown = go.AddComponent<Dropdown>();
        dropdown.targetGraphic = go.GetComponent<Image>();
        dropdown.template = template.GetComponent<RectTransform>();
        dropdown.captionText = label.GetComponent<Text>();
        dropdown.itemText = itemLabel.GetComponent<Text>();
        dropdown.AddOptions(options);
        dropdown.value = value;
        return go;
    }

    /// <summary>
    /// VerticalLayoutGroup на всего родителя.
    /// </summary>
    public GameObject DrawVerticalLayout(GameObject parent)
    {
        var go = DrawPanel(0, 0, 1, 1, parent, "VerticalLayout");
        go.AddComponent<VerticalLayoutGroup>();
        return go;
    }

    /// <summary>
    /// Копия префаба из Resources по этому пути, поставленная как любой элемент; null (с ошибкой в
    /// журнале), если префаба нет.
    /// </summary>
    public GameObject DrawLoadResources(float x1, float y1, float x2, float y2, string resourcePath, GameObject parent,
        string name)
    {
        var prefab = Resources.Load<GameObject>(resourcePath);
        if (prefab == null)
        {
            Debug.LogError("UIBuilder: no prefab in Resources at " + resourcePath);
            return null;
        }
        var go = Instantiate(prefab, ParentOf(parent), false);
        go.name = name ?? prefab.name;
        var rect = go.GetComponent<RectTransform>();
        if (rect != null)
            SetAnchorsAndStretchElem(rect, new Vector2(x1, y1), new Vector2(x2, y2));
        Remember(go);
        return go;
    }

    private GameObject NewElement(float x1, float y1, float x2, float y2, GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rect = go.GetComponent<RectTransform>();
        rect.SetParent(ParentOf(parent), false);
        SetAnchorsAndStretchElem(rect, new Vector2(x1, y1), new Vector2(x2, y2));
        Remember(go);
        return go;
    }

    private Transform ParentOf(GameObject parent)
    {
        if (parent != null)
            return parent.transform;
        return canvas != null ? canvas.transform : null;
    }

    private static void Remember(GameObject go)
    {
        if (drawn.Count >= pruneAt)
        {
            drawn.RemoveAll(item => item == null);
            pruneAt = Mathf.Max(256, drawn.Count * 2);
        }
        drawn.Add(go);
    }

    /// <summary>
    /// Последний нарисованный элемент с этим именем, активный или нет; null, если такого нет.
    /// </summary>
    public static GameObject GetObject(string name)
    {
        for (int i = drawn.Count - 1; i >= 0; i--)
        {
            if (drawn[i] != null && drawn[i].name == name)
                return drawn[i];
        }
        return null;
    }

    #endregion

    #region Scroll views and groups

    /// <summary>
    /// Кладёт child в content прокрутки; width и height — доли viewport.
    /// </summary>
    public void AddElementInScrollView(GameObject scroll, GameObject child, float width, float height)
    {
        var scrollRect = scroll.GetComponent<ScrollRect>();
        AddToLayout(scrollRect.content, scrollRect.viewport, child, width, height, canvas);
    }

    /// <summary>
    /// Задаёт размер элемента прокрутки (и кладёт его в content, если его там нет).
    /// </summary>
    public void SetElementInScrollView(GameObject scroll, GameObject child, float width, float height)
    {
        AddElementInScrollView(scroll, child, width, height);
    }

    /// <summary>
    /// Уничтожает детей content.
    /// </summary>
    public void ClearScrollView(GameObject scroll)
    {
        foreach (Transform child in scroll.GetComponent<ScrollRect>().content.transform)
            Destroy(child.gameObject);
    }

    /// <summary>
    /// Кладёт child в группу раскладки; width и height — доли размера группы.
    /// </summary>
    public void AddElementVerticalGroup(GameObject group, GameObject child, float width, float height)
    {
        var rect = group.GetComponent<RectTransform>();
        AddToLayout(rect, rect, child, width, height, canvas);
    }

    // Группа раскладки задаёт размер детей по их LayoutElement, в пикселях от sizeFrom.
    private static void AddToLayout(RectTransform container, RectTransform sizeFrom, GameObject child, float width,
        float height, Canvas canvas)
    {
        var pixelRect = RectTransformUtility.PixelAdjustRect(sizeFrom, canvas);
        if (child.transform.parent != container)
            child.transform.SetParent(container, false);
        var element = child.GetComponent<LayoutElement>();
        if (element == null)
            element = child.AddComponent<LayoutElement>();
        element.minWidth = element.preferredWidth = pixelRect.width * width;
        element.minHeight = element.preferredHeight = pixelRect.height * height;

        var rect = child.GetComponent<RectTransform>();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    #endregion

    #region Placement and sizes

    public void SetSizeElement(float xMin, float yMin, float xMax, float yMax, GameObject target)
    {
        SetAnchorsAndStretchElem(target.GetComponent<RectTransform>(), new Vector2(xMin, yMin), new Vector2(xMax, yMax));
    }

    /// <summary>
    /// Ставит якоря с нулевыми отступами: элемент заполняет свой прямоугольник якорей.
    /// </summary>
    public static void SetAnchorsAndStretchElem(RectTransform rect, Vector2 anchorMin, Vector2 anchorMax)
    {
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.anchoredPosition = Vector2.zero;
        rect.sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Ставит якоря, размер в пикселях сверх них (0 оставляет текущий) и pivot; элемент стоит на своих
    /// якорях.
    /// </summary>
    public static void SetParamsElement(GameObject target, float anchorMinX, float anchorMinY, float anchorMaxX,
        float anchorMaxY, float width = 0, float height = 0, float pivotX = 0.5f, float pivotY = 0.5f)
    {
        var rect = target.GetComponent<RectTransform>();
        var size = rect.sizeDelta;
        rect.anchorMin = new Vector2(anchorMinX, anchorMinY);
        rect.anchorMax = new Vector2(anchorMaxX, anchorMaxY);
        rect.pivot = new Vector2(pivotX, pivotY);
        rect.sizeDelta = new Vector2(width != 0 ? width : size.x, height != 0 ? height : size.y);
        rect.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Координаты, сохранённые под key, иначе из переданных значений.
    /// </summary>
    public Coordinate GetCoordinateDictionary(string key, float minX, float maxX, float minY, float maxY)
    {
        Coordinate coordinate;
        return coordinates.TryGetValue(key, out coordinate) ? coordinate : new Coordinate(key, minX, maxX, minY, maxY);
    }

    private void AddCoordinate(Coordinate coordinate)
    {
        coordinates[coordinate.name] = coordinate;
    }

    public Vector2 GetSizeOfObjectInPixels(GameObject target)
    {
        return RectTransformUtility.PixelAdjustRect(target.GetComponent<RectTransform>(), canvas).size;
    }

    /// <summary>
    /// Прямоугольник элемента в пикселях экрана (канвас занимает весь экран).
    /// </summary>
    public static Rect GetScreenCoordinates(RectTransform rect)
    {
        var local = rect.rect;
        var min = rect.TransformPoint(new Vector3(local.xMin, local.yMin, 0));
        var max = rect.TransformPoint(new Vector3(local.xMax, local.yMax, 0));
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    /// <summary>
    /// Прямоугольник элемента в долях экрана (0..1).
    /// </summary>
    public static void RealRect(RectTransform rect, out float minX, out float minY, out float maxX, out float maxY)
    {
        var screen = GetScreenCoordinates(rect);
        minX = screen.xMin / Screen.width;
        minY = screen.yMin / Screen.height;
        maxX = screen.xMax / Screen.width;
        maxY = screen.yMax / Screen.height;
    }

    /// <summary>
    /// Размер шрифта; текст с bestFit не становится больше него.
    /// </summary>
    public static void SetFontSize(Text text, int size)
    {
        text.fontSize = size;
        text.resizeTextMaxSize = size;
        text.resizeTextMinSize = Mathf.Min(text.resizeTextMinSize, size);
    }

    #endregion

    #region Sprites, colours, events

    /// <summary>
    /// Спрайт с этим именем из таблицы; null, если его нет.
    /// </summary>
    public static Sprite getSpriteByName(string name)
    {
        Sprite sprite;
        return name != null && sprites.TryGetValue(name, out sprite) ? sprite : null;
    }

    /// <summary>
    /// Добавляет спрайт в таблицу (например, скачанный); у имени, что уже есть, остаётся прежний.
    /// </summary>
    public static void AddSprite(string name, Sprite sprite)
    {
        if (name != null && !sprites.ContainsKey(name))
            sprites.Add(name, sprite);
    }

    /// <summary>
    /// Цвет из каналов 0..255; по умолчанию непрозрачный.
    /// </summary>
    public static Color getColorRGB(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Один цвет для обычного, подсвеченного и нажатого состояния: наведение и нажатие не меняют оттенок.
    /// </summary>
    public static void SetColorButton(Button button, Color color)
    {
        var colors = button.colors;
        colors.normalColor = color;
        colors.highlightedColor = color;
        colors.pressedColor = color;
        button.colors = colors;
    }

    /// <summary>
    /// Добавляет запись EventTrigger (и сам EventTrigger, если его нет).
    /// </summary>
    public static void AddTrigger(GameObject target, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        var trigger = target.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = target.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Элемент и его дети остаются видимыми, но недоступными.
    /// </summary>
    public static void LockElement(GameObject target)
    {
        SetInteractable(target, false);
    }

    public static void UnlockElement(GameObject target)
    {
        SetInteractable(target, true);
    }

    private static void SetInteractable(GameObject target, bool value)
    {
        foreach (var selectable in target.GetComponentsInChildren<Selectable>(true))
            selectable.interactable = value;
    }

    #endregion
}
