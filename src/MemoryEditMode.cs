/// <summary>
/// Режим правки памяти: добавление (вставка/замена), удаление, очистка, пулемёт.
/// </summary>
public enum MemoryEditMode
{
    Add,
    Delete,
    Clear,
    Gun
}
