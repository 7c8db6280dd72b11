/*
 * Scene view of a turret. GetInstance spawns the prefab facing the model's direction, and Awake
 * caches and hides the attack ray. Turret events matched by id either set a new target rotation or
 * show a shot. Update eases the transform toward the target rotation each frame, and a timed
 * Invoke hides the ray after a shot. Level reset cancels any pending hide and snaps straight to
 * the given direction.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Фигура турели: поворачивается по событиям модели и показывает луч выстрела до цели.
/// </summary>
public class GTurret : GOAdapter
{
    /// <summary>
    /// Lerp factor per second: with 5 and a 0.02 s frame, each frame covers 10% of the remaining
    /// angle.
    /// </summary>
    public float TurningSpeed = 5f;
    public AudioClip fireAudioClip;
    /// <summary>
    /// Дочерний объект "AttackRay" (луч), выключен между выстрелами.
    /// </summary>
    private LineRenderer lineRend;
    private Quaternion destinationRotation;

    public static GTurret GetInstance(ref TGameObject modelGO)
    {
        Vector3 pos = new Vector3(modelGO.StartPosition.y, modelGO.StartPosition.z - 0.5f, modelGO.StartPosition.x);
        // The model stores the direction as the integer value of Directions.
        Quaternion rot = Rotation((Directions)int.Parse(modelGO.Properties["Direction"]));
        GameObject go = Instantiate(Resources.Load("Turret"), pos, rot) as GameObject;
        go.name = "Turret " + modelGO.Name;
        GTurret ret = go.GetComponent<GTurret>();
        ret.idGameObject = modelGO.IndexObject;
        ret.modelGO = modelGO;
        return ret;
    }

    /// <summary>
    /// Поворот фигуры к стороне света: север -90°, восток 0°, юг 90°, запад 180°.
    /// </summary>
    private static Quaternion Rotation(Directions direction)
    {
        // One step of the enum value is a quarter turn about the vertical axis; value 3 gives (3 -
        // 2) * 90 = 90 degrees.
        return Quaternion.Euler(0, ((int)direction - 2) * 90, 0);
    }

    private void Awake()
    {
        // The prefab must contain a child named AttackRay with a LineRenderer, or this throws.
        lineRend = transform.Find("AttackRay").GetComponent<LineRenderer>();
        lineRend.gameObject.SetActive(false);
        // The starting target equals the spawn rotation, so Update does not turn the turret before
        // any event.
        destinationRotation = transform.rotation;
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Turret_Event, new MethodContainer(on_Turret_Event));
    }

    private void on_Turret_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        if ((string)ret["id"] != idGameObject)
            return;
        switch ((TurretKeyEvents)ret["key"])
        {
            case TurretKeyEvents.on_Attack:
                Attack((Position)ret["Begin"], (Position)ret["End"]);
                break;
            case TurretKeyEvents.on_TurnLeft:
            case TurretKeyEvents.on_TurnRight:
                // Both turn keys carry the resulting direction, so no left/right arithmetic is
                // done here. The turn itself is animated in Update.
                destinationRotation = Rotation((Directions)ret["Direction"]);
                break;
        }
    }

    /// <summary>
    /// Луч от клетки турели до клетки цели (оси модели: x - мировая z, y - мировая x, z - высота).
    /// </summary>
    public void Attack(Position begin, Position end)
    {
        lineRend.gameObject.SetActive(true);
        // Unlike the spawn position, the ray ends get no half-unit height offset.
        lineRend.SetPosition(0, new Vector3(begin.y, begin.z, begin.x));
        lineRend.SetPosition(1, new Vector3(end.y, end.z, end.x));
        PlayAudioAtPoint(fireAudioClip);
        // Cancelling first restarts the 0.9 s timer, so rapid shots keep the ray visible until 0.9
        // s after the last one.
        CancelInvoke("HideRay");
        Invoke("HideRay", 0.9f);
    }

    private void HideRay()
    {
        lineRend.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Lerp toward the target approaches it a fraction per frame rather than landing on it in a
        // fixed time.
        transform.rotation = Quaternion.Lerp(transform.rotation, destinationRotation, Time.deltaTime * TurningSpeed);
    }

    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        CancelInvoke("HideRay");
        HideRay();
        // Reset snaps the rotation instead of animating it.
        destinationRotation = Rotation(dir);
        transform.rotation = destinationRotation;
    }
}
