/// <summary>
/// Base for screen states: Initial builds a state's UI, Show runs model.Launch then view.Show, and
/// Clear runs model.Heave then view.Clear.
/// </summary>
public abstract class AGameState
{
    protected IBuffer buffer;
    protected IModel model;
    protected IView view;

    public abstract void Initial(ref UIBuilder UIbuilder);

    protected AGameState()
    {
    }

    public void Show()
    {
        model.Launch();
        view.Show();
    }

    public void Clear()
    {
        model.Heave();
        view.Clear();
    }
}
