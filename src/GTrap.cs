using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Фигура мины. Модель сама выбирает клетку при сбросе уровня и скрывает мину, пока её не найдёт
/// сканер; взорвавшаяся мина видна.
/// </summary>
public class GTrap : GOAdapter
{
    public AudioClip explodeAudioClip;

    public static GTrap GetInstance(ref TGameObject modelGO)
    {
        GameObject go = Instantiate(Resources.Load("Mine_LP"), Position(modelGO.CurPosition), Quaternion.identity) as GameObject;
        go.name = "Mine " + modelGO.Name;
        GTrap ret = go.GetComponent<GTrap>();
        ret.idGameObject = modelGO.IndexObject;
        ret.modelGO = modelGO;
        // Цвет по цели мины, как в конструкторе: красная бьёт по здоровью, зелёная по заряду.
        ret.SetColor(modelGO.Properties["TargetProperty"] == "charge" ? Color.green : Color.red);
        ret.SetVisible(((IVisibility)modelGO).IsDetect());
        return ret;
    }

    private static Vector3 Position(Position position)
    {
        return new Vector3(position.y, position.z - 0.5f, position.x);
    }

    public void SetColor(Color color)
    {
        CurrentColor = color;
        GetComponent<MeshRenderer>().material.color = color;
    }

    private void SetVisible(bool visible)
    {
        GetComponent<MeshRenderer>().enabled = visible;
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Trap_Event, new MethodContainer(on_Trap_Event));
    }

    private void on_Trap_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        if ((string)ret["id"] != idGameObject)
            return;
        switch ((TrapKeyEvents)ret["key"])
        {
            case TrapKeyEvents.on_SetPosition:
                transform.position = Position((Position)ret["position"]);
                break;
            case TrapKeyEvents.on_SetVisible:
                SetVisible((bool)ret["visible"]);
                break;
            case TrapKeyEvents.on_Explode:
                SetVisible(true);
                PlayAudioAtPoint(explodeAudioClip);
                break;
        }
    }

    /// <summary>
    /// Место и видимость после сброса приходят событиями модели.
    /// </summary>
    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
    }
}
