/*
 * Shows a program as a scrollable list of numbered code lines and highlights the command at a
 * given position. Initial stores the UI and builds the scroll view, its up and down buttons and a
 * pool of 50 blank rows. SetCode then fills the pool rows in order, grows the pool when the
 * program is longer and blanks the rows left over. The lines dictionary maps a row index to its
 * row and is what ShowPosition and Reset scan, so Initial must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GalbeVia;

public class CodeControllerPlayer : MonoBehaviour
{
    UIScrollViewButton codePanel;

    Dictionary<int, CodeLineController> lines;

    /// <summary>
    /// Number of rows visible at once; each row is added with a height of 1/maxVisibleCountLines of
    /// the panel, so 25 gives each row 0.04.
    /// </summary>
    int maxVisibleCountLines;

    UIGamePlay ui;
    UIBuilder builder { get { return ui.UIBuilderCur; } }

    /// <summary>
    /// Rows are created once and reused: entry i of this list always shows code line i.
    /// </summary>
    List<CodeLineController> _linePool;

    /// <summary>
    /// Blank row content with type none, empty text and indices -1, used for rows that hold no
    /// code.
    /// </summary>
    CodeLineController.ParametrLine emptyLine;

    int PoolSize = 50;

    public void Initial(UIGamePlay ui)
    {
        this.ui = ui;

        lines = new Dictionary<int, CodeLineController>();
        maxVisibleCountLines = 25;

        InitialElements();
    }

    private void InitialElements()
    {
        GameObject _scrollView = builder.DrawScrollView(0f, 0.05858973f, 1f, 0.9392628f, this.gameObject, "GamePlay_CodeController_Scroll", true, false, false, false);

        GameObject btnDown = ui.UIBuilderCur.DrawButton(0.014f, 0.006442303f, 0.984f, 0.05858973f, ui.getSpriteByName("scroll_btn_down"), Color.grey, Color.grey, string.Empty, this.gameObject, FontStyle.Bold, "GamePlay_CodeController_Scroll_Button_Down", 12, TextAnchor.MiddleCenter, Color.black);
        Image resultDown = ui.UIBuilderCur.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, ui.getSpriteByName("scroll_arrow_down"), btnDown, ui.getColorRGB(63, 40, 66, 255), false, "GamePlay_CodeController_Scroll_Button_Down_Arrow").GetComponent<UnityEngine.UI.Image>();
        resultDown.type = Image.Type.Sliced;

        btnDown.GetComponent<Button>().image.type = Image.Type.Sliced;

        GameObject btnUp = ui.UIBuilderCur.DrawButton(0.014f, 0.9392628f, 0.984f, 0.9914103f, ui.getSpriteByName("scroll_btn_up"), Color.grey, Color.grey, string.Empty, this.gameObject, FontStyle.Bold, "GamePlay_CodeController_Scroll_Button_Up", 12, TextAnchor.MiddleCenter, Color.black);
        Image resultUp = ui.UIBuilderCur.DrawImage(0.45f, 0.2f, 0.55f, 0.8f, ui.getSpriteByName("scroll_arrow_up"), btnUp, ui.getColorRGB(63, 40, 66, 255), false, "GamePlay_CodeController_Scroll_Button_Up_Arrow").GetComponent<UnityEngine.UI.Image>();
        resultUp.type = Image.Type.Sliced;

        btnUp.GetComponent<Button>().image.type = Image.Type.Sliced;

        ScrollRect _scrollRect = _scrollView.GetComponent<ScrollRect>();
        Button _btnUp = btnUp.GetComponent<Button>();
        Button _btnDown = btnDown.GetComponent<Button>();

        // The scroll component must exist before the pool is spawned, because SpawnLine adds each
        // row to it.
        codePanel = this.gameObject.AddComponent<UIScrollViewButton>();
        codePanel.Intial(ref _scrollRect,
                         ref _btnUp,
                         ref _btnDown, UnityEngine.UI.Scrollbar.Direction.BottomToTop, maxVisibleCountLines, false);

        // The panel starts hidden until Activate is called.
        DeActivate();

        //CPU OPTIMIZATION
        _linePool = new List<CodeLineController>(PoolSize);
        emptyLine = new CodeLineController.ParametrLine(CodeLineController.TypeLine.none,string.Empty, -1, -1);

        for (int i = 0; i < PoolSize; i++)
        {
            SpawnLine(emptyLine, i);
        }
    }

    public void SetCode(List<CodeLineController.ParametrLine> codeLines)
    {
        int count = codeLines.Count;

        for (int i = 0; i < count; i++)
        {
            // A program longer than the pool grows it by one row per extra line, and that new row
            // is overwritten just below.
            if (i >= _linePool.Count)
            {
                SpawnLine(emptyLine, i);
            }

            // Writes the numbered text back into the caller's ParametrLine, so the third line
            // "move();" becomes "3\tmove();".
            codeLines[i].text = AddLineNumber(codeLines[i].text, i+1, count);

            AddLine(_linePool[i], codeLines[i] );
            lines[i] = _linePool[i];
        }

        //CPU OPTIMIZATION
        if (count < _linePool.Count)
        {
            // Rows past the end of the program are blanked so text from a longer earlier program
            // does not remain visible.
            for (int i = count; i < _linePool.Count; i++)
            {
                _linePool[i].SetLine(emptyLine);
                lines[i] = _linePool[i];
            }
        }
    }

    private void SpawnLine(CodeLineController.ParametrLine line, int index)
    {
        var line_Panel = builder.DrawPanel(0f, 0f, 1f, 1f, null, "GamePlay_CodeController_Line_Panel");
        var _linePanelController = line_Panel.AddComponent<CodeLineController>();
        _linePanelController.Initial(ui, line);

        // Dictionary.Add throws on an existing key; SetCode only spawns at the current pool
        // length, so the index is new.
        lines.Add(index, _linePanelController);

        // ADD TO SCROLL PANEL HERE
        codePanel.AddElement(line_Panel, 1f, (1f / maxVisibleCountLines));

        _linePool.Add(_linePanelController);
    }

    private string AddLineNumber(string input, int number, int count)
    {
        return string.Format("{0}\t{1}", number.ToString(), input);
    }

    #region External/Public

    public void AddLine(CodeLineController controller, CodeLineController.ParametrLine newLine)
    {
        // Only the text is compared: when it matches, the row keeps its previous type and indices.
        if (controller.GetCurrentText() == newLine.text)
            return;

        controller.SetLine(newLine);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void DeActivate()
    {
        gameObject.SetActive(false);
    }

    public void Clear()
    {
        // Clears the scroll panel and the index map but not _linePool, so a later SetCode still
        // reuses pool rows and re-adds them to lines.
        codePanel.Clear(false);
        lines.Clear();
    }

    public void ShowPosition(PositionCor currentPosition)
    {
        // Earlier highlights are cleared first so only the current position stays marked.
        Reset();
        foreach(var e in lines)
        {
            // Only function rows whose function index equals y are marked; the one with command
            // index x gets a teal background at alpha 125, the rest a faint white. For x=2, y=1,
            // command 2 of function 1 is strong and the other commands of function 1 are faint.
            if (e.Value.typeLine == CodeLineController.TypeLine._function &&
                e.Value.indexFunction == currentPosition.y)
            {
                if (e.Value.indexCommand == currentPosition.x)
                    e.Value.SetColorBackground(ui.getColorRGB(9, 202, 164, 125));
                else
                    e.Value.SetColorBackground(ui.getColorRGB(255, 255, 255, 60));
            }
        }
    }

    public void Reset()
    {
        foreach (var e in lines)
        {
            e.Value.ResetColor();
        }
    }

    #endregion
}
