/*
 * Runs program text through the Carriage interpreter, and in one test a whole LevelRun, checking
 * which commands come out. Commands feeds a program to a fresh Carriage and asks it for the next
 * command count times with a null argument; in these texts 1 is MoveForward, 2 TurnLeft and 3
 * TurnRight, and cmdNone follows once the program has ended.
 */
using System.Collections.Generic;
using System.Reflection;
using GalbeVia;
using Xunit;

public class InterpreterTests
{
    private static List<Commands> Commands(string program, int count)
    {
        Carriage carriage = new Carriage(0);
        carriage.Initial(program);
        List<Commands> result = new List<Commands>();
        for (int i = 0; i < count; i++)
            result.Add(carriage.GetCommand(null));
        return result;
    }

    [Fact]
    public void ConditionsGiveLogicalOperatorsTheLowestPriority()
    {
        // 5>1&&2>3 is false, so the else branch's 2, TurnLeft, comes out.
        Assert.Equal(GalbeVia.Commands.cmdTurnLeft, Commands("1([5>1&&2>3'1'2])", 1)[0]);
        // ! binds to the first 0 only: true && 0 is false, giving TurnLeft, where !(0&&0) would
        // have chosen MoveForward.
        Assert.Equal(GalbeVia.Commands.cmdTurnLeft, Commands("1([!0&&0'1'2])", 1)[0]);
        // && before ||: (false && true) || true is true, so MoveForward.
        Assert.Equal(GalbeVia.Commands.cmdMoveForward, Commands("1([1==2&&1==1||1==1'1'2])", 1)[0]);
    }

    [Fact]
    public void NegativeNumbersKeepTheirSign()
    {
        // -1 keeps its sign, so 0>-1 holds and MoveForward comes out.
        Assert.Equal(GalbeVia.Commands.cmdMoveForward, Commands("1([0>-1'1'2])", 1)[0]);
    }

    [Fact]
    public void ForLoopRunsItsBodyAsManyTimesAsTheVariableSays()
    {
        // Three passes of body 1, then 2 after the loop, then cmdNone as the program ends.
        Assert.Equal(new List<Commands> { GalbeVia.Commands.cmdMoveForward, GalbeVia.Commands.cmdMoveForward, GalbeVia.Commands.cmdMoveForward, GalbeVia.Commands.cmdTurnLeft, GalbeVia.Commands.cmdNone },
            Commands("~n=3;1({0?0,0,~n'1},2)", 5));
        // A loop from 3 to a variable end of 1 runs no pass and goes on after its body.
        Assert.Equal(new List<Commands> { GalbeVia.Commands.cmdTurnLeft, GalbeVia.Commands.cmdTurnRight, GalbeVia.Commands.cmdNone },
            Commands("~n=1;1({0'0,3,~n'1},2,3)", 3));
    }

    [Fact]
    public void IfElseOnARangeFinderChoosesTheBranch()
    {
        // Two free cells lie east of the human before the cube at (3,1,1).
        LevelRun run = new LevelRun(LevelRun.HumanLevel);
        // One Step runs the first command the if-else yields; the direction or position after it
        // shows which branch ran.
        run.Start("Human", "1([Human.Дальномер.Восток==2'2'1])");
        run.Step();
        Assert.Equal(((int)Directions.dirNorth).ToString(), run.Player("Human").Properties["Direction"]);

        run = new LevelRun(LevelRun.HumanLevel);
        run.Start("Human", "1([Human.Локальный_Дальномер.Впереди==0'2'1])");
        run.Step();
        Assert.Equal(new Position(1, 1, 1), run.Player("Human").CurPosition);
    }

    [Fact]
    public void MaxNCSizesGoToTheFunctions()
    {
        // Parser passes "MaxNC>Human:4,3" to the carriage like this.
        Carriage carriage = new Carriage(0);
        carriage.Initial("1(1,$2);2(2)");
        carriage.InitialMaxFunction(2, new List<int> { 4, 3 });

        List<int> sizes = new List<int>();
        // ArrayCell is private and read by reflection; its function cells take the sizes in order,
        // 4 then 3.
        foreach (Cell cell in (List<Cell>)typeof(Carriage).GetField("ArrayCell", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(carriage))
            if (cell is CellFunction)
                sizes.Add((cell as CellFunction).MaxCell);
        Assert.Equal(new List<int> { 4, 3 }, sizes);
    }
}
