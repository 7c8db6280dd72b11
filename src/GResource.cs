/*
 * A crystal pile whose child objects stand for units of a resource. GetInstance reads the capacity
 * from the model and Initial shows that many children. Each matching pick event hides one after a
 * short delay, and GResetLevel shows them again.
 */
using UnityEngine;
using GalbeVia;
using System.Collections.Generic;

public class GResource : GOAdapter
{
    public GameObject[] childs;
    int KolResource;
    int maxResource;

    public static GResource GetInstance(ref TGameObject modelGO)
    {

        GResource ret = null;
        Vector3 pos = new Vector3(modelGO.StartPosition.y, modelGO.StartPosition.z - 0.5f, modelGO.StartPosition.x);
        GameObject go = Instantiate(Resources.Load("Crystalls"), pos, Quaternion.identity) as GameObject;
        go.name = "Crystals " + modelGO.Name;
        ret = go.GetComponent<GResource>();
        string KolUranium = string.Empty;
        // The capacity is looked up under the Latin spelling, then the one marked as Cyrillic,
        // then a third key read directly; int.Parse throws if the value is not a whole number.
        if (!modelGO.Properties.TryGetValue("Capacity", out KolUranium))
        {
            if (!modelGO.Properties.TryGetValue("Сapacity", out KolUranium))//with cyrillic C
            {
                KolUranium = modelGO.Properties["аapacity"];
            }
        }
        int maxRes = int.Parse(KolUranium);
        ret.Initial(maxRes);
        ret.idGameObject = modelGO.IndexObject;
        ret.isDirected = false;
        ret.modelGO = modelGO;
        return ret;
    }
    public void Initial(int amount)
    {
        int i = 0;
        // Every child is hidden first and only the first amount are shown, so amount must not
        // exceed the child count or childs[j] goes out of range.
        childs = new GameObject[transform.childCount];
        foreach (Transform ch in transform)
        {
            childs[i] = ch.gameObject;
            childs[i].SetActive(false);
            i++;
        }
        maxResource = amount;
        KolResource = maxResource;
        for (int j = 0; j < amount; j++)
            childs[j].SetActive(true);

    }
    bool DoPick()
    {
        if (KolResource == 0)
        {
            return false;
        }
        // Hides the first still-visible child among the first KolResource: with 3 shown,
        // successive picks hide children 0, 1 and 2.
        for (int i = 0; i < KolResource; i++)
        {
            if (childs[i].activeInHierarchy)
            {
                childs[i].SetActive(false);
                break;
            }
        }
        return true;
    }

    void on_Resource_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        if ((string)ret["id"] == idGameObject)
        {
            ResourceKeyEvents eventRobot = (ResourceKeyEvents)ret["key"];

            switch (eventRobot)
            {
                case ResourceKeyEvents.on_Pick:
                    Pick();
                    break;
            }
        }
    }
    public override void InitialResorces(string name,
                                         Dictionary<string, GOAdapter> arrayAdapters,
                                        Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Resource_Event, new MethodContainer(on_Resource_Event));
    }

    public bool Pick()
    {
        // Hides a child 0.417 s later, and returns true at once whatever DoPick later finds.
        Invoke("DoPick", 0.417f);
        return true;
    }


    public override void GResetLevel(Position pos, Directions dir)
    {
        KolResource = maxResource;
        // Children past maxResource, hidden by Initial, stay hidden.
        for (int j = 0; j < maxResource; j++)
            childs[j].SetActive(true);
    }

}
