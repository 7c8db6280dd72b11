/*
 * Cube whose six faces each carry a UVMaterialApplier assigned in the inspector. SetMaterial maps
 * an axis to a face and applies the UV mapping that MaterialsCube returns for the given material
 * name.
 */
using Constructor;
using DefaultNamespace;
using UnityEngine;

/// <summary>
/// Куб префаба "CubePrefab" со своей текстурой на каждой из шести граней.
/// </summary>
public class CubeController : MonoBehaviour
{
    public enum AxisCube
    {
        x_plus,
        x_minus,
        y_plus,
        y_minus,
        z_plus,
        z_minus
    }

    public UVMaterialApplier x_plus;
    public UVMaterialApplier x_minus;
    public UVMaterialApplier y_plus;
    public UVMaterialApplier y_minus;
    public UVMaterialApplier z_plus;
    public UVMaterialApplier z_minus;

    public void SetMaterial(AxisCube axis, string materialName)
    {
        GetFace(axis).ApplyUVMap(MaterialsCube.GetUVMapperByName(materialName));
    }

    /// <summary>
    /// Any value not matched by a case falls to z_minus, including an integer cast to AxisCube
    /// outside its six members.
    /// </summary>
    private UVMaterialApplier GetFace(AxisCube axis)
    {
        switch (axis)
        {
            case AxisCube.x_plus: return x_plus;
            case AxisCube.x_minus: return x_minus;
            case AxisCube.y_plus: return y_plus;
            case AxisCube.y_minus: return y_minus;
            case AxisCube.z_plus: return z_plus;
            default: return z_minus;
        }
    }
}
