/*
 * Creates and manages a unit cube in the level constructor, along with its material setting. The
 * static Initial builds an empty root object and a primitive cube child that carries this
 * component. It then adds six trigger panels, one on each face, and the material dropdown, and can
 * restore a saved model. Picking from the dropdown goes through Mater_OnChange to SetMaterialCube,
 * which applies a UV mapper and stores the index in a static field shared by all cubes, so new
 * cubes start with the last material chosen. GetObjectMap turns the cube into integer grid data,
 * and the clone is rebuilt from that data.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using DefaultNamespace;

namespace Constructor
{
    [RequireComponent(typeof(UVMaterialApplier))]
    public class Cube : ConstructObject
    {
        public string material;

        /// <summary>
        /// Static, so one value is shared by every cube; any cube's material change sets the
        /// default for the next InitialDictionary call.
        /// </summary>
        private static int oldMeterialSelected = 0;

        public static Cube Initial(GameObject parent, Vector3 StartPosition, TCube model = null)
        {
            GameObject inicial = new GameObject();
            // Axes are permuted: StartPosition (1,2,3) places the root at (2,3,1).
            inicial.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            inicial.name = "Cube: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.transform.SetParent(inicial.transform);
            cube.transform.localPosition = new Vector3(0, 0, 0);
            // Assigning sharedMaterial makes all cubes use the same loaded asset rather than a
            // per-renderer copy.
            cube.GetComponent<Renderer>().sharedMaterial = Resources.Load<Material>("GlobalMaterial");

            Cube cub = cube.AddComponent<Cube>();
            cub.mainObject = inicial;
            cub.offsetX = 0;
            cub.offsetY = 0;
            cub.offsetZ = 0;
            cub.typeAdding = MainControllerConstructor.TypeAddMode.relief;
            cub.SetPosition(StartPosition);

            // Each panel sits on a face at ±0.5 along a local axis. Its direction vector follows
            // the permuted axes, so the local +x face (c1) points along StartPosition's y, i.e.
            // (0,1,0).
            TriggerPanelController c1 = TriggerPanelController.GetInstance(inicial, new Vector3(0.5f, 0, 0), Vector3.zero, StartPosition, new Vector3(0, 1, 0), cub);
            TriggerPanelController c2 = TriggerPanelController.GetInstance(inicial, new Vector3(-0.5f, 0, 0), new Vector3(0, 180, 0), StartPosition, new Vector3(0, -1, 0), cub);

            TriggerPanelController z1 = TriggerPanelController.GetInstance(inicial, new Vector3(0, 0, 0.5f), new Vector3(0, -90, 0), StartPosition, new Vector3(1, 0, 0), cub);
            TriggerPanelController z2 = TriggerPanelController.GetInstance(inicial, new Vector3(0, 0, -0.5f), new Vector3(0, 90, 0), StartPosition, new Vector3(-1, 0, 0), cub);

            TriggerPanelController x1 = TriggerPanelController.GetInstance(inicial, new Vector3(0, 0.5f, 0), new Vector3(0, 0, 90), StartPosition, new Vector3(0, 0, 1), cub);
            TriggerPanelController x2 = TriggerPanelController.GetInstance(inicial, new Vector3(0, -0.5f, 0), new Vector3(0, 0, -90), StartPosition, new Vector3(0, 0, -1), cub);
            cub.triggers = new List<TriggerPanelController> { c1, c2, z1, z2, x1, x2 };

            // Builds the default dropdown first; Initial(model) then clears it and rebuilds it
            // from the model's material.
            cub.InitialDictionary();

            if (model != null)
                cub.Initial(model);

            return cub;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        public void SetMaterialCube(int value)
        {
            int newMaterial = value;

            material = MaterialsCube.GetUVMapperNameByID(newMaterial);

            // If the name lookup returns null, the mapper with ID 0 is used.
            UVMapper mapper = MaterialsCube.GetUVMapperByName(material) ?? MaterialsCube.GetUvMapperByID(0);

            GetComponent<UVMaterialApplier>()
                .ApplyUVMap(mapper);

            oldMeterialSelected = newMaterial;
        }

        public override TCube GetObjectMap()
        {
            // Subtracting 0.5 and truncating converts the centre to grid cells: position
            // (1.5,2.5,3.5) gives (1,2,3). Initial(TCube) adds the 0.5 back.
            TCube model = new TCube(new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f)), Reliefs.rlfCube, material, Directions.dirNorth, string.Empty);
            return model;
        }

        public void Initial(TCube model)
        {

            SetPosition(new Vector3(model.CurPosition.x + 0.5f, model.CurPosition.y + 0.5f, model.CurPosition.z + 0.5f));

            // Removes the entry added by InitialDictionary so the list holds only one Material
            // dropdown.
            array.Clear();

			var mat = new ElementDictionary () {
				key = "Material",
				typeElement = MainControllerConstructor.TypeElement.DropDown,
				values = MaterialsCube.GetAllUVMappersName (),
                keyCode = KeyCode.Alpha1
            };

            mat.OnChange += new MethodContainer(Mater_OnChange);
            mat.IndexValue = MaterialsCube.GetUVMapperIDByName(model.CurMaterial);
            array.Add(mat);

            // The handler is called directly so the model's material is applied now, which also
            // updates the shared last-selected index.
            Mater_OnChange(mat.IndexValue);
        }

        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();

			var mat = new ElementDictionary () {
				key = "Material",
				typeElement = MainControllerConstructor.TypeElement.DropDown,
				values = MaterialsCube.GetAllUVMappersName(),
                keyCode = KeyCode.Alpha1
            };
			
            mat.OnChange += new MethodContainer(Mater_OnChange);
            mat.IndexValue = oldMeterialSelected;
            array.Add(mat);

            Mater_OnChange(mat.IndexValue);
        }

        private void Mater_OnChange(object value)
        {
            // The value is unboxed, so it must be a boxed int.
            SetMaterialCube((int)value);
        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // The copy is rebuilt through the static factory from this cube's position and saved
            // map, so it takes the same place and material.
            ConstructObject res = Initial(parent, GetPosition, GetObjectMap());
            return res;
        }
    }
}
