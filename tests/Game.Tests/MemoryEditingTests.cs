/*
 * Tests drive a robot's Memory through the editing calls of the gameplay screen and check the
 * result in two ways: the cell counts of a function and of the free pool (CurCells), and the
 * program text that Show() returns. Each test builds its own Memory, mostly through NewMemory, so
 * tests share no state. Every editing call records a state: PopState steps back one state,
 * NextPushState steps forward again, and a fresh edit made after an undo drops the states that
 * came after it.
 */
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using MemorySystem;
using Xunit;

// The editing jobs of the gameplay screen as UIMemoryCell and MainMemory call them on a robot's
// Memory; Show() is the program the robot runs.
public class MemoryEditingTests
{
    // One robot with 10 cells: Main (function 0) takes 4, the pool keeps 6.
    private static Memory NewMemory()
    {
        var memory = new Memory(10);
        memory.AddFunctionInitial(4);
        return memory;
    }

    [Fact]
    public void GrowingAndShrinkingAFunctionMovesCellsFromAndToThePool()
    {
        var memory = NewMemory();

        // Each call moves cells between the pool and function 0: one cell gives 4+1 = 5 and 6-1 =
        // 5; then all 5 remaining cells give 10 and 0; then one cell back gives 9 and 1.
        memory.AddFreeCellFunction(0);
        Assert.Equal(5, memory.GetFunction(0).Size);
        Assert.Equal(5, memory.CurCells);

        memory.AddFullMemoryFreeCellFunction(0);
        Assert.Equal(10, memory.GetFunction(0).Size);
        Assert.Equal(0, memory.CurCells);

        memory.DelFreeCellFunction(0);
        Assert.Equal(9, memory.GetFunction(0).Size);
        Assert.Equal(1, memory.CurCells);
    }

    [Fact]
    public void UndoGoesBackOneEditAndRedoRestoresIt()
    {
        var memory = NewMemory();
        memory.ChangeCellCommand(0, 0, "1", false);
        memory.ChangeCellCommand(0, 1, "2", false);

        // Two edits make two states, so one PopState keeps command 1 and drops only command 2.
        memory.PopState();
        Assert.Equal(";0(1);", memory.Show());

        memory.NextPushState();
        Assert.Equal(";0(1,2);", memory.Show());
    }

    [Fact]
    public void UndoStopsAtTheInitialFunctions()
    {
        var memory = NewMemory();

        // The initial functions are the floor of the undo history: with no edits to undo, Main
        // stays there, empty.
        memory.PopState();

        Assert.Equal(";0();", memory.Show());
    }

    [Fact]
    public void RedoAfterANewEditDoesNotBringBackTheUndoneState()
    {
        var memory = NewMemory();
        memory.ChangeCellCommand(0, 0, "1", false);
        memory.PopState();
        // This edit after the undo discards the undone state, so the NextPushState below has
        // nothing to restore and command 2 stays.
        memory.ChangeCellCommand(0, 0, "2", false);

        memory.NextPushState();

        Assert.Equal(";0(2);", memory.Show());
    }

    [Fact]
    public void FunctionAddedNextToTwoInitialFunctionsGetsAFreeId()
    {
        // A level with "BeginStaticFunctions" 2,2 (TPlayer.InitialMemory).
        var memory = new Memory(10);
        memory.AddFunctionInitial(2, false);
        memory.AddFunctionInitial(2, false);

        // The two initial functions hold ids 0 and 1, so the added function is numbered 2.
        memory.AddFunction(2);

        Assert.Equal(";0();1();2();", memory.Show());

        // An added function undone gives its id back: the 31 ids outlast as many adds and undos.
        for (int i = 0; i < 31; i++)
        {
            // Each add takes id 3 and each PopState must release it again; only then does the add
            // after the loop still get id 3.
            memory.AddFunction(2);
            memory.PopState();
        }
        memory.AddFunction(2);
        Assert.Equal(";0();1();2();3();", memory.Show());
    }

    [Fact]
    public void DeletedFunctionGivesBackItsCellsAndItsCalls()
    {
        var memory = NewMemory();
        memory.AddFunction(2);
        // Cell 0 of Main now calls function 1, so deleting function 1 must clear that call too.
        // The pool goes from 4 back to 6 as its 2 cells return.
        memory.ChangeCellLinkFunction(0, 0, "1", false);

        memory.DelFunction(1);

        Assert.Equal(";0();", memory.Show());
        Assert.Equal(6, memory.CurCells);
    }

    [Fact]
    public void LoopIsAddedEditedGrownShrunkAndDeleted()
    {
        var memory = NewMemory();
        // The loop takes 2 cells: its header at index 0 and one body cell at index 1, which the
        // next line fills.
        memory.AddFor(0, 0, "0,0,3", 2, false);
        memory.ChangeCellCommand(0, 1, "1", false);
        Assert.Equal(";0({0'0,0,3'1});", memory.Show());

        // EditFor changes the bounds and grows the loop from 2 to 3 cells. DelCellConstruct and
        // AddCellConstruct then shrink and grow it by one.
        memory.EditFor(0, 0, "0,0,5", 3);
        Assert.Equal(";0({0'0,0,5'1});", memory.Show());
        Assert.Equal(3, memory.GetCell(0, 0).Size);

        memory.DelCellConstruct(0, 0);
        Assert.Equal(2, memory.GetCell(0, 0).Size);
        memory.AddCellConstruct(0, 0);
        Assert.Equal(3, memory.GetCell(0, 0).Size);

        // Deleting the loop removes its body with it, and Main keeps its 4 cells.
        memory.Delete(0, 0);
        Assert.Equal(";0();", memory.Show());
        Assert.Equal(4, memory.GetFunction(0).Size);
    }

