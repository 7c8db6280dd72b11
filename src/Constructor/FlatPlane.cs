/*
 * Builds and edits a flat, one-cell plane piece for the constructor. A static factory instantiates
 * the PlaneCube prefab under an empty holder object, attaches this component, and fills a list of
 * editable properties: material, color, three rotations, two scales, offset and pivot. Each
 * entry's change handler runs once at creation so the object matches its starting index, and later
 * edits go through the same handlers into the PlaneController view, the renderer color or the
 * rotation. Static fields carry the last chosen material, color and rotations to the next new
 * plane. GetObjectMap saves the state as a TPlane, and feeding one back to the factory restores
 * it.
 */
using Assets.Scripts.Game_States.Game_Play.View.ObjectsController;
using DefaultNamespace;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalbeVia;

namespace Constructor
{
    public class FlatPlane : ConstructObject
    {
        /// <summary>
        /// Color index shared by all planes; it seeds the Color entry of the next new plane and is
        /// reapplied after every material change. The start value 5 is "White" in the color list.
        /// </summary>
        private static int oldMeterialColorSelected = 5;
        /// <summary>
        /// Cached view component, filled in by the factory or lazily by GetView.
        /// </summary>
        private PlaneController _planeView;
        /// <summary>
        /// Passed through unchanged into the TPlane built by GetObjectMap and into clones.
        /// </summary>
        private string primitiveName;
        /// <summary>
        /// Index into the six-entry color list, 0 = Red through 5 = White; saved by GetObjectMap.
        /// </summary>
        public int materialColor;
        /// <summary>
        /// Overwritten by whichever of the three direction handlers ran last, so it reflects only
        /// the most recent dropdown change.
        /// </summary>
        public Directions direction;

        /// <summary>
        /// Per-plane rotation indexes (0..3 for 0/90/180/270); these, not the transform, are what
        /// GetObjectMap saves.
        /// </summary>
        private int directionXOld = 0;
        private int directionYOld = 0;
        private int directionZOld = 0;
        /// <summary>
        /// Copies of the last rotation indexes chosen on any plane, used as starting values by
        /// InitialDictionary.
        /// </summary>
        private static int directionXOldGlobal = 0;
        private static int directionYOldGlobal = 0;
        private static int directionZOldGlobal = 0;

        private static int oldMeterialSelected;
        /// <summary>
        /// Starting indexes for the Scale X/Y entries; they are only read here.
        /// </summary>
        private static int oldScaleX = 0;
        private static int oldScaleY = 0;

        /// <summary>
        /// Index of the UV mapper; GetObjectMap turns it back into a name through MaterialsCube.
        /// </summary>
        public int meterialID;

