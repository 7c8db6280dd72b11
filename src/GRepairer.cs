/*
 * Turns a repairer robot model into a placed scene object and replays its actions. GetInstance
 * spawns the prefab from the model's direction code and grid position, while Initial re-places an
 * existing adapter by the same rules. InitialResorces subscribes on_Repairer_Event to the shared
 * buffer; the handler acts only on events carrying this adapter's id and maps each key to a sound,
 * a movement, an animation or a repair, with damage, start and completion only playing a clip.
 */
using System.Collections.Generic;
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Адаптер модели робота Ремонтника
/// сбрасывается при откате действий пользователя, делает степ-бэк
/// </summary>
public class GRepairer : GConstructor
{
    /// <summary>
    /// Create Instance with of the Repairer adapter from Resources Prefab
    /// </summary>
    public static GRepairer GetInstance()
    {
        GRepairer Repairer = null;
        Vector3 vector3 = Vector3.zero;
        Quaternion quaternion = Quaternion.identity;
        // Bare spawn at the origin with identity rotation; no model, material or isDirected
        // change, unlike the overload below.
        var res = Instantiate(Resources.Load("Repairer"), vector3, quaternion) as GameObject;
        Repairer = res.GetComponent<GRepairer>();
        return Repairer;
    }

    /// <summary>
    /// Создание экземпляра адаптера робота Ремонтника
    /// на основе модели переданной в параметрах
    /// </summary>
    /// <param name="modelGO">ССылка на модель</param>
    /// <returns></returns>
    public static GRepairer GetInstance(ref TGameObject modelGO)
    {
        GRepairer Repairer = null;
        TGameObject simpleGameObject;

        // Must receive a TRepairer; any other model makes this null and the Properties read
        // throws.
        var simpleRepairerGameObject = modelGO as TRepairer;
        var direct = Directions.dirNull;
        var mappedDirection = 0;
        simpleGameObject = simpleRepairerGameObject;

        // Direction comes from a numeric string in Properties; a missing key or unparsable text
        // throws.
        direct = (Directions) int.Parse(simpleGameObject.Properties["Direction"]);
        // Y angles are -90 for north, 0 for east, 90 for south and 180 for west; any other value
        // keeps 0.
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

        // Swaps axes into Unity space: model x=5, y=2, z=1 becomes (2, 0.5, 5), with height
        // lowered half a unit.
        var vector3 =
            new Vector3(simpleGameObject.CurPosition.y, simpleGameObject.CurPosition.z - 0.5f,
                simpleGameObject.CurPosition.x);
        var quaternion = Quaternion.Euler(0, mappedDirection, 0);
        var res = Instantiate(Resources.Load("Repairer"), vector3, quaternion) as GameObject;
        res.name = "Repairer_" + simpleGameObject.Name;

        Repairer = res.GetComponent<GRepairer>();
        // isDirected false turns off GOAdapter's hover activation of related objects for this
        // robot.
        Repairer.isDirected = false;
        Repairer.modelGO = modelGO;
        ApplyMaterial(Repairer);
        return Repairer;
    }

    /// <summary>
    /// Инициализация с помощью простой модели
    /// </summary>
    /// <param name="modelGO"></param>
    public override void Initial(ref TGameObject modelGO)
    {
        var simpleHumanGameObject = modelGO as THuman;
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

        // Same placement formula as GetInstance, written to this adapter's transform; the stored
        // model and isDirected are untouched.
        transform.position =
            new Vector3(simpleHumanGameObject.CurPosition.y, simpleHumanGameObject.CurPosition.z - 0.5f,
                simpleHumanGameObject.CurPosition.x);
        transform.rotation = Quaternion.Euler(0, mappedDirection, 0);
        name = "Repairer_" + simpleHumanGameObject.Name;
    }

    private void on_Repairer_Event(object value)
    {
        var valueR = (value as Dictionary<string, object>);

        // Payload must be a Dictionary<string, object> with "id" and "key"; other robots' events
        // are skipped by the id check, and keys without a case do nothing.
        if ((string) valueR["id"] == idGameObject)
        {
            // set mode
            var key = (RepairerKeyEvents) valueR["key"];

            switch (key)
            {
                // Unlike GWarrior, damage here plays its clip without a TakeDamage call.
                case RepairerKeyEvents.on_Damage:
                    PlayAudio(damageAudioClip);
                    break;

                case RepairerKeyEvents.on_Start:
                    PlayAudio(startAudioClips1);
                    break;
                case RepairerKeyEvents.on_Completed:
                    PlayAudio(finishAudioClips);
                    break;

                // Invalid command: sound plus an exclamation mark parented to this robot and
                // destroyed after ExecutionController.stepTime.
                case RepairerKeyEvents.on_Warning:
                    PlayAudio(invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case RepairerKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                case RepairerKeyEvents.on_Walk:
                    var PosWalk = (Position) valueR["Position"];
                    WalkForward(PosWalk);
                    break;
                // Turn keys read a "Direction" entry rather than a "Position" and pass it to the
                // turn call.
                case RepairerKeyEvents.on_TurnRight:
                    var Dir = (Directions) valueR["Direction"];
                    TurnRight(Dir);
                    break;
                case RepairerKeyEvents.on_TurnLeft:
                    var DirL = (Directions) valueR["Direction"];
                    TurnLeft(DirL);
                    break;
                case RepairerKeyEvents.on_JumpUp:
                    var JumpUpPos = (Position) valueR["Position"];
                    JumpUp(JumpUpPos);
                    break;
                case RepairerKeyEvents.on_JumpDown:
                    var JumpDownPos = (Position) valueR["Position"];
                    JumpDown(JumpDownPos);
                    break;
                case RepairerKeyEvents.on_Dying:
                    Dying();
                    break;
                // Lever pull uses startAudioClips3 while the teleport below uses startAudioClips1;
                // each clip starts before its action.
                case RepairerKeyEvents.on_PullArmDown:
                    PlayAudio(startAudioClips3);
                    Activate();
                    break;
                case RepairerKeyEvents.on_Teleport:
                    PlayAudio(startAudioClips1);
                    var PosTeleport = (Position) valueR["Position"];
                    Teleport(PosTeleport);
                    break;
                case RepairerKeyEvents.on_Repair:
                    Repair();
                    break;
            }
        }
    }

    //USE A EVENT
    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        // buffer comes from GOAdapter.InitialAdapter, so calling this earlier fails on a null
        // buffer; name, arrayAdapters and arrayObjects are ignored.
        buffer.Subscribe(keyEvents.on_Repairer_Event, new MethodContainer(on_Repairer_Event));
    }
}
