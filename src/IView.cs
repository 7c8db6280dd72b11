/// <summary>
/// Представление состояния игры, рисуется через UIBuilder.
/// </summary>
public interface IView
{
    void Initial(ref UIBuilder builder, ref IBuffer buffer);

    void Show();

    void Clear();
}
