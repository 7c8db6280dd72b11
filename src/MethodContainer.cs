/// <summary>
/// Обработчик события шины.
/// </summary>
public delegate void MethodContainer(object value);
