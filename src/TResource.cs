/*
 * Represents a resource game object that normalizes its capacity property key during setup,
 * restores its start position and properties on reset, and reports a pick event when acted upon.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

public class TResource : TGameObject {
    [FullSerializer.fsIgnore]
    public string CapacityReal;

    public TResource(Position CurPos, string IndPL) {
        StartPosition = CurPos;
        CurPosition = StartPosition;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoResource;
    }

    public TResource() {
        Type = TypeGameObject.tgoResource;
    }

    override public void Initial(ref Dictionary<string, string> PropertiesString) {
        CurPosition = StartPosition;
        StartProperties = PropertiesString;
        Type = TypeGameObject.tgoResource;
        CapacityReal = "Capacity";
        string temp;
        // If "Capacity" is absent, a value under the alternate key spelling is moved to
        // "Capacity"; if neither key exists, CapacityReal keeps the alternate spelling.
        if (!StartProperties.TryGetValue(CapacityReal, out temp)) {
            CapacityReal = "Сapacity";
            if (StartProperties.TryGetValue("Сapacity", out temp)) {
                StartProperties.Remove("Сapacity");
                StartProperties.Add("Capacity", temp);
                CapacityReal = "Capacity";
            }
        }

        // A copy, so later edits to Properties leave StartProperties intact for ResetObject to
        // restore.
        Properties = new Dictionary<string, string>(StartProperties);
    }

    override public void ResetObject(TLevel level) {
        ResetPositionMap(level.map);
        // Copied so that moving CurPosition does not change StartPosition.
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
    }

    private void Notify(ResourceKeyEvents key, object value = null) {
        var content = new Dictionary<string, object>();

        content.Add("id", IndexObject);
        content.Add("key", key);

        buffer.Notify(keyEvents.on_Resource_Event, content);
    }

    override public void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject = Actions.actNone) {
        // Only raises the pick event and ignores the map and object arguments.
        Notify(ResourceKeyEvents.on_Pick, null);
    }
}
