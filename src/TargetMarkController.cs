using UnityEngine;

/// <summary>
/// Метка над объектом (цель связи, выбранный игрок): ромб или конус нужного цвета и размера.
/// </summary>
public class TargetMarkController : MonoBehaviour
{
    public enum TypeMark
    {
        romb,
        cone
    }

    private GameObject mark;

    /// <summary>
    /// Создаёт выключенную метку дочерним объектом owner на клетку выше него.
    /// </summary>
    public static TargetMarkController CreateInstance(GameObject owner)
    {
        GameObject go = new GameObject("TargetMark");
        go.transform.SetParent(owner.transform);
        go.transform.position = owner.transform.position + Vector3.up;
        return go.AddComponent<TargetMarkController>();
    }

    public void SetActiveMark(TypeMark typeMark, Color color, float scale)
    {
        ResetActiveMark();
        // Ромб - повёрнутый на 45° куб, конус - вытянутый цилиндр.
        mark = GameObject.CreatePrimitive(typeMark == TypeMark.romb ? PrimitiveType.Cube : PrimitiveType.Cylinder);
        mark.transform.SetParent(transform);
        mark.transform.position = transform.position;
        mark.transform.rotation = typeMark == TypeMark.romb ? Quaternion.Euler(45, 0, 45) : Quaternion.identity;
        mark.transform.localScale = (typeMark == TypeMark.romb ? Vector3.one : new Vector3(1, 2, 1)) * 0.3f * scale;
        mark.GetComponent<Renderer>().material.color = color;
    }

    public void ResetActiveMark()
    {
        if (mark != null)
            Destroy(mark);
        mark = null;
    }
}
