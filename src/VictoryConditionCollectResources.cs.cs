/*
 * Turns the resource objects on a level into a collection goal measured in units rather than
 * objects. Initial caches each TResource and sums the amount each one holds, and GetResult reports
 * how much has been collected by subtracting what the cached resources still hold from that
 * starting total. Amounts are read through getCountResources, which parses a string property.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

public class VictoryConditionCollectResources : IVictoryCondition {
    private List<TResource> arrayResource;
    private IBuffer buffer;
    private int countAllResource;
    private int id;
    [FullSerializer.fsProperty]
    private int requiredCount = -1;

    public string textDescription = "Собрать все кристаллы.";
    public string textStepDescription = "Собрано кристаллов";

    public VictoryConditionCollectResources() {
        textDescription = "Собрать все кристалы.";
        textStepDescription = "Собрано кристалов";
    }
    public VictoryConditionCollectResources(int id, ref IBuffer buffer, ref TLevel level) {
        // Resetting to -1 before Initial makes the target come from the level total unless it is
        // overwritten later.
        requiredCount = -1;
        this.id = id;
        Initial(ref buffer, level);
    }

    public void Initial(ref IBuffer buffer, TLevel level) {
        arrayResource = new List<TResource>();
        // The scan and the summing happen only while countAllResource is 0.
        if (countAllResource == 0) {
            countAllResource = 0;

            foreach (var item in level.arrayObject) {
                if (item.Value as TResource != null) {
                    countAllResource += getCountResources(item.Value);
                    arrayResource.Add(item.Value as TResource);
                }
            }
        }
        if (requiredCount == -1) {
            requiredCount = countAllResource;
        }
        this.buffer = buffer;
    }

    public int getRequired() { return requiredCount; }

    public ResultGameData GetResult() {
        var val = 0;
        foreach (var item in arrayResource) {
            val += getCountResources(item);
        }

        // Collected amount equals the starting total minus what remains: resources holding 3 and 4
        // give a total of 7, and if 2 units remain the result is 5.
        return new ResultGameData(countAllResource - val, requiredCount, textStepDescription);
    }

    public string getDescription() {
        return textDescription;
    }

    #region private function

    private int getCountResources(TGameObject go) {
        var val = 0;
        // CapacityReal is used as the key into Properties, and the value stored under it is parsed
        // as an integer; a value that is not an integer makes Int32.Parse throw.
        var res = (go as TResource).CapacityReal;
        val += Int32.Parse(go.Properties[res]);
        return val;
    }

    #endregion
}
