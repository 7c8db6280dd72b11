/*
 * Shows the execution log as a scrolling list of LogsLineElementController rows. Initial must run
 * first: it sets countLines to 5 and creates the scroll view and its up/down button controller.
 * Set appends one row per LineData, and SelectLine moves the highlight from the previously
 * selected row to the clicked one. Clear empties both the view and the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///     Контроллер сообщений об ошибках
/// </summary>
public class UILogsExecution : MonoBehaviour
{
    #region Fields

    public UIGamePlay ui;

    private List<LogsLineElementController> arrayLines;
    private UIScrollViewButton scrollController;

    public int countLines;
    private int currentSelectIndex;
    private int lastQuant;
    #endregion

    #region Properties

    public UIBuilder builder => ui.UIBuilderCur;

    #endregion

    #region Public functions

    /// <summary>
    ///     Инициализация загрузки
    /// </summary>
    public void Initial(UIGamePlay ui, UnityEngine.UI.Button upButton, UnityEngine.UI.Button downButton)
    {
        this.ui = ui;
        // countLines is set before InitialElements because the scroll controller is created with
        // it.
        countLines = 5;
        InitialElements(upButton, downButton);
    }

    public void InitialElements(UnityEngine.UI.Button upButton, UnityEngine.UI.Button downButton)
    {
        // The scroll view spans the middle of the height, from 0.1 to 0.9.
        var scrollViewObj = builder.DrawScrollView(0f, 0.1f, 1f, 0.9f, gameObject, "GamePlay_LogsExecution_Scroll");
        var scrollRect = scrollViewObj.GetComponent<ScrollRect>();

        var upB = upButton.GetComponent<Button>();
        var downB = downButton.GetComponent<Button>();

        scrollController = scrollViewObj.AddComponent<UIScrollViewButton>();
        scrollController.Intial(ref scrollRect, ref upB, ref downB, Scrollbar.Direction.TopToBottom, countLines, false);

        arrayLines = new List<LogsLineElementController>();
    }

    /// <summary>
    ///     Очистить окно подробностей выполнения
    /// </summary>
    public void Clear()
    {
        scrollController.Clear();
        arrayLines.Clear();
        // After the reset, the next row shows its quant number unless that quant is 0.
        lastQuant = 0;
    }

    /// <summary>
    ///     Добавить строку в окно подробностей выполнения
    /// </summary>
    public void Set(LogsExecution.LineData line)
    {
        // Adding a row forgets the current selection, so the next SelectLine does not call Reset
        // on an earlier row.
        currentSelectIndex = -1;

        var lineObj = builder.DrawPanel(0f, 0f, 0f, 0f, gameObject, "GamePlay_LogsExecution_Line_Panel");

        // A row's index is its position in arrayLines, counted in insertion order.
        var index = arrayLines.Count;

        var isQuantView = false;

        // The quant number is shown only when it differs from the previous row's quant: quants 1,
        // 1, 2 show it on rows 0 and 2.
        if(lastQuant != line.currentQuant)
        {
            isQuantView = true;
            lastQuant = line.currentQuant;
        }

        var controller = lineObj.AddComponent<LogsLineElementController>();
        controller.Initial(this, index, line, isQuantView);

        // With countLines at 5, the last argument is 0.2.
        scrollController.AddElement(lineObj, 1, 1f / countLines);
        
        arrayLines.Add(controller);
        // New rows move to the first sibling position, while arrayLines keeps insertion order.
        lineObj.transform.SetAsFirstSibling();
    }

    #endregion

    #region Private functions
    /// <summary>
    /// Selecting the row that is already selected does nothing; otherwise the old row is reset and
    /// the new one is highlighted.
    /// </summary>
    public void SelectLine(int index)
    {
        if(currentSelectIndex != index)
        {
            if(currentSelectIndex != -1)
                arrayLines[currentSelectIndex].Reset();

            arrayLines[index].Select();
            currentSelectIndex = index;
        }
    }
    #endregion
}
