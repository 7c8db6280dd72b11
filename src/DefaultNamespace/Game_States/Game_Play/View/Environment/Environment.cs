/*
 * Holds one environment's settings as a ScriptableObject asset made from the Create menu: its
 * type, terrain prefab, HDR sky, equator and ground colours without alpha, a 0 to 1 intensity and
 * a material.
 */
using GalbeVia;
using UnityEngine;


namespace DefaultNamespace.Game_States.Game_Play.View.Environment
{
    [CreateAssetMenu(fileName = "New Environment", menuName = "Environment")]
    public class Environment: ScriptableObject
    {
        public EnvironmentType EnvironmentType;
        public GameObject TerrainPrefab;
        [ColorUsage(false, true)]
        public Color SkyColor;
        [ColorUsage(false, true)]
        public Color EquatorColor;
        [ColorUsage(false, true)]
        public Color GroundColor;
        [Range(0f, 1f)]
        public float ColorIntecity;
        public Material GlobalEnvironmentMaterial;

    }
}
