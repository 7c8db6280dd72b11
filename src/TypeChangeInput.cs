/// <summary>
/// Как элемент интерфейса принимает значение с шины.
/// </summary>
public enum TypeChangeInput
{
    none,
    setText,
    valueChangeINT,
    SetValueParameter
}
