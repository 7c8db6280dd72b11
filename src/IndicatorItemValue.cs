/// <summary>
/// Предметы сервера, счётчики которых показывает игровой экран; (int) - id предмета.
/// </summary>
public enum IndicatorItemValue
{
    Score,
    Task,
    Damage
}
