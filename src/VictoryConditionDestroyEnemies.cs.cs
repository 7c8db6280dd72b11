/*
 * Builds a win condition from the enemy robots on a level. Initial caches each TPlayer whose
 * isEnemies flag is set and takes the target from the serialized requiredCount, or from the enemy
 * count when that is -1. GetResult then treats every cached enemy that is no longer active as
 * destroyed. Initial must run first, because it creates the list.
 */
using System.Collections.Generic;

public class VictoryConditionDestroyEnemies : IVictoryCondition {
    private List<TPlayer> arrayEnemies;
    private IBuffer buffer;
    private int countAllEnemies;
    private int id;
    [FullSerializer.fsProperty]
    private int requiredCount = -1;

    public string textDescription = "Уничтожить всех вражеских  роботов.";
    public string textStepDescription = "Уничтожено вражеских роботов";


    public VictoryConditionDestroyEnemies() {
        textStepDescription = "Уничтожено вражеских роботов";
        textDescription = "Уничтожить всех вражеских  роботов.";
    }

    public VictoryConditionDestroyEnemies(int id, ref IBuffer buffer, ref TLevel level) {
        Initial(ref buffer, level);
        this.id = id;
    }

    public void Initial(ref IBuffer buffer, TLevel level) {
        arrayEnemies = new List<TPlayer>();
        foreach (var item in level.arrayObject) {
            // Players without isEnemies, and objects that are not TPlayer, are left out of the
            // count.
            if (item.Value as TPlayer != null && (item.Value as TPlayer).isEnemies) {
                arrayEnemies.Add(item.Value as TPlayer);
            }
        }
        // A loaded value other than -1 is kept, so the target can be lower than the number of
        // enemies.
        if (requiredCount == -1) {
            requiredCount = arrayEnemies.Count;
        }

        countAllEnemies = arrayEnemies.Count;
        this.buffer = buffer;
    }

    public int getRequired() {
        return requiredCount;
    }

    public ResultGameData GetResult() {
        var enemiesCount = 0;
        foreach (var tGameObject in arrayEnemies) {
            // An inactive enemy counts as destroyed: 4 enemies with 1 still active reports 3.
            if (!tGameObject.active) {
                enemiesCount++;
            }
        }

        return new ResultGameData(enemiesCount, requiredCount, textStepDescription);
    }

    public string getDescription() {
        return textDescription;
    }

    public void Reset() { }
}
