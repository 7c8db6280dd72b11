/// <summary>
/// Как команда ложится в ячейку: вставкой со сдвигом или заменой. insertNewCell интерфейс не
/// выбирает (его проверяет только UIMemoryController.ShowSuccess).
/// </summary>
public enum CellInsertMode
{
    Insert,
    Replace,
    insertNewCell
}
