/// <summary>
/// Wires the level-selection state: a new buffer is shared by model and view, with the model
/// initialised first.
/// </summary>
public class SelectionLevelState: AGameState
{
	public SelectionLevelState(){
		
	}
    public override void Initial(ref UIBuilder UIbuilder)
    {
        buffer = new Buffer();
        model = new SelectionLevel();
        model.Initial(ref buffer);
        view = new UISelectionLevel();
        view.Initial(ref UIbuilder, ref buffer);
    }
}
