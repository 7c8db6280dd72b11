/*
 * Builds the game-play state: one new buffer shared by the GamePlay model and the UIGamePlay view,
 * each on its own GameObject under the scene object GameStates.
 */
using System;
using UnityEngine;

public class GamePlayState : AGameState
{
    public static IBuffer bufferState;

    public string nameScene = "Game";

    public override void Initial(ref UIBuilder UIbuilder)
    {
        buffer = new Buffer();
        // Published statically before the model starts, because the compass sensor notifies the
        // view through it.
        GamePlayState.bufferState = buffer;

        GameObject modelPlay = new GameObject("Model_GamePlay");
        modelPlay.transform.SetParent(GameObject.Find("GameStates").transform);
        model = modelPlay.AddComponent<GamePlay>();
        model.Initial(ref buffer);

        GameObject UIPlay = new GameObject("UIGamePlay");
        UIPlay.transform.SetParent(GameObject.Find("GameStates").transform);
        view = UIPlay.AddComponent<UIGamePlay>();
        view.Initial(ref UIbuilder, ref buffer);
    }
}
