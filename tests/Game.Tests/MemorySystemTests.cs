/*
 * Builds a two-function program cell by cell, with a loop Construct and one variable, then checks
 * the variable string, the program string and the count of unused cells.
 */
using MemorySystem;
using Xunit;

public class MemorySystemTests
{
    [Fact]
    public void ProgramBuiltCellByCellGivesTheProgramString()
    {
        var state = new StateMemory(12);
        state.AddFunction(0, 5, false);
        state.AddFunction(1, 2, true);
        state.ChangeCell(0, 0, new Cell(0, "1"));
        state.ChangeCell(0, 1, new Construct(0, "{0'0,0,3'^}", 2));
        state.ChangeCell(0, 2, new Cell(0, "3"));
        // Slot 3 is never filled and does not appear in the expected program string.
        state.ChangeCell(0, 4, new Cell(0, "$1"));
        state.ChangeCell(1, 0, new Cell(0, "9"));
        state.GetVariableStorage().CreateVariable("n", 3);

        Assert.Equal("~n=3;", state.GetVariableStorage().GetCarriageString() + ";");
        Assert.Equal("0(1,{0'0,0,3'3},$1);1(9);", state.Show());
        Assert.Equal(8, state.GetCountUnusedСells());
    }
}
