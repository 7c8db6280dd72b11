/*
 * Builds and edits one wall block on a grid, with six faces that can each be switched on or off
 * and given a material by name. Initial instantiates the "Wall" prefab, attaches six trigger
 * panels that point one unit past each face, and builds the editor's list of toggles and
 * dropdowns. Each change runs a handler that updates the WallController visuals, the directions
 * and materials dictionaries, and static fields shared by all walls. The static fields carry the
 * last chosen settings over to the next wall created. GetObjectMap and Initial(TWall) convert
 * between this block and a TWall record, so cloning works by exporting and rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

namespace Constructor
{
    public class Wall : ConstructObject
    {
        public WallController controller;

        public string material;

        /// <summary>
        /// Material index per face, shared by all walls so a new wall starts with the last choices.
        /// Index 8 is the starting choice before any edit, and a face loaded as inactive gets 0.
        /// </summary>
        private static int oldMeterialSelected_N = 8;
        private static int oldMeterialSelected_W = 8;
        private static int oldMeterialSelected_E = 8;
        private static int oldMeterialSelected_S = 8;
        private static int oldMeterialSelected_U = 8;
        private static int oldMeterialSelected_D = 8;

        /// <summary>
        /// Starting face states are the four sides on and top and bottom off. Every toggle handler
        /// overwrites its own entry.
        /// </summary>
        private static bool oldActiveSelected_N = true;
        private static bool oldActiveSelected_W = true;
        private static bool oldActiveSelected_E = true;
        private static bool oldActiveSelected_S = true;
        private static bool oldActiveSelected_U = false;
        private static bool oldActiveSelected_D = false;

        /// <summary>
        /// GetObjectMap reads this to decide which faces are exported. The toggle handlers keep it
        /// in step with the *_Active fields.
        /// </summary>
        public Dictionary<Directions, bool> directions = new Dictionary<Directions, bool>()
        {
            {Directions.dirNorth,true },
            {Directions.dirWest,true },
            {Directions.dirEast,true },
            {Directions.dirSouth,true },
            {Directions.dirTop,true },
            {Directions.dirBottom,true },
        };
        public bool N_Active;
        public bool S_Active;
        public bool E_Active;
        public bool W_Active;
        public bool U_Active;
        public bool D_Active;
        public string N_Material;
        public string S_Material;
        public string E_Material;
        public string W_Material;
        public string U_Material;
        public string D_Material;
        /// <summary>
        /// Material name per face. The entries stay empty until InitialDictionary runs each
        /// material handler.
        /// </summary>
        public Dictionary<Directions, string> materials = new Dictionary<Directions, string>()
        {
            {Directions.dirNorth,string.Empty },
            {Directions.dirSouth,string.Empty },
            {Directions.dirWest,string.Empty },
            {Directions.dirEast,string.Empty },
            {Directions.dirTop,string.Empty },
            {Directions.dirBottom,string.Empty },
        };

        public static Wall Initial(GameObject parent, Vector3 StartPosition, TCube model = null)
        {
            GameObject wall = Instantiate(Resources.Load("Wall"), StartPosition, Quaternion.identity) as GameObject;
            wall.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            wall.name = "Wall: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            wall.transform.SetParent(parent.transform);
            // After parenting, the local position is reset to the origin, and the block's
            // placement is then handed to SetPosition.
            wall.transform.localPosition = new Vector3(0, 0, 0);
            Wall wallInstance = wall.AddComponent<Wall>();
            wallInstance.mainObject = wall;

            wallInstance.offsetX = 0;
            wallInstance.offsetY = 0;
            wallInstance.offsetZ = 0;

            wallInstance.typeAdding = MainControllerConstructor.TypeAddMode.relief;
            wallInstance.SetPosition(StartPosition);

            // Each panel sits at the centre of one face, ±0.5 on a local axis, and is rotated to
            // face outward. Its offset is a unit step along StartPosition's axes, where local x
            // matches y, local y matches z and local z matches x. So the north panel at local
            // x+0.5 steps +1 in y, and the east panel at local z+0.5 steps +1 in x.
            TriggerPanelController panelN = TriggerPanelController.GetInstance(wall,
                new Vector3(0.5f, 0f, 0f),
                Vector3.zero, StartPosition, new Vector3(0f, 1f, 0f), wallInstance);

            TriggerPanelController panelS = TriggerPanelController.GetInstance(wall,
                new Vector3(-0.5f, 0f, 0f),
                new Vector3(0, 180, 0), StartPosition, new Vector3(0f, -1f, 0f), wallInstance);

            TriggerPanelController panelE = TriggerPanelController.GetInstance(wall,
                new Vector3(0, 0, 0.5f),
                new Vector3(0, -90, 0), StartPosition, new Vector3(1, 0f, 0f), wallInstance);

            TriggerPanelController panelW = TriggerPanelController.GetInstance(wall,
                new Vector3(0, 0f, -0.5f),
                new Vector3(0, 90, 0), StartPosition, new Vector3(-1f, 0f, 0f), wallInstance);

            TriggerPanelController panelU = TriggerPanelController.GetInstance(wall,
                new Vector3(0, 0.5f, 0),
                new Vector3(0, 0, 90), StartPosition, new Vector3(0f, 0f, 1f), wallInstance);

            TriggerPanelController panelD = TriggerPanelController.GetInstance(wall,
                new Vector3(0, -0.5f, 0f),
                new Vector3(0, 0f, -90), StartPosition, new Vector3(0f, 0f, -1f), wallInstance);

            // Stored in N, S, E, W, U, D order.
            wallInstance.triggers = new List<TriggerPanelController>() { panelN, panelS, panelE, panelW, panelU, panelD };
            // The controller must be assigned before InitialDictionary, because every handler it
            // calls forwards to controller.
            wallInstance.controller = wall.GetComponent<WallController>();
            wallInstance.InitialDictionary();

            // With a model, Initial(TWall) overwrites the shared settings and rebuilds the element
            // list, so the list built just above is replaced.
            if (model != null)
            {
                wallInstance.Initial(model as TWall);
            }

            return wallInstance;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Exports only faces whose directions entry is true, each paired with its current material
        /// name. Positions are kept at cell centres, so 0.5 is subtracted and the result truncated:
        /// (2.5,3.5,0.5) becomes cell (2,3,0).
        /// </summary>
        public override TCube GetObjectMap()
        {

            List<KeyValuePair<Directions, string>> access = new List<KeyValuePair<Directions, string>>();
            foreach (var dir in directions)
            {
                if (dir.Value == true)
                {
                    access.Add(new KeyValuePair<Directions, string>(dir.Key, this.materials[dir.Key]));
                }
            }


            TWall current = new TWall(new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f)), access);
            return current;
        }

        /// <summary>
        /// Works as the inverse of GetObjectMap, so cell (2,3,0) is placed at (2.5,3.5,0.5). A face
        /// is active when the model reports no access transition for it. Only active faces look up
        /// their material index by name, and inactive faces store 0. The results go into the shared
        /// static fields, which InitialDictionary then applies to this wall and its UI elements.
        /// </summary>
        public void Initial(TWall model)
        {
            SetPosition(new Vector3(model.CurPosition.x + 0.5f,
                     model.CurPosition.y + 0.5f,
                     model.CurPosition.z + 0.5f));

            oldActiveSelected_N = !model.IsAccessTransition(Directions.dirNorth);
            oldActiveSelected_E = !model.IsAccessTransition(Directions.dirEast);
            oldActiveSelected_W = !model.IsAccessTransition(Directions.dirWest);
            oldActiveSelected_S = !model.IsAccessTransition(Directions.dirSouth);
            oldActiveSelected_U = !model.IsAccessTransition(Directions.dirTop);
            oldActiveSelected_D = !model.IsAccessTransition(Directions.dirBottom);

            if (oldActiveSelected_N)
            {
                oldMeterialSelected_N = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirNorth));
            }
            else
            {
                oldMeterialSelected_N = 0;
            }
            if (oldActiveSelected_S)
            {
                oldMeterialSelected_S = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirSouth));
            }
            else
            {
                oldMeterialSelected_S = 0;
            }
            if (oldActiveSelected_W)
            {
                oldMeterialSelected_W = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirWest));
            }
            else
            {
                oldMeterialSelected_W = 0;
            }
            if (oldActiveSelected_E)
            {
                oldMeterialSelected_E = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirEast));
            }
            else
            {
                oldMeterialSelected_E = 0;
            }
            if (oldActiveSelected_U)
            {
                oldMeterialSelected_U = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirTop));
            }
            else
            {
                oldMeterialSelected_U = 0;
            }
            if (oldActiveSelected_D)
            {
                oldMeterialSelected_D = MaterialsCube.GetUVMapperIDByName(model.GetMaterial(Directions.dirBottom));
            }
            else
            {
                oldMeterialSelected_D = 0;
            }

            InitialDictionary();



        }

        /// <summary>
        /// Rebuilds the element list in the order N, E, W, S, U, D, with a toggle and then a
        /// material dropdown for each face. The shortcut keys are 1–4 for the side toggles, 5–8 for
        /// side materials, 9 and 0 for the top, and Equals and Plus for the bottom. Each element is
        /// seeded from the shared static fields, and its handler is called once straight away, so
        /// the visuals and dictionaries match the shown values without waiting for input.
        /// </summary>
        public void InitialDictionary()
        {
            this.array = new List<ElementDictionary>();
            ConstructObject.ElementDictionary elementDict;

            //North
            elementDict = new ElementDictionary { key = "N", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "North Active", keyCode = KeyCode.Alpha1 };
            elementDict.OnChange += new MethodContainer(N_WallActive_OnChange);
            // Overrides the true set in the initializer with the remembered state.
            elementDict.IsOn = oldActiveSelected_N;
            this.N_WallActive_OnChange(oldActiveSelected_N);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "North Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha5 };
            elementDict.OnChange += new MethodContainer(N_Wall_Material_OnChange);
            // The dropdown index is the same number that the handler passes to
            // MaterialsCube.GetUVMapperNameByID.
            elementDict.IndexValue = oldMeterialSelected_N;
            this.array.Add(elementDict);
            N_Wall_Material_OnChange(elementDict.IndexValue);

            //East
            elementDict = new ElementDictionary { key = "E", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "East Active", keyCode = KeyCode.Alpha2 };
            elementDict.OnChange += new MethodContainer(E_WallActive_OnChange);
            elementDict.IsOn = oldActiveSelected_E;
            this.E_WallActive_OnChange(oldActiveSelected_E);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "East Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha6 };
            elementDict.OnChange += new MethodContainer(E_Wall_Material_OnChange);
            elementDict.IndexValue = oldMeterialSelected_E;
            this.array.Add(elementDict);
            E_Wall_Material_OnChange(elementDict.IndexValue);

            //West
            elementDict = new ElementDictionary { key = "W", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "West Active", keyCode = KeyCode.Alpha3 };
            elementDict.OnChange += new MethodContainer(W_WallActive_OnChange);
            elementDict.IsOn = oldActiveSelected_W;
            this.W_WallActive_OnChange(oldActiveSelected_W);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "West Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha7 };
            elementDict.OnChange += new MethodContainer(W_Wall_Material_OnChange);
            elementDict.IndexValue = oldMeterialSelected_W;
            this.array.Add(elementDict);
            W_Wall_Material_OnChange(elementDict.IndexValue);

            //South
            elementDict = new ElementDictionary { key = "S", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "South Active", keyCode = KeyCode.Alpha4 };
            elementDict.OnChange += new MethodContainer(S_WallActive_OnChange);
            elementDict.IsOn = oldActiveSelected_S;
            this.S_WallActive_OnChange(oldActiveSelected_S);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "South Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha8 };
            elementDict.OnChange += new MethodContainer(S_Wall_Material_OnChange);
            elementDict.IndexValue = oldMeterialSelected_S;
            this.array.Add(elementDict);
            S_Wall_Material_OnChange(elementDict.IndexValue);

            //Up
            elementDict = new ElementDictionary { key = "U", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "Up Active", keyCode = KeyCode.Alpha9 };
            elementDict.OnChange += new MethodContainer(U_WallActive_OnChange);
            elementDict.IsOn = oldActiveSelected_U;
            this.U_WallActive_OnChange(oldActiveSelected_U);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "Up Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Alpha0 };
            elementDict.OnChange += new MethodContainer(U_Wall_Material_OnChange);
            elementDict.IndexValue = oldMeterialSelected_U;
            this.array.Add(elementDict);
            U_Wall_Material_OnChange(elementDict.IndexValue);

            //Down
            elementDict = new ElementDictionary { key = "D", typeElement = MainControllerConstructor.TypeElement.Toggle, IsOn = true, keyToggle = "0", nameToggle = "Down Active", keyCode = KeyCode.Equals };
            elementDict.OnChange += new MethodContainer(D_WallActive_OnChange);
            elementDict.IsOn = oldActiveSelected_D;
            this.D_WallActive_OnChange(oldActiveSelected_D);
            this.array.Add(elementDict);

            elementDict = new ElementDictionary { key = "Down Material", typeElement = MainControllerConstructor.TypeElement.DropDown, values = MaterialsCube.GetAllUVMappersName(), keyCode = KeyCode.Plus };
            elementDict.OnChange += new MethodContainer(D_Wall_Material_OnChange);
            elementDict.IndexValue = oldMeterialSelected_D;
            this.array.Add(elementDict);
            D_Wall_Material_OnChange(elementDict.IndexValue);
        }

        /// <summary>
        /// Changes one face's state directly; dirNull and any unlisted value do nothing.
        /// </summary>
        public void SetActiveWalls(Directions dir, bool active)
        {
            switch (dir)
            {
                case Directions.dirNull:
                    break;
                case Directions.dirNorth:
                    N_WallActive_OnChange(active);
                    break;
                case Directions.dirEast:
                    E_WallActive_OnChange(active);
                    break;
                case Directions.dirSouth:
                    S_WallActive_OnChange(active);
                    break;
                case Directions.dirWest:
                    W_WallActive_OnChange(active);
                    break;
                case Directions.dirTop:
                    U_WallActive_OnChange(active);
                    break;
                case Directions.dirBottom:
                    D_WallActive_OnChange(active);
                    break;
                default:
                    break;
            }
        }

        #region OnChange

        /// <summary>
        /// Every toggle handler follows the same four steps. It stores the flag, shows or hides
        /// that face through the controller, records the flag in directions for export, and
        /// remembers it in the shared static for the next wall.
        /// </summary>
        private void N_WallActive_OnChange(object value)
        {
            N_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirNorth, N_Active);
            directions[Directions.dirNorth] = this.N_Active;
            oldActiveSelected_N = N_Active;
        }

        private void S_WallActive_OnChange(object value)
        {
            S_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirSouth, S_Active);
            directions[Directions.dirSouth] = this.S_Active;
            oldActiveSelected_S = S_Active;
        }

        private void W_WallActive_OnChange(object value)
        {
            W_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirWest, W_Active);
            directions[Directions.dirWest] = this.W_Active;
            oldActiveSelected_W = W_Active;
        }

        private void E_WallActive_OnChange(object value)
        {
            E_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirEast, E_Active);
            directions[Directions.dirEast] = this.E_Active;
            oldActiveSelected_E = E_Active;
        }
        private void U_WallActive_OnChange(object value)
        {
            U_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirTop, U_Active);
            directions[Directions.dirTop] = this.U_Active;
            oldActiveSelected_U = U_Active;
        }

        private void D_WallActive_OnChange(object value)
        {
            D_Active = (bool)value;
            controller.SetActiveWalls(Directions.dirBottom, D_Active);
            directions[Directions.dirBottom] = this.D_Active;
            oldActiveSelected_D = D_Active;
        }

        /// <summary>
        /// Every material handler receives a dropdown index and resolves it to a name. It applies
        /// the name to the face, records the name for export, and remembers the index for the next
        /// wall.
        /// </summary>
        private void N_Wall_Material_OnChange(object value)
        {
            N_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirNorth, N_Material);
            this.materials[Directions.dirNorth] = this.N_Material;
            oldMeterialSelected_N = (int)value;
        }

        private void S_Wall_Material_OnChange(object value)
        {
            S_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirSouth, S_Material);
            this.materials[Directions.dirSouth] = this.S_Material;
            oldMeterialSelected_S = (int)value;
        }

        private void W_Wall_Material_OnChange(object value)
        {
            W_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirWest, W_Material);
            this.materials[Directions.dirWest] = this.W_Material;
            oldMeterialSelected_W = (int)value;
        }

        private void E_Wall_Material_OnChange(object value)
        {
            E_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirEast, E_Material);
            this.materials[Directions.dirEast] = this.E_Material;
            oldMeterialSelected_E = (int)value;
        }
        private void U_Wall_Material_OnChange(object value)
        {
            U_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirTop, U_Material);
            this.materials[Directions.dirTop] = this.U_Material;
            oldMeterialSelected_U = (int)value;
        }
        private void D_Wall_Material_OnChange(object value)
        {
            D_Material = MaterialsCube.GetUVMapperNameByID((int)value);
            controller.SetMaterial(Directions.dirBottom, D_Material);
            this.materials[Directions.dirBottom] = this.D_Material;
            oldMeterialSelected_D = (int)value;
        }



        #endregion

        /// <summary>
        /// Clones by exporting this wall to a TWall and rebuilding from it at the same position.
        /// This also sets the shared static fields to this wall's settings.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            Wall newObject = Wall.Initial(parent, this.GetPosition, this.GetObjectMap());
            return newObject;
        }

    }
}