        void Start()
        {
            // Adds a collider only when the prefab did not already bring one, so a plane never
            // gets two.
            if (GetComponent<BoxCollider>() == null)
            {
                gameObject.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// Creates a new plane at StartPosition and returns its component. Without a model it
        /// starts from the static last-used settings; with a model, those settings are then
        /// overwritten by the model's material, color, rotations and position. The parent argument
        /// is not read here.
        /// </summary>
        public static FlatPlane Initial(GameObject parent, Vector3 StartPosition, string primitiveName, TCube model = null)
        {

            var vision = new GameObject();
            // The holder's position takes the components in (y, z, x) order; e.g. (1, 2, 3)
            // becomes (2, 3, 1).
            vision.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            vision.name = "Plane: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            var planePrefab = Resources.Load<GameObject>("PlaneCube");
            // Adds the applier to the loaded prefab itself, so this and every later instance has
            // the UVMaterialApplier that SetMaterialCube looks up.
            if (planePrefab.GetComponent<UVMaterialApplier>() == null)
            {
                planePrefab.AddComponent<UVMaterialApplier>();
            }
            var plane = Instantiate(planePrefab, StartPosition, planePrefab.transform.rotation);
            plane.transform.SetParent(vision.transform);
            // Zeroing the local position after parenting puts the plane exactly at the holder's
            // origin, whatever position Instantiate used.
            plane.transform.localPosition = new Vector3(0, 0, 0);
            var flatPlane = plane.AddComponent<FlatPlane>();
            flatPlane.mainObject = vision;

            flatPlane.offsetX = 0f;
            flatPlane.offsetY = 0f;
            flatPlane.offsetZ = 0f;
            // SetPosition and the offsets must be set before InitialDictionary, because its
            // handlers immediately change the view and transform.
            flatPlane.SetPosition(StartPosition);
            flatPlane.typeAdding = MainControllerConstructor.TypeAddMode.relief;
            flatPlane.InitialDictionary();
            flatPlane.primitiveName = primitiveName;
            flatPlane._planeView = plane.GetComponent<PlaneController>();
            if (model != null)
            {

                // A model that is not already a TPlane is copied field by field into a new TPlane
                // so it can go to the instance Initial.
                var model2D = model as TPlane;
                if (model2D == null)
                {
                    model2D = new TPlane
                    {
                        CurDir = model.CurDir,
                        CurMaterial = model.CurMaterial,
                        CurMaterialColor = model.CurMaterialColor,
                        CurPosition = model.CurPosition,
                        CurrentRelief = model.CurrentRelief
                    };
                }
                flatPlane.Initial(model2D);
            }
            return flatPlane;
        }

        public override TCube GetObjectMap()
        {
            // Stored cell coordinates are the position minus 0.5, truncated to int, undoing the
            // +0.5 in Initial(TPlane); e.g. x = 3.5 gives 3, and x = -1.5 gives (int)-2.0 = -2.
            var result = new TPlane(new Position(
                   (int)(position.x - 0.5f),
                   (int)(position.y - 0.5f),
                   (int)(position.z - 0.5f)),
                   directionXOld, directionYOld, directionZOld,
                   MaterialsCube.GetUVMapperNameByID(meterialID),
                   primitiveName, materialColor)
            {
            };

            return result;
        }

        /// <summary>
        /// Rebuilds the property list from a saved model. After the Clear, the list holds only
        /// Material, Color and the three Direction entries, so Scale, Offset and Pivot are no
        /// longer editable on a plane built from a model.
        /// </summary>
        public void Initial(TPlane model)
        {
            array.Clear();
            print(model.primitiveName);
            var mats = new ElementDictionary
            {
                key = "Material",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = MaterialsCube.GetAllUVMappersName(),
                IndexValue = MaterialsCube.GetUVMapperIDByName(model.CurMaterial),
                keyCode = KeyCode.Alpha1
            };
            // Material is applied before Color on purpose: Mater_OnChange repaints with the static
            // last color, and the later Color_OnChange call then sets the model's own color.
            mats.OnChange += Mater_OnChange;
            array.Add(mats);
            Mater_OnChange(mats.IndexValue);
            // Adds back the half-cell offset removed in GetObjectMap; e.g. a model x of 3 gives x
            // = 3.5.
            SetPosition(new Vector3(model.CurPosition.x + 0.5f, model.CurPosition.y + 0.5f, model.CurPosition.z + 0.5f));
            var colors = new ElementDictionary
            {
                key = "Color",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "Red", "Green", "Blue", "Yellow", "Grey", "White" },
                IndexValue = model.CurMaterialColor,
                keyCode = KeyCode.Alpha2
            };
            colors.OnChange += Color_OnChange;
            array.Add(colors);
            Color_OnChange(colors.IndexValue);

            // Each direction entry offers four steps of 90 degrees; the index is stored as is and
            // turned into an angle by the handlers.
            var datX = new ElementDictionary
            {
                key = "Direction X",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = model.CurDirX,
                keyCode = KeyCode.Alpha3
            };
            datX.OnChange += DirectX_OnChange;
            array.Add(datX);
            DirectX_OnChange(datX.IndexValue);

            var datY = new ElementDictionary
            {
                key = "Direction Y",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = model.CurDirY,
                keyCode = KeyCode.Alpha4
            };
            datY.OnChange += DirectY_OnChange;
            array.Add(datY);
            DirectY_OnChange(datY.IndexValue);

            var datZ = new ElementDictionary
            {
                key = "Direction Z",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = model.CurDirZ,
                keyCode = KeyCode.Alpha5
            };
            datZ.OnChange += DirectZ_OnChange;
            array.Add(datZ);
            DirectZ_OnChange(datZ.IndexValue);
        }

        /// <summary>
        /// Creates the full nine-entry property list for a new plane, keyed to Alpha1..Alpha9.
        /// After each entry is built, its handler runs with the starting index so view, color and
        /// rotation are set right away.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            array.Clear();
            var mats = new ElementDictionary
            {
                key = "Material",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = MaterialsCube.GetAllUVMappersName(),
                IndexValue = 1,
                keyCode = KeyCode.Alpha1
            };
            mats.OnChange += Mater_OnChange;
            // The initializer's IndexValue of 1 is replaced here by the material last chosen on
            // any plane; the static's default is 0.
            mats.IndexValue = oldMeterialSelected;
            array.Add(mats);
            Mater_OnChange(mats.IndexValue);
            var colors = new ElementDictionary
            {
                key = "Color",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "Red", "Green", "Blue", "Yellow", "Grey", "White" },
                IndexValue = 0,
                keyCode = KeyCode.Alpha2
            };
            colors.OnChange += Color_OnChange;
            // Likewise the color starts at the last color chosen on any plane, White on first use.
            colors.IndexValue = oldMeterialColorSelected;
            array.Add(colors);
            Color_OnChange(colors.IndexValue);

