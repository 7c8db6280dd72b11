/*
 * Coordinates the palette of commands, constructions and function links for one ViewPlayer.
 * Element controllers call NotifyYouPress on click, which clears every highlight, stores the
 * choice both here and on viewPlayer, and can trigger the panel's gun cell. The
 * on_SetCurrentCommandOrConstruction buffer event selects an element for this player by calling
 * that element's OnClick. Function links live in childsFunctions keyed by function id, so the
 * cmdFunction paths look up viewPlayer.CurrentLinkIDFunction there instead of searching childs.
 * CloseViewGunMode and ActiveViewOneCommand switch the isGunMode flag and clear or reapply a
 * selection.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectedCommandOrConstructionController : UIController
{
    public Dictionary<CommandORConstruction, GameObject> childs;
    public Dictionary<int, GameObject> childsFunctions;
    public CommandORConstruction currentElement;

    public int idLinkFunction;
    public bool isGunMode;

    public PanelManagerController controllerPanel;

    private ViewPlayer viewPlayer;

    /// <summary>
    /// Maps the current element to an operation category. cmdFunction and _Function give typeFunc;
    /// _for, _while, _if and _ifElse give typeConstruction; everything else, cmdHack included,
    /// stays typeCommand. Example: _while gives typeConstruction.
    /// </summary>
    public selectedOperationType currentSelectedOperationType
    {
        get
        {
            var result = selectedOperationType.typeCommand;

            switch (currentElement)
            {
                case CommandORConstruction.cmdFunction:
                    result = selectedOperationType.typeFunc;
                    break;
                case CommandORConstruction.cmdHack:
                    break;
                case CommandORConstruction._for:
                    result = selectedOperationType.typeConstruction;
                    break;
                case CommandORConstruction._while:
                    result = selectedOperationType.typeConstruction;
                    break;
                case CommandORConstruction._if:
                    result = selectedOperationType.typeConstruction;
                    break;
                case CommandORConstruction._ifElse:
                    result = selectedOperationType.typeConstruction;
                    break;
                case CommandORConstruction._Function:
                    result = selectedOperationType.typeFunc;
                    break;
                default:
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// controllerPanel is not set here. It must be assigned before any NotifyYouPress call with
    /// isActiveGunMode true, because that call invokes it.
    /// </summary>
    public void Initial(ref IBuffer buffer, ref ViewPlayer viewPlayer, keyEvents paramsTCO = keyEvents.none)
    {
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.onClickKey = paramsTCO;

        buffer.Subscribe(keyEvents.on_SetCurrentCommandOrConstruction, new MethodContainer(on_SetCurrentCommandOrConstruction));

        this.childs = new Dictionary<CommandORConstruction, GameObject>();
        this.viewPlayer = viewPlayer;
        this.childsFunctions = new Dictionary<int, GameObject>();
        this.idLinkFunction = 0;
        this.isGunMode = false;
    }

    public void ClearChilds()
    {
        this.childs.Clear();
    }

    public void AddChild(CommandORConstruction id, ref GameObject child)
    {
        // Add throws on a duplicate key. ClearChilds empties only childs, not childsFunctions.
        this.childs.Add(id, child);
    }

    public void AddChildFunction(int id, ref GameObject child)
    {
        this.childsFunctions.Add(id, child);

    }

    /// <summary>
    /// Clicks the function link the player currently has selected, with isActiveGunMode cleared for
    /// that one click so the gun cell is not invoked. OnClick sets the flag back to true
    /// afterwards. Nothing happens unless viewPlayer's current selection is cmdFunction.
    /// </summary>
    public void SetSelectFunctionLink()
    {
        if (this.viewPlayer.currentSelectCommandORConstruction == CommandORConstruction.cmdFunction)
        {
            childsFunctions[this.viewPlayer.CurrentLinkIDFunction].GetComponent<SelectedCommandOrContructionElementController>().isActiveGunMode = false;
            childsFunctions[this.viewPlayer.CurrentLinkIDFunction].GetComponent<SelectedCommandOrContructionElementController>().OnClick();
        }
    }

    private void on_SetCurrentCommandOrConstruction(object value)
    {
        // The payload carries "id", a player id, and "value", a CommandORConstruction. Events
        // meant for other players are ignored.
        var data = value as Dictionary<string, object>;

        if ((string)data["id"] == this.viewPlayer.id)
        {
            var command = (CommandORConstruction)data["value"];

            if (command == CommandORConstruction.cmdFunction)
            {
                // A function selection goes to the player's current link id; childs is not
                // searched.
                childsFunctions[this.viewPlayer.CurrentLinkIDFunction].GetComponent<SelectedCommandOrContructionElementController>().OnClick();
            }
            else
            {
                // Clicks only the first child whose element controller holds the requested value,
                // then stops.
                foreach (var child in this.childs)
                {
                    if (child.Value.GetComponent<SelectedCommandOrContructionElementController>().curElement == command)
                    {
                        child.Value.GetComponent<SelectedCommandOrContructionElementController>().OnClick();
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Trace for a _for button: all childs are reset, idLinkFunction is left alone, all function
    /// links are reset, currentElement and viewPlayer are set to _for, and the gun cell is invoked
    /// if the flag is set. The element then highlights itself.
    /// </summary>
    public void NotifyYouPress(CommandORConstruction curElement, SelectFunctionLink functionLink, bool isActiveGunMode = true)
    {
        foreach (var child in this.childs)
        {
            child.Value.GetComponent<SelectedCommandOrContructionElementController>().ResetSprite();
        }

        // functionLink is read only for cmdFunction; for other elements it can be a missing
        // component.
        if (curElement == CommandORConstruction.cmdFunction)
        {
            this.idLinkFunction = functionLink.linkFunction.id;
            viewPlayer.CurrentLinkIDFunction = this.idLinkFunction;
        }

        foreach (var child in this.childsFunctions)
        {
            child.Value.GetComponent<SelectedCommandOrContructionElementController>().ResetSprite();
        }

        this.currentElement = curElement;
        this.viewPlayer.currentSelectCommandORConstruction = curElement;

        if (isActiveGunMode)
            this.controllerPanel.InvokeGunCell();

    }

    /// <summary>
    /// Clears every highlight and sets isGunMode, leaving currentElement unchanged.
    /// </summary>
    public void CloseViewGunMode()
    {
        foreach (var child in this.childs)
        {
            child.Value.GetComponent<SelectedCommandOrContructionElementController>().ResetSprite();
        }

        foreach (var child in this.childsFunctions)
        {
            child.Value.GetComponent<SelectedCommandOrContructionElementController>().ResetSprite();
        }

        this.isGunMode = true;
    }

    /// <summary>
    /// Clicks only the first entry enumerated from childs. With an empty childs nothing is clicked,
    /// but isGunMode still becomes false.
    /// </summary>
    public void ActiveViewOneCommand()
    {
        foreach (var child in this.childs)
        {
            child.Value.GetComponent<SelectedCommandOrContructionElementController>().OnClick();
            break;
        }

        this.isGunMode = false;
    }

}

/// <summary>
/// The per-button side of the palette: it forwards clicks to the parent and recolors selectedImage.
/// isCommand is false only for cmdFunction.
/// </summary>
public class SelectedCommandOrContructionElementController : UIController
{
    public CommandORConstruction curElement;

    public Color defaultColor;
    public Color selectedColor;

    public Image selectedImage;

    private SelectedCommandOrConstructionController mainController;
    private keyEvents paramsTCI;
    /// <summary>
    /// A one-shot flag. SetSelectFunctionLink clears it, and OnClick passes it on to NotifyYouPress
    /// and then sets it back to true.
    /// </summary>
    public bool isActiveGunMode = true;
    private bool active;
    public bool isCommand;
    public int id;

    public void Initial(ref IBuffer buffer, CommandORConstruction curElement, ref SelectedCommandOrConstructionController mainController, Color defaultColor, Color selectedColor, bool active, Image selectedImage)
    {
        this.defaultColor = defaultColor;
        this.selectedColor = selectedColor;
        this.selectedImage = selectedImage;

        this.curElement = curElement;
        this.mainController = mainController;

        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);

        this.active = active;
        this.isCommand = curElement == CommandORConstruction.cmdFunction ? false : true;

        ResetSprite();
    }

    public override void OnClick()
    {
        // An element created with active false ignores clicks entirely, including simulated ones.
        if (active)
        {
            mainController.NotifyYouPress(this.curElement, this.GetComponent<SelectFunctionLink>(), this.isActiveGunMode);
            this.isActiveGunMode = true;
            // The highlight comes after NotifyYouPress, because that call resets every sprite,
            // this one included.
            SelectedSprite();
        }
    }

    public void ResetSprite()
    {
        this.selectedImage.color = defaultColor;
    }

    public void SelectedSprite()
    {
        this.selectedImage.color = selectedColor;
    }
}
