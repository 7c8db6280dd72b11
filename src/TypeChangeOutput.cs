/// <summary>
/// Что элемент интерфейса отправляет на шину.
/// </summary>
public enum TypeChangeOutput
{
    none,
    Click,
    ValueChange
}
