/*
 * Scene view of a teleport built from a TTeleport model. GetInstance spawns the prefab, takes the
 * next colour from a static palette and computes the initial target. The target position is
 * refreshed from the model on creation and on level reset, and updated by teleport events matched
 * on the object id. Hover activation puts a cone mark on its target, or on every listed teleport
 * in random mode.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Фигура телепорта. Каждый телепорт получает свой цвет; DirectionObject - место, куда он сейчас
/// переносит, при наведении цель отмечается конусом (красными - все цели случайного телепорта).
/// </summary>
public class GTeleport : GOAdapter
{
    /// <summary>
    /// Shared by all teleports. ResetColors must run before the first GetNextColor, since Colors
    /// starts null.
    /// </summary>
    static List<Color> Colors;
    static int IndexCurColors;
    private Dictionary<string, TGameObject> arrayObjects;

    public static void ResetColors()
    {
        Colors = new List<Color> { Color.cyan, Color.magenta, Color.yellow, Color.green, Color.blue, Color.white };
        IndexCurColors = 0;
    }

    public static Color GetNextColor()
    {
        // The index wraps through the six colours, so the seventh teleport gets cyan again.
        Color ret = Colors[IndexCurColors % Colors.Count];
        IndexCurColors++;
        return ret;
    }

    public static GTeleport GetInstance(ref TGameObject modelGO, ref Dictionary<string, TGameObject> arrayObjects)
    {
        // Model x, y, z map to world z, x, y, with height lowered by half a unit: model position
        // (2, 5, 1) becomes world (5, 0.5, 2).
        Vector3 pos = new Vector3(modelGO.StartPosition.y, modelGO.StartPosition.z - 0.5f, modelGO.StartPosition.x);
        GameObject go = Instantiate(Resources.Load("Teleport"), pos, Quaternion.identity) as GameObject;
        go.name = "Teleport " + modelGO.Name;
        GTeleport ret = go.GetComponent<GTeleport>();
        ret.idGameObject = modelGO.IndexObject;
        ret.modelGO = modelGO;
        // Kept so RefreshDirection can look up the target teleport's current position.
        ret.arrayObjects = arrayObjects;
        ret.SetBasicColor(GetNextColor());
        ret.RefreshDirection();
        return ret;
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        // Every teleport listens to the same event; the id check in the handler filters out the
        // others.
        buffer.Subscribe(keyEvents.on_Teleport_Event, new MethodContainer(on_Teleport_Event));
    }

    private void on_Teleport_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        // Events for other teleports are ignored. A payload that is not a dictionary with id and
        // key throws here.
        if ((string)ret["id"] != idGameObject)
            return;
        switch ((TeleportKeyEvents)ret["key"])
        {
            case TeleportKeyEvents.on_SetDirectionTeleport:
                SetDirection((Position)ret["Position"]);
                break;
        }
    }

    /// <summary>
    /// Цель берётся из модели; у случайного телепорта цели нет.
    /// </summary>
    private void RefreshDirection()
    {
        // Random teleports keep the zero vector as their direction.
        DirectionObject = Vector3.zero;
        if (modelGO.Properties["Direction"] != "random")
            SetDirection(arrayObjects[(modelGO as TTeleport).GetIndexTeleport()].CurPosition);
    }

    private void SetDirection(Position position)
    {
        DirectionObject = new Vector3(position.y, position.z - 0.5f, position.x);
    }

    public override void ActivationСertainRelatedObjects()
    {
        if (modelGO.Properties["Direction"] == "random")
        {
            // MasNameTeleport is a comma-separated list of adapter names, and every name must
            // exist in arrayAdapters.
            foreach (string name in modelGO.Properties["MasNameTeleport"].Split(','))
                arrayAdapters[name].ActiveTargetMark(Color.red, TargetMarkController.TypeMark.cone);
        }
        else
        {
            // The mark uses this teleport's own CurrentColor.
            arrayAdapters[(modelGO as TTeleport).GetIndexTeleport()].ActiveTargetMark(CurrentColor, TargetMarkController.TypeMark.cone);
        }
    }

    public override void DeActivationСertainRelatedObjects()
    {
        // Clears marks on every listed teleport in both modes.
        foreach (string name in modelGO.Properties["MasNameTeleport"].Split(','))
            arrayAdapters[name].ResetTargetMark();
    }

    /// <summary>
    /// Модель уже сброшена, и телепорт снова ведёт к своей начальной цели.
    /// </summary>
    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        // The position and direction arguments are not used here.
        RefreshDirection();
    }
}
