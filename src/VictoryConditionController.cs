/*
 * Shows progress toward a victory goal as current/max text, such as 3/5. Initial must supply both
 * Text fields and the maximum before any other method is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryConditionController : MonoBehaviour
{
    private int _max;
    private Text _value;
    private Text _desc;
    public void Initial(Text text, int max, Text desc)
    {
        _value = text;
        _desc = desc;
        _max = max;
    }

    public void SetValue(ResultGameData data)
    {
        var value = data.current;
        _value.text = $"{value}/{_max}";
    }

    public void Reset()
    {
        var value = 0;
        _value.text = $"{value}/{_max}";

    }

    /// <summary>
    /// The colour applies to both the counter and its description.
    /// </summary>
    public void SetColor(Color color)
    {
        _value.color = color;
        _desc.color = color;
    }

}
