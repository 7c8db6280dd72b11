/*
 * Forwards left and right mouse clicks on this UI object to the PopupScript given to Initialize.
 * It tells AnotherCheckExit which button was pressed, and it ignores all other buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.PopupWindows {
    class HelperHandler : MonoBehaviour, IPointerClickHandler
    {
        public PopupScript controller;
        /// <summary>
        /// controller must be set before a click arrives, through Initialize or the inspector, or
        /// this call throws a NullReferenceException.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                controller.AnotherCheckExit(PopupScript.ButtonsClickMouse.leftButton);
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                controller.AnotherCheckExit(PopupScript.ButtonsClickMouse.rightButton);
            }
        }

        public void Initialize(PopupScript popupScript)
        {
            controller = popupScript;
        }

        public void Update()
        {
     
            if (Application.platform == RuntimePlatform.Android)
                if (Input.touchCount == 1)
                {
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                    }
                }
        }
    }
}
