// The scenes of the host example: the root objects that Unity's scenes would hand to the game's code, with the
// components and inspector fields the code reads. No layout: nothing is drawn.
using GalbeVia;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        StandInPlayer.RegisterScene("FirstScene", FirstScene);
        StandInPlayer.RegisterScene("mainScene", MainScene);
        StandInPlayer.RegisterScene("Constructor", ConstructorScene.Build);
    }

    // The loading screen: FirstSceneLoad on the root of the screen, its text below it.
    private static void FirstScene()
    {
        var screen = new GameObject("FirstSceneLoad", typeof(RectTransform), typeof(Canvas));
        var text = new GameObject("textInfo", typeof(RectTransform)).AddComponent<Text>();
        text.transform.SetParent(screen.transform, false);
        screen.AddComponent<FirstSceneLoad>().textInfo = text;
    }

    // The game: the canvas, the UI builder, the network, the state holders, the camera and GameManager.
    private static void MainScene()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        new GameObject("UIbuilder").AddComponent<UIBuilder>().canvas = canvas;
        new GameObject("Network").AddComponent<NetworkManager>();
        new GameObject("GameStates");
        new GameObject("MainGame");
        new GameObject("UIGlobal").AddComponent<UIGlobal>();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        new GameObject("GameManager").AddComponent<GameManager>();
    }
}
