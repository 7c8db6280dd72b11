/*
 * Turns the lamps on a level into a win condition. Initial scans level.arrayObject once, caches
 * every TLamp and fixes the target, and GetResult later counts how many cached lamps have gone
 * inactive. Initial must run before GetResult, because the list is created only there.
 */
using System.Collections.Generic;

public class VictoryConditionActiveLamp : IVictoryCondition {
    private List<TLamp> arrayParasite;
    private IBuffer buffer;
    private int countAllParasite;
    private int id;
    [FullSerializer.fsProperty]
    private int requiredCount = -1;
    public string textDescription = "Деактивируйте всех паразитов.";
    public string textStepDescription = "Деактивированно паразитов";


    public VictoryConditionActiveLamp() {
        textStepDescription = "Деактивированно паразитов";
        textDescription = "Деактивируйте всех паразитов.";
    }

    public VictoryConditionActiveLamp(int id, ref IBuffer buffer, ref TLevel level) {
        // Initial runs before id is assigned, so id is still 0 while the level is scanned.
        Initial(ref buffer, level);
        this.id = id;
    }

    public void Initial(ref IBuffer buffer, TLevel level) {
        arrayParasite = new List<TLamp>();
        foreach (var item in level.arrayObject) {
            // Only entries whose value is a TLamp are kept; every other level object is skipped.
            if (item.Value as TLamp != null) {
                arrayParasite.Add(item.Value as TLamp);
            }
        }

        if (requiredCount == -1) {
            requiredCount = arrayParasite.Count;
        }

        countAllParasite = arrayParasite.Count;
        this.buffer = buffer;
        // In championship mode with exactly one lamp, the description switches to its singular
        // wording.
        if (UserData.GetInstance().IsChampionship && arrayParasite.Count == 1) {
            textStepDescription = "Деактивированно паразитов";
            textDescription = "Деактивируй паразита.";
        }
    }

    public int getRequired() {
        return requiredCount;
    }

    public ResultGameData GetResult() {
        var parasitecount = 0;
        foreach (var tGameObject in arrayParasite) {
            // Progress counts cached lamps whose active flag is false: 5 lamps with 2 still active
            // gives 3 against requiredCount.
            if (!tGameObject.active) {
                parasitecount++;
            }
        }

        return new ResultGameData(parasitecount, requiredCount, textStepDescription);
    }

    public string getDescription() {
        return textDescription;
    }

    public void Reset() {  }
}
