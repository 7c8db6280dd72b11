/*
 * Adapts the robot view to the defender model. The static GetInstance overloads spawn the Defender
 * prefab from Resources; the overload that takes a model also places, names, binds and colours it.
 * InitialResorces subscribes the instance to the shared defender event channel. Each event carries
 * a dictionary, and on_Defender_Event handles only those whose id matches this object, mapping the
 * key to audio, movement, teleport or shield methods. The shield is a child named Shield; its
 * Transform and ShieldController are looked up once and cached.
 */
using Assets.Scripts.Game_States.Game_Play.View.ObjectsController;
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

public class GDefender: GConstructor
{
    private ShieldController _shieldController;
    private Transform _shield;
    private readonly float shieldCastAnimationSpeed = 1f;
    public AudioClip shieldActivationAudioClip;
    public AudioClip shieldDeActivationAudioClip;
    /// <summary>
    /// Static, so each call of GetInstance(ref) overwrites one value shared by all defenders; the
    /// cast gives null when modelGO is not a TDefender.
    /// </summary>
    private static TGameObject model;

    /// <summary>
    /// Spawns an unbound Defender at the origin with identity rotation and applies no model, name
    /// or material. The result is null if the prefab has no GDefender component.
    /// </summary>
    public static GDefender GetInstance()
    {
        GDefender prefab = null;
        Vector3 v1 = Vector3.zero;
        Quaternion q = Quaternion.identity;

        var remPrefab = Instantiate(Resources.Load("Defender"), v1, q) as GameObject;

        prefab = remPrefab.GetComponent<GDefender>();
        return prefab;

    }
    /// <summary>
    /// Places the new defender from the model. The Direction string is parsed to a yaw, and the
    /// position maps to (y, z - 0.5, x), so CurPosition (3, 5, 0) spawns at (5, -0.5, 3). The
    /// object is named Defender_ plus the model name, bound through modelGO with isDirected
    /// cleared, then coloured by ApplyMaterial.
    /// </summary>
    public static GDefender GetInstance(ref TGameObject modelGO)
    {
        GDefender prefab = null;
        model = modelGO as TDefender;            
        var direction = Directions.dirNull;
        var valAngle = 0;
        direction = (Directions)int.Parse(model.Properties["Direction"]);
        switch (direction)
        {
            case Directions.dirNorth:
                valAngle = -90;
                break;
            case Directions.dirEast:
                valAngle = 0;
                break;
            case Directions.dirSouth:
                valAngle = 90;
                break;
            case Directions.dirWest:
                valAngle = 180;
                break;
        }
        var v1 = new Vector3(model.CurPosition.y, model.CurPosition.z - 0.5f, model.CurPosition.x);
        var q = Quaternion.Euler(0, valAngle,0);

        var remPrefab = Instantiate(Resources.Load("Defender"), v1, q) as GameObject;
        remPrefab.name = "Defender_" + model.Name;
        
        prefab = remPrefab.GetComponent<GDefender>();
        prefab.isDirected = false;
        prefab.modelGO = modelGO;
        ApplyMaterial(prefab);
        return prefab;
    }

