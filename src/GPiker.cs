/*
 * Turns a collector robot model into a placed scene object and replays its actions. Direction code
 * and grid position from the model become a Y rotation and world position, for a new prefab via
 * GetInstance or for an existing adapter via Initial. InitialResorces subscribes on_Piker_Event to
 * the shared buffer, whose events are filtered by id and dispatched by key; this robot has no turn
 * cases and moves forward, sideways and back instead.
 */
using System.Collections.Generic;
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using UnityEngine;

public class GPiker : GConstructor
{
    /// <summary>
    /// Create Instance with of the Piker adapter from Resources Prefab
    /// </summary>
    public static GPiker GetInstance()
    {
        GPiker Piker = null;
        Vector3 vector3 = Vector3.zero;
        Quaternion quaternion = Quaternion.identity;
        // Places the prefab at the origin with no rotation and leaves the model, isDirected and
        // material untouched.
        var res = Instantiate(Resources.Load("Piker"), vector3, quaternion) as GameObject;
        Piker = res.GetComponent<GPiker>();
        return Piker;
    }

    /// <summary>
    /// Создание экземпляра адаптера сборщика
    /// на основе модели переданной в параметрах
    /// </summary>
    /// <param name="modelGO">ССылка на модель</param>
    /// <returns></returns>
    public static GPiker GetInstance(ref TGameObject modelGO)
    {
        GPiker Piker = null;
        TGameObject simpleGameObject;
        // A model that is not a TPicker gives null here, and reading its Properties then throws.
        var simplePikerGameObject = modelGO as TPicker;
        var direct = Directions.dirNull;
        var mappedDirection = 0;
        simpleGameObject = simplePikerGameObject;
        // The direction is parsed from a numeric string; a missing key or non-numeric text throws.
        direct = (Directions) int.Parse(simpleGameObject.Properties["Direction"]);
        // North, east, south and west map to -90, 0, 90 and 180 degrees about Y; an unlisted value
        // such as dirNull keeps 0.
        switch (direct)
        {
            case Directions.dirNorth:
                mappedDirection = -90;
                break;
            case Directions.dirEast:
                mappedDirection = 0;
                break;
            case Directions.dirSouth:
                mappedDirection = 90;
                break;
            case Directions.dirWest:
                mappedDirection = 180;
                break;
        }

        // World x takes model y, world z takes model x and height is model z minus 0.5, so x=1,
        // y=4, z=1 lands at (4, 0.5, 1).
        var vector3 =
            new Vector3(simpleGameObject.CurPosition.y, simpleGameObject.CurPosition.z - 0.5f,
                simpleGameObject.CurPosition.x);
        var quaternion = Quaternion.Euler(0, mappedDirection, 0);
        var res = Instantiate(Resources.Load("Picker"), vector3, quaternion) as GameObject;
        res.name = "Picker_" + simpleGameObject.Name;

        Piker = res.GetComponent<GPiker>();
        // Clearing isDirected makes GOAdapter's hover handlers skip activating related objects for
        // this robot.
        Piker.isDirected = false;
        Piker.modelGO = modelGO;
        ApplyMaterial(Piker);
        return Piker;
    }

    /// <summary>
    /// Инициализация с помощью простой модели
    /// </summary>
    /// <param name="modelGO"></param>
    public override void Initial(ref TGameObject modelGO)
    {
        var simpleHumanGameObject = modelGO as TPicker;
        var direct = Directions.dirNull;
        var mappedDirection = 0;
        direct = (Directions) int.Parse(simpleHumanGameObject.Properties["Direction"]);
        switch (direct)
        {
            case Directions.dirNorth:
                mappedDirection = -90;
                break;
            case Directions.dirEast:
                mappedDirection = 0;
                break;
            case Directions.dirSouth:
                mappedDirection = 90;
                break;
            case Directions.dirWest:
                mappedDirection = 180;
                break;
        }

        // Re-places an existing adapter with the same axis swap and height offset as GetInstance;
        // modelGO is not stored here.
        transform.position =
            new Vector3(simpleHumanGameObject.CurPosition.y, simpleHumanGameObject.CurPosition.z - 0.5f,
                simpleHumanGameObject.CurPosition.x);
        transform.rotation = Quaternion.Euler(0, mappedDirection, 0);
        name = "Piker_" + simpleHumanGameObject.Name;
    }

    private void on_Piker_Event(object value)
    {
        var valueR = (value as Dictionary<string, object>);

        // The payload must be a dictionary with "id" and "key"; only the adapter whose
        // idGameObject equals the id acts, and unmatched keys fall through the switch.
        if ((string) valueR["id"] == idGameObject)
        {
            // set mode
            var key = (PickerKeyEvents) valueR["key"];

            switch (key)
            {
                case PickerKeyEvents.on_Warning:
                    PlayAudio(invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case PickerKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                // The four walk keys each read a "Position" entry and pass it to the matching
                // directional walk.
                case PickerKeyEvents.on_WalkForward:
                    var PosWalkF = (Position) valueR["Position"];
                    WalkForward(PosWalkF);
                    break;
                case PickerKeyEvents.on_WalkRight:
                    var PosWalkR = (Position) valueR["Position"];
                    WalkRight(PosWalkR);
                    break;
                case PickerKeyEvents.on_WalkLeft:
                    var PosWalkL = (Position) valueR["Position"];
                    WalkLeft(PosWalkL);
                    break;
                case PickerKeyEvents.on_WalkBack:
                    var PosWalkB = (Position) valueR["Position"];
                    WalkBack(PosWalkB);
                    break;
                case PickerKeyEvents.on_Dying:
                    Dying();
                    break;
                case PickerKeyEvents.on_Pick:
                    Pick();
                    break;
                case PickerKeyEvents.on_Teleport:
                    PlayAudio(startAudioClips2);
                    var PosTeleport = (Position) valueR["Position"];
                    Teleport(PosTeleport);
                    break;
            }
        }
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        // Needs buffer from GOAdapter.InitialAdapter, so that method must have run first; the
        // other parameters go unused.
        buffer.Subscribe(keyEvents.on_Picker_Event, new MethodContainer(on_Piker_Event));
    }
}
