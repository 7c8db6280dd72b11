/*
 * Keeps one manager alive across scene loads and lets any code switch on a module object by its
 * integer ID. Awake keeps the first instance and destroys later copies. Start copies the inspector
 * list into a static dictionary, so lookups work only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class HangarRobotManager : MonoBehaviour
{
    //Singleton
    static HangarRobotManager instance = null;
    public static HangarRobotManager Instance {
        get { return instance; }
    }

    private Transform thisTransform;

    [System.Serializable]
    private class Module
    {
        public int ID;
        public GameObject moduleObject;
    }

    [SerializeField]
    private List<Module> modulesList = new List<Module>();
    [SerializeField]
    private static Dictionary<int, GameObject> Modules = new Dictionary<int, GameObject>();

    void Awake()
    {
        if (instance == null) {

            instance = this;

            DontDestroyOnLoad(gameObject);
        } else {
            DestroyImmediate(gameObject);
            return;
        }
        thisTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
        foreach (var module in modulesList) {
            // Dictionary.Add throws if two modules share an ID.
            Modules.Add(module.ID, module.moduleObject);
        }
    }

    /// <summary>
    /// An ID that was never registered throws KeyNotFoundException.
    /// </summary>
    public static GameObject GetAndSetActiveModuleByID(int ID)
    {
        Modules[ID].SetActive(true);
        return Modules[ID];
    }
}
