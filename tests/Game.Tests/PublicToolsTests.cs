using System.Collections.Generic;
using System.IO;
using GalbeVia;
using UnityEngine;
using Xunit;

public class PublicToolsTests
{
    [Fact]
    public void ArifGivesMultiplicationPriorityOverAdditionAndSubtraction()
    {
        Assert.Equal(-5, Arif.Calculate("2-3*4+5"));
        Assert.Equal(17, Arif.Calculate("2*3^2-1"));
        Assert.Equal(4, Arif.Calculate("5-2+1"));
        Assert.Equal(-6, Arif.Calculate("(1-3)*3"));
    }

    [Fact]
    public void WordPuzzleHidesTheWordAmongDecoysAndChecksGuesses()
    {
        TestHost.NewDataPath();
        var generator = new GeneratorWord();

        generator.Generic();

        Assert.Contains("<color=green>" + generator.CurWord + "</color>", generator.GetString);
        Assert.NotEmpty(generator.FailWord);
        foreach (string decoy in generator.FailWord)
            Assert.Contains("<color=green>" + decoy + "</color>", generator.GetString);
        Assert.False(generator.CheckWin(generator.FailWord[0]));
        Assert.Equal(2, generator.NumberAttempts);
        Assert.True(generator.CheckWin(generator.CurWord));
        Assert.Equal("5/5", generator.GetNumberOverLaps());
    }

    [Fact]
    public void CompressorToolsBuildADictionaryThatRoundTripsAndIsSaved()
    {
        string dataPath = TestHost.NewDataPath();
        CompressorString.dict = new Dictionary<string, string>();
        CompressorString.counter = 0;
        string level = "{\"arrayObject\":{\"Robot\":{\"StartProperties\":{\"Name\":\"Robot\"}}},\"nameLevel\":\"Level\"} ";

        CompressorString.RefreshDictionary(level);
        string compressed = CompressorString.CompressString(level);
        CompressorString.SaveDictionaryToJson();

        Assert.Equal("?0", CompressorString.dict["\"arrayObject\""]);
        Assert.Equal("?2", CompressorString.dict["\"StartProperties\""]);
        Assert.True(compressed.Length < level.Length);
        Assert.Equal(level, CompressorString.DeCompressString(compressed));
        var saved = SerializationAPI.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.dataPath, "dictionaryCompressor.txt")));
        Assert.Equal("?2", saved["\u007fStartProperties\u007f"]);
        Assert.Equal("?6", CompressorString.GetKey());
    }
}
