/*
 * Tracks whether the pointer is over this object and, on the main instance, reports mouse presses
 * to a PopupScript controller. Initial adds an EventTrigger whose PointerEnter and PointerExit
 * entries set and clear IsEnter. Update then calls the controller's AnotherCheckExit for each held
 * button, once per frame for as long as it is held.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupWindowGO : MonoBehaviour
{
    private PopupScript controller;

    public bool IsEnter;
    public bool IsMain;

    public void Initial(PopupScript controller, bool IsMain = false) {
        this.IsMain = IsMain;
        this.controller = controller;
        IsEnter = false;

        EventTrigger trigger = this.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry OnMouseEnter = new EventTrigger.Entry();
        OnMouseEnter.eventID = EventTriggerType.PointerEnter;
        OnMouseEnter.callback = new EventTrigger.TriggerEvent();
        OnMouseEnter.callback.AddListener((data) => { this.OnMouseEnter(); });
        
        // A fresh list replaces the trigger's entries, then receives both pointer entries.
        trigger.triggers = new List<EventTrigger.Entry>();
        trigger.triggers.Add(OnMouseEnter);

        EventTrigger.Entry OnMouseExit = new EventTrigger.Entry();
        OnMouseExit.eventID = EventTriggerType.PointerExit;
        OnMouseExit.callback = new EventTrigger.TriggerEvent();
        OnMouseExit.callback.AddListener((data) => { this.OnMouseExit(); });
        trigger.triggers.Add(OnMouseExit);
    }

    private void OnMouseEnter() {
        IsEnter = true;
    }

    private void OnMouseExit() {
        IsEnter = false;
    }

    /// <summary>
    /// Only an instance initialised with IsMain polls the mouse. Both checks run every frame, so
    /// holding both buttons makes two calls per frame.
    /// </summary>
    public void Update()
    {
        if (IsMain)
        {
            if (Input.GetMouseButton(0))
            {
                controller.AnotherCheckExit(PopupScript.ButtonsClickMouse.leftButton);
            }
            if (Input.GetMouseButton(1))
            {
                controller.AnotherCheckExit(PopupScript.ButtonsClickMouse.rightButton);
            }
        }

    }

}
