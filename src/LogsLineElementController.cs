/*
 * Builds and manages one row of the execution log. Initial stores the owning UILogsExecution, the
 * row's index and its LineData, then draws the row through the owner's UIBuilder. The row has a
 * tinted background, a hidden selection frame, an optional quant number, the player's name and a
 * copy of the command image from the memory cell at the logged position. Clicking the background
 * asks the owner to select this row by index, and Select and Reset show or hide the frame and the
 * cell's warning.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;

public class LogsLineElementController : MonoBehaviour
{
    #region Fields

    private LogsExecution.LineData data;

    private UILogsExecution controller;

    private UnityEngine.UI.Image background;
    private UnityEngine.UI.Image frame;
    private UnityEngine.UI.Image pushImage;

    private UIMemoryCell cell;

    private int index;

    private bool isQuantView;

    #endregion

    #region Public functions

    // Инициализировать начальные состояния элемента
    public void Initial(UILogsExecution controller, int index, LogsExecution.LineData data, bool isQuantView = true)
    {
        this.controller = controller;
        this.data = data;
        this.isQuantView = isQuantView;
        this.index = index;

        InitialElements();
    }

    private void InitialElements()
    {
        // The local is true for Info lines; those get a translucent green background, while all
        // other types get a red one and a warning flag on their cell.
        var mistake = data.type == LogsExecution.TypeMessage.Info;

        var color = mistake ? new Color(0f, 1f, 0f, 0.125f) : new Color(1f, 0f, 0f, 0.25f);

        background = controller.builder.DrawImage(0f, 0f, 1f, 1f, controller.ui.getSpriteByName("logsLineBackround"), gameObject, color, false, "GamePlay_LogsExecution_Line_Background").GetComponent<UnityEngine.UI.Image>();
        frame = controller.builder.DrawImage(0f, 0f, 1f, 1f, controller.ui.getSpriteByName("LogsLineFrame"), gameObject, Color.white, false, "GamePlay_LogsExecution_Line_Frame").GetComponent<UnityEngine.UI.Image>();

        background.type = UnityEngine.UI.Image.Type.Sliced;
        frame.type = UnityEngine.UI.Image.Type.Sliced;

        // The frame stays hidden until Select, and it ignores raycasts so that clicks reach the
        // background's trigger.
        frame.gameObject.SetActive(false);

        frame.raycastTarget = false;

        // Looks up the memory cell for this player and position; its command image and warning
        // state are reused below and by Select and Reset.
        cell = controller.ui.mainMemory.GetUIMemory(data.idPlayer).ShowWarningPosition(data.position);

        // The quant number is drawn only when the owner passes isQuantView, which it does for the
        // first row of a new quant.
        if(isQuantView)
            controller.builder.DrawText(0.02f, 0f, 0.2f, 1f, data.currentQuant.ToString(), gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_LogsExecution_Line_NumberQuant", 15, TextAnchor.MiddleCenter).GetComponent<UnityEngine.UI.Text>().raycastTarget = false;
        

        var nameText = controller.builder.DrawText(0.2f, 0f, 0.6f, 1f, controller.ui.currentViewLevel.playersState[data.idPlayer].name, gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_LogsExecution_Line_NamePlayer", 15, TextAnchor.MiddleCenter).GetComponent<UnityEngine.UI.Text>();
        nameText.raycastTarget = false;

        // The row reuses the sprite currently shown on the cell's command image.
        var imagePushSprite = cell.getCommandImage.sprite;

        controller.builder.DrawImage(0.6762388f, 0f, 0.8438688f, 1f, imagePushSprite, gameObject, Color.white, false, "GamePlay_LogsExecution_Line_CommandImage").GetComponent<UnityEngine.UI.Image>().raycastTarget = false;

        // For non-Info lines the cell is marked as a warning.
        if(!mistake)
            controller.ui.mainMemory.GetUIMemory(data.idPlayer).ShowWarningPosition(data.position).isWarning = true;

        // Clicks are ignored while execution is running; otherwise the owner selects the row by
        // the index stored at Initial.
        UIBuilder.AddTrigger(background.gameObject, EventTriggerType.PointerClick, data =>
        {
            if(!ExecutionController.IsBeginExecution)
                controller.SelectLine(index);
        });
    }

    // обработчик выделения
    public void Select()
    {
        frame.gameObject.SetActive(true);

        // The cell calls are skipped when no cell was found.
        if (cell != null)
            cell.ShowWarning();
    }

    // обработчик снятия выделения
    public void Reset()
    {
        frame.gameObject.SetActive(false);
        if (cell != null)
            cell.ResetWarning();
    }
    #endregion
}
