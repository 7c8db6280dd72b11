/*
 * Creates clickable face panels from the "triggerPanel" prefab and keeps every created panel in
 * one static list, so all of them can be shown or hidden together. When the pointer enters a
 * panel, the panel reports itself to MainControllerConstructor. Each panel stores a base grid
 * position and an offset, and their sum is the position the panel points at. Its "target" child is
 * a marker that stays hidden until ShowTargerCube.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Constructor
{
    public class TriggerPanelController : MonoBehaviour
    {
        /// <summary>
        /// Shared by every panel and filled by GetInstance; it stays null until the first panel is
        /// added.
        /// </summary>
        public static List<TriggerPanelController> arrays;
        public ConstructObject parentGO;

        private Vector3 goPosition = new Vector3(0.5f, 0.5f, 0.5f);
        private Vector3 goPositionOffset = Vector3.zero;

        private GameObject targetCube;
        private bool activeTarget = false;

        public static void SetActive(bool active)
        {
            if (arrays != null)
            {
                foreach (var item in arrays)
                {
                    item.gameObject.SetActive(active);
                }
            }
        }

        public static void AddToArray(TriggerPanelController target)
        {
            if (arrays == null)
            {
                arrays = new List<TriggerPanelController>();
            }
            arrays.Add(target);
        }

        public static void RemoveToArray(TriggerPanelController target)
        {
            if (arrays == null)
            {
                arrays = new List<TriggerPanelController>();
            }
            // Removing a panel that is not in the list leaves the list unchanged.
            arrays.Remove(target);
        }

        /// <summary>
        /// Expects the prefab to have children named "target" and "panel". The controller is
        /// attached to the "panel" child, so the static SetActive shows or hides that child rather
        /// than the prefab root.
        /// </summary>
        public static TriggerPanelController GetInstance(GameObject parent,
            Vector3 positionGO,
            Vector3 angles,
            Vector3 goPosition,
            Vector3 goPositionOffset,
            ConstructObject parentGO = null)
        {
            GameObject tp = (GameObject)Instantiate(Resources.Load("triggerPanel"), Vector3.zero, Quaternion.identity);
            tp.transform.SetParent(parent.transform);
            tp.transform.localPosition = positionGO;
            tp.transform.localEulerAngles = angles;

            GameObject targerGO = tp.transform.Find("target").gameObject;

            GameObject triggerPanel = tp.transform.Find("panel").gameObject;
            TriggerPanelController triggerController = triggerPanel.AddComponent<TriggerPanelController>();
            triggerController.Initial(goPosition, goPositionOffset, targerGO, parentGO);
            TriggerPanelController.AddToArray(triggerController);
            return triggerController;
        }

        /// <summary>
        /// For example, a base of (2.5,3.5,0.5) with offset (0,1,0) gives (2.5,4.5,0.5).
        /// </summary>
        public Vector3 GetGoPosition { get { return goPosition + goPositionOffset; } }

        /// <summary>
        /// Replaces only the base position; the offset set in Initial is kept.
        /// </summary>
        public void SetPositionParent(Vector3 newPositionParent)
        {
            goPosition = newPositionParent;
        }

        public void Initial(Vector3 goPosition, Vector3 goPositionOffset, GameObject targetCube, ConstructObject parentGO)
        {
            this.goPosition = goPosition;
            this.goPositionOffset = goPositionOffset;
            this.targetCube = targetCube;
            this.parentGO = parentGO;

            this.targetCube.SetActive(false);
            this.activeTarget = false;
        }

        /// <summary>
        /// The flag means only the first entry after Initial or Close reports this panel. Later
        /// entries are ignored until Close clears the flag.
        /// </summary>
        void OnMouseEnter()
        {
            if (activeTarget == false)
            {
                activeTarget = true;
                MainControllerConstructor.SetCurrentPosition(this);
            }
        }

        public void ShowTargerCube()
        {
            targetCube.SetActive(true);
        }

        public void Close()
        {
            activeTarget = false;
            targetCube.SetActive(false);
        }
    }

}
