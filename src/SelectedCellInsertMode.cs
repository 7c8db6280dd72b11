/*
 * Holds the chosen cell insert mode. A clicked SelectedCellInsertModeElement calls NotifyYouPress,
 * which returns each entry in childs to its default color and records the mode; the element then
 * highlights itself. Initial must run first, because it creates childs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SelectedCellInsertMode : UIController
{
    public Dictionary<CellInsertMode, GameObject> childs;
    private PanelManagerController controller;

    public CellInsertMode currentCellInsertMode;


    public void Initial(ref IBuffer buffer, keyEvents paramsTCO, ref PanelManagerController controller)
    {
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.onClickKey = paramsTCO;
        this.controller = controller;

        this.childs = new Dictionary<CellInsertMode, GameObject>();
    }

    public void NotifyYouPress(CellInsertMode curElement)
    {
        foreach (var child in this.childs)
        {
            child.Value.GetComponent<SelectedCellInsertModeElement>().ResetSprite();
        }

        this.currentCellInsertMode = curElement;
    }

}
