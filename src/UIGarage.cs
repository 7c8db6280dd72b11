/*
 * Garage view: Initial draws a full-screen panel, adds an empty child object, and sets the skybox
 * from materials under the Resources folder Sky; Show and Clear toggle the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    public class UIGarage : MonoBehaviour, IView
    {
        private GameObject boxObject;
        private GameObject mainObject;

        #region IView Members

        /// <summary>
        /// Only hides the panel; nothing is destroyed.
        /// </summary>
        public void Clear()
        {
            mainObject.SetActive(false);
        }

        public void Initial(ref UIBuilder UIBuilder, ref IBuffer buffer)
        {
            mainObject = UIBuilder.GetInstance.DrawPanel(0f, 0f, 1f, 1f, null, "Garage_Main_Panel");

            boxObject = new GameObject("boxObject");
            boxObject.transform.SetParent(gameObject.transform);

            Material[] resourceList = Resources.LoadAll<Material>("Sky");
            // Takes the first material in load order; an empty Sky folder makes this index throw.
            RenderSettings.skybox = resourceList[0];
        }

        public void Show()
        {
            mainObject.SetActive(true);
        }

        #endregion

        
        // Use this for initialization
        private void Start()
        {

        }
        
        // Update is called once per frame
        private void Update()
        {
           
        }
    }
