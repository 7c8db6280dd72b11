/*
 * Builds and edits one placeable primitive: a prefab loaded from Resources is placed under an
 * empty holder object, given this component, and shown to the editing UI as five dropdown entries
 * (material, color and one rotation per axis). Each entry's OnChange handler applies its choice at
 * once. It also records the choice in per-instance fields and in static fields, so a new primitive
 * starts from the last choices made. Initial(TPrimitive) swaps those defaults for a saved model.
 * GetObjectMap turns the current state back into a TPrimitive, which GetCloneObject passes to
 * Initial to duplicate the object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class Primitive : ConstructObject
    {
        /// <summary>
        /// Resources path of the prefab. GetObjectMap writes it into the map, so a clone or reload
        /// loads the same prefab.
        /// </summary>
        private string primitiveName;
        /// <summary>
        /// Index into the six-entry color list, from 0 for Red to 5 for White; SetColor keeps it
        /// current.
        /// </summary>
        public int materialColor;
        /// <summary>
        /// Each axis handler overwrites this, so it holds the most recent axis choice rather than
        /// one value per axis.
        /// </summary>
        public GalbeVia.Directions direction;
        /// <summary>
        /// This instance's dropdown indexes, 0 to 3, one per axis. Every axis handler reads all
        /// three to rebuild the full rotation, and GetObjectMap saves them.
        /// </summary>
        private int directionXOld = 0;
        private int directionYOld = 0;
        private int directionZOld = 0;
        /// <summary>
        /// Shared by all primitives: the last material, color and axis choices, which
        /// InitialDictionary uses to seed each new primitive; the color starts at 5, White.
        /// </summary>
        private static int oldMeterialColorSelected = 5 ;
        private static int directionXOldGlobal = 0;
        private static int directionYOldGlobal = 0;
        private static int directionZOldGlobal = 0;
        private static int oldMeterialSelected = 0;

        /// <summary>
        /// ID from MaterialsCube; GetObjectMap turns it back into a name.
        /// </summary>
        public int meterialID = 0;

        public Primitive()
        {
        }

        private void Start()
        {
            // Runs after Initial has set the object up, so the collider goes on the instantiated
            // model only when the prefab has none.
            if (GetComponent<BoxCollider>() == null)
            {
                gameObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// The holder gets StartPosition with its axes swizzled: (1, 2, 3) puts it at (2, 3, 1).
        /// primitiveName must name a prefab under Resources; Resources.Load returns null otherwise
        /// and the GetComponent call on it throws. With no model the primitive keeps the remembered
        /// static choices. A TPrimitive model is applied directly, and any other TCube is first
        /// copied into a TPrimitive.
        /// </summary>
        public static Primitive Initial(GameObject parent, UnityEngine.Vector3 StartPosition, string primitiveName, GalbeVia.TCube model = null)
        {
            GameObject main = new GameObject();
            main.transform.localPosition = new UnityEngine.Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            main.name = "Primitive: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            GameObject primitive = Resources.Load<GameObject>(primitiveName);
            // The applier is added to the loaded prefab before Instantiate, so the instance
            // carries one for SetMaterialCube to find.
            if (primitive.GetComponent<DefaultNamespace.UVMaterialApplier>() == null)
            {
                primitive.AddComponent<DefaultNamespace.UVMaterialApplier>();
            }

            var _object = Instantiate(primitive, StartPosition, primitive.transform.rotation);
            // Parenting and then zeroing the local position moves the instance onto the holder, so
            // the holder's swizzled position replaces the StartPosition given to Instantiate.
            _object.transform.SetParent(main.transform);
            _object.transform.localPosition = new Vector3(0, 0, 0);


            // The component sits on the instance, not the holder, so rotations and child renderer
            // lookups act on the loaded model.
            var script = _object.AddComponent<Primitive>();
            script.mainObject = main;
            script.offsetX = 0;
            script.offsetY = 0;
            script.offsetZ = 0;
            script.SetPosition(StartPosition);
            script.typeAdding = MainControllerConstructor.TypeAddMode.relief;
            
            // The list must exist before Initial(model), which clears and refills this same array.
            script.InitialDictionary();
            script.primitiveName = primitiveName;
            if (model is GalbeVia.TPrimitive)
                script.Initial(model as GalbeVia.TPrimitive);
            else if (model != null)
            {
                // Converting a plain TCube lets one Initial(TPrimitive) path handle both kinds of
                // saved block.
                var tPrimitive = new GalbeVia.TPrimitive
                {
                    CurDir = model.CurDir, CurMaterial = model.CurMaterial, CurMaterialColor = model.CurMaterialColor,
                    CurPosition = model.CurPosition,
                    CurrentRelief = model.CurrentRelief
                };
                script.Initial(tPrimitive);
            }
            return script;
        }

        /// <summary>
        /// Adds nothing to the base cleanup.
        /// </summary>
        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        public override GalbeVia.TCube GetObjectMap()
        {
            // The grid cell is the centered position minus 0.5, truncated. Initial stores
            // CurPosition 3 as 3.5, and (int)(3.5 - 0.5) gives 3 back; -2 becomes -1.5 and returns
            // -2. The material is saved by name, matching the name lookup in Initial.
            var block = new GalbeVia.TPrimitive(
                new GalbeVia.Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f)), 
                directionXOld, directionYOld, directionZOld, MaterialsCube.GetUVMapperNameByID(meterialID), primitiveName, materialColor, true);
            return block;
        }

        /// <summary>
        /// Rebuilds the same five entries as InitialDictionary, seeded from the model. Each handler
        /// is called at once so the object shows the saved state, and the list is cleared and
        /// refilled in place.
        /// </summary>
        public void Initial(GalbeVia.TPrimitive model)
        {
            var listPrimitives = array;
            listPrimitives.Clear();
            print(model.primitiveName);

            var MaterialCube = new ElementDictionary
            {
                key = "Material",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = MaterialsCube.GetAllUVMappersName(),
                IndexValue = MaterialsCube.GetUVMapperIDByName(model.CurMaterial),
                keyCode = KeyCode.Alpha1
            };
            MaterialCube.OnChange += Mater_OnChange;
            listPrimitives.Add(MaterialCube);
            // Mater_OnChange also reapplies the static last color, so the color entry must come
            // after it for the model's color to stay on the renderer.
            Mater_OnChange(MaterialCube.IndexValue);
            // Saved positions are integer cells, and adding 0.5 centers the object: CurPosition
            // (2, 0, 5) becomes (2.5, 0.5, 5.5).
            var position = new Vector3(model.CurPosition.x + 0.5f, model.CurPosition.y + 0.5f, model.CurPosition.z + 0.5f);
            SetPosition(position);

            var Color = new ElementDictionary
            {
                key = "Color",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                         {
                             "Red",
                             "Green",
                             "Blue",
                             "Yellow",
                             "Grey",
                             "White"
                         },
                IndexValue = model.CurMaterialColor,
                keyCode = KeyCode.Alpha2
            };
            Color.OnChange += Color_OnChange;
            listPrimitives.Add(Color);
            Color_OnChange(Color.IndexValue);


            var DirectionX = new ElementDictionary
            {
                key = "Direction X",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                         {
                             "0",
                             "90",
                             "180",
                             "270"
                         },
                IndexValue = model.CurDirX,
                keyCode = KeyCode.Alpha3
            };
            DirectionX.OnChange += DirectX_OnChange;
            listPrimitives.Add(DirectionX);
            // The axis handlers run X, Y, then Z, and each writes the whole rotation from stored
            // values. Only after the Z call are all three axes taken from the model.
            DirectX_OnChange(DirectionX.IndexValue);

            var DirectionY = new ElementDictionary
            {
                key = "Direction Y",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                         {
                             "0",
                             "90",
                             "180",
                             "270"
                         },
                IndexValue = model.CurDirY,
                keyCode = KeyCode.Alpha4
            };
            DirectionY.OnChange += DirectY_OnChange;
            listPrimitives.Add(DirectionY);
            DirectY_OnChange(DirectionY.IndexValue);

            var DirectionZ = new ElementDictionary
            {
                key = "Direction Z",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                         {
                             "0",
                             "90",
                             "180",
                             "270"
                         },
                IndexValue = model.CurDirZ,
                keyCode = KeyCode.Alpha5
            };
            DirectionZ.OnChange += DirectZ_OnChange;
            listPrimitives.Add(DirectionZ);
            DirectZ_OnChange(DirectionZ.IndexValue);
        }

        /// <summary>
        /// Builds the default entries for a new primitive from the static last choices and applies
        /// each at once. It creates a new array, replacing any earlier list.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            var MaterialCube = new ElementDictionary
            {
                key = "Material",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = MaterialsCube.GetAllUVMappersName(),
                IndexValue =1,
                keyCode = KeyCode.Alpha1
            };
            MaterialCube.OnChange += Mater_OnChange;
            // The index is replaced after subscribing. The explicit Mater_OnChange call below
            // applies it whether or not the assignment itself raises OnChange.
            MaterialCube.IndexValue = oldMeterialSelected;
            array.Add(MaterialCube);
            Mater_OnChange(MaterialCube.IndexValue);

            var Color = new ElementDictionary
            {
                key = "Color",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                {
                    "Red",
                    "Green",
                    "Blue",
                    "Yellow",
                    "Grey",
                    "White"
                },
                IndexValue = 0,
                keyCode = KeyCode.Alpha2
            };
            Color.OnChange += Color_OnChange;
            Color.IndexValue = oldMeterialColorSelected;
            array.Add(Color);
            Color_OnChange(Color.IndexValue);


            var DirectionX = new ElementDictionary
            {
                key = "Direction X",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                {
                    "0",
                    "90",
                    "180",
                    "270"
                },
                IndexValue = directionXOldGlobal,
                keyCode = KeyCode.Alpha3
            };
            DirectionX.OnChange += DirectX_OnChange;
            array.Add(DirectionX);
            DirectX_OnChange(DirectionX.IndexValue);

            var DirectionY = new ElementDictionary
            {
                key = "Direction Y",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                {
                    "0",
                    "90",
                    "180",
                    "270"
                },
                IndexValue = directionYOldGlobal,
                keyCode = KeyCode.Alpha4
            };
            DirectionY.OnChange += DirectY_OnChange;
            array.Add(DirectionY);
            DirectY_OnChange(DirectionY.IndexValue);

            var DirectionZ = new ElementDictionary
            {
                key = "Direction Z",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string>
                {
                    "0",
                    "90",
                    "180",
                    "270"
                },
                IndexValue = directionZOldGlobal,
                keyCode = KeyCode.Alpha5
            };
            DirectionZ.OnChange += DirectZ_OnChange;
            array.Add(DirectionZ);
            DirectZ_OnChange(DirectionZ.IndexValue);
        }

        /// <summary>
        /// The dropdown index is shifted by one before the cast to Directions. dirNorth, dirEast,
        /// dirSouth and dirWest give 0, 90, 180 and -90 degrees (-90 is the same turn as 270), and
        /// any other member leaves 0. The X choice turns the object about Unity's Y axis, and the
        /// stored Y choice goes to the X axis, the same mapping the other two handlers use.
        /// </summary>
        private void DirectX_OnChange(object value)
        {
            direction = (GalbeVia.Directions)((int)value + 1);
            directionXOld = (int)value;
            directionXOldGlobal = directionXOld;
            int z = 0;

            switch (direction)
            {
                case GalbeVia.Directions.dirNull:
                    break;
                case GalbeVia.Directions.dirNorth:
                    z = 0;
                    break;
                case GalbeVia.Directions.dirEast:
                    z = 90;
                    break;
                case GalbeVia.Directions.dirSouth:
                    z = 180;
                    break;
                case GalbeVia.Directions.dirWest:
                    z = -90;
                    break;
                case GalbeVia.Directions.dirTop:
                    break;
                case GalbeVia.Directions.dirBottom:
                    break;
            }
            transform.eulerAngles = new Vector3(directionYOld * 90, z, directionZOld*90);
        }

        /// <summary>
        /// Same scheme as the X handler: the computed angle goes on Unity's X axis, and the stored
        /// X and Z choices go in as index times 90.
        /// </summary>
        private void DirectY_OnChange(object value)
        {
            direction = (GalbeVia.Directions)((int)value + 1);
            directionYOld = (int)value;
            directionYOldGlobal = directionYOld;
            int z = 0;

            switch (direction)
            {
                case GalbeVia.Directions.dirNull:
                    break;
                case GalbeVia.Directions.dirNorth:
                    z = 0;
                    break;
                case GalbeVia.Directions.dirEast:
                    z = 90;
                    break;
                case GalbeVia.Directions.dirSouth:
                    z = 180;
                    break;
                case GalbeVia.Directions.dirWest:
                    z = -90;
                    break;
                case GalbeVia.Directions.dirTop:
                    break;
                case GalbeVia.Directions.dirBottom:
                    break;
            }
            transform.eulerAngles = new Vector3(z , directionXOld * 90, directionZOld * 90);
        }

        /// <summary>
        /// Same scheme, with the computed angle on Unity's Z axis. For example, stored X index 1
        /// and Y index 2 give Euler angles (180, 90, angle).
        /// </summary>
        private void DirectZ_OnChange(object value)
        {
            direction = (GalbeVia.Directions)((int)value + 1);
            directionZOld = (int)value;
            directionZOldGlobal = directionZOld;
            int z = 0;

            switch (direction)
            {
                case GalbeVia.Directions.dirNull:
                    break;
                case GalbeVia.Directions.dirNorth:
                    z = 0;
                    break;
                case GalbeVia.Directions.dirEast:
                    z = 90;
                    break;
                case GalbeVia.Directions.dirSouth:
                    z = 180;
                    break;
                case GalbeVia.Directions.dirWest:
                    z = -90;
                    break;
                case GalbeVia.Directions.dirTop:
                    break;
                case GalbeVia.Directions.dirBottom:
                    break;
            }
            transform.eulerAngles = new Vector3(directionYOld * 90, directionXOld * 90, z);
        }

        /// <summary>
        /// Values outside 0 to 5 keep the white default. The first Renderer on this object or its
        /// children is tinted, and the static color is updated so later primitives and material
        /// changes reuse it.
        /// </summary>
        public void SetColor(int value)
        {
            var color = value;
            materialColor=color;
            var mainColor = UnityEngine.Color.white;
            switch (color)
            {
                case 0:
                    mainColor = UnityEngine.Color.red;
                    break;
                case 1:
                    mainColor = UnityEngine.Color.green;
                    break;
                case 2:
                    mainColor = UnityEngine.Color.blue;
                    break;
                case 3:
                    mainColor = UnityEngine.Color.yellow;
                    break;
                case 4:
                    mainColor = UnityEngine.Color.grey;
                    break;
                case 5:
                    mainColor = UnityEngine.Color.white;
                    break;
            }
            GetComponentInChildren<Renderer>().material.color = mainColor;
            oldMeterialColorSelected = materialColor;
        }


        /// <summary>
        /// Relies on the UVMaterialApplier that Initial put on the prefab; GetComponentInChildren
        /// checks this object before its children. The ID is also stored statically for the next
        /// primitive.
        /// </summary>
        public void SetMaterialCube(int value) {
            meterialID = value;

            var uvMapper = MaterialsCube.GetUvMapperByID(value);
            var material = GetComponentInChildren<DefaultNamespace.UVMaterialApplier>();
            material.ApplyUVMap(uvMapper);
            oldMeterialSelected = meterialID;
        }

        /// <summary>
        /// Sets the static last color again after the UV map is applied, so a material change
        /// leaves the last chosen color on the renderer.
        /// </summary>
        private void Mater_OnChange(object value) {
            SetMaterialCube((int)value);
            SetColor(oldMeterialColorSelected);
        }

        /// <summary>
        /// OnChange values arrive as object and are unboxed to int, so a value of any other type
        /// throws InvalidCastException.
        /// </summary>
        private void Color_OnChange(object value) {
            SetColor((int)value);
        }

        /// <summary>
        /// The clone is rebuilt from a map snapshot, so it reloads the same prefab through
        /// Initial(TPrimitive) and takes this object's material, color, rotation and grid cell.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            var clone = Primitive.Initial(parent, GetPosition, primitiveName, GetObjectMap());
            return clone;
        }
    }
}
