/*
 * A lamp whose particle glow shows whether it is on (white) or off (red), flipped by events
 * addressed to it. GetInstance spawns it from a lamp model, and Initial sets the starting state,
 * color and glow shader. Each matching event toggles the state, and GResetLevel puts back the
 * starting state and color.
 */
using UnityEngine;
using GalbeVia;
using DefaultNamespace;
using System.Collections.Generic;


public class GLamp : GOAdapter
{
    bool ActiveTransform;
    bool Active;
    bool StartActive;

    private float TimeDif;
    #region Sound Effects
    public AudioClip TrapDeactivationAudioClip;
    #endregion
    static public GLamp GetInstance(ref TGameObject modelGO)
    {

        GLamp ret = null;
        // Model y becomes x, model z lowered by 0.28 becomes the height, and model x becomes z.
        UnityEngine.Vector3 pos = new Vector3(modelGO.StartPosition.y, modelGO.StartPosition.z - 0.28f, modelGO.StartPosition.x);
        UnityEngine.Quaternion rot = UnityEngine.Quaternion.Euler(0, 0.0f, 0.0f);
        UnityEngine.GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Lamp"), pos, rot) as UnityEngine.GameObject;
        go.name = "Lamp " + modelGO.Name;
        ret = go.GetComponent<GLamp>();
        // Requires a TLamp model, since the cast result is read directly.
        ret.Initial((modelGO as TLamp).active);
        ret.idGameObject = modelGO.IndexObject;
        ret.modelGO = modelGO;
        return ret;
    }

    // Use this for initialization
    void Start()
    {
        ActiveTransform = false;
        TimeDif = 0;
    }

    public void Initial(bool active)
    {
        StartActive = active;
        Active = StartActive;
        Color col = Color.white;
        if (!StartActive)
        {
            col = Color.red;
        }
        else
        {
            col = Color.white;
        }

        ActiveTransform = true;
        // A child named ErekiBall with a ParticleSystem must exist; its start color carries the
        // on/off state.
        ParticleSystem part = transform.Find("ErekiBall").GetComponent<ParticleSystem>();
        part.startColor = col;
        // The build setting picks between two glow particle shaders by name.
        if (DefaultNamespace.SpecialBuildSettings.Instance.BuildSettings.PrintVer)
        {
            part.GetComponent<Renderer>().material.shader = Shader.Find("MK/MKGlow/Particles/AdditiveBlend");
        }
        else
        {
            part.GetComponent<Renderer>().material.shader = Shader.Find("MK/MKGlow/Particles/Additive");
        }
    }

    /// <summary>
    /// Toggles rather than taking a state, so two matching events in a row leave the lamp as it
    /// was.
    /// </summary>
    public void SetActive()
    {
        Active = !Active;
        Color col = Color.white;
        if (!Active)
        {
            col = Color.red;
        }
        else
        {
            col = Color.white;
        }
        ActiveTransform = true;
        transform.Find("ErekiBall").GetComponent<ParticleSystem>().startColor = col;
    }

    void on_Parasite_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        // Only events whose id matches this lamp are handled.
        if ((string)ret["id"] == idGameObject)
        {
            PararsiteKeyEvents eventParasit = (PararsiteKeyEvents)ret["key"];

            switch (eventParasit)
            {
                case PararsiteKeyEvents.on_SetActive:
                        SetActive();
                        PlayAudioAtPoint(TrapDeactivationAudioClip);
                        break;

            }
        }
    }

    public override void InitialResorces(string name, Dictionary<string, GOAdapter> arrayAdapters, Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Parasite_Event, new MethodContainer(on_Parasite_Event));
        isDirected = false;
    }

    /// <summary>
    /// The parameters are ignored; the lamp returns to StartActive and its color, and only the
    /// active branch also resets the particle start size to 0.75.
    /// </summary>
    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        ActiveTransform = false;
        Active = StartActive;
        if (!StartActive)
        {
            transform.Find("ErekiBall").GetComponent<ParticleSystem>().startColor = Color.red;
        }
        else
        {
            transform.Find("ErekiBall").GetComponent<ParticleSystem>().startColor = Color.white;
            transform.Find("ErekiBall").GetComponent<ParticleSystem>().startSize = 0.75f;
        }
        TimeDif = 0;
    }

    public void SetColor(Color col)
    {
        transform.Find("ErekiBall").GetComponent<ParticleSystem>().startColor = col;
    }
}
