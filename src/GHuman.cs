/*
 * Turns a humanoid robot model into a placed, animated scene object. The model's direction code
 * becomes a Y rotation and its grid position a world position, either for a freshly spawned prefab
 * or, through Initial, for an existing adapter. Once InitialResorces subscribes on_Human_Event to
 * the shared buffer, each event carrying this adapter's id is routed by its key to sound,
 * movement, animation or radar calls.
 */
using System.Collections.Generic;
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Адаптер модели робота Человека
/// сбрасывается при откате действий пользователя, делает степ-бэк
/// </summary>
public class GHuman : GConstructor
{
    private Animator _radarAnimator;

    /// <summary>
    /// Create Instance with of the Human adapter from Resources Prefab
    /// </summary>
    public static GHuman GetInstance()
    {
        GHuman Human = null;
        Vector3 vector3 = Vector3.zero;
        Quaternion quaternion = Quaternion.identity;
        // Spawns the bare prefab at the origin; unlike the model-based overload it attaches no
        // model, keeps isDirected at its default true and applies no material.
        var res = Instantiate(Resources.Load("Human"), vector3, quaternion) as GameObject;
        Human = res.GetComponent<GHuman>();
        return Human;
    }

    /// <summary>
    /// Создание экземпляра адаптера Человека
    /// на основе модели переданной в параметрах
    /// </summary>
    /// <param name="modelGO">ССылка на модель</param>
    /// <returns></returns>
    public static GHuman GetInstance(ref TGameObject modelGO)
    {
        GHuman Human = null;
        TGameObject simpleGameObject;

        // If modelGO is not a THuman the cast gives null and the Properties read below throws.
        var simpleHumanGameObject = modelGO as THuman;
        var direct = Directions.dirNull;
        var mappedDirection = 0;
        simpleGameObject = simpleHumanGameObject;

        // The direction is stored as a numeric string; a missing key or non-numeric text throws.
        direct = (Directions) int.Parse(simpleGameObject.Properties["Direction"]);
        // Any value not listed, such as dirNull, leaves the angle at 0, the same facing as
        // dirEast.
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

        // Model axes map into Unity's as world x = model y, world z = model x, height = model z
        // minus 0.5; e.g. x=2, y=3, z=1 gives (3, 0.5, 2).
        var vector3 =
            new Vector3(simpleGameObject.CurPosition.y, simpleGameObject.CurPosition.z - 0.5f,
                simpleGameObject.CurPosition.x);
        var quaternion = Quaternion.Euler(0, mappedDirection, 0);
        var res = Instantiate(Resources.Load("Human"), vector3, quaternion) as GameObject;
        res.name = "Human_" + simpleGameObject.Name;

        Human = res.GetComponent<GHuman>();
        // With isDirected false, GOAdapter's hover handlers do nothing, so pointing at this robot
        // activates no related objects.
        Human.isDirected = false;
        Human.modelGO = modelGO;
        ApplyMaterial(Human);
        return Human;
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

        // Same placement as the model-based GetInstance, applied to this existing transform;
        // modelGO and isDirected stay as they are.
        transform.position =
            new Vector3(simpleHumanGameObject.CurPosition.y, simpleHumanGameObject.CurPosition.z - 0.5f,
                simpleHumanGameObject.CurPosition.x);
        transform.rotation = Quaternion.Euler(0, mappedDirection, 0);
        name = "Human_" + simpleHumanGameObject.Name;
    }

    private void on_Human_Event(object value)
    {
        // value must be a Dictionary<string, object> holding "id" and "key", plus "Position" or
        // "Direction" where a case reads them; otherwise a cast or lookup throws.
        var valueR = (value as Dictionary<string, object>);

        // Only the adapter whose idGameObject matches reacts, which is how an event reaches one
        // robot; keys without a case are ignored.
        if ((string) valueR["id"] == idGameObject)
        {
            // set mode
            var key = (HumanKeyEvents) valueR["key"];

            switch (key)
            {
                case HumanKeyEvents.on_Warning:
                    PlayAudio(invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case HumanKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                case HumanKeyEvents.on_Walk:
                    var PosWalk = (Position) valueR["Position"];
                    WalkForward(PosWalk);
                    break;
                case HumanKeyEvents.on_TurnRight:
                    var Dir = (Directions) valueR["Direction"];
                    TurnRight(Dir);
                    break;
                case HumanKeyEvents.on_TurnLeft:
                    var DirL = (Directions) valueR["Direction"];
                    TurnLeft(DirL);
                    break;
                case HumanKeyEvents.on_Dying:
                    Dying();
                    break;
                case HumanKeyEvents.on_PullArmDown:
                    PlayAudio(startAudioClips2);
                    Activate();
                    break;
                case HumanKeyEvents.on_Teleport:
                    PlayAudio(startAudioClips2);
                    var PosTeleport = (Position) valueR["Position"];
                    Teleport(PosTeleport);
                    break;
                case HumanKeyEvents.on_JumpUp:
                    var JumpUpPos = (Position) valueR["Position"];
                    JumpUp(JumpUpPos);
                    break;
                case HumanKeyEvents.on_JumpDown:
                    var JumpDownPos = (Position) valueR["Position"];
                    JumpDown(JumpDownPos);
                    break;
                case HumanKeyEvents.on_Scan:
                    Scan();
                    break;
            }
        }
    }

    /// <summary>
    /// Play scan animation
    /// </summary>
    public void Scan()
    {
        GetRadarAnimator().SetTrigger("Scan");
        // Invoke finds HideRadar by name, so the string must track renames; each Scan queues its
        // own "Idle" trigger two seconds later.
        Invoke("HideRadar",2);
    }

    private void HideRadar()
    {
        GetRadarAnimator().SetTrigger("Idle");
    }

    private Animator GetRadarAnimator()
    {
        // Caches the Animator of the direct child "Radar" on first call; if that child is missing,
        // Find returns null and the call throws.
        return _radarAnimator ?? (_radarAnimator = transform.Find("Radar").GetComponent<Animator>());
    }

    //USE A EVENT
    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        // buffer is assigned in GOAdapter.InitialAdapter, which therefore has to run before this
        // subscription.
        buffer.Subscribe(keyEvents.on_Human_Event, new MethodContainer(on_Human_Event));
    }
}
