/*
 * Builds and runs the horizontal variable strip of the game-play memory panel. Initialize stores
 * the UI builder, event buffer and add button, subscribes to variable-update and interface-reset
 * events, and then draws a scroll view with arrow buttons, hidden add and edit dialogs, and an
 * inactive cell template. Until SetMemory supplies a memory, Redraw returns without drawing
 * anything. After that, each add, remove or update call goes through that memory and then rebuilds
 * one cell per stored variable from the template. Refresh only updates the existing cells, while
 * Redraw discards and recreates them; both close the two dialogs, and opening one dialog always
 * hides the other.
 */
using System.Collections.Generic;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using MemorySystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory
{
public class VariableController : MonoBehaviour
{
    #region FieldsAndProperties

    private UIBuilder _builder;

    private Button _addNewVariableButton;
    private UIScrollViewButton _scroll;

    /// <summary>
    /// Passed to the scroll helper as its panels-per-row count in DrawElements.
    /// </summary>
    private const int PanelsInRow = 4;

    /// <summary>
    /// Event bus; this class uses it only to subscribe its two handlers in Initialize.
    /// </summary>
    private IBuffer _buffer;

    private VariableStorage _storage;
    
    private GameObject _addVariableWindow;
    private GameObject _editVariableWindow;

    /// <summary>
    /// Inactive template that Redraw clones once per variable; the template itself is never shown.
    /// </summary>
    private GameObject _varPrefab;

    /// <summary>
    /// Cells created by the latest Redraw, in storage order. Refresh walks this list, so Redraw
    /// clears it together with the scroll contents to keep the two in step.
    /// </summary>
    private List<UIVariableCell> _varList;

    /// <summary>
    /// Stays null until SetMemory runs. Redraw and ResetVariables check for null, but AddVariable,
    /// RemoveVariable, UpdateVariable, Contains and UpdateStorage read it directly, so they need
    /// SetMemory to have run first.
    /// </summary>
    private MemorySystem.Memory _memory;
    /// <summary>
    /// RemoveVariable and UpdateVariable call RefreshMemory on it after changing the variable set;
    /// AddVariable does not.
    /// </summary>
    private MainMemory _mainMemory;

    #endregion

    #region MonoBehaviourEvents

    public VariableController()
    {
    }

    #endregion
  
    /// <summary>
    /// Must run before any other member, because every later method reads the fields set here. The
    /// buffer is taken by ref, but only its current reference is copied into _buffer, so if the
    /// caller later reassigns its variable, this controller does not see the change.
    /// </summary>
    public void Initialize(UIBuilder builder, ref IBuffer buffer,Button addButton, VariableStorage storage)
    {
        this._builder = builder;
        this._buffer = buffer;
        this._addNewVariableButton = addButton;
        _addNewVariableButton.onClick.AddListener(CallVariableCreationWindow);
        this._storage = storage;
        // Both handlers receive the published value as a plain object, so UpdateStorage has to
        // cast it back to VariableStorage.
        _buffer.Subscribe(keyEvents.on_Variables_Update,new MethodContainer(UpdateStorage));
        _buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface,new MethodContainer(ResetVariables));
        _varList = new List<UIVariableCell>();

        // Drawing comes last because it needs _builder and creates the objects that Redraw and the
        // dialog methods use.
        DrawElements();
    }

    private void DrawElements()
    {
        // The horizontal fractions line up: the left arrow covers 0.17–0.25, this scroll view
        // covers 0.25–0.92 and the right arrow covers 0.92–1, so the three touch without
        // overlapping.
        GameObject scroll = _builder.DrawScrollView(0.25f, 0, 0.92f, 1, gameObject,
            "GamePlay_Variables_ScrollPanel", false, true, false, false);
        ScrollRect srect = scroll.GetComponent<ScrollRect>();
        GameObject leftBtn = 
            _builder.DrawButton(
                0.17f, 0, 0.25f, 1, UIBuilder.getSpriteByName("scroll_btn_left"),Color.gray,Color.yellow, string.Empty,
                gameObject,FontStyle.Normal, 
                "GamePlay_Variables_Scroll_ButtonLeft", 14, TextAnchor.MiddleCenter);
            Button btnLeft= leftBtn.GetComponent<Button>();
            // The Sliced image type lets the button sprite stretch to the button's size without
            // distorting its borders.
            btnLeft.image.type = Image.Type.Sliced;
            _builder.DrawImage(0.2f, 0.2f, 0.8f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_left"),
                leftBtn, Color.white, true, "GamePlay_Variables_Scroll_ButtonLeft_image", false, false);
            GameObject rigthBtn = 
              _builder.DrawButton(
                0.92f, 0, 1, 1,UIBuilder.getSpriteByName("scroll_btn_right"),Color.gray,Color.yellow, string.Empty,
                gameObject,FontStyle.Normal, 
                "GamePlay_Variables_Scroll_ButtonRight", 14, TextAnchor.MiddleCenter);
            Button btnRight = rigthBtn.GetComponent<Button>();
            btnRight.image.type = Image.Type.Sliced;
            _builder.DrawImage(0.2f, 0.2f, 0.8f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_right"),
                rigthBtn, Color.white, true, "GamePlay_Variables_Scroll_ButtonRight_image", false, false);
        
        // The scroll helper is added at run time and given the scroll rect and both arrows. It
        // must exist before Redraw, which adds and clears cells through it.
        _scroll = gameObject.AddComponent<UIScrollViewButton>();
        _scroll.Intial(ref srect, ref btnRight, ref btnLeft, Scrollbar.Direction.LeftToRight,
            PanelsInRow, true, false);
        // Both dialogs are built once, hidden, and kept for the controller's lifetime; afterwards
        // they are only shown and hidden.
        _addVariableWindow = DrawAddVariableWindow();
        _editVariableWindow = DrawEditVariableWindow();

        DrawPrefab();
    }

    private void DrawPrefab()
    {
        // Built with no parent and disabled at the end, so the template stays out of view while
        // Redraw clones it.
        _varPrefab = _builder.DrawPanel(0, 0, 1, 1, null, "GamePlay_Variables_Variable_Panel");
        GameObject varButton = _builder.DrawImage(0.05f, 0.05f, 0.95f, 0.95f, UIBuilder.getSpriteByName("cellBackground"),
            _varPrefab, Color.gray,true, "GamePlay_Variables_Variable_Panel_Background",true,true);

        GameObject txtVarName = _builder.DrawText(
            0, 0.5f, 1f, 1, string.Empty, _varPrefab, "Untagged", Color.black, FontStyle.Normal,
        "GamePlay_Variables_Variable_VariableName_Text", 14,TextAnchor.MiddleCenter);

        GameObject txtVarValue = _builder.DrawText(
            0f, 0, 1, 0.5f, string.Empty, _varPrefab, "Untagged", Color.black, FontStyle.Normal,
            "GamePlay_Variables_Variable_VariableValue_Text", 20,TextAnchor.MiddleCenter);
        
        // Each Instantiate clone copies these components along with the two text children, which
        // is how Redraw can fetch UIVariableCell from each new cell.
        _varPrefab.AddComponent<UIVariableCell>();
        _varPrefab.AddComponent<Button>();
        _varPrefab.SetActive(false);
    }

    private GameObject DrawAddVariableWindow()
    {
        // The edit dialog built below uses the same layout and differs only in its bottom row of
        // buttons.
        GameObject addVariablePanelPanel =
            _builder.DrawPanel(0, 0, 1, 3, gameObject, "GamePlay_VariablePanel_AddNewVariable_Panel");
        
        GameObject AddVariablePanelBackground = _builder.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("Background"), addVariablePanelPanel, UIBuilder.getColorRGB(27, 0, 33, 255),false,
            "GamePlay_VariablePanel_AddNewVariable_Background");
        GameObject AddVariablePanelFrame = _builder.DrawImage(0, 0, 1, 1,
            UIBuilder.getSpriteByName("Frame_buttons"),
            addVariablePanelPanel, Color.white, false, "GamePlay_VariablePanel_AddNewVariable_Frame",true);
        
        GameObject txtName0 = _builder.DrawText(0.05f, 0.8f, 0.45f, 1, "Имя переменной", addVariablePanelPanel,
            "Untagged", Color.white, FontStyle.Normal,
            "GamePlay_VariablePanel_AddNewVariable_NameInputField_Label", 14, TextAnchor.MiddleCenter);
        GameObject txtName1 = _builder.DrawText(0.55f, 0.8f, 0.95f, 1, "Значение", addVariablePanelPanel,
            "Untagged", Color.white, FontStyle.Normal,
            "GamePlay_VariablePanel_AddNewVariable_ValueInputField_Label", 14, TextAnchor.MiddleCenter);

        InputField nameInputField = _builder
            .DrawInputField(0.05f, 0.55f, 0.45f, 0.8f, string.Empty, "var_name", Color.white, false,
                addVariablePanelPanel, null,"GamePlay_VariablePanel_AddNewVariable_NameInputField").GetComponent<InputField>();
        InputField valueInputField = _builder
            .DrawInputField(0.55f, 0.55f, 0.95f, 0.8f, string.Empty, "value", Color.white, false,
                addVariablePanelPanel, null,"GamePlay_VariablePanel_AddNewVariable_ValueInputField").GetComponent<InputField>();

        Text exceptionText = _builder.DrawText(0f, 0.3f, 1f, 0.55f, string.Empty, addVariablePanelPanel,
            "Untagged", default(Color), FontStyle.Normal,
            "GamePlay_VariablePanel_AddNewVariable_ExceptionText").GetComponent<Text>();
        // The two buttons split the bottom row into halves (0.01–0.49 and 0.49–0.99).
        Button btnCancel = _builder.DrawButton(0.01f, 0.01f, 0.49f, 0.3f,
            UIBuilder.getSpriteByName("UISprite"),
            UIBuilder.getColorRGB(219, 177, 0, 255),
            UIBuilder.getColorRGB(193, 156, 3, 255),
            "Отмена", addVariablePanelPanel, FontStyle.Normal,
            "GamePlay_VariablePanel_AddNewVariable_AddButton").GetComponent<Button>();
        
        Button btnAdd = _builder.DrawButton(0.49f, 0.01f, 0.99f, 0.3f,
            UIBuilder.getSpriteByName("UISprite"),
            UIBuilder.getColorRGB(0, 211, 245, 255),
            UIBuilder.getColorRGB(0, 146, 189, 255),
            "Добавить", addVariablePanelPanel, FontStyle.Normal,
            "GamePlay_VariablePanel_AddNewVariable_AddButton").GetComponent<Button>();
        
        // The fields, message text and both buttons go to AddVariableController together with this
        // controller, which that controller can call back into.
        addVariablePanelPanel.AddComponent<AddVariableController>().Initialize(
            exceptionText,
            nameInputField,
            valueInputField,
            btnAdd,
            btnCancel,this);
        
        // Stays hidden until CallVariableCreationWindow activates it.
        addVariablePanelPanel.SetActive(false);
        
        return addVariablePanelPanel;
    }
    private GameObject DrawEditVariableWindow()
    {
        GameObject editVariablePanel = _builder.DrawPanel(0, 0, 1, 3, gameObject, "GamePlay_VariablePanel_EditVariable_Panel");
        GameObject editVariablePanelFrame = _builder.DrawImage(0f, 0f, 1f, 1,
            UIBuilder.getSpriteByName("Background"),
            editVariablePanel, UIBuilder.getColorRGB(27, 0, 33, 255), false, "GamePlay_VariablePanel_EditVariable_Background");
        GameObject editVariablePanelWindow = _builder.DrawImage(0f, 0f, 1f, 1,
            UIBuilder.getSpriteByName("Frame_buttons"),
            editVariablePanel, Color.white, false, "GamePlay_VariablePanel_EditVariable_Frame",true);
        
        GameObject txtName0 = _builder.DrawText(0.05f, 0.8f, 0.45f, 1, "Имя переменной", editVariablePanel,
            "Untagged", Color.white, FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_NameInputField_Label", 14, TextAnchor.MiddleCenter);
        
        GameObject txtName1 = _builder.DrawText(0.55f, 0.8f, 0.95f, 1, "Значение", editVariablePanel,
            "Untagged", Color.white, FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_ValueInputField_Label", 14, TextAnchor.MiddleCenter);

        InputField nameInputField = _builder
            .DrawInputField(0.05f, 0.55f, 0.45f, 0.8f, string.Empty, "var_name", Color.white, false,
                editVariablePanel, null,"GamePlay_VariablePanel_EditVariable_NameInputField").GetComponent<InputField>();
        InputField valueInputField = _builder
            .DrawInputField(0.55f, 0.55f, 0.95f, 0.8f, string.Empty, "value", Color.white, false,
                editVariablePanel, null,"GamePlay_VariablePanel_EditVariable_ValueInputField").GetComponent<InputField>();
        
        Text exceptionText = _builder.DrawText(0f, 0.3f, 1f, 0.55f, string.Empty, editVariablePanel,
            "Untagged", default(Color), FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_ExceptionText").GetComponent<Text>();
        
        // Three buttons split the bottom row into thirds (0.01–0.32, 0.33–0.65, 0.66–0.99), where
        // the add dialog uses two halves.
        Button btnCancel = _builder.DrawButton(0.01f, 0.01f, 0.32f, 0.3f,
            UIBuilder.getSpriteByName("UISprite"),
            UIBuilder.getColorRGB(219, 177, 0, 255),
            UIBuilder.getColorRGB(193, 156, 3, 255),
            "Отмена", editVariablePanel, FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_AddButton").GetComponent<Button>();
        
        Button btnRemove = _builder.DrawButton(0.33f, 0.01f, 0.65f, 0.3f,
            UIBuilder.getSpriteByName("UISprite"),
            UIBuilder.getColorRGB(233, 12, 12, 255),
            UIBuilder.getColorRGB(216, 101, 104, 255),
            "Удалить", editVariablePanel, FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_RemoveButton").GetComponent<Button>();
        
        Button btnUpdate = _builder.DrawButton(0.66f, 0.01f, 0.99f, 0.3f,
            UIBuilder.getSpriteByName("UISprite"),
            UIBuilder.getColorRGB(0, 211, 245, 255),
            UIBuilder.getColorRGB(0, 146, 189, 255),
            "Обновить", editVariablePanel, FontStyle.Normal,
            "GamePlay_VariablePanel_EditVariable_UpdateButton").GetComponent<Button>();
        
        // EditVariableController gets all three buttons and this controller now;
        // CallVariableEditWindow sets which variable it edits later.
        editVariablePanel.AddComponent<EditVariableController>().Initialize(
            exceptionText,
            nameInputField,
            valueInputField,
            btnUpdate,
            btnCancel,
            btnRemove,this);
        
        editVariablePanel.SetActive(false);
        
        return editVariablePanel;
    }

    /// <summary>
    /// Keeps the existing cells and asks each one to refresh itself, so it creates no cells for new
    /// names. It fits cases where only values change, such as UpdateStorage and ResetVariables, and
    /// it also closes both dialogs.
    /// </summary>
    public void Refresh()
    {
        foreach (var variable in _varList)
        {
            variable.Refresh();
        }
        
        HideVariableEditWindow();
        HideVariableCreationWindow();
    }
    public void Redraw()
    { 
        // With no memory there is nothing to list, so the current cells are left in place.
        if (_memory == null)
        {
            return;
        }
        _scroll.Clear(false);
        _varList.Clear();
        foreach (var variable in _memory.GetVariableStorage().GetValuesList())
        {
            // Each variable gets a fresh clone of the template, activated here because the
            // template is kept inactive.
            GameObject go = Instantiate(_varPrefab);
            go.SetActive(true);
            _scroll.AddElement(go, 0.25f, 1f);
            UIVariableCell uiVariableCell = go.GetComponent<UIVariableCell>();
            // The cell receives this controller along with its variable.
            uiVariableCell.SetVariable(variable,this);
            _varList.Add(uiVariableCell);
        }
        HideVariableEditWindow();
        HideVariableCreationWindow();
    }

    public void SetVariableStorage(VariableStorage storage)
    {
        _storage = storage;
        Redraw();
    }

    /// <summary>
    /// Setting the memory is what allows drawing; the first call produces the initial cells.
    /// </summary>
    public void SetMemory(MemorySystem.Memory memory, MainMemory mainMemory)
    {
        _memory = memory;
        _mainMemory = mainMemory;
        Redraw();
    }
    
    #region VariableCreation

    /// <summary>
    /// Listener for the add button. It hides the edit dialog first so only one dialog is open, then
    /// calls Refresh on the add dialog's controller.
    /// </summary>
    private void CallVariableCreationWindow()
    {
        _editVariableWindow.SetActive(false);
        _addVariableWindow.SetActive(true);
        _addVariableWindow.GetComponent<AddVariableController>().Refresh();
    }

    public void HideVariableCreationWindow()
    {
        _addVariableWindow.SetActive(false);
    }

    #endregion
    #region VariableRedaction

    /// <summary>
    /// Receives the variable to edit. The add dialog is closed so the two dialogs never show
    /// together.
    /// </summary>
    public void CallVariableEditWindow(IntegerVariable variable)
    {
        _addVariableWindow.SetActive(false);
        _editVariableWindow.SetActive(true);
        _editVariableWindow.GetComponent<EditVariableController>().SetVariable(variable);
    }

    public void HideVariableEditWindow()
    {
        _editVariableWindow.SetActive(false);
    }

    #endregion
    /// <summary>
    /// Adds to _memory and rebuilds the cells; unlike remove and update, it does not call
    /// RefreshMemory on _mainMemory.
    /// </summary>
    public void AddVariable(string name, int value)
    {
        _memory.AddVariable(new IntegerVariable(name, value));
        Redraw();
    }

    /// <summary>
    /// Order matters here: the memory changes first, then the main memory refreshes, and then
    /// Redraw rebuilds the cells so they match the new set.
    /// </summary>
    public void RemoveVariable(string name)
    {
        _memory.RemoveVariable(name);
        _mainMemory.RefreshMemory();
        Redraw();
    }
    
    public void UpdateVariable(string oldName, string newName, int value)
    {
        _memory.UpdateVariable(oldName, newName, value);
        _mainMemory.RefreshMemory();
        Redraw();
    }

    /// <summary>
    /// Reads the current memory's storage, so SetMemory must have run first.
    /// </summary>
    public bool Contains(string name)
    {
        return _memory.GetVariableStorage().Contains(name);
    }

    /// <summary>
    /// Handler for the variable-update event. Values are copied only when the incoming storage's
    /// player id matches the shown one, and only for names already present, because no Redraw runs.
    /// For example, incoming {a=5, c=2} against shown {a=1, b=3} sets a to 5, keeps b at 3 and
    /// drops c.
    /// </summary>
    private void UpdateStorage(object value)
    {
        var storageMemory = _memory.GetVariableStorage();
        var storageBuffer = value as VariableStorage;
        if (storageBuffer.GetPlayerId() == storageMemory.GetPlayerId())
        {
            foreach (var variable in storageBuffer.GetDictionary())
            {
                if (storageMemory.Contains(variable.Key))
                {
                    storageMemory.GetVariable(variable.Key).Value = variable.Value.Value;
                }
                Refresh();
            }
        }
    }
    
    /// <summary>
    /// Handler for the reset event. It resets every variable in the current storage and refreshes
    /// the cells in place, and does nothing before SetMemory.
    /// </summary>
    private void ResetVariables(object value)
    {
        if (_memory != null)
        {
            _memory.GetVariableStorage().ResetAllVariables();
            Refresh();
        }
    }

    /// <summary>
    /// Inactive disables the add button and locks the whole panel; active re-enables the button and
    /// unlocks the panel.
    /// </summary>
    public void SetActive(bool active)
    {
        _addNewVariableButton.interactable = active;
        if (!active)
        {
            UIBuilder.LockElement(gameObject);
        }
        else
        {
            UIBuilder.UnlockElement(gameObject);
        }
    }
}
}
