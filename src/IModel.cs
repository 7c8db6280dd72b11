/// <summary>
/// Модель состояния игры.
/// </summary>
public interface IModel
{
    void Initial(ref IBuffer buffer);

    void Launch();

    void Heave();
}
