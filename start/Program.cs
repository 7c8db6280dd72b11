// The host example: it does Unity's part and no more. It registers the scenes, loads the first one and runs the
// stand-in's player loop, one console command a line (click, type, key, send, wait, show, quit).
using System;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene("FirstScene");
        StandInPlayer.Run(Console.In, Console.Out);
    }
}
