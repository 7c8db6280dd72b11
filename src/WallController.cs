using System.Collections.Generic;
using Constructor;
using DefaultNamespace;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Клетка-стена префаба "Wall": шесть граней, каждая видна или скрыта и несёт свою текстуру.
/// </summary>
public class WallController : MonoBehaviour
{
    public GameObject north;
    public GameObject south;
    public GameObject east;
    public GameObject west;
    public GameObject top;
    public GameObject bottom;

    // Есть ли у стены верхняя грань: SwitchOnTop возвращает только её
    private bool topActive = true;

    /// <summary>
    /// Грани из списка (направление и текстура) показываются, остальные скрываются.
    /// </summary>
    public void Initial(List<KeyValuePair<Directions, string>> accessdDeniedTransition)
    {
        foreach (Directions direction in new[] { Directions.dirNorth, Directions.dirSouth, Directions.dirEast, Directions.dirWest, Directions.dirTop, Directions.dirBottom })
            SetActiveWalls(direction, false);
        foreach (var face in accessdDeniedTransition)
        {
            SetActiveWalls(face.Key, true);
            SetMaterial(face.Key, face.Value);
        }
    }

    public void SetActiveWalls(Directions direction, bool active)
    {
        GetFace(direction).SetActive(active);
        if (direction == Directions.dirTop)
            topActive = active;
    }

    public void SetMaterial(Directions direction, string materialName)
    {
        GetFace(direction).GetComponent<UVMaterialApplier>().ApplyUVMap(MaterialsCube.GetUVMapperByName(materialName));
    }

    /// <summary>
    /// Прячет верх стены (вид внутрь сектора), грань при этом остаётся у стены.
    /// </summary>
    public void SwitchOffTop()
    {
        top.SetActive(false);
    }

    public void SwitchOnTop()
    {
        top.SetActive(topActive);
    }

    private GameObject GetFace(Directions direction)
    {
        switch (direction)
        {
            case Directions.dirNorth: return north;
            case Directions.dirSouth: return south;
            case Directions.dirEast: return east;
            case Directions.dirWest: return west;
            case Directions.dirTop: return top;
            default: return bottom;
        }
    }
}
