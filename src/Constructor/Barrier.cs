/*
 * Builds a barrier piece that can be raised or lowered, tinting each new barrier from a shared
 * static palette that ResetColors parses and GetNextColor steps through in order. Initial creates
 * the Unity objects, takes the next color and fills a two-entry property list (Name, Active).
 * Their OnChange callbacks rename the piece or move it between its up and down local positions.
 * GetObject saves the name and active state into a TBarrier, Initial(TBarrier) restores them, and
 * GetCloneObject copies a barrier through that same round trip.
 */
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

namespace Constructor
{
    public class Barrier : ConstructObject
    {
        /// <summary>
        /// Palette shared by all barriers; it stays null until ResetColors runs, so GetNextColor
        /// must not be called before that.
        /// </summary>
        private static List<Color> Colors;
        /// <summary>
        /// Running count of colors handed out; GetIDcolor wraps it into the palette range.
        /// </summary>
        private static int IndexCurColors = 0; 
        private Transform myTransform;
        private Color CurrentColor;
        private Vector3 upPos;
        private Vector3 downPos;
        private bool resetActive;
        private bool Active;
        /// <summary>
        /// Saved as "1" or "0" under Active; true keeps the barrier at upPos.
        /// </summary>
        public bool activeBarrier = true;
        
        /// <summary>
        /// Parses the palette string into colors and restarts the sequence at the first one.
        /// </summary>
        public static void ResetColors()
        {
            string ColorsStr = "0,255,0\r\n255,0,0\r\n255,255,0\r\n0,0,255\r\n255,0,255\r\n255,255,255\r\n0,255,255"+
            "\r\n0,125,0\r\n205,0,205\r\n0,205,205\r\n205,205,0\r\n217,188,74\r\n231,70,177\r\n78,186,159\r\n186,246,163" +
            "\r\n217,173,75\r\n74,142,173\r\n148,202,224\r\n234,142,78\r\n172,230,77\r\n238,113,107\r\n230,86,228" +
            "\r\n251,211,113\r\n83,113,250\r\n234,212,186\r\n249,157,160";
            
            // Splitting on '\n' leaves a trailing '\r' on every line but the last; float.Parse's
            // default style accepts it as trailing white space.
            string[] strs = ColorsStr.Split('\n');
            Colors = new List<Color>();
            foreach (var t in strs)
            {
                string[] cs = t.Split(',');
                // Each line holds 0 to 255 channel values; dividing by 255 maps them to Unity's 0
                // to 1 range.
                float r = (float.Parse(cs[0]) / 255.0f);
                float g = (float.Parse(cs[1]) / 255.0f);
                float b = (float.Parse(cs[2]) / 255.0f);
                
                Colors.Add(new Color(r, g, b));
            }
            
            IndexCurColors = 0;
        }
        
        /// <summary>
        /// Wraps an index into the palette; with 10 colors, index 23 becomes 3.
        /// </summary>
        static private int GetIDcolor(int colorID)
        {
            if(colorID >= Colors.Count)
            {
                colorID %= Colors.Count;
            }
            return colorID;
        }
        
        /// <summary>
        /// Returns the current palette color and advances the shared counter, so successive
        /// barriers get successive colors.
        /// </summary>
        static public Color GetNextColor()
        {
            Color newColor = Colors[GetIDcolor(Barrier.IndexCurColors)];
            Barrier.IndexCurColors++;
            return newColor;
        }
        
        /// <summary>
        /// Creates a holder object, loads the Barrier prefab under it at the origin, then
        /// positions, names and colors it and fills the property list. A given model then replaces
        /// the defaults.
        /// </summary>
        public static Barrier Initial(GameObject parent, Vector3 StartPosition, TBarrier model = null)
        {
            GameObject obj = new GameObject();
            Quaternion rot = Quaternion.Euler(0, 0, 0);
            
            GameObject newObj = Instantiate(Resources.Load("Barrier"), Vector3.zero, rot) as GameObject;
            
            newObj.transform.SetParent(obj.transform);
            newObj.transform.localPosition = new Vector3(0, 0, 0);
            newObj.transform.position = new Vector3(0, 0, 0);
            
            Barrier barrier = newObj.AddComponent<Barrier>();
            barrier.mainObject = obj;
            
            barrier.offsetX = 0.0f; 
            barrier.offsetY = 0.0f; 
            barrier.offsetZ = 0.0f; 
            
            barrier.typeObject = MainControllerConstructor.TypeObject.barrier;
            barrier.SetPosition(StartPosition);
            //уникальное имя
            barrier.nameObject = barrier.GetNewName("barrier");
            barrier.SetName(barrier.nameObject);
            
            // Each call uses up one palette color, clones included.
            Color _Color = GetNextColor();

            barrier.SetColor(_Color);

            // Local offsets of the mesh under its holder: raised at 0, lowered by 0.95 units.
            barrier.upPos = new Vector3(0,0,0);
            barrier.downPos =new Vector3(0,-0.95f,0);
            barrier.Action(true);
            
            // InitialDictionary ends by calling Activate_OnChange(true), so a new barrier starts
            // raised.
            barrier.InitialDictionary();
            if (model != null)
            {
                barrier.Initial(model);
            }
                
            return barrier;
        }

