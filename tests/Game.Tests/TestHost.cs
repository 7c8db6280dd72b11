using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

// The Unity stand-in is one static player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in player with its own empty data folder, as a new install of the game would have.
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
}