    /// <summary>
    /// Moves an existing instance using a model read as THuman, with the same direction and
    /// position mapping, and renames it Human_ plus the model name.
    /// </summary>
    public override void Initial(ref TGameObject modelGO)
    {
        var temp = modelGO as THuman;
        var direction = Directions.dirNull;
        var valAngle = 0;
        direction = (Directions)int.Parse(temp.Properties["Direction"]);
        switch (direction)
        {
            case Directions.dirNorth:
                valAngle = -90;
                break;
            case Directions.dirEast:
                valAngle = 0;
                break;
            case Directions.dirSouth:
                valAngle = 90;
                break;
            case Directions.dirWest:
                valAngle = 180;
                break;
        }

        transform.position = new Vector3(temp.CurPosition.y, temp.CurPosition.z - 0.5f, temp.CurPosition.x);
        transform.rotation = Quaternion.Euler(0, valAngle, 0);
        name = "Human_" + temp.Name;
    }
    /// <summary>
    /// Runs for every defender on the channel, so the id check limits each one to its own events.
    /// Payload values are cast directly, so Position and Direction must be present with exactly
    /// those types for the keys that read them. Movement events go to GConstructor methods, and
    /// shield events also play a clip.
    /// </summary>
    void on_Defender_Event(object value)
    {
        var aItem = value as Dictionary<string, object>;
        if ((string)aItem["id"] == idGameObject)
        {
            var ev = (DefenderKeyEvents)aItem["key"];
            switch (ev)
            {
                case DefenderKeyEvents.on_Damage:
                    this.PlayAudio(this.damageAudioClip);
                    break;
                case DefenderKeyEvents.on_Start:
                    this.PlayAudio(this.startAudioClips1);
                    break;
                case DefenderKeyEvents.on_Completed:
                    this.PlayAudio(this.finishAudioClips);
                    break;
                case DefenderKeyEvents.on_Warning:
                    this.PlayAudio(this.invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case DefenderKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                case DefenderKeyEvents.on_Walk:
                    var position = (Position)aItem["Position"];
                    WalkForward(position);
                    break;
                case DefenderKeyEvents.on_TurnRight:
                    var direction = (Directions)aItem["Direction"];
                    TurnRight(direction);
                    break;
                case DefenderKeyEvents.on_TurnLeft:
                    var direction1 = (Directions)aItem["Direction"];
                    TurnLeft(direction1);
                    break;
                case DefenderKeyEvents.on_JumpUp:
                    var position2 = (Position)aItem["Position"];
                    JumpUp(position2);
                    break;
                case DefenderKeyEvents.on_JumpDown:
                    var position3 = (Position)aItem["Position"];
                    JumpDown(position3);
                    break;
                case DefenderKeyEvents.on_Dying:
                    this.Dying();
                    this.PlayAudio(dyingAudioClips2);
                    break;
                case DefenderKeyEvents.on_PullArmDown:
                    this.PlayAudio(startAudioClips2);
                    this.Activate();
                    break;
                // Teleport plays startAudioClips1, the same clip as on_Start.
                case DefenderKeyEvents.on_Teleport:
                    this.PlayAudio(startAudioClips1);
                    position3 = (Position)aItem["Position"];
                    Teleport(position3);
                    break;
                case DefenderKeyEvents.on_ActivateShield:
                    ActivateShield();
                    this.PlayAudio(shieldActivationAudioClip);
                    break;
                case DefenderKeyEvents.on_DeactivateShield:
                    DeactivateShield();
                    this.PlayAudio(shieldDeActivationAudioClip);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the shield child before starting its controller, then triggers the Shield animation.
    /// After one second it returns to idle without setting currentAction.
    /// </summary>
    public void ActivateShield()
    {
        GetShield().gameObject.SetActive(true);
        GetShieldController().Activate();
        animatorController.SetTrigger("Shield");
        Invoke("ToIdle", 1);
    }
    /// <summary>
    /// The controller deactivates at once while the object stays visible; one second later
    /// SetShieldOff, invoked by name, hides it.
    /// </summary>
    public void DeactivateShield()
    {
        GetShieldController().Deactivate();
        Invoke("SetShieldOff", 1);
    }
    private void SetShieldOff()
    {
        GetShield().gameObject.SetActive(false);
    }

    /// <summary>
    /// Only subscribes the handler; its arguments are not read here.
    /// </summary>
    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters, Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Defender_Event, on_Defender_Event);
    }

    /// <summary>
    /// Finds the direct child named Shield on first use and caches it; the controller is cached
    /// from that child in the same way.
    /// </summary>
    private Transform GetShield() => _shield ?? (_shield = transform.Find("Shield"));
    private ShieldController GetShieldController()
        => _shieldController ?? (_shieldController = GetShield()
                                                .GetComponent<ShieldController>());
}
