/*
 * Sets up the competition selection state. One buffer is shared by the model and the UI view, the
 * model subscribes first, and the view is created under the scene's GameStates object.
 */
using UnityEngine;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// Состояние выбора соревнования.
/// </summary>
public class SelectedCompetitionsState : AGameState
{
    override public void Initial(ref UIBuilder UIbuilder)
    {
        buffer = new Buffer();
        model = new SelectionCompetition();
        model.Initial(ref buffer);

        GameObject go = new GameObject("UISelectionCompetetion");
        go.transform.SetParent(GameObject.Find("GameStates").transform);
        view = go.AddComponent<UISelectionCompetition>();
        view.Initial(ref UIbuilder, ref buffer);
	}
}