        /// <summary>
        /// Stores the tint and applies it to the mesh renderer.
        /// </summary>
        public void SetColor(Color _Color )
        {
            CurrentColor = _Color;            
            // Renderer.material gives this renderer its own material instance, so the tint stays
            // on this barrier only.
            transform.GetComponent<MeshRenderer>().material.color = CurrentColor;
        }

        /// <summary>
        /// Moves the mesh to upPos when act is true and to downPos when it is false.
        /// </summary>
        public void Action(bool act)
        {
            resetActive = act;
            if (act == false)
            {
                transform.localPosition = downPos;
            }
            else
            {
                transform.localPosition = upPos;
            }
        }


        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        /// <summary>
        /// Saves the name, grid cell (center position minus 0.5, truncated) and the active flag as
        /// "1" or "0".
        /// </summary>
        public override TGameObject GetObject()
        {
            TBarrier gameOject = new TBarrier();

            foreach (ElementDictionary item in array)
            {
                if (item.key == "Name")
                {
                    gameOject.Name = item.Value;
                    break;
                }
            }

            gameOject.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            gameOject.StartProperties =
                new Dictionary<string, string>()
                {
                    {"Name", gameOject.Name},
                    {"Active", activeBarrier == false? "0":"1"}
                };
            return gameOject;
        }

        /// <summary>
        /// Restores a barrier from a saved TBarrier; the indexer throws if Active is missing, and
        /// any value other than "1" loads as inactive.
        /// </summary>
        public void Initial(TBarrier model)
        {
            typeObject = MainControllerConstructor.TypeObject.barrier;
            nameObject = model.Name;
            activeBarrier = model.StartProperties["Active"] == "1";       
            SetPosition(new Vector3(
                                        model.StartPosition.x+0.5f,
                                        model.StartPosition.y+0.5f,
                                        model.StartPosition.z+0.5f
                                    ));
            
            array = new List<ElementDictionary>();
            ElementDictionary ed = new ElementDictionary()  { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = nameObject, keyCode = KeyCode.Alpha1 };
            ed.OnChange += Name_OnChange;
            array.Add( ed );
            
            SetName(nameObject );
            
            ElementDictionary ed2 = new ElementDictionary()  { key = "Active", typeElement = MainControllerConstructor.TypeElement.Toggle,
                                                IsOn = activeBarrier, keyToggle = "Active", nameToggle = "Активен / Не активен",
                                                keyCode = KeyCode.Alpha2 };
            ed2.OnChange += Activate_OnChange;
            array.Add( ed2 );
            
            // Applies the loaded state so the mesh height matches the toggle.
            Activate_OnChange(activeBarrier);
            
        }
        
        void Name_OnChange(object value)
        {
            nameObject = value as string;
            SetName( value as string);
        }

        /// <summary>
        /// Builds the default list: the Name field and an Active toggle that starts on.
        /// </summary>
        public void InitialDictionary()
        {
            array = new List<ElementDictionary>();
            ElementDictionary ed = new ElementDictionary()  { key = "Name", typeElement = MainControllerConstructor.TypeElement.InputField,
                                                Value = nameObject, keyCode = KeyCode.Alpha1 };
            ed.OnChange += Name_OnChange;
            array.Add( ed );
            // Pushes the current name through the callback so nameObject and the displayed label
            // agree.
            Name_OnChange(nameObject);
            
            ElementDictionary ed2 = new ElementDictionary()  { key = "Active", typeElement = MainControllerConstructor.TypeElement.Toggle,
                                                IsOn = true, keyToggle = "Active", nameToggle = "Активен / Не активен",
                                                keyCode = KeyCode.Alpha2 };
            ed2.OnChange += Activate_OnChange;
            array.Add( ed2 );
            
            Activate_OnChange(true);
        }

        /// <summary>
        /// The boxed value must be a bool; the flag is stored first so GetObject saves the state
        /// shown.
        /// </summary>
        void Activate_OnChange(object value)
        {
            activeBarrier = (bool)value;
            Action(activeBarrier);
        }

        /// <summary>
        /// Copies this barrier through GetObject and Initial with "Clone" added to the name; the
        /// clone takes a fresh palette color rather than this one.
        /// </summary>
        public override ConstructObject GetCloneObject(GameObject parent)
        {
            TBarrier gameOject = (GetObject() as TBarrier);
            gameOject.Name = gameOject.Name + "Clone";
            Barrier barrier = Barrier.Initial(parent, GetPosition, gameOject);
            return barrier;
        }
        
    }

}
