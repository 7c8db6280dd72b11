/*
 * Sizes three child bars named X, Y and Z as coordinate axes that start at the world origin. A
 * single instance persists across scene loads.
 */
using UnityEngine;

public class AxisObjectController : MonoBehaviour
{
    /// <summary>
    /// Being readonly, the field is not serialized by Unity, so the thickness stays 0.03.
    /// </summary>
    [SerializeField] private readonly float axisSize = 0.03f;

    private Transform X;
    private Transform Y;
    private Transform Z;

    public static AxisObjectController Instance { get; private set; }

    private void Awake()
    {
        transform.position = Vector3.zero;

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A later copy is destroyed before it looks up children, so only the first instance
            // ever sizes axes.
            DestroyImmediate(gameObject);
            return;
        }

        X = transform.Find("X").transform;
        Y = transform.Find("Y").transform;
        Z = transform.Find("Z").transform;
        SetAxisSize(3);
    }

    /// <summary>
    /// Each bar is cellsAmount - 0.5 long and centred at half its length, so it starts at the
    /// origin. For 3, that is length 2.5 centred at 1.25.
    /// </summary>
    public void SetAxisSize(int cellsAmount)
    {
        X.transform.localScale = new Vector3(cellsAmount - 0.5f, axisSize, axisSize);
        X.transform.position = new Vector3(X.transform.localScale.x / 2, X.transform.position.y,
            X.transform.position.z);
        Y.transform.localScale = new Vector3(axisSize, cellsAmount - 0.5f, axisSize);
        Y.transform.position = new Vector3(Y.transform.position.x, Y.transform.localScale.y / 2,
            Y.transform.position.z);
        Z.transform.localScale = new Vector3(axisSize, axisSize, cellsAmount - 0.5f);
        Z.transform.position = new Vector3(Z.transform.position.x, Z.transform.position.y,
            Z.transform.localScale.z / 2);
    }
}
