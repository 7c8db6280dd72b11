/*
 * A victory condition met by bringing controlled players into any of a set of 3D boxes. Initial
 * collects every TPlayer with isControl from the level and, when requiredCount is -1 or 0, sets it
 * to their count. GetResult then counts those players currently inside a box and reports that
 * count, the required count and the step text. Initial must run before GetResult because the
 * player list is built there; only the id constructor calls it itself.
 */
using GalbeVia;
using FullSerializer;
using System.Collections.Generic;
using UnityEngine.UI;

public class VictoryConditionInPrecence : IVictoryCondition
{
    private bool activeEvents;
    private List<TPlayer> arrayPlayers;

    private IBuffer buffer;

    private int countPlayers;

    private readonly int id;

    [fsProperty]
    private readonly List<Rect3D> rect;

    /// <summary>
    /// -1 stands for all controlled players; Initial keeps any other value except 0.
    /// </summary>
    [fsProperty]
    private int requiredCount = -1;

    public string textDescription = "Приведите всех роботов в указанное место.";

    public string textStepDescription = "Роботов приведено в указанное место";

    public VictoryConditionInPrecence(List<Rect3D> newRect)
    {
        rect = newRect;
    }

    public VictoryConditionInPrecence(List<Rect3D> newRect, int requiredCount)
    {
        this.requiredCount = requiredCount;
        rect = newRect;
    }

    public VictoryConditionInPrecence(int id, Rect3D rect, ref IBuffer buffer, ref TLevel level)
    {
        this.requiredCount = -1;
        var tmp = new List<Rect3D>();
        tmp.Add(rect);
        this.rect = tmp;
        this.id = id;
        this.Initial(ref buffer, level);
    }

    public VictoryConditionInPrecence()
    {
        textDescription = "Приведите всех роботов в указанное место.";
        textStepDescription = "Роботов приведено в указанное место";
    }

    public List<Rect3D> GetRect
    {
        get
        {
            return rect;
        }
    }

    public void Initial(ref IBuffer buffer, TLevel level)
    {
        arrayPlayers = new List<TPlayer>();
        foreach (var VARIABLE in level.arrayObject)
        {
            if (VARIABLE.Value is TPlayer)
            {
                var pl = VARIABLE.Value as TPlayer;

                if (pl.isControl)
                {
                    arrayPlayers.Add(pl);
                }
            }
        }
        activeEvents = true;
        // With three controlled players, -1 or 0 becomes 3, while an explicit 2 stays 2.
        if (this.requiredCount == -1 || (this.requiredCount == 0))
        {
            countPlayers = arrayPlayers.Count;
            this.requiredCount = countPlayers;
        }

        this.buffer = buffer;

        // When a user repository exists, the current competition type is "scenario" and the level
        // has exactly one controlled player, both texts are replaced with alternate wording.
        if ((GameManager.UserDataRepository != null) && (GameManager.UserDataRepository.GetCurrentCompetition().GetTypeCompetition == "scenario") && (level.controlsPlayers.Count == 1))
        {
            textDescription = "Приведите робота в указанное место.";
            textStepDescription = "Роботов приведено в указанное место";
        }
    }

    public int getRequired()
    {
        return requiredCount;
    }

    public ResultGameData GetResult()
    {
        int currentCount = 0;
        foreach (var t in arrayPlayers)
        {
            if (WinRectCheck(t.CurPosition))
            {
                currentCount++;
            }
        }

        ResultGameData curResult = new ResultGameData(currentCount, this.requiredCount, this.textStepDescription);
        return curResult;
    }

    public string getDescription()
    {
        return textDescription;
    }

    /// <summary>
    /// Bounds are half-open on each axis: a box with x=2 and xh=3 covers x 2, 3 and 4 but not 5,
    /// and y and z work the same way. The loop stops at the first box that contains the position.
    /// </summary>
    private bool WinRectCheck(Position CurPosition)
    {
        var rad = false;

        foreach (var VARIABLE in rect)
        {
            if (CurPosition.x >= VARIABLE.x && CurPosition.x < VARIABLE.x + VARIABLE.xh)
            {
                if (CurPosition.y >= VARIABLE.y && CurPosition.y < VARIABLE.y + VARIABLE.yh)
                {
                    if (CurPosition.z >= VARIABLE.z && CurPosition.z < VARIABLE.z + VARIABLE.zh)
                    {
                        rad = true;
                        break;
                    }
                }
            }
        }
        return rad;
    }

    #region IVictoryCondition Members

    /// <summary>
    /// Returns 0 unless the id constructor was used, since only it assigns the readonly field.
    /// </summary>
    public int getID()
    {
        return this.id;
    }

    #endregion
}
