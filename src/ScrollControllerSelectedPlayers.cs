/*
 * Manages a horizontal scroll of player cells keyed by string id and highlights the selected one.
 * Initial sets up the scroll helper with a cell count chosen from the screen aspect ratio, and
 * AddChild gives each cell 1/countCells of the view width. A selection arrives either from a cell
 * through NotifyYouPress or from the buffer's on_View_SetCurrentPlayer event. Either way, every
 * cell is reset, the one with that id is selected, and the id is republished under onClickKey.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollControllerSelectedPlayers : UIController
{
    public Dictionary<string, ScrollControllerSelectedPlayersElement> childs;
    private UIScrollViewButton controllerScroll;
    private int countCells;

    public void Initial(ref IBuffer buffer, keyEvents paramsTCO, Button leftButton, Button rightButton, ScrollRect scroll)
    {
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.onClickKey = paramsTCO;

        buffer.Subscribe(keyEvents.on_View_SetCurrentPlayer, new MethodContainer(on_SetCurrentPlayer));

        this.childs = new Dictionary<string, ScrollControllerSelectedPlayersElement>();
        this.controllerScroll = this.gameObject.AddComponent<UIScrollViewButton>();

        // This default of three cells is kept for any aspect ratio not listed below; 5:4 and 4:3
        // show two.
        this.countCells = 3;

        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                this.countCells = 2;
                break;
            case UIBuilder.AspectRatio.a4_3:
                this.countCells = 2;
                break;
            case UIBuilder.AspectRatio.a3_2:
                this.countCells = 3;
                break;
            case UIBuilder.AspectRatio.a16_9:
                this.countCells = 3;
                break;
            case UIBuilder.AspectRatio.a16_10:
                this.countCells = 3;
                break;
        }

        this.controllerScroll.Intial(ref scroll, ref leftButton, ref rightButton, Scrollbar.Direction.LeftToRight, countCells, false, false);
    }

    public void ClearChilds()
    {
        this.childs.Clear();
        this.controllerScroll.Clear(false);
    }

    public void AddChild(string id, ref ScrollControllerSelectedPlayersElement child)
    {
        // Dictionary.Add throws on a duplicate id, so ClearChilds must run before the same players
        // are added again.
        childs.Add(id, child);
        // Example: with countCells 2, each cell takes 0.5 of the width.
        this.controllerScroll.AddElement(child.gameObject, 1f / countCells, 1f, -1, false);
    }

    private void on_SetCurrentPlayer(object value)
    {
        // The buffer payload must be a string id, or the cast throws.
        var id = (string)value;
        NotifyYouPress(id);
    }

    public void NotifyYouPress(string id)
    {

        foreach (var child in childs)
        {
            child.Value.Reset();
        }

        // An unknown id throws KeyNotFoundException here, after every cell has already been reset.
        this.childs[id].Selected();

        this.buffer.Notify(onClickKey, id);
    }
}
