/*
 * Builds and drives a draft panel that shows a scrolling list of command rows and finds repeated
 * command sequences in it. Initial creates the buttons and the scroll view, hooks each button to a
 * method and hides the panel. It must run before AddLine, because it creates the row lists and the
 * scroll helper. Rows are kept as two parallel lists: models in arrayCommands and views in
 * arrayCommandsView, at the same index as their slot in the scroll view. In selected mode, rows
 * are gathered through the static AddIDSelected into a contiguous selection on one level, and
 * Search colors every run of rows on one level that repeats the selected commands in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalbeVia;

public class DraftPlayerController : MonoBehaviour {

    public GameObject mainPanel;
    public GameObject commandsPanel;
    List<Commands> accessCommands;

    public enum TypeEdit {
        add,
        remove,
        selected
    }
    /// <summary>
    /// Static, so the current mode is shared by all instances and can be read without a reference
    /// to this panel; Initial sets it to add.
    /// </summary>
    public static TypeEdit typeEdit;
    public PanelManagerController panelManager;
    /// <summary>
    /// Row models; index i here, index i in arrayCommandsView and slot i in the scroll view all
    /// describe the same row.
    /// </summary>
    public List<CommandDraft> arrayCommands;
    Button addTenCellsButton;
    Button remTenCellsButton;
    Button addEditButton;
    Button selectedEditButton;
    Button searchButton;
    Button clearSelectedButton;
    /// <summary>
    /// Number of rows visible at once; AddLine gives each row a height of one ninth of the view.
    /// </summary>
    int maxVisibleCountLines;
    UIScrollViewButton scroll;


    public Commands currentCommand;

    public List<ElementDraftController> arrayCommandsView;
    /// <summary>
    /// Запомнить пред.уровень
    /// </summary>
    public static int prevLevel;
    /// <summary>
    /// Индекс текущего цвета
    /// </summary>
    public int indexColor;
    /// <summary>
    /// Created only by SetTypeEdit_Selected, so it stays null until selected mode is entered at
    /// least once; it is static, so all instances share it.
    /// </summary>
    static List<ElementDraftController> selectedCommands;
    public void Initial() {
        indexColor = 1;
        addTenCellsButton = UIBuilder.GetInstance.DrawButton(
            0, 0, 1, 1, null, Color.white, Color.grey, "+10", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_AddTen").
            GetComponent<Button>();

        remTenCellsButton = UIBuilder.GetInstance.DrawButton(
                            0, 0, 1, 1, null, Color.white, Color.grey, "-10", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_RemTen").
                            GetComponent<Button>();

        addEditButton = UIBuilder.GetInstance.DrawButton(
                            0, 0, 1, 1, null, Color.white, Color.grey, "Режим добавления", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_AddEdit").
                            GetComponent<Button>();


        selectedEditButton = UIBuilder.GetInstance.DrawButton(
                            0, 0, 1, 1, null, Color.white, Color.grey, "Режим выделения", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_SelectedEdit").
                            GetComponent<Button>();

        searchButton = UIBuilder.GetInstance.DrawButton(
                             0, 0, 1, 1, null, Color.white, Color.grey, "Поиск совпадений", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_Search").
                             GetComponent<Button>();

        clearSelectedButton = UIBuilder.GetInstance.DrawButton(
                            0, 0, 1, 1, null, Color.white, Color.grey, "Очистить выделение", gameObject, FontStyle.Normal, "GamePlay_DraftPanel_ClearSelected").
                            GetComponent<Button>();

        addTenCellsButton.onClick.AddListener(() => AddTenLine());

        selectedEditButton.onClick.AddListener(() => {
            UIBuilder.SetColorButton(addEditButton, Color.white);
            addEditButton.GetComponentInChildren<Text>().color = Color.black;

            UIBuilder.SetColorButton(selectedEditButton, Color.grey);
            selectedEditButton.GetComponentInChildren<Text>().color = Color.white;

            SetTypeEdit_Selected();
        });

        addEditButton.onClick.AddListener(() => {
            UIBuilder.SetColorButton(selectedEditButton, Color.white);
            selectedEditButton.GetComponentInChildren<Text>().color = Color.black;

            UIBuilder.SetColorButton(addEditButton, Color.grey);
            addEditButton.GetComponentInChildren<Text>().color = Color.white;

            SetTypeEdit_Add();
        });
        // Runs the add-mode handler once, so the panel starts in add mode with its mode buttons
        // colored to match.
        addEditButton.onClick.Invoke();

        searchButton.onClick.AddListener(() => Search());

        clearSelectedButton.onClick.AddListener(() => ClearSelected());

        remTenCellsButton.onClick.AddListener(() => RemTenLine());


        arrayCommands = new List<CommandDraft>();
        arrayCommandsView = new List<ElementDraftController>();

        var scrollView = UIBuilder.GetInstance.DrawScrollView(0, 0.05858973f, 1, 0.9392628f, gameObject, "GamePlay_DraftPanel_Scroll", true, false, false, false);

        var btnDown = UIBuilder.GetInstance.DrawButton(0.014f, 0.006442303f, 0.984f, 0.05858973f, UIBuilder.getSpriteByName("scroll_btn_down"), Color.grey, Color.grey, string.Empty, gameObject,
            FontStyle.Bold, "GamePlay_DraftPanel_Scroll_Button_Down", 12, TextAnchor.MiddleCenter, Color.black);
        var btnDownImg = UIBuilder.GetInstance.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_down"), btnDown, UIBuilder.getColorRGB(63, 40, 66, 255),
         false, "GamePlay_DraftPanel_Scroll_Button_Down_Arrow", false, false).GetComponent<Image>();
        btnDownImg.type = Image.Type.Sliced;
        btnDown.GetComponent<Button>().image.type = Image.Type.Sliced;

        var btnUp = UIBuilder.GetInstance.DrawButton(0.014f, 0.9392628f, 0.984f, 0.9914103f, UIBuilder.getSpriteByName("scroll_btn_up"),
           Color.grey, Color.grey, string.Empty, gameObject, FontStyle.Bold, "GamePlay_DraftPanel_Scroll_Button_Up", 12, TextAnchor.MiddleCenter, Color.black);
        var btnUpImg = UIBuilder.GetInstance.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_up"), btnUp, UIBuilder.getColorRGB(63, 40, 66, 255),
          false, "GamePlay_DraftPanel_Scroll_Button_Up_Arrow", false, false).GetComponent<Image>();
        btnUpImg.type = Image.Type.Sliced;

        ScrollRect rect = scrollView.GetComponent<ScrollRect>();
        Button upBtn = btnUp.GetComponent<Button>();
        Button downBtn = btnDown.GetComponent<Button>();

        maxVisibleCountLines = 9;

        scroll = gameObject.AddComponent<UIScrollViewButton>();

        // Hands the scroll rect and both arrow buttons to the scroll helper, which AddLine and
        // RemTenLine then use to place and delete row slots.
        scroll.Intial(ref rect, ref upBtn, ref downBtn ,Scrollbar.Direction.TopToBottom, maxVisibleCountLines, false,  false);
        // The panel starts hidden until Activate shows it.
        DeActivate();
    }

    /// <summary>
    /// Logs the chosen command and stores it in currentCommand.
    /// </summary>
    public void OnClickCommand(Commands currentCommand) {
        print(currentCommand);
        this.currentCommand = currentCommand;
    }
    /// <summary>
    /// Appends one row: the model goes to arrayCommands, and the view is placed in the scroll at
    /// index arrayCommandsView.Count with a height of 1/9. That same count becomes the row's id
    /// before the view is listed, so ids run 0, 1, 2 in row order.
    /// </summary>
    public void AddLine(List<int> colorsID, CommandORConstruction command) {
        CommandDraft cmd = new CommandDraft(command, colorsID);
        arrayCommands.Add(cmd);

        var view = ElementDraftController.GetInstance(this);
        scroll.AddElement(view.gameObject, 1, 1 / (float) maxVisibleCountLines, arrayCommandsView.Count,false);

        view.Initial(cmd,arrayCommandsView.Count);
        arrayCommandsView.Add(view);
    }

    /// <summary>
    /// Adds ten empty rows, each with command cmdNone and a single color id 0.
    /// </summary>
    public void AddTenLine() {
        for (int i = 0; i < 10; i++) {
            List<int> colorsID = new List<int>();
            colorsID.Add(0);

            AddLine(colorsID, CommandORConstruction.cmdNone);
        }

    }

    /// <summary>
    /// Clears the selection first, then removes up to ten rows from the end. Model, view and scroll
    /// slot are dropped at the same index, so the three stay aligned. With 13 rows, 3 remain; with
    /// 4 rows, all go and the loop returns early.
    /// </summary>
    public void RemTenLine() {
        ClearSelected();
        for (int i = 0; i < 10; i++) {
            if (arrayCommands.Count > 0) {
                var index = arrayCommands.Count - 1;
                arrayCommands.RemoveAt(index);
                arrayCommandsView.RemoveAt(index);
                scroll.DeleteElement(index);
            } else
                return;
        }
    }

    /// <summary>
    /// Активация выделения узлов
    /// </summary>
    public void SetTypeEdit_Selected() {
        typeEdit = TypeEdit.selected;
        // Starts an empty selection each time selected mode is entered, replacing the previous
        // list.
        selectedCommands = new List<ElementDraftController>();
    }
    /// <summary>
    /// Активация добавления узлов.
    /// </summary>
    public void SetTypeEdit_Add() {
        typeEdit = TypeEdit.add;
    }

    /// <summary>
    /// Adds view to the selection only if the selection is empty, or if view sits right next to an
    /// already selected row (id one below or one above) whose model has the same GetLastIndex.
    /// Returns whether view was added. With row 4 selected, row 5 on the same level is accepted and
    /// row 7 is not. Needs SetTypeEdit_Selected to have run first.
    /// </summary>
    public static bool AddIDSelected(ElementDraftController view) {
        bool res = false;
        foreach (var item in selectedCommands) {
            if (item.id - 1 == view.id || item.id + 1 == view.id) {
                if (item.model.GetLastIndex == view.model.GetLastIndex) {
                    selectedCommands.Add(view);
                    res = true;
                    break;
                }
            }
        }
        // An empty selection accepts any first row.
        if (selectedCommands.Count == 0) {
            res = true;
            selectedCommands.Add(view);
        }
        return res;
    }
    /// <summary>
    /// Поиск паттернов, окрашивание
    /// </summary>
    public void Search() {
        if (selectedCommands == null || selectedCommands.Count == 0)
            return;

        List<CommandORConstruction> listCommands = new List<CommandORConstruction>();

        // Sorting by id puts the pattern in row order, whatever order the rows were clicked in.
        selectedCommands.Sort((a, b) => a.id.CompareTo(b.id));
        foreach (var item in selectedCommands) {
            listCommands.Add(item.model.command);
        }

        int currentlvl = 0;

        // Each search takes a new color index, so matches from different searches get different
        // colors.
        indexColor++;
        int j = 0;
        int length = listCommands.Count;
        List<CommandDraft> lastNodeLvl = new List<CommandDraft>();

        for (int i = 0; i < arrayCommands.Count; i++) {
            var command = arrayCommands[i];

            currentlvl = command.GetLastIndex;
            // prevLevel is static and kept between calls. A change of level restarts the match, so
            // a pattern only matches rows that share one GetLastIndex.
            if (currentlvl != prevLevel) {
                j = 0;
                lastNodeLvl.Clear();
                prevLevel = currentlvl;
            }

            CommandORConstruction current = listCommands[j];
            if (command.command == current) {
                j++;
                lastNodeLvl.Add(command);
            } else {
                // On a mismatch, i steps back by the matched length, and after the loop's i++
                // scanning resumes one row after where the failed match began. Pattern A,B over
                // rows A,A,B: row 0 matches, row 1 fails and i goes back to 0, then rows 1 and 2
                // match.
                i -= j;
                j = 0;
                lastNodeLvl.Clear();
            }
            // A full match colors its rows with the new color, and the scan continues after it, so
            // matches do not overlap. The selected rows themselves also match and get colored.
            if (j == length) {
                foreach (var item in lastNodeLvl) {
                    item.SetColor(indexColor);
                }
                lastNodeLvl.Clear();
                j = 0;
            }
        }
        // The selection list is emptied but kept, so later calls find an empty list rather than
        // null.
        selectedCommands.Clear();
    }
    /// <summary>
    /// Активировать панель DraftPlayer
    /// </summary>
    public void Activate() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Скрыть панель DraftPlayer
    /// </summary>
    public void DeActivate() {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Unmarks each selected view through DeActiveSelected and empties the list. Does nothing if
    /// selected mode has never been entered.
    /// </summary>
    public void ClearSelected() {
        if (selectedCommands != null) {
            foreach (var item in selectedCommands) {

                item.DeActiveSelected();
            }
            selectedCommands.Clear();
        }

    }
}
