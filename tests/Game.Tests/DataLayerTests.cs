using System.Collections.Generic;
using System.IO;
using GalbeVia;
using GalbeVia.Net.Data;
using UnityEngine.StandIn;
using Xunit;

public class DataLayerTests
{
    [Fact]
    public void SettingsAreStoredEncryptedAndReadBackAfterReload()
    {
        string dataPath = TestHost.NewDataPath();
        Configs.LoadsConfigs();

        Configs.SetParametr("CodeLanguage", "Python");
        Configs.SetParametr("speedAnimation", 3);
        Configs.SetParametr("skyBoxActive", false);
        StandInPlayer.ReloadPlayerPrefs();

        Assert.Equal("Python", Configs.GetParametr<string>("CodeLanguage"));
        Assert.Equal(3, Configs.GetParametr<int>("speedAnimation"));
        Assert.False(Configs.GetParametr<bool>("skyBoxActive"));
        foreach (string file in Directory.GetFiles(dataPath))
        {
            string stored = File.ReadAllText(file);
            Assert.DoesNotContain("Python", stored);
            Assert.DoesNotContain("CodeLanguage", stored);
        }
    }

    [Fact]
    public void SettingsResetWhenTheStoredVersionDiffers()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();
        Configs.SetParametr("loginRememberMeActive", "pupil");
        Configs.SetParametr("CodeLanguage", "Python");
        Configs.SetParametr("version", "1.0.0");

        Configs.LoadsConfigs();

        Assert.Equal("Java", Configs.GetParametr<string>("CodeLanguage"));
        Assert.Equal("pupil", Configs.GetParametr<string>("loginRememberMeActive"));
        Assert.Equal(Configs.versionApplication, Configs.GetParametr<string>("version"));
    }

    [Fact]
    public void CompetitionWithTasksSurvivesSerializationWithoutIgnoredFields()
    {
        var competition = new Competition(7, "Первые шаги", 1, 2, 1, "sprite", true, 0, 2, Competition.TYPE_TYPE_SCENARIO);
        competition.SetTasks(new List<Task>
        {
            new Task(71, "Дойти до цели", "Win>2{x:2,y:0,z:1}&", 1, 10, 0.5),
            new Task(72, "Поворот", "Win>1&", 0, 20)
        });
        var map = new TMap();
        map.ToCoordinateCube(1, 2, 0).CurrentRelief = Reliefs.rlfCube;
        competition.SetMap(map);
        competition.GetTaskById(72).active = false;

        string json = SerializationAPI.Serialize(competition);
        var copy = SerializationAPI.Deserialize<Competition>(json);

        Assert.Equal(7, copy.GetId());
        Assert.Equal("Первые шаги", copy.GetName());
        Assert.Equal("scenario", copy.GetTypeCompetition);
        Assert.True(copy.IsAcceptPartial());
        var tasks = copy.GetTasks();
        Assert.Equal("Дойти до цели", tasks[71].GetName());
        Assert.Equal(0.5, tasks[71].GetDegreeOfSuccess());
        Assert.True(tasks[71].GetSolved());
        Assert.Equal("Win>1&", tasks[72].GetMap());
        Assert.False(tasks[72].active);
        Assert.Equal(Reliefs.rlfCube, copy.GetMap().ToCoordinateCube(1, 2, 0).CurrentRelief);
        Assert.DoesNotContain("_log", json);
    }

    [Fact]
    public void CompressedLevelTextDecompressesToTheSameText()
    {
        TestHost.NewDataPath();
        CompressorString.Initial();
        string level = "{\"$type\":\"THuman, Game\",\"StartProperties\":{\"Name\":\"Robot\",\"AccessCommands\":\"1,2,3\",\"CommandEnergyCosts\":\"1=1\"},\"StartPosition\":{\"x\":1,\"y\":0,\"z\":1}}";

        string compressed = CompressorString.CompressString(level);

        Assert.True(compressed.Length < level.Length);
        Assert.Equal(level, CompressorString.DeCompressString(compressed));
    }

    [Fact]
    public void DeferredSolveIsStoredReadBackAndRemoved()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();
        byte[] control = { 1, 2, 3, 4 };
        UserData.AddSolveToStorage(control, new DefferedSolve(control, "pupil", 103, "Robot>1(1,1,1)", 3, 3, 1, 1700000000, 1.0));
        UserData.AddSolveToStorage(new byte[] { 9 }, new DefferedSolve(new byte[] { 9 }, "pupil", 104, "Robot>1(1)", 1, 1, 1, 1700000001, 0.5));
        StandInPlayer.ReloadPlayerPrefs();

        var stored = UserData.ReadDefferedSolvesFromStorage();
        UserData.RemoveSolveFromStorage(control);

        Assert.Equal(2, stored.Count);
        DefferedSolve solve = stored[System.Convert.ToBase64String(control)];
        Assert.Equal("Robot>1(1,1,1)", solve.GetSolve());
        Assert.Equal(control, solve.GetControl());
        Assert.Equal(1700000000, solve.GetSolveTime());
        var left = UserData.ReadDefferedSolvesFromStorage();
        Assert.Equal(104, Assert.Single(left).Value.GetTaskId());
    }
}
