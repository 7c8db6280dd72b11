/// <summary>
/// Генератор уровня из задачи соревнования (текст уровня или JSON).
/// </summary>
public interface IUdapterGenerLevel
{
    TLevel Generation(ref IBuffer buffer, Task taskLevel);
}
