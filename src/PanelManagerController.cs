/*
 * Sits on a gameplay panel and routes user actions to other controllers. It reads the current
 * command or construction, memory edit mode and cell insert mode from the selection controllers.
 * It builds and removes one function-link button per function id in a scroll view, keeping that
 * view in step with the childsFunctions dictionary. It steps main memory forward or back and runs
 * a gun mode: ActiveGunMode turns it on and asks for a start cell, InvokeGunCell fires the chosen
 * cell, and DeActiveGunMode resets both targets to -1.
 */
using System;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelManagerController : UIController
{
    public CodeControllerPlayer codeController;
    public Text codeText;
    public SelectedCellInsertMode controllerCellInsertMode;
    public SelectedCommandOrConstructionController controllerCommandOrConstruction;
    public SelectedMemoryEditMode controllerMemoryEditMode;
    public UIMemoryController controllerUIMemoryController;
    public DraftPlayerController draftController;
    /// <summary>
    /// Set by ActiveGunMode; cleared by DeActiveGunMode, by every memory step, and by InvokeGunCell
    /// when no target function is set.
    /// </summary>
    public bool gunModeActive;
    public bool gunModeReplaceConstruct;
    public int gunTargetCell;
    /// <summary>
    /// -1 marks no target; DeActiveGunMode writes it, and InvokeGunCell treats it as gun mode being
    /// off.
    /// </summary>
    public int gunTargetFunc;
    public MainMemory mainMemory;
    public GameObject memoryWindow;
    public GameObject commandWindow;
    public GameObject constructionWindow;
    public Sprite[] myFruit;
    public int nextGunTargetCell;
    public int nextGunTargetFunc;
    public UIScrollViewButton scrollFunctionLink;
    public UIGamePlay ui;

    public GalbeVia.CommandORConstruction currentCommandORConstruction
    {
        get { return controllerCommandOrConstruction.currentElement; }
    }

    public GalbeVia.selectedOperationType currentSelectedOperationType
    {
        get { return controllerCommandOrConstruction.currentSelectedOperationType; }
    }

    public MemoryEditMode currentMemoryEditMode
    {
        get
        {
            var result = controllerMemoryEditMode.currentMemoryEditMode;
            return result;
        }
    }


    public CellInsertMode currentCellInsertMode
    {
        get
        {
            var result = controllerCellInsertMode.currentCellInsertMode;
            return result;
        }
    }





    /// <summary>
    /// Linear search over myFruit that returns the first sprite with that exact name, or null when
    /// none matches.
    /// </summary>
    private Sprite getSpriteByName(string name)
    {
        Sprite result = null;
        foreach (var item in myFruit)
        {
            if (item.name == name)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Runs the base Initial with empty input and output settings before storing ui. Clicks on
    /// prevButton then advance memory through NextStep, but only while ExecutionController reports
    /// that execution has not begun.
    /// </summary>
    public void Initial(ref IBuffer buffer, UIGamePlay ui, ref GameObject memoryWindow, ref GameObject commandWindow, ref GameObject constructionWindow, Button prevButton)
    {  
        Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.ui = ui;          

        prevButton.onClick.AddListener(delegate {
            if (!ExecutionController.IsBeginExecution)
                NextStep(); });
    }

    public void SetVisible(bool value)
    {
        this.gameObject.SetActive(value);
    }

    /// <summary>
    /// Builds a panel for one function: a sliced background, an overlay tinted with the function's
    /// color, a selection controller and a link to the function. The panel is then registered by id
    /// and placed in the scroll view.
    /// </summary>
    public void AddFunctionUI(ref UIMemoryFunction linkFunction)
    {
        var uiBuilder = UIBuilder.GetInstance;
        int deltaX = 17;

        // childsFunctions is keyed by function id, so a second call for the same id adds nothing.
        if (controllerCommandOrConstruction.childsFunctions.ContainsKey(linkFunction.id))
            return;

        var imageLink = getSpriteByName("$1");
        var functionColorLink = linkFunction.color;
        // Fixed dark purple passed to the element controller together with white, separate from
        // the function's own tint used on the overlay image.
        var functionColor = new Color(63 / 255.0f, 40 / 255.0f, 66 / 255.0f);
        var panel = uiBuilder.DrawPanel(0, 0, 1, 1, null, "GamePlay_CommandFunctionLink_Panel");
        var backgroundOfFunctionLink = uiBuilder.DrawImage(0.05f, 0.05f, 0.95f, 0.95f, getSpriteByName("cellBackground"), panel, Color.white, true, "GamePlay_CommandFunctionLink_Background", false, true);
        backgroundOfFunctionLink.GetComponent<UnityEngine.UI.Image>().type = Image.Type.Sliced;
        var funcIndex = uiBuilder.DrawImage(0.0f, 0, 1, 1, imageLink, backgroundOfFunctionLink, functionColorLink, true, "GamePlay_CommandFunctionLink_Image", false, false);
        funcIndex.GetComponent<UnityEngine.UI.Image>().type = Image.Type.Sliced;
        IBuffer elementBuffer = null;
        panel.AddComponent<SelectedCommandOrContructionElementController>().Initial(ref elementBuffer, GalbeVia.CommandORConstruction.cmdFunction, ref controllerCommandOrConstruction, functionColor, Color.white, true, backgroundOfFunctionLink.GetComponent<Image>());
        panel.AddComponent<SelectFunctionLink>().SetLinkFunction(linkFunction);
        controllerCommandOrConstruction.AddChildFunction(linkFunction.id, ref panel);
        scrollFunctionLink.AddElement(panel, 1, 0.33333334f, -1, false);
    }

    /// <summary>
    /// Removes the id from the dictionary, then destroys only the first scroll-view child whose
    /// SelectFunctionLink points at that id.
    /// </summary>
    public void DelFunctionUI(int id)
    {
        controllerCommandOrConstruction.childsFunctions.Remove(id);
        foreach (Transform child in scrollFunctionLink.GetComponent<ScrollRect>().content.transform)
        {
            if (child.GetComponent<SelectFunctionLink>().linkFunction.id == id)
            {
                GameObject.Destroy(child.gameObject);
                break;
            }
        }
    }

    public void ShowSuccess()
    {
        scrollFunctionLink.BackToOldValue();
    }

    /// <summary>
    /// Clears both the dictionary and the scroll content so later AddFunctionUI calls for the same
    /// ids are not skipped.
    /// </summary>
    public void DellAllFunctionUI()
    {
        controllerCommandOrConstruction.childsFunctions.Clear();
        scrollFunctionLink.Clear(false);
    }

    /// <summary>
    /// Any memory step also leaves gun mode so stale targets are not reused.
    /// </summary>
    public void NextStep()
    {
        mainMemory.NextStep();
        DeActiveGunMode();
    }

    public void PreviousStep()
    {
        mainMemory.PreviousStep();
        DeActiveGunMode();
    }

    public void ShowCodeText()
    {
        mainMemory.ShowCode(codeController);
    }

    /// <summary>
    /// Does nothing when gun mode is already off, so repeated calls are harmless.
    /// </summary>
    public void DeActiveGunMode()
    {
        if (gunModeActive)
        {
            gunModeActive = false;
            controllerUIMemoryController.ResetUI();
            controllerCommandOrConstruction.ActiveViewOneCommand();
            gunTargetFunc = -1;
            gunTargetCell = -1;
        }
    }

    /// <summary>
    /// Sets the flag before resetting the memory UI, then shows a warning that a start cell must be
    /// chosen.
    /// </summary>
    public void ActiveGunMode()         
    {
        gunModeActive = true;
        controllerCommandOrConstruction.CloseViewGunMode();      
        UIShowMessage.instance.ShowText("Внимание!!!", "Необходимо выбрать ячейку старта.");  
        controllerUIMemoryController.ResetUI();
    }

    /// <summary>
    /// Acts only in the Gun memory edit mode. Example: right after DeActiveGunMode, gunTargetFunc
    /// is -1, so gun mode is forced off and the warning is shown instead of invoking a cell.
    /// </summary>
    public void InvokeGunCell()
    {
        if (currentMemoryEditMode == MemoryEditMode.Gun)
        {
            if (gunTargetFunc == -1)
                gunModeActive = false;
            if (gunModeActive)
            {
                controllerUIMemoryController.InvokeCell(gunTargetFunc, gunTargetCell);
            }
            else
                UIShowMessage.instance.ShowText("Внимание!!!", "Необходимо выбрать ячейку старта.");
        }
    }
}
