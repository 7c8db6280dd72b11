/// <summary>
/// Same wiring as the garage state but with a MainMenu model and UIMainMenu view, and no static
/// copy of the buffer.
/// </summary>
public class MainMenuState : AGameState
{
    public override void Initial(ref UIBuilder UIbuilder)
    {
        buffer = new Buffer();
        model = new MainMenu();
        model.Initial(ref buffer);
        var goParent = new UnityEngine.GameObject("UIMainMenu");
        goParent.transform.SetParent(UnityEngine.GameObject.Find("GameStates").transform);
        view = goParent.AddComponent<UIMainMenu>();
        view.Initial(ref UIbuilder, ref buffer);
    }
}
