/*
 * A barrier block that slides between a raised and a lowered point when an event addressed to it
 * arrives. GetInstance spawns it from a model, lets Initial record both points, and tints it from
 * a shared palette that ResetColors must build first. Events set dest, Update eases toward it
 * while doSmth holds, and a delayed ToIdle stops the motion.
 */
using UnityEngine;
using GalbeVia;
using System.Collections.Generic;

public class GBarrier : GOAdapter
{
    bool Active;

    public float speed;
    private Vector3 startPos;

    private Vector3 upPos;
    private Vector3 downPos;

    private Transform myTransform;

    private bool doSmth;
    private Vector3 dest;
    private bool resetActive;

    #region Sound Effects
    public AudioClip OpenDoorAudioClip;
    #endregion
    /// <summary>
    /// Shared by every barrier: the palette and a counter that only rises, so each new barrier
    /// takes the next color.
    /// </summary>
    static List<Color> Colors;
    static int IndexCurColors;
    public static  void ResetColors()
    {
        string parseColors = "0,255,0\r\n255,0,0\r\n255,255,0\r\n0,0,255\r\n255,0,255\r\n255,255,255\r\n0,255,255\r\n0,125,0\r\n205,0,205\r\n0,205,205\r\n205,205,0\r\n217,188,74\r\n231,70,177\r\n78,186,159\r\n186,246,163\r\n217,173,75\r\n74,142,173\r\n148,202,224\r\n234,142,78\r\n172,230,77\r\n238,113,107\r\n230,86,228\r\n251,211,113\r\n83,113,250\r\n234,212,186\r\n249,157,160";

        // Splitting on the line feed leaves a carriage return on the third field of every line but
        // the last; float.Parse accepts it as trailing white space. Each 0–255 component is scaled
        // to 0–1, so 51 becomes 0.2.
        string[] enumColors = parseColors.Split('\n');
        Colors = new List<Color>();
        foreach (string ff in enumColors)
        {
            string[] ppReal = ff.Split(',');
            float fR = float.Parse(ppReal[0]) / 255.0f;
            float fG = float.Parse(ppReal[1]) / 255.0f;
            float fB = float.Parse(ppReal[2]) / 255.0f;
            Colors.Add(new Color(fR, fG, fB));
        }

        IndexCurColors = 0;
    }
    /// <summary>
    /// Wraps the rising counter into the palette: with 10 colors, counter 23 picks index 3.
    /// </summary>
    static int GetIDcolor(int colorID)
    {
        if (colorID >= Colors.Count)
            colorID = colorID % Colors.Count;
        return colorID;
    }
    public static Color GetNextColor()
    {
        Color ret = Colors[GetIDcolor(IndexCurColors)];
        IndexCurColors++;
        return ret;
    }

    static public GBarrier GetInstance(ref TGameObject modelGO)
    {

        GBarrier ret = null;
        // Model y becomes x, model z becomes the height and model x becomes z.
        UnityEngine.Vector3 pos = new Vector3(modelGO.StartPosition.y, modelGO.StartPosition.z, modelGO.StartPosition.x);
        UnityEngine.Quaternion rot = UnityEngine.Quaternion.Euler(0, 0.0f, 0.0f);
        UnityEngine.GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Barrier"), pos, rot) as UnityEngine.GameObject;
        go.name = "Barrier " + modelGO.Name;
        ret = go.GetComponent<GBarrier>();
        ret.idGameObject = modelGO.IndexObject;
        // This runs before Start, so Initial records points from the spawn position and Start
        // later saves the possibly lowered position as startPos.
        ret.Initial(modelGO.active);

        Color col = GetNextColor();
        ret.SetBasicColor(col);
        ret.modelGO = modelGO;
        return ret;

    }

    void Start()
    {
        myTransform = transform;
        Active = true;
        startPos = myTransform.position;
    }

    public void SetColor(Color _Color)
    {
        CurrentColor = _Color;
        GetComponent<MeshRenderer>().material.color = CurrentColor;
    }

    public void Initial(bool act)
    {
        upPos = transform.position;
        downPos = transform.position + new Vector3(0, -0.98f, 0);
        resetActive = act;
        if (!act)
            transform.position = downPos;

    }
    public override void InitialResorces(string name,
                                         Dictionary<string, GOAdapter> arrayAdapters,
                                        Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Barrier_Event, new MethodContainer(on_Barrier_Event));
    }
    void on_Barrier_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        // Every barrier receives every barrier event and keeps only those whose id matches its
        // own.
        if ((string)ret["id"] == idGameObject)
        {
            BarrierKeyEvents eventParasit = (BarrierKeyEvents)ret["key"];

            switch (eventParasit)
            {
                case BarrierKeyEvents.on_SetActive:
                        bool Active_ = (bool)ret["Active"];
                        Action(Active_);
                        PlayAudioAtPoint(OpenDoorAudioClip);
                        break;
            }
        }


    }
    void Update()
    {
        // Each frame closes deltaTime*5 of the remaining gap: about 8% at 60 fps, so after the 2 s
        // before ToIdle only about 0.003% of the 0.98 drop is left.
        if (doSmth)
            myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * 5);
    }

    void ToIdle()
    {
        doSmth = false;
    }

    public void Action(bool act)
    {
        Active = act;
        if (act)
            if (dest != upPos)
                dest = upPos;
        if (!act)
            if (dest != downPos)
                dest = downPos;

        // ToIdle only clears doSmth and does not snap to dest, so the barrier stays wherever the
        // easing got to.
        Invoke("ToIdle", 2.0f);
        doSmth = true;
    }

    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        Active = resetActive;
        doSmth = false;
        // Cancelling the pending ToIdle stops the slide before the barrier is put back at
        // startPos.
        CancelInvoke("ToIdle");
        myTransform.position = startPos;
    }

}
