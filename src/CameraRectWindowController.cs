/*
 * Adds an EventTrigger whose pointer-down handler does nothing. It also turns the camera's drag
 * rotation off while a mouse press on this object's collider is held and back on at release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraRectWindowController : MonoBehaviour
{
    private CameraMove cameraMove;

    public void Initial(ref CameraMove cameraMove)
    {
        this.cameraMove = cameraMove;
        var trigger = gameObject.AddComponent<EventTrigger>();

        var pDownEvent = new EventTrigger.Entry();
        pDownEvent.eventID = EventTriggerType.PointerDown;
        pDownEvent.callback = new EventTrigger.TriggerEvent();
        pDownEvent.callback.AddListener(onPointDown);
        trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        trigger.triggers.Add(pDownEvent);
    }

    public void onPointDown(BaseEventData baseEvent)
    {
    }

    public void onPointUp(BaseEventData baseEvent)
    {
    }

    /// <summary>
    /// OnMouseDown and OnMouseUp fire only if this object has a collider, and Initial must have run
    /// first.
    /// </summary>
    private void OnMouseDown()
    {
        cameraMove.SetActive(false);
    }

    private void OnMouseUp()
    {
        cameraMove.SetActive(true);
    }
}
