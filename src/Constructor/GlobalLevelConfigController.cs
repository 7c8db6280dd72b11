/*
 * Lets a level editor pick one environment preset from a dropdown and apply it to the scene:
 * ambient light colors and intensity, a shared material on every object tagged "VariativeCube",
 * and optionally a spawned terrain. The skybox toggle swaps between two materials loaded from
 * Resources by name. The spawned terrain is kept in a field so that each rebuild can destroy the
 * previous one first.
 */
using System.Linq;
using DefaultNamespace.Game_States.Game_Play.View.Environment;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor {
    public class GlobalLevelConfigController : MonoBehaviour {
        public Environment[] Environments;

        public Dropdown EnvTypeDropdown;

        public Toggle useTerrainToggle;

        public Toggle useSkyboxToggle;

        private Environment _currentEnvironment;

        private GameObject _terrain;

        private void Start() {
            // Options are added in array order, so a dropdown index is also an index into
            // Environments, which SetEnvironment and GetCurrentEnvironment rely on.
            EnvTypeDropdown.AddOptions(Environments.Select(a => a.name).ToList());
        }

        public void SetEnvironment(int id) {
            _currentEnvironment = Environments[id];

            ApplyEnvironment(_currentEnvironment);
        }

        public void SetSkybox(bool toggle) {
            if (toggle) {
                RenderSettings.skybox = Resources.Load<Material>("Space_Skybox_blue");
            }
            else {
                RenderSettings.skybox = Resources.Load<Material>("Default-Skybox");
            }
        }

        public void SetTerrain(bool toggle) {
            // Removing the old terrain first means turning the toggle off clears it and turning it
            // on replaces it rather than adding a second copy.
            if (_terrain != null) {
                Destroy(_terrain);
            }

            if (!toggle) return;

            _terrain = Instantiate(GetCurrentEnvironment().TerrainPrefab);
            _terrain.transform.position = new Vector3(0, 0.9f, 0);
            _terrain.name = "Terrain";
        }

        private void ApplyEnvironment(Environment environment) {
            SetTerrain(useTerrainToggle.isOn);

            RenderSettings.ambientSkyColor = environment.SkyColor;
            RenderSettings.ambientEquatorColor = environment.EquatorColor;
            RenderSettings.ambientGroundColor = environment.GroundColor;
            RenderSettings.ambientIntensity = environment.ColorIntecity;

            var variativeCubes = GameObject.FindGameObjectsWithTag("VariativeCube");

            foreach (var VARIABLE in variativeCubes) {
                var cubeMesh = VARIABLE.GetComponent<Renderer>();
                cubeMesh.sharedMaterial = environment.GlobalEnvironmentMaterial;
            }
        }

        private Environment GetCurrentEnvironment() {
            // Until SetEnvironment has run, the dropdown's current selection decides the
            // environment.
            return _currentEnvironment ?? Environments[EnvTypeDropdown.value];
        }
    }
}