            var datX = new ElementDictionary
            {
                key = "Direction X",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = directionXOldGlobal,
                keyCode = KeyCode.Alpha3
            };
            datX.OnChange += DirectX_OnChange;
            array.Add(datX);
            DirectX_OnChange(datX.IndexValue);

            var datY = new ElementDictionary
            {
                key = "Direction Y",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = directionYOldGlobal,
                keyCode = KeyCode.Alpha4
            };
            datY.OnChange += DirectY_OnChange;
            array.Add(datY);
            DirectY_OnChange(datY.IndexValue);

            var datZ = new ElementDictionary
            {
                key = "Direction Z",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "0", "90", "180", "270" },
                IndexValue = directionZOldGlobal,
                keyCode = KeyCode.Alpha5
            };
            datZ.OnChange += DirectZ_OnChange;
            array.Add(datZ);
            DirectZ_OnChange(datZ.IndexValue);

            var scaX = new ElementDictionary
            {
                key = "Scale X",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "1", "2", "3", "4", "5" },
                IndexValue = oldScaleX,
                keyCode = KeyCode.Alpha6
            };
            scaX.OnChange += ScaleX_OnChange;
            array.Add(scaX);
            ScaleX_OnChange(scaX.IndexValue);

            var scaY = new ElementDictionary
            {
                key = "Scale Y",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = new List<string> { "1", "2", "3", "4", "5" },
                IndexValue = oldScaleY,
                keyCode = KeyCode.Alpha7,
            };
            scaY.OnChange += ScaleY_OnChange;
            array.Add(scaY);
            ScaleY_OnChange(scaY.IndexValue);

            var offset = new ElementDictionary
            {
                key = "Offset",
                typeElement = MainControllerConstructor.TypeElement.InputField,
                Value = "0",
                keyCode = KeyCode.Alpha8
            };
            offset.OnChange += Offset_OnChange;
            array.Add(offset);
            // The offset entry's starting text "0" parses to 0, so a new plane starts with no Y
            // offset.
            Offset_OnChange(offset.Value);

            var pivot = new ElementDictionary
            {
                key = "Pivot point",
                typeElement = MainControllerConstructor.TypeElement.DropDown,
                values = Enum.GetNames(typeof(PlanePivot)).ToList(),
                IndexValue = 0,
                keyCode = KeyCode.Alpha9,
            };
            pivot.OnChange += Pivot_OnChange;
            array.Add(pivot);
            Pivot_OnChange(pivot.IndexValue);
        }
        /// <summary>
        /// The X dropdown drives the Y Euler angle. The index is shifted by one and cast to
        /// Directions, and the switch maps dirNorth/dirEast/dirSouth/dirWest to 0/90/180/-90
        /// degrees; any other member leaves 0.
        /// </summary>
        private void DirectX_OnChange(object value)
        {
            direction = (Directions)((int)value + 1);
            directionXOld = (int)value;
            // Saving to the static makes the next new plane start with this rotation.
            directionXOldGlobal = directionXOld;
            int vecAddY = 0;
            switch (direction)
            {
                case Directions.dirNull:
                    break;
                case Directions.dirNorth:
                    vecAddY = 0;
                    break;
                case Directions.dirEast:
                    vecAddY = 90;
                    break;
                case Directions.dirSouth:
                    vecAddY = 180;
                    break;
                case Directions.dirWest:
                    vecAddY = -90;
                    break;
                case Directions.dirTop:
                    break;
                case Directions.dirBottom:
                    break;
            }

            // The other two axes are rebuilt from their stored indexes; e.g. Y index 1 and Z index
            // 2 give (90, angle, 180).
            transform.eulerAngles = new Vector3(directionYOld * 90, vecAddY, directionZOld * 90);
        }

        /// <summary>
        /// The Y dropdown drives the X Euler angle, through the same index-plus-one mapping to
        /// Directions.
        /// </summary>
        private void DirectY_OnChange(object value)
        {
            direction = (Directions)((int)value + 1);
            directionYOld = (int)value;
            directionYOldGlobal = directionYOld;
            int vecAddY = 0;
            switch (direction)
            {
                case Directions.dirNull:
                    break;
                case Directions.dirNorth:
                    vecAddY = 0;
                    break;
                case Directions.dirEast:
                    vecAddY = 90;
                    break;
                case Directions.dirSouth:
                    vecAddY = 180;
                    break;
                case Directions.dirWest:
                    vecAddY = -90;
                    break;
                case Directions.dirTop:
                    break;
                case Directions.dirBottom:
                    break;
            }
            // Y takes the X index times 90, so the X and Y entries stay on the same axes whichever
            // handler runs; e.g. X index 3 gives a Y angle of 270.
            transform.eulerAngles = new Vector3(vecAddY, directionXOld * 90, directionZOld * 90);

        }

        /// <summary>
        /// The Z dropdown drives the Z Euler angle. X and Y are rebuilt from their stored indexes
        /// times 90.
        /// </summary>
        private void DirectZ_OnChange(object value)
        {
            direction = (Directions)((int)value + 1);
            directionZOld = (int)value;
            directionZOldGlobal = directionZOld;
            int vecAddY = 0;
            switch (direction)
            {
                case Directions.dirNull:
                    break;
                case Directions.dirNorth:
                    vecAddY = 0;
                    break;
                case Directions.dirEast:
                    vecAddY = 90;
                    break;
                case Directions.dirSouth:
                    vecAddY = 180;
                    break;
                case Directions.dirWest:
                    vecAddY = -90;
                    break;
                case Directions.dirTop:
                    break;
                case Directions.dirBottom:
                    break;
            }
            transform.eulerAngles = new Vector3(directionYOld * 90, directionXOld * 90, vecAddY);

        }
        private void ScaleX_OnChange(object value)
        {
            // Indexes 0..4 become scales 1..5.
            GetView().SetScaleX((int)value + 1);
        }

        private void ScaleY_OnChange(object value)
        {
            GetView().SetScaleY((int)value + 1);
        }
        private void Offset_OnChange(object value)
        {
            // A value that is not a string throws in the cast; that and any exception from
            // SetYOffset is logged, not rethrown.
            try
            {
                float offset;
                // On a failed parse TryParse sets offset to 0, so unreadable text moves the plane
                // to a zero offset. Parsing follows the current culture, so "1.5" versus "1,5"
                // depends on it.
                if (float.TryParse((string)value, out offset))
                {

                }
                GetView().SetYOffset(offset);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        private void Pivot_OnChange(object pivot)
        {
            GetView().SetPivot((PlanePivot)pivot);
        }
        private PlaneController GetView()
        {
            // Fetches the PlaneController once and caches it, so handlers work even if _planeView
            // was never set.
            return _planeView ?? (_planeView = GetComponent<PlaneController>());
        }
        /// <summary>
        /// Records the color index, tints the first child renderer's material, and makes this the
        /// color for new planes and later material changes. Indexes 0..5 follow the color dropdown
        /// order; any other value tints White but is still stored.
        /// </summary>
        public void SetColor(int value)
        {
            int index = value;
            materialColor = index;
            Color color = Color.white;
            switch (index)
            {
                case 0:
                    color = Color.red;
                    break;
                case 1:
                    color = Color.green;
                    break;
                case 2:
                    color = Color.blue;
                    break;
                case 3:
                    color = Color.yellow;
                    break;
                case 4:
                    color = Color.grey;
                    break;
                case 5:
                    color = Color.white;
                    break;
            }
            // Renderer.material gives this renderer its own material instance, so the tint does
            // not reach other planes using the same material.
            GetComponentInChildren<Renderer>().material.color = color;
            oldMeterialColorSelected = materialColor;
        }

        /// <summary>
        /// Applies the UV mapper with this ID through the UVMaterialApplier the factory placed on
        /// the prefab, and remembers the ID for GetObjectMap and for the next new plane.
        /// </summary>
        public void SetMaterialCube(int value)
        {
            meterialID = value;
            var uv = MaterialsCube.GetUvMapperByID(value);
            var appl = GetComponentInChildren<UVMaterialApplier>();
            appl.ApplyUVMap(uv);
            oldMeterialSelected = meterialID;
        }
        private void Mater_OnChange(object value)
        {
            SetMaterialCube((int)value);
            // Repaints with the static last-chosen color, not this plane's materialColor; if
            // another plane was last set to Blue, changing material here tints this one Blue.
            SetColor(oldMeterialColorSelected);
        }

        private void Color_OnChange(object value)
        {
            SetColor((int)value);
        }


        /// <summary>
        /// The clone gets material, color, rotations and position through GetObjectMap. Scale,
        /// offset and pivot start from defaults, and its property list ends with only the five
        /// entries Initial(TPlane) builds.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            var result = FlatPlane.Initial(parent, GetPosition, primitiveName, GetObjectMap());
            return result;
        }
    }
}
