/*
 * Turns a warrior robot model into a placed scene object that can also shoot. GetInstance builds
 * it from the model's direction code, grid position and enemy flag, and Initial re-places an
 * existing adapter. Awake caches the animator, the "AttackPoint" transform and the "AttackRay"
 * renderer from child objects, which Attack uses to trigger the shot animation and draw a beam
 * that Invoke hides after 0.9 seconds. InitialResorces subscribes on_Warrior_Event to the shared
 * buffer, where events for this adapter's id are dispatched by key.
 */
using System.Collections.Generic;
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Адаптер модели робота Воина
/// сбрасывается при откате действий пользователя, делает степ-бэк
/// </summary>
public class GWarrior : GConstructor
{
    /// <summary>
    /// Overwritten in Awake with the LineRenderer of the "AttackRay" child, so a value set in the
    /// inspector is replaced.
    /// </summary>
    public LineRenderer lineRend;
    /// <summary>
    /// Start of the drawn ray; taken from the "AttackPoint" child in Awake.
    /// </summary>
    private Transform attackPoint;
    public AudioClip fireAudioClip;
    public AudioClip reloadAudioClip;

    /// <summary>
    /// Create Instance with of the Warrior adapter from Resources Prefab
    /// </summary>
    public static GWarrior GetInstance()
    {
        GWarrior Warrior = null;
        Vector3 vector3 = Vector3.zero;
        Quaternion quaternion = Quaternion.identity;
        // Origin spawn with identity rotation; no model, enemy flag or material is set.
        var res = Instantiate(Resources.Load("Warrior"), vector3, quaternion) as GameObject;
        Warrior = res.GetComponent<GWarrior>();
        return Warrior;
    }

    /// <summary>
    /// Создание экземпляра адаптера робота Воина
    /// на основе модели переданной в параметрах
    /// </summary>
    /// <param name="modelGO">ССылка на модель</param>
    /// <returns></returns>
    public static GWarrior GetInstance(ref TGameObject modelGO)
    {
        GWarrior Warrior = null;
        TGameObject simpleGameObject;

        // A model that is not a TWarrior makes this null, and both the Properties read and the
        // isEnemies read then throw.
        var simpleWarriorGameObject = modelGO as TWarrior;
        var mappedDirection = 0;
        simpleGameObject = simpleWarriorGameObject;

        // Parses the stored numeric direction string; missing or non-numeric values throw.
        var direct = (Directions) int.Parse(simpleGameObject.Properties["Direction"]);
        // North -90, east 0, south 90, west 180 degrees about Y; any other value leaves 0.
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

        // Model y becomes world x, model x becomes world z, and model z minus 0.5 the height: x=0,
        // y=6, z=2 gives (6, 1.5, 0).
        var vector3 =
            new Vector3(simpleGameObject.CurPosition.y, simpleGameObject.CurPosition.z - 0.5f,
                simpleGameObject.CurPosition.x);
        var quaternion = Quaternion.Euler(0, mappedDirection, 0);
        var res = Instantiate(Resources.Load("Warrior"), vector3, quaternion) as GameObject;
        res.name = "Warrior_" + simpleGameObject.Name;

        Warrior = res.GetComponent<GWarrior>();
        // With isDirected false, GOAdapter's hover handlers leave related objects inactive.
        Warrior.isDirected = false;
        Warrior.modelGO = modelGO;
        // The enemy flag is copied before ApplyMaterial runs, so it is already set during that
        // call.
        Warrior.isEnemy = simpleWarriorGameObject.isEnemies;
        ApplyMaterial(Warrior);
        return Warrior;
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

        // Re-places an existing adapter with the same formula as GetInstance; isEnemy and modelGO
        // stay as they were.
        transform.position =
            new Vector3(simpleHumanGameObject.CurPosition.y, simpleHumanGameObject.CurPosition.z - 0.5f,
                simpleHumanGameObject.CurPosition.x);
        transform.rotation = Quaternion.Euler(0, mappedDirection, 0);
        name = "Human_" + simpleHumanGameObject.Name;
    }

