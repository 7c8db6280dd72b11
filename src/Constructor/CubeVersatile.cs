/*
 * Builds and edits a cube construct object. A static factory instantiates the cube prefab,
 * attaches this component to a child primitive, places six trigger panels around it and builds a
 * list of dropdown entries: one per face material plus one for direction. Each dropdown's handler
 * funnels into SetMaterialCube or Direct_OnChange, which apply the choice through the prefab's
 * CubeController and record it in the instance's face fields. GetObjectMap turns those fields and
 * the position into a TCube, and Initial(TCube) reads one back, so cloning is a round trip through
 * both. Face choices are also copied into static fields shared by every instance, so a cube built
 * without a model starts with the last materials picked.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;


namespace Constructor
{
    public class CubeVersatile : ConstructObject
    {
        /// <summary>
        /// Last material IDs picked for each face, shared by all instances. SetMaterialCube writes
        /// them and InitialDictionary reads them, so a new cube starts with the previous picks.
        /// Before any pick, every face starts at ID 1.
        /// </summary>
        private static int oldMeterialSelected_Z_p = 1;
        private static int oldMeterialSelected_Z_m = 1;
        private static int oldMeterialSelected_Y_p = 1;
        private static int oldMeterialSelected_Y_m = 1;
        private static int oldMeterialSelected_X_p = 1;
        private static int oldMeterialSelected_X_m = 1;
        /// <summary>
        /// Component on the prefab root, not on the child that holds this component. Every material
        /// and direction handler goes through it, so it has to be assigned before InitialDictionary
        /// runs.
        /// </summary>
        public CubeController cubeController;
        /// <summary>
        /// UV mapper name applied by the most recent SetMaterialCube call, whichever face that call
        /// changed.
        /// </summary>
        public string material;
        public Directions direction;
        /// <summary>
        /// UV mapper names for each face, filled by SetMaterialCube and copied into the TCube by
        /// GetObjectMap.
        /// </summary>
        public string matZ_p;
        public string matZ_m;
        public string matY_p;
        public string matY_m;
        public string matX_p;
        public string matX_m;
        /// <summary>
        /// Returns the component on the child primitive, while the prefab root is kept as
        /// mainObject. The order of steps matters: cubeController is assigned before
        /// InitialDictionary because that method calls the handlers at once. InitialDictionary then
        /// creates the list that Initial(model) clears and refills with the model's values.
        /// </summary>
        public static CubeVersatile Initial(GameObject parent, Vector3 StartPosition, TCube model = null)
        {
            GameObject obj = Instantiate(Resources.Load("CubePrefab"), StartPosition, Quaternion.identity) as GameObject;
            // The prefab is created without a parent, so this replaces the instantiate position
            // with a swizzled one. For example, StartPosition (1, 2, 3) is placed at (2, 3, 1).
            // SetPosition below still receives the unswizzled value.
            obj.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            // The name uses the unswizzled StartPosition components.
            obj.name = "Cube: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            GameObject objMov = GameObject.CreatePrimitive(PrimitiveType.Cube);
            objMov.transform.SetParent(obj.transform);
            objMov.transform.localPosition = new Vector3(0, 0, 0);
            CubeVersatile controller = objMov.AddComponent<CubeVersatile>();
            controller.mainObject = obj;
            controller.offsetX = 0;
            controller.offsetY = 0;
            controller.offsetZ = 0;
            controller.typeAdding = MainControllerConstructor.TypeAddMode.relief;
            controller.SetPosition(StartPosition);
            // The six panels sit half a unit from the centre. Each offset is in scene axes and
            // each unit vector is in StartPosition axes, and the two agree under the same (y, z,
            // x) swizzle: vector (0, 1, 0) pairs with offset (0.5, 0, 0), and vector (0, 0, 1)
            // pairs with offset (0, 0.5, 0).
            TriggerPanelController tz_p = TriggerPanelController.GetInstance(obj, new Vector3(0.5f, 0, 0), new Vector3(0, 0, 0), StartPosition, new Vector3(0, 1, 0), controller);
            TriggerPanelController tz_m = TriggerPanelController.GetInstance(obj, new Vector3(-0.5f, 0, 0), new Vector3(0, 180, 0), StartPosition, new Vector3(0, -1, 0), controller);
            TriggerPanelController ty_p = TriggerPanelController.GetInstance(obj, new Vector3(0, 0, 0.5f), new Vector3(0, -90, 0), StartPosition, new Vector3(1, 0, 0), controller);
            TriggerPanelController ty_m = TriggerPanelController.GetInstance(obj, new Vector3(0, 0, -0.5f), new Vector3(0, 90, 0), StartPosition, new Vector3(-1, 0, 0), controller);
            TriggerPanelController tx_p = TriggerPanelController.GetInstance(obj, new Vector3(0, 0.5f, 0), new Vector3(0, 0, 90), StartPosition, new Vector3(0, 0, 1), controller);
            TriggerPanelController tx_m = TriggerPanelController.GetInstance(obj, new Vector3(0, -0.5f, 0), new Vector3(0, 0, -90), StartPosition, new Vector3(0, 0, -1), controller);
            controller.triggers = new List<TriggerPanelController>() { tz_p, tz_m, ty_p, ty_m, tx_p, tx_m };
            controller.cubeController = obj.GetComponent<CubeController>();
            controller.InitialDictionary();
            if (model != null)
            {
                controller.Initial(model);
            }
            return controller;
        }
        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }
        /// <summary>
        /// Looks up the UV mapper name for the ID and applies it to one face. It then records the
        /// name in that face's instance field and the ID in the shared static, so the next cube
        /// built without a model reuses it. An axis outside the six cases still changes the cube
        /// and the material field but records nothing per face.
        /// </summary>
        public void SetMaterialCube(CubeController.AxisCube axis, int value)
        {
            int matID = value;
            material = MaterialsCube.GetUVMapperNameByID(matID);
            cubeController.SetMaterial(axis, material);
            switch (axis)
            {
                case CubeController.AxisCube.z_plus:
                    matZ_p = material;
                    oldMeterialSelected_Z_p = matID;
                    break;
                case CubeController.AxisCube.z_minus:
                    matZ_m = material;
                    oldMeterialSelected_Z_m = matID;
                    break;
                case CubeController.AxisCube.y_plus:
                    matY_p = material;
                    oldMeterialSelected_Y_p = matID;
                    break;
                case CubeController.AxisCube.y_minus:
                    matY_m = material;
                    oldMeterialSelected_Y_m = matID;
                    break;
                case CubeController.AxisCube.x_plus:
                    matX_p = material;
                    oldMeterialSelected_X_p = matID;
                    break;
                case CubeController.AxisCube.x_minus:
                    matX_m = material;
                    oldMeterialSelected_X_m = matID;
                    break;
                default:
                    break;
            }
        }
        public override TCube GetObjectMap()
        {
            // The stored cell is the position minus half a unit on each axis: position (3.5, 1.5,
            // 2.5) gives (3, 1, 2). The int cast truncates toward zero, and Initial(TCube) adds
            // the 0.5 back. Both string arguments are passed empty, and the face names are set
            // separately below.
            TCube tCube = new TCube(new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f)), Reliefs.rlfCube, string.Empty, direction, string.Empty);
            tCube.matX_m = matX_m;
            tCube.matX_p = matX_p;
            tCube.matY_m = matY_m;
            tCube.matY_p = matY_p;
            tCube.matZ_m = matZ_m;
            tCube.matZ_p = matZ_p;
            return tCube;
        }
        public void Initial(TCube model)
        {
            // Undoes the 0.5 that GetObjectMap subtracts, so a saved (3, 1, 2) comes back as (3.5,
            // 1.5, 2.5).
            SetPosition(new Vector3(model.CurPosition.x + 0.5f, (model.CurPosition.y + 0.5f), (model.CurPosition.z + 0.5f)));
            // Drops the entries InitialDictionary added, so the list holds only this model's seven
            // dropdowns, in the same key order.
            array.Clear();
            // A non-empty CurMaterial overrides all six face names. It does so by writing into the
            // passed model itself.
            if (model.CurMaterial != string.Empty)
            {
                model.matX_m = model.CurMaterial;
                model.matX_p = model.CurMaterial;
                model.matY_m = model.CurMaterial;
                model.matY_p = model.CurMaterial;
                model.matZ_m = model.CurMaterial;
                model.matZ_p = model.CurMaterial;
            }
            // Each face dropdown takes its index from the saved mapper name, and its handler is
            // then called directly with that index to apply and record the material. The key
            // labels differ from the axis names: Y+ and Y- drive the z faces, and Z+ and Z- drive
            // the y faces.
            ElementDictionary itemDictionary = new ElementDictionary { key = "Y+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha1 };
            itemDictionary.OnChange += Mater_OnChangeZ_p;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matZ_p);
            array.Add(itemDictionary);
            Mater_OnChangeZ_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Y-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha2 };
            itemDictionary.OnChange += Mater_OnChangeZ_m;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matZ_m);
            array.Add(itemDictionary);
            Mater_OnChangeZ_m(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Z+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha3 };
            itemDictionary.OnChange += Mater_OnChangeY_p;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matY_p);
            array.Add(itemDictionary);
            Mater_OnChangeY_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Z-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha4 };
            itemDictionary.OnChange += Mater_OnChangeY_m;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matY_m);
            array.Add(itemDictionary);
            Mater_OnChangeY_m(itemDictionary.IndexValue);


            itemDictionary = new ElementDictionary() { key = "X+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha5 };
            itemDictionary.OnChange += Mater_OnChangeX_p;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matX_p);
            array.Add(itemDictionary);
            Mater_OnChangeX_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "X-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha6 };
            itemDictionary.OnChange += Mater_OnChangeX_m;
            itemDictionary.IndexValue = MaterialsCube.GetUVMapperIDByName(model.matX_m);
            array.Add(itemDictionary);
            Mater_OnChangeX_m(itemDictionary.IndexValue);

            // Direct_OnChange adds 1 to the index, so the saved CurDir comes back as CurDir - 1.
            itemDictionary = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string> { "0", "90", "180", "270" }, IndexValue = (int)model.CurDir - 1, keyCode = KeyCode.Alpha7 };
            itemDictionary.OnChange += Direct_OnChange;
            array.Add(itemDictionary);
            Direct_OnChange(itemDictionary.IndexValue);
        }
        /// <summary>
        /// Builds the same seven dropdowns as Initial(TCube). Here the faces are seeded from the
        /// shared last-picked IDs and the direction from index 0, and each entry is applied at once
        /// through its handler. It creates a new list, which Initial(TCube) later clears.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            ElementDictionary itemDictionary = new ElementDictionary { key = "Y+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha1 };
            itemDictionary.OnChange += Mater_OnChangeZ_p;
            itemDictionary.IndexValue = oldMeterialSelected_Z_p;
            array.Add(itemDictionary);
            Mater_OnChangeZ_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Y-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha2 };
            itemDictionary.OnChange += Mater_OnChangeZ_m;
            itemDictionary.IndexValue = oldMeterialSelected_Z_m;
            array.Add(itemDictionary);
            Mater_OnChangeZ_m(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Z+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha3 };
            itemDictionary.OnChange += Mater_OnChangeY_p;
            itemDictionary.IndexValue = oldMeterialSelected_Y_p;
            array.Add(itemDictionary);
            Mater_OnChangeY_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "Z-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha4 };
            itemDictionary.OnChange += Mater_OnChangeY_m;
            itemDictionary.IndexValue = oldMeterialSelected_Y_m;
            array.Add(itemDictionary);
            Mater_OnChangeY_m(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "X+", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha5 };
            itemDictionary.OnChange += Mater_OnChangeX_p;
            itemDictionary.IndexValue = oldMeterialSelected_X_p;
            array.Add(itemDictionary);
            Mater_OnChangeX_p(itemDictionary.IndexValue);

            itemDictionary = new ElementDictionary() { key = "X-", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha6 };
            itemDictionary.OnChange += Mater_OnChangeX_m;
            itemDictionary.IndexValue = oldMeterialSelected_X_m;
            array.Add(itemDictionary);
            Mater_OnChangeX_m(itemDictionary.IndexValue);

            // Index 0 reaches Direct_OnChange and is turned into Directions value 1 there.
            itemDictionary = new ElementDictionary() { key = "Direction", typeElement = MainControllerConstructor.TypeElement.DropDown, values = new List<string> { "0", "90", "180", "270" }, IndexValue = 0, keyCode = KeyCode.Alpha7 };
            itemDictionary.OnChange += Direct_OnChange;
            array.Add(itemDictionary);
            Direct_OnChange(itemDictionary.IndexValue);
        }

        /// <summary>
        /// Adds one to the dropdown index to get the Directions value, so index 0 becomes value 1
        /// and index 3 becomes value 4. Only the four compass cases rotate anything. They rotate
        /// the prefab root about the vertical axis, which carries the child cube with it. dirNull,
        /// dirTop, dirBottom and unmatched values keep the current rotation. The unboxing cast
        /// throws if value is not a boxed int.
        /// </summary>
        private void Direct_OnChange(object value)
        {
            direction = (Directions)((int)value + 1);
            switch (direction)
            {
                case Directions.dirNull:
                    break;
                case Directions.dirNorth:
                    cubeController.transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
                case Directions.dirEast:
                    cubeController.transform.eulerAngles = new Vector3(0, 90, 0);
                    break;
                case Directions.dirSouth:
                    cubeController.transform.eulerAngles = new Vector3(0, 180, 0);
                    break;
                case Directions.dirWest:
                    cubeController.transform.eulerAngles = new Vector3(0, -90, 0);
                    break;
                case Directions.dirTop:
                    break;
                case Directions.dirBottom:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Each face handler unboxes the dropdown value to a material ID and forwards it with its
        /// fixed axis. A value that is not a boxed int throws InvalidCastException.
        /// </summary>
        private void Mater_OnChangeZ_p(object value)
        {
            SetMaterialCube(CubeController.AxisCube.z_plus, (int)value);
        }
        private void Mater_OnChangeZ_m(object value)
        {
            SetMaterialCube(CubeController.AxisCube.z_minus, (int)value);
        }

        private void Mater_OnChangeY_p(object value)
        {
            SetMaterialCube(CubeController.AxisCube.y_plus, (int)value);
        }
        private void Mater_OnChangeY_m(object value)
        {
            SetMaterialCube(CubeController.AxisCube.y_minus, (int)value);
        }

        private void Mater_OnChangeX_p(object value)
        {
            SetMaterialCube(CubeController.AxisCube.x_plus, (int)value);
        }
        private void Mater_OnChangeX_m(object value)
        {
            SetMaterialCube(CubeController.AxisCube.x_minus, (int)value);
        }
        /// <summary>
        /// Clones by serializing this cube with GetObjectMap and building a fresh one at the same
        /// position from the result. The new cube first takes the shared last-picked materials and
        /// then the model's. Applying the model also rewrites the shared statics with this cube's
        /// face IDs.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            CubeVersatile cubeVersatile = Initial(parent, GetPosition, GetObjectMap());
            return cubeVersatile;
        }
    }
}
