/*
 * Renders one draft row: a horizontally scrolling strip of colored squares, one per color id in
 * its CommandDraft, followed by an image of the row's command. GetInstance builds the panel under
 * a DraftPlayerController. Initial then links the model both ways, builds the scroll view, draws
 * the row once with the short first-show delay and hooks up a click handler. Clicks act according
 * to the static edit mode in DraftPlayerController, either changing the command or marking the row
 * as selected. Colors come from an embedded RGB table that is rebuilt on every Show.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ElementDraftController : MonoBehaviour
{
    public DraftPlayerController mainController;
    int IndexCurColors;
    List<Color> Colors;
    public CommandDraft model;

    public int id;
    /// <summary>
    /// Ссылка на скрол панель с отложеными строками
    /// </summary>
    public GameObject scroll;
    /// <summary>
    /// Контроллер скрола
    /// </summary>
    public UIScrollViewButton scrollController;
    /// <summary>
    /// Оди показ (для вывода анимации появления с инлайном скоростью)
    /// </summary>
    public bool isOneShow;
    /// <summary>
    /// Изображение команды
    /// </summary>
    GameObject commandGO;

    public static ElementDraftController GetInstance(DraftPlayerController mainController)
    {
        var panel = UIBuilder.GetInstance.DrawPanel(0, 0, 1, 1, mainController.gameObject, "GamePlay_DraftPanel_Element");
        var controller = panel.AddComponent<ElementDraftController>();
        controller.mainController = mainController;
        return controller;
    }

    public void Initial(CommandDraft model, int id)
    {
        this.id = id;
        this.model = model;
        model.view = this;

        scroll = UIBuilder.GetInstance.DrawScrollView(0,0,1,1, gameObject, "GamePlay_DraftPanel_Element_Scroll", false, true, false, false);
        scrollController = gameObject.AddComponent<UIScrollViewButton>();
        scrollController.Intial(scroll.GetComponent<ScrollRect>(), Scrollbar.Direction.LeftToRight, 10, true, false);

        // isOneShow is true only around this first Show, so its elements get a 0.08 delay. Later
        // redraws from CommandDraft.SetColor use 1.
        isOneShow = true;
        Show();
        isOneShow = false;
        UIBuilder.AddTrigger(gameObject, EventTriggerType.PointerClick, (data) => { OnClick(); });
    }
    
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnClick()
    {
        // In add mode the row's command is rewritten according to the panel manager's current edit
        // mode. Remove does nothing here.
        switch (DraftPlayerController.typeEdit)
        {
            case DraftPlayerController.TypeEdit.add:
                switch (mainController.panelManager.currentMemoryEditMode)
                {
                    case MemoryEditMode.Delete:
                    case MemoryEditMode.Clear:
                        // Delete and Clear both blank the command and show the placeholder sprite.
                        model.command = CommandORConstruction.cmdNone;
                        commandGO.GetComponent<Image>().sprite = UIBuilder.getSpriteByName("ChoosedCommand");
                        break;
                    case MemoryEditMode.Add:
                    case MemoryEditMode.Gun:
                        model.command = mainController.panelManager.currentCommandORConstruction;
                        // The sprite name is the command's integer value as text. For example, a
                        // command with value 5 loads sprite "5".
                        commandGO.GetComponent<Image>().sprite = UIBuilder.getSpriteByName(((int)model.command).ToString());
                        break;
                }
                break;
            case DraftPlayerController.TypeEdit.remove:
                break;
            case DraftPlayerController.TypeEdit.selected:
                // AddIDSelected decides whether this row joins the selection. Only then is the row
                // tinted and its last color id stored in the static prevLevel, which is 0 when the
                // row has no colors.
                if(DraftPlayerController.AddIDSelected(this))
                {
                    ActiveSelected();
                    // Заносим в память id последнего элемента
                    DraftPlayerController.prevLevel = model.GetLastIndex;
                }
                break;
        }
    }
    public void DeActiveSelected()
    {
        commandGO.GetComponent<Image>().color = Color.white;
    }
    public void ActiveSelected()
    {
        // indexColor is offset by one, so an indexColor of 0 tints the row with the table's second
        // entry.
        commandGO.GetComponent<Image>().color = GetColor(mainController.indexColor + 1);
    }
    public void Show()
    {
        // Colors are rebuilt before drawing so GetColor below has a table. commandGO is recreated
        // on each call, so OnClick and the selection methods act on the latest image.
        ResetColors();
        UIBuilder.GetInstance.ClearScrollView(scroll);
        float delay = 1;
        if (isOneShow)
        {
            delay = 0.08f;
        }

        foreach (var item in model.array)
        {
            var image = UIBuilder.GetInstance.DrawImage(0, 0, 1, 1,null, scroll, new Color(), false, "GamePlay_DraftPanel_Element_Image");
            image.GetComponent<Image>().color = GetColor(item);
            scrollController.AddElement(image, 0.05f, delay, -1, false);
        }

        // The command image is appended after all color squares, making it the last element of the
        // strip.
        commandGO = UIBuilder.GetInstance.DrawImage(0, 0, 1, 1, null, scroll, Color.white, false, "GamePlay_DraftPanel_Element_Command_Image", false);
        commandGO.GetComponent<Image>().type = Image.Type.Sliced;
        if (model.command == CommandORConstruction.cmdNone)
        {
            commandGO.GetComponent<Image>().sprite = UIBuilder.getSpriteByName("ChoosedCommand");
        }
        else
        {
            commandGO.GetComponent<Image>().sprite = UIBuilder.getSpriteByName(((int)model.command).ToString());
        }
        commandGO.GetComponent<Image>().type = Image.Type.Sliced;
        scrollController.AddElement(commandGO, 0.15f, delay, -1, false);
    }

    void ResetColors()
    {
        string bb = @"255,255,255
0,255,0
0,255,255
255,0,0
255,0,255
255,215,0
0,0,255
220,112,203
67,253,125
117,175,242
173,122,217
249,149,153
217,188,74
231,70,177
78,186,159
186,246,163
217,173,75
74,142,173
148,202,224
234,142,78
172,230,77
238,113,107
230,86,228
251,211,113
83,113,250
234,212,186
249,157,160";
        // Each line is one R,G,B triple, and each channel is divided by 255, so a value of 51
        // becomes 0.2.
        var colorLines = bb.Split('\n');
        Colors = new List<Color>();
        foreach (var item in colorLines)
        {
            var buf = item.Split(',');
            float r = float.Parse(buf[0]) / 255;
            float g = float.Parse(buf[1]) / 255;
            float b = float.Parse(buf[2]) / 255;
            Colors.Add(new Color(r, g, b));
        }
    }

    public Color GetColor(int colorID)
    {
        // colorID must be a valid index into the table, or the List indexer throws
        // ArgumentOutOfRangeException. Colors is null until ResetColors first runs.
        return Colors[colorID];
    }
}