    private void on_Warrior_Event(object value)
    {
        var valueR = (value as Dictionary<string, object>);

        // Payload must be a Dictionary<string, object> with "id" and "key"; events for other ids
        // are skipped and unmatched keys do nothing.
        if ((string) valueR["id"] == idGameObject)
        {
            var key = (WarriorKeyEvents) valueR["key"];
            switch (key)
            {
                // Damage plays its clip and also calls TakeDamage.
                case WarriorKeyEvents.on_Damage:
                    PlayAudio(damageAudioClip);
                      TakeDamage();
                    break;
                case WarriorKeyEvents.on_Start:
                    PlayAudio(startAudioClips1);
                    break;
                case WarriorKeyEvents.on_Completed:
                    PlayAudio(finishAudioClips);
                    break;

                case WarriorKeyEvents.on_Warning:
                    PlayAudio(invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case WarriorKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                case WarriorKeyEvents.on_Walk:
                    var PosWalk = (Position) valueR["Position"];
                    WalkForward(PosWalk);
                    break;
                case WarriorKeyEvents.on_TurnRight:
                    var Dir = (Directions) valueR["Direction"];
                    TurnRight(Dir);
                    break;
                case WarriorKeyEvents.on_TurnLeft:
                    var DirL = (Directions) valueR["Direction"];
                    TurnLeft(DirL);
                    break;
                case WarriorKeyEvents.on_JumpUp:
                    var JumpUpPos = (Position) valueR["Position"];
                    JumpUp(JumpUpPos);
                    break;
                case WarriorKeyEvents.on_JumpDown:
                    var JumpDownPos = (Position) valueR["Position"];
                    JumpDown(JumpDownPos);
                    break;
                case WarriorKeyEvents.on_Dying:
                    Dying();
                    break;
                case WarriorKeyEvents.on_PullArmDown:
                    PlayAudio(startAudioClips2);
                    Activate();
                    break;
                case WarriorKeyEvents.on_Teleport:
                    PlayAudio(startAudioClips3);
                    var PosTeleport = (Position) valueR["Position"];
                    Teleport(PosTeleport);
                    break;
                // Attack reads "Begin" and "End" positions; the fire sound starts after the
                // animation and ray are set up.
                case WarriorKeyEvents.on_Attack:
                    var PosBegin = (Position) valueR["Begin"];
                    var posEnd = (Position) valueR["End"];
                    Attack(PosBegin, posEnd);
                    PlayAudio(fireAudioClip);
                    break;
                case WarriorKeyEvents.on_Reload:
                    Reload();
                    PlayAudio(reloadAudioClip);
                    break;
            }
        }
    }

    /// <summary>
    /// Запуск анимации атаки и показ луча выстрела
    /// </summary>
    /// <param name="PosBegin">Позиция начала атаки</param>
    /// <param name="PosEnd">Позиция цели атаки</param>
    public void Attack(Position PosBegin, Position PosEnd)
    {
        animatorController.SetTrigger("Shoot");
        // Schedules ToIdle by name after AttackAnimationSpeed seconds; the string must match the
        // method name.
        Invoke("ToIdle", AttackAnimationSpeed);
        lineRend.gameObject.SetActive(true);
        lineRend.SetPosition(0, attackPoint.position);
        // The ray ends at PosEnd converted with the same axis swap as placement but without the
        // 0.5 height offset, so End x=3, y=1, z=1 draws to (1, 1, 3).
        lineRend.SetPosition(1, new Vector3(PosEnd.y, PosEnd.z, PosEnd.x));
        // HidenRay is invoked by name 0.9 seconds later; a new Attack before then re-enables the
        // ray and queues another hide.
        Invoke("HidenRay", 0.9f);
    }

    private void HidenRay()
    {
        lineRend.gameObject.SetActive(false);
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        // Requires buffer from GOAdapter.InitialAdapter first; the parameters are not used.
        buffer.Subscribe(keyEvents.on_Warrior_Event, new MethodContainer(on_Warrior_Event));
    }

    private void Awake()
    {
        // For an active prefab Awake runs inside Instantiate, so these references are ready before
        // GetInstance returns; a missing "AttackRay" child makes this lookup throw and a missing
        // "AttackPoint" makes Attack throw.
        animatorController = GetComponent<Animator>();
        attackPoint = transform.Find("AttackPoint");
        lineRend = transform.Find("AttackRay").GetComponent<LineRenderer>();
    }
}
