/// <summary>
/// Creates a new buffer, exposes it through static bufferState, passes it to an empty Garage model,
/// then to a UIGarage view placed under the GameStates object.
/// </summary>
public class GarageState : AGameState
{
    public static IBuffer bufferState;
    public string nameScene = "Garage";

    public override void Initial(ref UIBuilder UIbuilder)
    {
        buffer = new Buffer();
        bufferState = buffer;
        model = new Garage();
        model.Initial(ref buffer);
        var goParent = new UnityEngine.GameObject("UIGarage");
        goParent.transform.SetParent(UnityEngine.GameObject.Find("GameStates").transform);
        view = goParent.AddComponent<UIGarage>();
        view.Initial(ref UIbuilder, ref buffer);
    }
}
