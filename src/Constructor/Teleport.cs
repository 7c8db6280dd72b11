/*
 * Places teleports in the constructor scene, gives each one a colour from a shared palette, and
 * converts them to and from a TTeleport model. ResetColors parses the palette and rewinds the
 * index, and every Initial call then takes the next colour, wrapping round once the palette is
 * used up. Each teleport has two editor elements: a drop-down of teleports and an Active toggle.
 * The drop-down's OnChange handler sets associatedObjectName, which GetObject saves as
 * MasNameTeleport. GetObject reads the toggle's state back out of array. Cloning saves through
 * GetObject and rebuilds through Initial with that model.
 */
using GalbeVia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Constructor
{
    public class Teleport : ConstructObject
    {
        /// <summary>
        /// Palette shared by all teleports; it stays null until ResetColors runs, so GetNextColor
        /// depends on that call coming first.
        /// </summary>
        private static List<Color> Colors;
        /// <summary>
        /// Count of colours handed out since the last reset; it only grows, and GetIDcolor folds it
        /// into the palette's range.
        /// </summary>
        private static int IndexCurColors;
        public Color CurrentColor;
        private ElementDictionary associatedObjectNameElement;
        private int indexAssociatedObject;
        /// <summary>
        /// Link target name; "Пусто" means unlinked and makes IsFull fail.
        /// </summary>
        private string associatedObjectName = "Пусто";

        public Teleport()
        {
        }
        public static void ResetColors()
        {
            // One "R,G,B" triplet per line with channels from 0 to 255, 26 entries in all. The
            // last entry has no line break, so the split produces no empty entry.
            string source = 
                "0,255,0\r\n" +
                "255,0,0\r\n" +
                "255,255,0\r\n" +
                "0,0,255\r\n" +
                "255,0,255\r\n" +
                "255,255,255\r\n" +
                "0,255,255\r\n" + 
                "0,125,0\r\n" +
                "205,0,205\r\n"+
                "0,205,205\r\n" +
                "205,205,0\r\n" +

                "217,188,74\r\n" +            /*песочный*/
                "231,70,177\r\n" +            /*светло фиолетовый*/
                "78,186,159\r\n" + 		    /*темный берюзовый*/
                "186,246,163\r\n" +		    /*салатовый*/
                "217,173,75\r\n" +	        /*песочный тёмный*/
                "74,142,173\r\n" +	        /*светло тогубой*/
                "148,202,224\r\n" +	        /*холодный синий*/
                "234,142,78\r\n" +	        /*жёлто-красный*/
                "172,230,77\r\n" +	        /*зелёный*/
                "238,113,107\r\n" +	        /*красный*/
                "230,86,228\r\n" +	        /*фиолетовый*/
                "251,211,113\r\n" +	        /*жёлтый*/
                "83,113,250\r\n" +	        /*синий*/
                "234,212,186\r\n" +	        /*брежовый*/
                "249,157,160" ;            /*сьветло-розовый*/

            // Splitting on '\n' leaves a trailing '\r' on every line but the last. It stays on the
            // blue channel, and float.Parse accepts it as trailing white space.
            string[] strColors = source.Split(new char[] { '\n' });

            Colors = new List<Color>();
            foreach (string item in strColors)
            {
                string[] colorStr = item.Split(new char[] { ',' });
                // Dividing by 255 maps each channel into Unity's 0–1 range, e.g. 255 → 1.0.
                float R = float.Parse(colorStr[0])/255.0f;
                float G = float.Parse(colorStr[1]) / 255.0f;
                float B = float.Parse(colorStr[2]) / 255.0f;
                Colors.Add(new Color(R, G, B));
            }
            // Rewinding the index makes the next teleport start again from the first colour.
            IndexCurColors = 0;
        }

        private static int GetIDcolor(int colorID)
        {
            // With 26 colours, index 26 maps to 0 and index 27 maps to 1, so the palette repeats.
            if (colorID >= Colors.Count)//обнуление, чтобы проверить все цвета
            {
                colorID = colorID % Colors.Count;
            }
            return colorID;
        }

        public static Color GetNextColor()
        {
            // Reads with the folded index but advances the raw counter, so consecutive calls step
            // through every colour in order.
            Color result = Colors[GetIDcolor(IndexCurColors)];
            IndexCurColors++;
            return result;
        }
        
        /// <summary>
        /// Метод для инициализации обьекта (Телепорт)
        /// </summary>
        /// <param name="parent">Родительский обьект</param>
        /// <param name="StartPosition">Стартовая позиция</param>
        public static Teleport Initial(GameObject parent, Vector3 StartPosition, TTeleport model = null)
        {
            GameObject main = new GameObject();
            // The teleporter prefab is turned −90° about X, whereas the switch and trap use no
            // rotation.
            Quaternion q = Quaternion.Euler(-90, 0, 0);
            GameObject rotating = Instantiate(Resources.Load("Teleporter"), StartPosition, q) as GameObject;
            rotating.transform.SetParent(main.transform);
            rotating.transform.localPosition = new Vector3(0, -0.5f, 0);
            Teleport drawingObject = rotating.AddComponent<Teleport>();
            drawingObject.mainObject = main;

            drawingObject.offsetX = 0;
            drawingObject.offsetY = 0;
            drawingObject.offsetZ = 0;

            drawingObject.typeObject = MainControllerConstructor.TypeObject.teleport;
           
            drawingObject.SetPosition(StartPosition);
            drawingObject.nameObject = drawingObject.GetNewName("Teleport");
            // New teleports start with the "Пусто" link, so IsFull flags them until a link is chosen.
            drawingObject.associatedObjectName = "Пусто";

            drawingObject.SetName(drawingObject.nameObject);
            // Every new teleport takes one palette colour, including clones and teleports loaded
            // from a model, because Initial(model) does not touch the colour.
            Color col = GetNextColor();
            drawingObject.SetColor(col);
            // Default elements are built first; a model, if given, then replaces them.
            drawingObject.InitialDictionary();
            if (model != null)
            {
                drawingObject.Initial(model);
            }
            return drawingObject;
        }

        public void SetColor(Color _Color)
        {
            CurrentColor = _Color;
            // Sets the colour on this instance's material, while CurrentColor keeps the value
            // readable from outside.
            GetComponent<MeshRenderer>().material.color = CurrentColor;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        public override TGameObject GetObject()
        {
            TTeleport t = new TTeleport();
            t.Name = nameObject;
            // The saved cell is the position minus half a unit, truncated to int (x 3.5 → 3);
            // Initial(model) adds the half back.
            t.StartPosition = new Position((int)(position.x - 0.5f), (int)(position.y - 0.5f), (int)(position.z - 0.5f));
            // Stays "1" when no Active element exists; if there were several, the last one in
            // array would decide.
            string isActive = "1";
            foreach(var item in array)
            {
                if(item.key == "Active")
                {
                    if (!item.IsOn)
                    {
                        isActive = "0";
                    }
                    else
                    {
                        isActive = "1";
                    }
                }
            }
            // Direction is always written as "0", and the link is stored under MasNameTeleport,
            // the key Initial(model) reads back.
            t.StartProperties = new Dictionary<string, string>
            {
                {"Name", nameObject },
                {"Direction", "0" },
                {"MasNameTeleport", associatedObjectName },
                {"Active", isActive }
            };
            return t;
        }
               
        public void Initial(TTeleport model)
        {
            typeObject = MainControllerConstructor.TypeObject.teleport;
            nameObject = model.Name;
            SetName(model.Name);
            SetPosition(new Vector3(model.StartPosition.x + 0.5f, model.StartPosition.y + 0.5f, model.StartPosition.z + 0.5f));
            // A fresh list replaces the defaults from InitialDictionary, so the drop-down starts
            // on the model's link through _nameAssociatedObject.
            array = new List<ElementDictionary>();
            associatedObjectName = model.StartProperties["MasNameTeleport"];

            associatedObjectNameElement = new ElementDictionary
            {
                key = "MasNameTeleport",
                typeElement = MainControllerConstructor.TypeElement.DropDownTypes,
                typeObjects = new List<MainControllerConstructor.TypeObject>
                {
                    MainControllerConstructor.TypeObject.teleport
                },
                _nameAssociatedObject = associatedObjectName,
                keyCode = KeyCode.Alpha1
            };
            array.Add(associatedObjectNameElement);
            // This subscription keeps associatedObjectName in step with later drop-down choices;
            // GetObject saves that field, not the element.
            associatedObjectNameElement.OnChange += AssociatedObjectName_OnChange;
            bool isActive = true;
            // Active is optional in the model: a missing key means active, and a present key means
            // active only for exactly "1".
            if (model.StartProperties.ContainsKey("Active"))
                isActive = model.StartProperties["Active"] == "1";
            array.Add(new ElementDictionary()
            {
                key = "Active",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = isActive,
                nameToggle = "Активен"
            });
        }

        /// <summary>
        /// Метод для инициализации Параметров обьекта
        /// </summary>
        public void InitialDictionary()
        {
            // Default list for a new teleport: a drop-down limited to teleports with no
            // preselected name, plus an Active toggle that starts on.
            array = new List<ElementDictionary>();

            associatedObjectNameElement = new ElementDictionary
            {
                key = "MasNameTeleport",
                typeElement = MainControllerConstructor.TypeElement.DropDownTypes,
                typeObjects = new List<MainControllerConstructor.TypeObject>
                {
                    MainControllerConstructor.TypeObject.teleport
                },
                keyCode = KeyCode.Alpha1
            };
            array.Add(associatedObjectNameElement);
            associatedObjectNameElement.OnChange += AssociatedObjectName_OnChange;

            array.Add(new ElementDictionary()
            {
                key = "Active",
                typeElement = MainControllerConstructor.TypeElement.Toggle,
                IsOn = true,
                nameToggle = "Активен"
            });
        }

        private void SetAssociatedObjectName(string _name)
        {
            associatedObjectName = _name;
        }

        private void AssociatedObjectName_OnChange(object value)
        {
            SetAssociatedObjectName(value as string);
        }
       
        public override bool IsFull()
        {
            bool b = true;
            List<string> errors = new List<string>();
            // Fails only for an unlinked teleport and adds one error naming it; the Active toggle
            // is not checked.
            if (associatedObjectName == "Пусто")
            {
                b = false;
                errors.Add(nameObject + ": Связаный телепорт не указан");
            }
            if (!b)
            {
                foreach (string error in errors)
                {
                    MainControllerConstructor.AddErrorText(error);
                }
            }
            

            return b;
        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // The copy comes from the saved model with "Clone" appended to the name; the clone
            // also takes a fresh palette colour inside Initial.
            TTeleport tTeleport = GetObject() as TTeleport;
            tTeleport.Name += "Clone";
            Teleport teleport = Initial(parent, GetPosition, tTeleport);
            return teleport;
        }
    }
}
