using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The Unity stand-in is one static player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in player with its own empty data folder, as a new install of the game would have, and the game
/// started from the host example's scenes.
/// </summary>
public static class TestHost
{
    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        StandInPlayer.SetDataPath(path);
        StandInPlayer.Reset();
        return path;
    }

    /// <summary>
    /// Starts the game as the host does (FirstScene, which loads mainScene) and runs frames until the main menu is
    /// shown. Frames are not paced in real time.
    /// </summary>
    public static string StartGame()
    {
        string path = NewDataPath();
        StartGameIn(path);
        return path;
    }

    /// <summary>
    /// The same start on a data folder that a test has prepared, or that the game used before (its next start).
    /// </summary>
    public static void StartGameIn(string path)
    {
        StandInPlayer.SetDataPath(path);
        StandInPlayer.Reset();
        StandInPlayer.Pace = 0;
        Scenes.Register();
        SceneManager.LoadScene("FirstScene");
        Assert.True(RunUntil(MainMenuShown, 10), "the main menu was not reached");
    }

    /// <summary>
    /// The main menu of the game started last: its loading screen (a former start's is destroyed, == null) is closed.
    /// </summary>
    public static bool MainMenuShown() =>
        GameManager.CurrentGameState == gameState.MainMenu && FirstSceneLoad.instance != null && !FirstSceneLoad.instance.gameObject.activeSelf;

    /// <summary>
    /// Runs frames (paced in real time when StandInPlayer.Pace is set) until the condition holds or the game time runs
    /// out.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i * Time.fixedDeltaTime < seconds; i++)
        {
            if (condition())
                return true;
            StandInPlayer.Frames(1);
        }
        return condition();
    }

    /// <summary>
    /// Console commands as the host reads them, one a line; returns what they printed.
    /// </summary>
    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines)
            StandInPlayer.Execute(line, output);
        return output.ToString();
    }
}
