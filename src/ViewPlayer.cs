/*
 * Holds a player's view data; fsIgnore keeps every field except beginStateMemory out of
 * FullSerializer output. RefreshMemoryState swaps in a memory object and resets it to a start
 * state.
 */
using System;
using System.Collections.Generic;
using GalbeVia;
using MemorySystem;
using FullSerializer;

public class ViewPlayer
{
    [fsIgnore] public Dictionary<Commands, bool> accessCommands;
    [fsIgnore] public Dictionary<Constructions, bool> accessConstructions;
    public StateMemory beginStateMemory;
    [fsIgnore] public int CurrentLinkIDFunction;
    [fsIgnore] public Memory currentMemory;
    [fsIgnore] public CommandORConstruction currentSelectCommandORConstruction;
    [fsIgnore] public int currentSelectConstruction;
    [fsIgnore] public string id;
    [fsIgnore] public string name;
    [fsIgnore] public Dictionary<string, string> property;
    [fsIgnore] public List<int> quants;
    [fsIgnore] public Dictionary<TypeSensors, Sensor> sensors;
    [fsIgnore] public TypeGameObject typePlayers;

    /// <summary>
    /// A non-null new state wins and becomes the memory's beginState; otherwise the memory's own
    /// beginState is reused. If both are null, the memory is stored unchanged and
    /// CurrentLinkIDFunction keeps its value.
    /// </summary>
    public void RefreshMemoryState(Memory currentMemory, StateMemory beginStateMemoryNew)
    {
        this.currentMemory = currentMemory;
        if (beginStateMemoryNew != null)
        {
            this.currentMemory.InitialStartState(beginStateMemoryNew);
            currentMemory.beginState = beginStateMemoryNew;
            CurrentLinkIDFunction = -1;
            return;
        }
        if (currentMemory.beginState != null)
        {
            currentMemory.InitialStartState(currentMemory.beginState);
            CurrentLinkIDFunction = -1;
        }
    }
}