    [Fact]
    public void WhileAndIfKeepTheirConditions()
    {
        var memory = NewMemory();

        memory.AddWhile(0, 0, "a<3", 1, false);
        // The If goes at index 2, just past the While's header at 0 and its one body cell at 1.
        memory.AddIf(0, 2, "b>1", 1, false);
        memory.EditWhile(0, 0, "a<4", 1);

        Assert.Equal(";0({1'a<4'},[b>1']);", memory.Show());
    }

    [Fact]
    public void IfElseIsTwoConstructsEditedTogether()
    {
        var memory = NewMemory();
        // Layout: If header at 0, its one body cell at 1, Else header at 2 and its body at 3 and
        // 4, so the commands go in cells 1 and 3.
        memory.AddIfElse(0, 0, "a<1", 1, 2, false);
        memory.ChangeCellCommand(0, 1, "1", false);
        memory.ChangeCellCommand(0, 3, "2", false);
        Assert.Equal(";0([a<1'1'2]);", memory.Show());

        // The Else is given by its index 2, and its body grows from 2 to 3.
        memory.EditIfElse(0, 0, 2, "a<2", 1, 3);
        Assert.Equal(";0([a<2'1'2]);", memory.Show());
        Assert.Equal(3, memory.GetCell(0, 2).Size);
    }

    [Fact]
    public void IfShrunkWhileTheElseGrowsEditsTheElseWhereItMoved()
    {
        var memory = new Memory(10);
        memory.AddFunctionInitial(8);
        // If header at 0, If body at 1 and 2, Else header at 3, Else body at 4. Shrinking the If
        // to 1 moves the Else to index 2, while the call still passes 3.
        memory.AddIfElse(0, 0, "a<1", 2, 1, false);
        memory.ChangeCellCommand(0, 1, "1", false);
        memory.ChangeCellCommand(0, 4, "2", false);

        memory.EditIfElse(0, 0, 3, "a<1", 1, 2);

        Assert.Equal(";0([a<1'1'2]);", memory.Show());
        Assert.Equal(1, memory.GetCell(0, 0).Size);
        Assert.Equal(2, memory.GetCell(0, 2).Size);
    }

    [Fact]
    public void ElseShrunkPastANestedLoopIsRegrownToTheAskedSize()
    {
        var memory = new Memory(6);
        memory.AddFunctionInitial(6);
        // All 6 cells are in Main and none are left in the pool. The Else at 2 has a body at 3 to
        // 5, and a 2-cell loop sits at 4 and 5 inside it.
        memory.AddIfElse(0, 0, "a<1", 1, 3, false);
        memory.AddFor(0, 4, "0,0,2", 2, false);

        // Shrinking the Else to 2 cuts into the nested loop, yet the Else must end at exactly the
        // asked size.
        memory.EditIfElse(0, 0, 2, "a<1", 1, 2);

        Assert.Equal(2, memory.GetCell(0, 2).Size);
    }

    [Fact]
    public void RemovingAVariableDeletesTheLoopThatUsesItNotTheCellNumberedLikeItsKind()
    {
        var memory = NewMemory();
        memory.AddVariable(new IntegerVariable("n", 3));
        memory.ChangeCellCommand(0, 0, "1", false);
        memory.ChangeCellCommand(0, 1, "2", false);
        memory.ChangeCellCommand(0, 2, "3", false);
        // The loop's bound "~n" refers to the variable n. Removing n must delete this loop at cell
        // 3 and leave the commands in cells 0 to 2.
        memory.AddFor(0, 3, "0,0,~n", 1, false);

        memory.RemoveVariable("n");

        Assert.Equal(";0(1,2,3);", memory.Show());
    }

    [Fact]
    public void RenamingAVariableReachesNestedConstructsAndOnlyThatName()
    {
        var memory = NewMemory();
        memory.AddVariable(new IntegerVariable("a", 1));
        memory.AddVariable(new IntegerVariable("ab", 2));
        // "a" is a prefix of "ab", so the rename must match whole names only. The While sits
        // inside this 3-cell loop.
        memory.AddFor(0, 0, "0,0,~ab", 3, false);
        memory.AddWhile(0, 1, "~a<3", 1, false);

        memory.UpdateVariable("a", "c", 1);

        Assert.EndsWith(";0({0'0,0,~ab'{1'~c<3'}});", memory.Show());
    }

    [Fact]
    public void UndoingAVariableValueChangeBringsTheOldValueBack()
    {
        var memory = NewMemory();
        memory.AddVariable(new IntegerVariable("n", 3));

        // Passing the same name changes only the value, and the undo must restore 3, both in
        // storage and in the variable line at the start of Show().
        memory.UpdateVariable("n", "n", 5);
        memory.PopState();

        Assert.Equal(3, memory.GetVariableStorage().GetVariable("n").Value);
        Assert.StartsWith("~n=3", memory.Show());
    }
}
