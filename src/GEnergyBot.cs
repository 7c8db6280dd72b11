/*
 * Adapts the robot view to the energy bot. GetInstance spawns the prefab; the overload that takes
 * a model also places, names, binds and colours it from a TEnergyBot. InitialResorces subscribes
 * on_Human_Event to the energy bot event channel. That handler acts only on dictionaries whose id
 * matches this object and maps each key to audio, walking, turning, teleporting or charge
 * animations from GConstructor.
 */
using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

public class GEnergyBot: GConstructor
{
    /// <summary>
    /// Spawns an EnergyBot at the origin without model binding, name or material.
    /// </summary>
    public static GEnergyBot GetInstance()
    {
        GEnergyBot prefab = null;
        Vector3 v1 = Vector3.zero;
        Quaternion q = Quaternion.identity;

        var remPrefab = Instantiate(Resources.Load("EnergyBot"), v1, q) as GameObject; ;

        prefab = remPrefab.GetComponent<GEnergyBot>();
        return prefab;

    }
    /// <summary>
    /// Uses the same placement as the defender factory: Direction parsed to a yaw and CurPosition
    /// mapped to (y, z - 0.5, x). The object is named Energy_ plus the model name, bound to modelGO
    /// with isDirected cleared, and coloured by ApplyMaterial.
    /// </summary>
    public static GEnergyBot GetInstance(ref TGameObject modelGO)
    {
        GEnergyBot prefab = null;
        TEnergyBot temp = modelGO as TEnergyBot;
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
        var v1 = new Vector3(temp.CurPosition.y, temp.CurPosition.z - 0.5f, temp.CurPosition.x);
        var q = Quaternion.Euler(0, valAngle, 0);

        var remPrefab = Instantiate(Resources.Load("Energy"), v1, q) as GameObject;
        remPrefab.name = "Energy_" + temp.Name;
        prefab = remPrefab.GetComponent<GEnergyBot>();
        prefab.isDirected = false;
        prefab.modelGO = modelGO;
        ApplyMaterial(prefab);
        return prefab;
    }

    /// <summary>
    /// Reads the model as THuman for placement and renames the object Human_ plus the model name.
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
    /// Checks the id because every energy bot shares the channel. Position and Direction are cast
    /// directly, so those keys must hold those types. Dying plays no clip here, and teleport plays
    /// startAudioClips3.
    /// </summary>
    void on_Human_Event(object value)
    {
        var aItem = value as Dictionary<string, object>;
        if ((string)aItem["id"] == idGameObject)
        {
            var ev = (EnergyBotKeyEvents)aItem["key"];
            switch (ev)
            {
                case EnergyBotKeyEvents.on_Warning:
                    this.PlayAudio(this.invalidCommandAudioClips);
                    CreateExclamationPoint();
                    break;
                case EnergyBotKeyEvents.on_ToIdle:
                    ToIdle();
                    break;
                case EnergyBotKeyEvents.on_Walk:
                    var position = (Position)aItem["Position"];
                    WalkForward(position);
                    break;
                case EnergyBotKeyEvents.on_TurnRight:
                    var direction = (Directions)aItem["Direction"];
                    TurnRight(direction);
                    break;
                case EnergyBotKeyEvents.on_TurnLeft:
                    var direction1 = (Directions)aItem["Direction"];
                    TurnLeft(direction1);
                    break;
                case EnergyBotKeyEvents.on_Dying:
                    this.Dying();
                    break;
                case EnergyBotKeyEvents.on_PullArmDown:
                    this.PlayAudio(startAudioClips2);
                    this.Activate();
                    break;
                case EnergyBotKeyEvents.on_Teleport:
                    this.PlayAudio(startAudioClips3);
                    position = (Position)aItem["Position"];
                    Teleport(position);
                    break;
                // Recharge and self-recharge only animate, timed by ChargeAnimationSpeed and
                // SelfChargeAnimationSpeed.
                case EnergyBotKeyEvents.on_Recharge:
                    Charge();
                    break;
                case EnergyBotKeyEvents.on_SelfRecharge:

                    SelfCharge();
                    break;

                default:
                    break;

            }
        }

    }

    /// <summary>
    /// Only subscribes the handler; its arguments are not read here.
    /// </summary>
    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters, Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_EnergyBot_Event, on_Human_Event);
    }

}
