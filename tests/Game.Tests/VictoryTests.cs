/*
 * Checks each kind of victory condition by running a level through LevelRun and reading the
 * GetResult of condition 0 after a set number of quants. The levels come from the text maps in
 * WorldTests and LevelRun, or are made in code and read back as JSON. The cases check the current
 * and required counts, IsWin and percentWIN. They show percentWIN as current over required for
 * counted goals (2 of 3 gives about 0.666667) and as only 0 or 1 for presence.
 */
using System.Collections.Generic;
using GalbeVia;
using Xunit;

public class VictoryTests
{
    [Fact]
    public void CollectResourcesCountsCrystalsTaken()
    {
        LevelRun run = new LevelRun(WorldTests.PickerLevel);
        IVictoryCondition collect = run.level.victoryConditions[0];
        // The first command steps the picker onto the crystal cell, and the two picks then take 2
        // and the 1 left, so current reads 2 after two quants and 3 after three.
        run.Start("Picker", "1(1,9,9)");

        run.Steps(2);
        ResultGameData result = collect.GetResult();
        Assert.Equal(2, result.current);
        Assert.Equal(3, result.required);
        Assert.False(result.IsWin);
        // Compared to 6 decimal places, because 2/3 is not exact as a double.
        Assert.Equal(2 / 3.0, result.percentWIN, 6);

        run.Step();
        Assert.True(collect.GetResult().IsWin);
        Assert.Equal(1.0, collect.GetResult().percentWIN);
    }

    [Fact]
    public void PresenceIsWonWhenTheRobotStandsInTheArea()
    {
        LevelRun run = new LevelRun(LevelRun.HumanLevel);
        IVictoryCondition presence = run.level.victoryConditions[0];
        // Two moves bring the human to (2,1,1), and the jump on the third quant lands it at
        // (3,1,2) on the cube, the cell named in the Win clause.
        run.Start("Human", "1(1,1,4)");

        run.Steps(2);
        Assert.False(presence.GetResult().IsWin);
        // Presence gives no partial value: it reads 0 until the robot is inside the area.
        Assert.Equal(0.0, presence.GetResult().percentWIN);

        run.Step();
        Assert.True(presence.GetResult().IsWin);
        Assert.Equal(1.0, presence.GetResult().percentWIN);
    }

    [Fact]
    public void LampsSwitchedOffCountTowardsTheWin()
    {
        // Replace has to match the Win clause of HumanLevel exactly, or the level keeps its
        // presence condition; the two lamps added with Active>1 make required 2.
        LevelRun run = new LevelRun(LevelRun.HumanLevel.Replace("Win>2{x:3,y:1,z:2}", "Win>3") +
            "\\AddO=x:1,y:1,z:1|Type>9&Name>Lamp&Active>1" +
            "\\AddO=x:1,y:0,z:1|Type>9&Name>Lamp2&Active>1");
        IVictoryCondition lamps = run.level.victoryConditions[0];
        // The program is a move followed by command 5, which switches one lamp off.
        run.Start("Human", "1(1,5)");

        run.Step();
        Assert.Equal(0, lamps.GetResult().current);
        run.Step();
        ResultGameData result = lamps.GetResult();
        Assert.Equal(1, result.current);
        Assert.Equal(2, result.required);
        Assert.False(result.IsWin);
        // One lamp of two gives 1 / 2 = 0.5.
        Assert.Equal(0.5, result.percentWIN);
    }

    [Fact]
    public void DestroyEnemiesIsWonWhenTheTurretHitsTheEnemy()
    {
        TTurret turret = new TTurret
        {
            StartPosition = new Position(0, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Turret", "HP", "10", "Charge", "10", "MaxCharge", "10", "Direction", "2",
                "PowerAttack", "100", "AccessCommands", "10", "CommandEnergyCosts", "10=1", "Program", "1(10)")
        };
        TWarrior enemy = new TWarrior
        {
            isEnemies = true,
            StartPosition = new Position(3, 0, 1),
            StartProperties = LevelRun.Properties("Name", "Enemy", "HP", "100", "Charge", "10", "MaxCharge", "10", "Direction", "4",
                "Ammo", "1", "MaxAmmo", "1", "AccessCommands", "1", "CommandEnergyCosts", "1=1")
        };
        // Made lays a 5x1 floor, so the turret at (0,0,1) and the enemy at (3,0,1) stand on the
        // same row.
        LevelRun run = new LevelRun(LevelRun.Made(5, 1, new List<IVictoryCondition> { new VictoryConditionDestroyEnemies() }, turret, enemy));
        IVictoryCondition destroy = run.level.victoryConditions[0];
        // With no arguments, the turret runs the program from its Program start property.
        run.Start();

        Assert.False(destroy.GetResult().IsWin);
        run.Step();
        // PowerAttack 100 against HP 100 brings the enemy to 0 in the single quant.
        Assert.Equal("0", run.Player("Enemy").Properties["HP"]);
        Assert.True(destroy.GetResult().IsWin);
        Assert.Equal(1.0, destroy.GetResult().percentWIN);
    }
}
