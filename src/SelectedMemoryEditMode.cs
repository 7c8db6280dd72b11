/*
 * Tracks the chosen memory edit mode. NotifyYouPress resets every entry in childs, records the
 * mode, and calls ActiveGunMode on the PanelManagerController only for Gun, DeActiveGunMode
 * otherwise. Initial must run first, because it creates childs and stores the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectedMemoryEditMode : UIController
{
    public Dictionary<MemoryEditMode, GameObject> childs;
    public MemoryEditMode currentMemoryEditMode;
    private PanelManagerController controller;

    public void Initial(ref IBuffer buffer, keyEvents paramsTCO, ref PanelManagerController controller)
    {
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.onClickKey = paramsTCO;
        this.controller = controller;

        this.childs = new Dictionary<MemoryEditMode, GameObject>();
    }

    public void NotifyYouPress(MemoryEditMode curElement)
    {
        foreach (var child in this.childs)
        {
            child.Value.GetComponent<SelectedElementMemoryEditMode>().ResetSprite();
        }

        this.currentMemoryEditMode = curElement;

        if (curElement != MemoryEditMode.Gun)
            controller.DeActiveGunMode();
        else
            controller.ActiveGunMode();
    }
}
