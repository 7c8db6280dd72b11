/*
 * Tests check four tools: Arif's arithmetic, GeneratorWord's word puzzle, CompressorString's
 * dictionary, and Carriage stepping through loop cells. The compressor keeps static state (dict,
 * counter), so its test clears that state first. Tests that need a data folder call
 * TestHost.NewDataPath first. The carriage tests build the cell list by hand with CarriageWithLoop
 * and then read commands one at a time through GetCommand.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using GalbeVia;
using UnityEngine;
using Xunit;

public class PublicToolsTests
{
    [Fact]
    public void ArifGivesMultiplicationPriorityOverAdditionAndSubtraction()
    {
        // Multiplication is done before the outer terms: 2 − 12 + 5 = −5.
        Assert.Equal(-5, Arif.Calculate("2-3*4+5"));
        // The power is taken before the product: 2·9 − 1 = 17.
        Assert.Equal(17, Arif.Calculate("2*3^2-1"));
        // Operators of equal rank work left to right: (5 − 2) + 1 = 4; right to left would give 2.
        Assert.Equal(4, Arif.Calculate("5-2+1"));
        // The parenthesised part is worked first: (−2)·3 = −6.
        Assert.Equal(-6, Arif.Calculate("(1-3)*3"));
    }

    [Fact]
    public void WordPuzzleHidesTheWordAmongDecoysAndChecksGuesses()
    {
        TestHost.NewDataPath();
        var generator = new GeneratorWord();

        generator.Generic();

        // The target word and each decoy appear in GetString wrapped in green color tags, so the
        // shown text does not set the word apart.
        Assert.Contains("<color=green>" + generator.CurWord + "</color>", generator.GetString);
        Assert.NotEmpty(generator.FailWord);
        foreach (string decoy in generator.FailWord)
            Assert.Contains("<color=green>" + decoy + "</color>", generator.GetString);
        // After one wrong guess, NumberAttempts reads 2.
        Assert.False(generator.CheckWin(generator.FailWord[0]));
        Assert.Equal(2, generator.NumberAttempts);
        Assert.True(generator.CheckWin(generator.CurWord));
        Assert.Equal("5/5", generator.GetNumberOverLaps());
    }

    [Fact]
    public void CompressorToolsBuildADictionaryThatRoundTripsAndIsSaved()
    {
        TestHost.NewDataPath();
        // The dictionary and counter are static, so they are cleared here; key numbering then
        // starts at "?0".
        CompressorString.dict = new Dictionary<string, string>();
        CompressorString.counter = 0;
        string level = "{\"arrayObject\":{\"Robot\":{\"StartProperties\":{\"Name\":\"Robot\"}}},\"nameLevel\":\"Level\"} ";

        CompressorString.RefreshDictionary(level);
        string compressed = CompressorString.CompressString(level);
        CompressorString.SaveDictionaryToJson();

        // Keys are numbered in the order RefreshDictionary meets them: "arrayObject" first gets
        // "?0", and "StartProperties" gets "?2".
        Assert.Equal("?0", CompressorString.dict["\"arrayObject\""]);
        Assert.Equal("?2", CompressorString.dict["\"StartProperties\""]);
        Assert.True(compressed.Length < level.Length);
        // Decompression must give back the input exactly, trailing space included.
        Assert.Equal(level, CompressorString.DeCompressString(compressed));
        var saved = SerializationAPI.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.dataPath, "dictionaryCompressor.txt")));
        Assert.Equal("?2", saved["\u007fStartProperties\u007f"]);
        Assert.Equal("?6", CompressorString.GetKey());
    }

    /// <summary>
    /// A carriage over the cells of "1(loop{1},2)" (or "1(loop{1})" when the loop ends the program), built as
    /// CarriageParser builds a loop: the header's extra IncParams, then one for each body cell, and the function
    /// counts every cell after it.
    /// </summary>
    private static Carriage CarriageWithLoop(NoQuantCell loop, bool loopEndsTheProgram = false)
    {
        CellFunction function = new CellFunction(0, 1);
        List<Cell> cells = new List<Cell> { function, loop, new CellСommand(Commands.cmdMoveForward, 2) };
        if (!loopEndsTheProgram)
            cells.Add(new CellСommand(Commands.cmdTurnLeft, 3));
        loop.IncParams();
        loop.IncParams();
        for (int i = 1; i < cells.Count; i++)
            function.IncParams();
        Carriage carriage = new Carriage(0);
        // The cell list is written into the non-public instance field ArrayCell by reflection, and
        // ResetPosition is called only once the cells are in place.
        typeof(Carriage).GetField("ArrayCell", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(carriage, cells);
        carriage.ResetPosition();
        return carriage;
    }

    private static List<Commands> Next(Carriage carriage, int count)
    {
        List<Commands> commands = new List<Commands>();
        for (int i = 0; i < count; i++)
            commands.Add(carriage.GetCommand());
        return commands;
    }

    [Fact]
    public void ForCellRunsItsBodyTheGivenNumberOfTimes()
    {
        // A count of 3 repeats the single body cell three times, then the cell after the loop
        // runs, then cmdNone follows the end of the program.
        Assert.Equal(new List<Commands> { Commands.cmdMoveForward, Commands.cmdMoveForward, Commands.cmdMoveForward, Commands.cmdTurnLeft, Commands.cmdNone },
            Next(CarriageWithLoop(new CellFor(1, 3)), 5));
        // With a count of 0 the body is skipped entirely.
        Assert.Equal(new List<Commands> { Commands.cmdTurnLeft, Commands.cmdNone }, Next(CarriageWithLoop(new CellFor(1, 0)), 2));
    }

    [Fact]
    public void DoWhileCellRunsItsBodyOnceAndThenWhileTheConditionHolds()
    {
        IntegerVariable x = new IntegerVariable("x", 0);
        VariableStorage storage = new VariableStorage();
        storage.AddVariable(x);
        Carriage carriage = CarriageWithLoop(new CellDoWhile(1, "x>0") { Storage = storage });

        // The first pass runs even though x is 0, because the condition is only checked after each
        // pass.
        Assert.Equal(Commands.cmdMoveForward, carriage.GetCommand());
        // The condition is checked after each pass: it now holds twice, then no more.
        x.Value = 1;
        Assert.Equal(new List<Commands> { Commands.cmdMoveForward, Commands.cmdMoveForward }, Next(carriage, 2));
        x.Value = 0;
        Assert.Equal(new List<Commands> { Commands.cmdTurnLeft, Commands.cmdNone }, Next(carriage, 2));

        // Last in the program, a finished do-while ends the run.
        carriage = CarriageWithLoop(new CellDoWhile(1, "x>0") { Storage = storage }, true);
        // The run is made on a task with a 5-second wait, so a carriage that never returns fails
        // the test instead of hanging it.
        System.Threading.Tasks.Task<List<Commands>> run = System.Threading.Tasks.Task.Run(() => Next(carriage, 2));
        Assert.True(run.Wait(5000));
        Assert.Equal(new List<Commands> { Commands.cmdMoveForward, Commands.cmdNone }, run.Result);
    }
}
