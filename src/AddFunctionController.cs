/*
 * A button controller: Initial stores the panel manager and registers with the base UI controller
 * for click output only. OnClick then calls CloseAndResetAll on the result window and asks the
 * memory UI controller to open a _Function construction on the main memory's current cells.
 */
using GalbeVia;

/// <summary>
///     Контроллер кнопки добавления новой функции.
/// </summary>
public class AddFunctionController : UIController
{
    private PanelManagerController panelMenagerController;

    public void Initial(ref IBuffer buffer, ref PanelManagerController panelMenagerController)
    {
        this.panelMenagerController = panelMenagerController;

        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
    }

    /// <summary>
    /// Обработчик нажатия кнопки
    /// </summary>
    public override void OnClick()
    {
        // Result windows are closed and reset before the construction opens.
        ResultWindowController.instance.CloseAndResetAll();
        panelMenagerController.controllerUIMemoryController.OpenConstruction(CommandORConstruction._Function, panelMenagerController.mainMemory.memory.CurCells);
    }
}
