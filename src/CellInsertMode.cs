/// <summary>
/// Как команда ложится в ячейку: вставкой со сдвигом или заменой. insertNewCell — то же значение,
/// что Insert (под этим именем его проверяет UIMemoryController.ShowSuccess).
/// </summary>
public enum CellInsertMode
{
    Insert,
    Replace,
    insertNewCell = Insert
}
