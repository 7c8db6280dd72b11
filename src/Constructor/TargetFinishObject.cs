/*
 * Creates a target cone for a finish point and attaches this component to the cone instance under
 * a new wrapper object. Only cones created with targetMain are recoloured, and red is used when no
 * colour is passed. The element list stays empty, so the marker has no editable properties, and
 * cloning yields null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class TargetFinishObject : ConstructObject
    {
        public TargetFinishObject()
        {

        }

        public static TargetFinishObject Initial(GameObject parent, Vector3 StartPosition, bool targetMain = false, Color color = new Color())
        {
            GameObject main = new GameObject();
            // The wrapper's name and starting local position take StartPosition's components in Y,
            // Z, X order.
            main.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            main.name = "TargetFinish: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            Quaternion q = Quaternion.Euler(0, 0, 0);
            GameObject rotating = Instantiate(Resources.Load("TargetCone"), StartPosition, q) as GameObject;
            rotating.transform.SetParent(main.transform);
            rotating.transform.localPosition = new Vector3(0, 0, 0);
            if (targetMain)
            {
                // new Color() is the default argument with all channels zero, so an omitted
                // colour, or an explicitly passed transparent black, becomes red.
                if (color == new Color())
                {
                    color = Color.red;
                }
                rotating.GetComponentInChildren<MeshRenderer>().material.color = color;
            }
            TargetFinishObject drawingObject = rotating.AddComponent<TargetFinishObject>();
            drawingObject.mainObject = main;

            drawingObject.offsetX = 0;
            drawingObject.offsetY = 0;
            drawingObject.offsetZ = 0;

            drawingObject.typeObject = MainControllerConstructor.TypeObject.targetFinish;

            drawingObject.nameObject = drawingObject.GetNewName("targetFinish");
            drawingObject.SetPosition(StartPosition);

            // An empty list rather than null, so code that walks array finds no properties instead
            // of failing.
            drawingObject.array = new List<ElementDictionary>();
            return drawingObject;
        }

        public override void DestroyConstructObject()
        {
            base.DestroyConstructObject();
        }

        public override ConstructObject GetCloneObject(GameObject parent)
        {
            // No copy is made; callers receive null.
            return null;
        }
    }
}
