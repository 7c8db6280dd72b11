/*
 * Creates a target cone for the finish-parameters marker and attaches this component to the cone
 * instance under a new wrapper object. The cone is painted cyan, which sets it apart from the
 * finish and start cones. Its element list is empty, so it has no editable properties, and cloning
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class TargetFinishObjectParams : ConstructObject
    {
        public TargetFinishObjectParams()
        {

        }

        public static TargetFinishObjectParams Initial(GameObject parent, Vector3 StartPosition, bool targetMain = false, Color color = new Color())
        {
            GameObject main = new GameObject();
            // The wrapper's name and starting local position use StartPosition's components in Y,
            // Z, X order.
            main.transform.localPosition = new Vector3(StartPosition.y, StartPosition.z, StartPosition.x);
            main.name = "TargetFinishParams: Z:" + StartPosition.z + "; Y:" + StartPosition.y + "; X: " + StartPosition.x;
            Quaternion q = Quaternion.Euler(0, 0, 0);
            GameObject rotating = Instantiate(Resources.Load("TargetCone"), StartPosition, q) as GameObject;
            rotating.transform.SetParent(main.transform);
            rotating.transform.localPosition = new Vector3(0, 0, 0);
            // The colour is fixed; the targetMain and color arguments do not change it.
            rotating.GetComponentInChildren<MeshRenderer>().material.color = Color.cyan;
            TargetFinishObjectParams drawingObject = rotating.AddComponent<TargetFinishObjectParams>();
            drawingObject.mainObject = main;

            drawingObject.offsetX = 0;
            drawingObject.offsetY = 0;
            drawingObject.offsetZ = 0;

            drawingObject.typeObject = MainControllerConstructor.TypeObject.targetFinishParametrs;

            drawingObject.nameObject = drawingObject.GetNewName("targetFinishParams");
            drawingObject.SetPosition(StartPosition);

            // An empty list rather than null, so iterating array yields nothing.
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
