/*
 * Each test builds a StateMemory, adds functions and places Cell or Construct objects through
 * AddFunction and ChangeCell, then compares a rendered string or count. Show, ShowDebug and
 * ShowCodeLines are read only after all edits, so each check covers the state the edits left
 * behind.
 */
using MemorySystem;
using Xunit;

// Snapshot rules that Memory's edits rest on (StateMemory, Function, Construct).
public class MemoryStateTests
{
    [Fact]
    public void GridAndCodeListFunctionsByIdWhateverTheOrderTheyWereAdded()
    {
        // Functions go in as 0, 2, 1, yet both the debug grid and the code lines must still list 1
        // before 2.
        var state = new StateMemory(6);
        state.AddFunction(0, 1, false);
        state.AddFunction(2, 1, true);
        state.AddFunction(1, 1, true);
        bool isEmptyConstruct = false;

        string debug = state.ShowDebug(ref isEmptyConstruct);
        string code = state.ShowCodeLines();

        Assert.True(debug.IndexOf("F&1&") < debug.IndexOf("F&2&"));
        Assert.True(code.IndexOf("F:1{") < code.IndexOf("F:2{"));
    }

    [Fact]
    public void FunctionCountFollowsAddsAndDeletes()
    {
        var state = new StateMemory(6);
        state.AddFunction(0, 1, false);
        state.AddFunction(1, 1, true);
        state.DelFunction(1);

        Assert.Equal(1, state.CountFunctions);
    }

    [Fact]
    public void ReplacingAPresetCommandInSlotThreeKeepsItsNeighbour()
    {
        // As Carriage.GetStateMemory builds a level's preset program: cell ID = position, only
        // the empty command (0) may be replaced.
        var state = new StateMemory(0);
        state.AddFunction(0, 0, false);
        string[] program = { "1", "2", "3", "0", "5" };
        for (int i = 0; i < program.Length; i++)
        {
            state.Functions[0].AddFreeCell();
            // Cells whose command is "0" are marked isDelete, which makes them the empty command
            // that a later ChangeCell may overwrite.
            state.ChangeCell(0, i, new Cell(i, program[i]) { isDelete = program[i] == "0" });
        }

        // The new cell's ID 0 does not match its slot. Only slot 3 changes, and its neighbours
        // keep 3 and 5, as the expected "0(1,2,3,9,5);" shows.
        state.ChangeCell(0, 3, new Cell(0, "9"));

        Assert.Equal("0(1,2,3,9,5);", state.Show());
    }

    [Fact]
    public void FreeRunInsideALoopStopsAtTheFirstCommand()
    {
        var state = new StateMemory(4);
        state.AddFunction(0, 4, true);
        // The loop Construct at slot 0 covers three cells. Slot 1 stays free and slot 2 holds
        // command 1, so counting from slot 1 stops after one free cell.
        state.ChangeCell(0, 0, new Construct(0, "{0'0,0,2'^}", 3));
        state.ChangeCell(0, 2, new Cell(0, "1"));
        int distance = 1;

        state.CheckDistance(0, 1, ref distance);

        Assert.Equal(1, distance);
    }

    [Fact]
    public void InsertingTwoLevelsDeepShiftsTheCommandInsteadOfReplacingIt()
    {
        var state = new StateMemory(5);
        state.AddFunction(0, 5, true);
        state.ChangeCell(0, 0, new Construct(0, "{0'0,0,2'^}", 3));
        // The inner Construct sits inside the loop, which puts slot 2 two levels deep. The
        // expected string keeps 1 after the inserted 9 instead of dropping it.
        state.ChangeCell(0, 1, new Construct(2, "[a<1'^]", 2));
        state.ChangeCell(0, 2, new Cell(0, "1"));

        state.Functions[0].ChangeInsertCell(2, new Cell(0, "9"));

        Assert.Equal("0({0'0,0,2'[a<1'9,1]});", state.Show());
    }
}
