/*
 * Displays one cell of a function's program memory and turns clicks, long touches and state
 * changes on it into edits of the memory model. The Set* methods and ResetCell set what the cell
 * shows: a command, a function link, a closing bracket or a plus button, plus colors for
 * selection, warning, highlight and gun targeting. OnClick and GunOnClick read the current edit
 * mode, operation type and insert mode from panelMenagerController. They call the matching
 * MainMemory operation and usually rebuild the whole view with Mem.UI.ClearMemory followed by
 * Mem.ShowMemory. Awake must run before the other methods, because they use the images and default
 * sprite it caches.
 */
using MemorySystem;
using GalbeVia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMemoryCell : MonoBehaviour
{

    /// <summary>
    /// Kinds of content shown in curState. SetBracket turns empty and command into their bracket
    /// variants, SetPlus sets plus, and SetCommand or SetFunctionCall set command or linkFunction.
    /// HighlightCell reacts only to command, commandWithBracket and emptyWithBracket.
    /// </summary>
    public enum State
    {
        empty, command,
        emptyWithBracket, commandWithBracket, linkFunction,
        plus, _for, _while, _if, _else, _function
    }

    #region Variables
    [SerializeField] private Sprite bracketSprite;

    [Header("GAME OBJECT")]
    public GameObject maketLock;
    /// <summary>
    /// Cell that this plus or bracket cell belongs to. When its id is -1, plus actions and SetPlus
    /// work on the whole function rather than on a construct.
    /// </summary>
    public UIMemoryCell cellLinkPlus;

    [Header("UNITY COMPONENTS")]
    public GameObject mainCell;
    /// <summary>
    /// Awake replaces this with the "icon" child of main.
    /// </summary>
    public GameObject iconCell;
    /// <summary>
    /// Marker object made visible while this cell carries the breakpoint.
    /// </summary>
    public GameObject maketBreakPoint;

    [Header("STATE")]
    [HideInInspector]
    public State curState;

    /// <summary>
    /// Sprite of the cell's own Image as captured in Awake. ResetCell restores it on both images,
    /// and ChooseToGunMode compares against it to detect a cell that shows no command.
    /// </summary>
    private Sprite dafaultSpriteCommand;

    // цвета
    private Color commandColorChoose = Color.white;
    /// <summary>
    /// Background UnChoose shows when there is no warning: white normally, yellow while the cell is
    /// a gun target.
    /// </summary>
    private Color commandColorDefault = Color.white;
    private Color commandColorWarning = Color.white;

    /// <summary>
    /// Image on the main child that shows the command, bracket or function sprite.
    /// </summary>
    public Image getCommandImage { get; private set; }

    [SerializeField] private float bracketWidth = 7f;
    /// <summary>
    /// Background applied by SetCommand and restored by UnHighlightCell; ResetCell resets it to
    /// white.
    /// </summary>
    [SerializeField] private Color cellColor = Color.white;
    public Color getEmptyStateColor
    {
        get
        {
            return cellColor;
        }
    }

    /// <summary>
    /// Tint of the command sprite applied by SetCommand; ResetCell resets it to black.
    /// </summary>
    [SerializeField] private Color commandColor = Color.black;
    public Color getCommandStateColor
    {
        get
        {
            return commandColor;
        }
    }

    /// <summary>
    /// Image on this object, the cell background that most state colors are written to.
    /// </summary>
    public Image getCellImage { get; private set; }

    [Header("PARAMS")]
    public int index;
    /// <summary>
    /// Value that ResetCell copies back into id.
    /// </summary>
    public int beginId;
    [HideInInspector]
    public int id;

    [Header("MEMORY")]

    public bool IsPlus;
    public bool IsBracket;
    [SerializeField] private readonly Color highLightColor = Color.cyan;
    /// <summary>
    /// Decides how clicks are handled. cellConstruct cells shrink or edit a construct or function,
    /// while cellEmpty and cellCommand cells receive commands, constructs and function links.
    /// </summary>
    public TypeAdding typeCell;

    public bool IsTracking;

    [Header("Warning")]
    public bool isWarning;
    /// <summary>
    /// Set by ChooseToGunMode. GunOnClick uses it to choose between selecting this cell as the gun
    /// target and applying the current selection to it.
    /// </summary>
    public bool IsGunModeCell;
    /// <summary>
    /// Links the two halves of an if/else. For a when or del cell it is the else half, and for a
    /// withElse cell it is the then half; the construct editor code swaps roles accordingly.
    /// </summary>
    public UIMemoryCell elseCell;

    /// <summary>
    /// True while this cell holds the breakpoint marker; Choose then sends the pause event.
    /// </summary>
    public bool isMaketBreakPoint;

    [Header("ScriptLinks")]
    public PanelManagerController panelMenagerController;
    /// <summary>
    /// Looked up through panelMenagerController on every access, so that reference must be set
    /// before any memory action.
    /// </summary>
    public MainMemory Mem { get { return panelMenagerController.mainMemory; } }

    /// <summary>
    /// Fetches this cell's model through the parent UIMemoryFunction id and this cell's id,
    /// searching the hierarchy on each call.
    /// </summary>
    public ICell ModelCell { get { return Mem.memory.GetCell(GetComponentInParent<UIMemoryFunction>().id, id); } }

    public UIMemoryFunction GetFunction { get { return GetComponentInParent<UIMemoryFunction>(); } }

    /// <summary>
    /// Base hold time in seconds for a long touch. OnFingerEnter multiplies it by speedAnimation +
    /// 1, so a speedAnimation of 2 gives a 3 second hold.
    /// </summary>
    readonly float pressingTime = 1.0f;
    bool isPressing = false;

    #endregion


    #region Methods


    /// <summary>
    /// Returns the cell to empty-state visuals and flags so it can show another model cell. It also
    /// drops this cell's breakpoint and renames the object.
    /// </summary>
    public void ResetCell()
    {
        cellColor = Color.white;
        commandColor = Color.black;

        getCommandImage.color = Color.white;
        getCellImage.color = Color.white;

        getCellImage.sprite = dafaultSpriteCommand;
        commandColorChoose = Color.white;
        commandColorDefault = Color.white;

        curState = State.empty;
        typeCell = TypeAdding.cellCommand;
        id = beginId;

        iconCell.SetActive(false);
        getCommandImage.sprite = dafaultSpriteCommand;

        // Hiding main removes the command sprite from view until a Set* method shows it again.
        transform.Find("main").gameObject.SetActive(false);

        // Every child except main is destroyed, so added objects do not carry over. Destroy takes
        // effect at the end of the frame.
        foreach (Transform child in transform)
        {
            if (child.name != "main")
                Destroy(child.gameObject);
        }

        IsPlus = false;
        IsBracket = false;
        isWarning = false;

        // commandColorDefault was set to white above, so the background ends up white even if the
        // cell was a gun target. In that case UnChoose already clears IsGunModeCell, and the
        // following call does nothing.
        UnChoose();
        UnChooseToGunMde();

        IsTracking = false;

        // The shared breakpoint reference is cleared only when this cell holds the marker, so a
        // breakpoint on another cell survives.
        if (isMaketBreakPoint)
        {
            isMaketBreakPoint = false;
            maketBreakPoint.SetActive(false);
            ManagerBreakPointAndFastStart.currentCellBreakPoint = null;
        }

        // Name is built from the function id and sibling index; function 2 at sibling index 5
        // gives "Cell 2_5". This requires a UIMemoryFunction parent.
        name = string.Format("Cell {0}_{1}", GetFunction.id.ToString(), transform.GetSiblingIndex().ToString());

        maketLock.SetActive(false);
    }

    /// <summary>
    /// Toggles the breakpoint marker, but only for cells in the plain command state. Turning it on
    /// registers this cell with ManagerBreakPointAndFastStart. Turning it off clears the shared
    /// reference.
    /// </summary>
    public void SetMaketBreakPoint()
    {
        if (curState != State.command)
            return;

        isMaketBreakPoint = !isMaketBreakPoint;
        this.maketBreakPoint.SetActive(isMaketBreakPoint);
        if (isMaketBreakPoint == true)
            ManagerBreakPointAndFastStart.SetCurrentCellBreakPoint(this);
        else
            ManagerBreakPointAndFastStart.currentCellBreakPoint = null;
    }

    /// <summary>
    /// Runs through Invoke once a touch is held long enough, and does anything only on Android. It
    /// is the touch counterpart of the right-click actions in OnClick: a plus cell adds a full
    /// block, and a construct cell opens the construct editor with its sizes.
    /// </summary>
    private void EndPressing()
    {
        isPressing = false;
        if (Application.platform == RuntimePlatform.Android)
        {

            int funcID, cellID;
            funcID = this.GetFunction.id;
            cellID = this.id;
            var funcUI = GetFunction;
            var memCon = this.panelMenagerController.controllerUIMemoryController;
            var mem = this.panelMenagerController.mainMemory;
            var menuMode = this.panelMenagerController.currentMemoryEditMode;
            var temp_MemCon = memCon.getChoosedMemoryConstruction;
            var memory = mem.memory;
            var curSelType = panelMenagerController.currentSelectedOperationType;
            var insertMode = panelMenagerController.currentCellInsertMode;
            // True in Insert mode. It is passed to the model edits and ParamsAdd so they know
            // whether to insert or replace.
            bool cond = (insertMode == CellInsertMode.Insert) ? true : false;

            // A plus tied to the function header (id -1) fills the function, and otherwise fills
            // the construct from cellLinkPlus up to this cell. The view is then rebuilt. Execution
            // continues to the construct check below.
            if (IsPlus)
            {
                if (cellLinkPlus.id == -1)
                {
                    Mem.memory.AddFullMemoryFreeCellFunction(funcID);
                }
                else
                {
                    Mem.memory.AddFullMemoryConstruct(funcID, cellLinkPlus.id, id);
                }
                Mem.UI.ClearMemory();
                Mem.ShowMemory();
            }

            if (typeCell != TypeAdding.cellConstruct)
                return;

            // Header cell: the function editor receives Size + CurCells as its size argument and
            // the current Size separately. For Size 4 and CurCells 10 that is 14 and 4. The
            // function's isDelete flag is passed last.
            if (cellID == -1)
            {
                int size = memory.CurState.Functions[funcID].Size + memory.CurCells;
                mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, cellID, cond, 0);
                memCon.EditConstruction(CommandORConstruction._Function, size,
                    memory.CurState.Functions[funcID].Size, string.Empty, 0,
                    memory.CurState.Functions[funcID].isDelete);
            }
            else
            {
                var cellTemp = memory.GetCell(funcID, cellID);
                // Size plus the free distance after the cell, minus one. A cell of Size 3 with
                // CheckDistance 5 gives 7.
                int Distanse = cellTemp.Size + memory.CheckDistance(funcID, cellID) - 1;
                int thenSize = cellTemp.Size;
                int elseSize = 0;
                int thenID = 0, elseID = 0;
                thenID = cellID;
                string data = cellTemp.Data;

                CommandORConstruction _tempCommandOrConstruction =
                    panelMenagerController.currentCommandORConstruction;

                // Construct kind comes from the model cell's ID. Any other ID keeps the construct
                // currently selected on the panel.
                switch (cellTemp.ID)
                {
                    case (int)CellID.inFor:
                        {
                            _tempCommandOrConstruction = CommandORConstruction._for;
                            break;
                        }
                    case (int)CellID.inWhile:
                        {
                            _tempCommandOrConstruction = CommandORConstruction._while;
                            break;
                        }
                    // when and del open as an if. With a paired elseCell they open as if/else, and
                    // the distance is then measured from the else cell alone.
                    case (int)CellID.when:
                    case (int)CellID.del:
                        {
                            _tempCommandOrConstruction = CommandORConstruction._if;

                            if (elseCell != null)
                            {
                                _tempCommandOrConstruction = CommandORConstruction._ifElse;
                                elseSize = memory.GetCell(funcID, elseCell.id).Size;
                                thenID = cellID;
                                elseID = elseCell.id;
                                Distanse = memory.CheckDistance(funcID, elseID);
                            }

                            break;
                        }
                    // A withElse cell is the else half, so then and else are swapped. The then
                    // size and data are read from the linked cell.
                    case (int)CellID.withElse:
                        {
                            _tempCommandOrConstruction = CommandORConstruction._ifElse;

                            elseSize = memory.GetCell(funcID, cellID).Size;
                            thenSize = memory.GetCell(funcID, elseCell.id).Size;
                            data = memory.GetCell(funcID, elseCell.id).Data;
                            thenID = elseCell.id;
                            elseID = cellID;

                            break;
                        }
                    default: break;
                }

                // The editor opens only when there is room; with Distanse 0 or less nothing
                // happens.
                if (Distanse > 0)
                {
                    mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, thenID, cond, elseID);
                    memCon.EditConstruction(_tempCommandOrConstruction, Distanse, thenSize, data, elseSize,
                                true);
                }
            }
        }
    }

    /// <summary>
    /// Starts the long-press timer unless one is already pending. The delay grows with the
    /// speedAnimation setting.
    /// </summary>
    public void OnFingerEnter()
    {
        if (!IsInvoking("EndPressing"))
        {
            isPressing = true;
            Invoke("EndPressing", pressingTime * (Configs.GetParametr<int>("speedAnimation") + 1));
        }
    }

    /// <summary>
    /// Cancels a pending long press when the finger leaves, so a short touch never reaches
    /// EndPressing.
    /// </summary>
    public void OnFingerExit()
    {
        if (IsInvoking("EndPressing"))   
        {
            isPressing = false;
            CancelInvoke("EndPressing");
        }
    }


    /// <summary>
    /// Clears a warning and restores the normal background through UnChoose. Plus and construct
    /// cells never carry a warning, so they return early.
    /// </summary>
    public void ResetWarning()
    {
        if (IsPlus) return;
        if (typeCell == TypeAdding.cellConstruct) return;

        if (isWarning)
        {
            isWarning = false;
            this.UnChoose();
        }
    }

    /// <summary>
    /// Marks the cell as warned and paints it the same orange that UnChoose uses for warned cells.
    /// Plus and construct cells are skipped.
    /// </summary>
    public void ShowWarning()
    {
        if (IsPlus) return;
        if (typeCell == TypeAdding.cellConstruct) return;
        isWarning = true;
        getCellImage.color = new Color(255f / 255f, 126 / 255f, 0 / 255f);
    }

    /// <summary>
    /// Paints the background grey, or red when warned. If the cell carries the breakpoint marker,
    /// choosing it sends on_GamePlay_PauseExecution through GamePlayState.bufferState.
    /// </summary>
    public void Choose()
    {
        commandColorChoose = Color.grey;

        if (!isWarning)
            getCellImage.color = commandColorChoose;
        else
            getCellImage.color = Color.red;
        if (isMaketBreakPoint)
            GamePlayState.bufferState.Notify(keyEvents.on_GamePlay_PauseExecution);
    }

    /// <summary>
    /// Restores the unchosen background. For a gun target it first leaves gun mode, which resets
    /// the background to commandColorChoose. The final color is commandColorDefault, or orange when
    /// warned.
    /// </summary>
    public void UnChoose()
    {
        if (!IsGunModeCell)
            commandColorDefault = Color.white;
        else
            UnChooseToGunMde();

        if (!isWarning)
            getCellImage.color = commandColorDefault;
        else
            getCellImage.color = new Color(255f / 255f, 126 / 255f, 0 / 255f);
    }

    /// <summary>
    /// Marks the cell as gun target with a yellow background. If the command image still shows the
    /// default sprite, the cell has no command, and that image is made fully transparent until a
    /// Set* call recolors it.
    /// </summary>
    public void ChooseToGunMode()
    {
        IsGunModeCell = true;

        commandColorDefault = Color.yellow;
        getCellImage.color = commandColorDefault;

        if (mainCell.GetComponent<Image>().sprite == dafaultSpriteCommand)
            mainCell.GetComponent<Image>().color = new Color(0, 0, 0, 0);

    }

    /// <summary>
    /// Leaves gun mode and restores the background stored in commandColorChoose. It does nothing if
    /// the cell is not a gun target.
    /// </summary>
    public void UnChooseToGunMde()
    {
        if (IsGunModeCell)
        {
            IsGunModeCell = false;
            getCellImage.color = commandColorChoose;
        }

    }

    /// <summary>
    /// Caches the child objects and images that all other methods use. It expects a child named
    /// "main" holding an "icon" child, and an Image on both this object and main.
    /// </summary>
    void Awake()
    {
        mainCell = transform.Find("main").gameObject;
        iconCell = mainCell.transform.Find("icon").gameObject;
        getCommandImage = mainCell.GetComponent<Image>();
        getCellImage = GetComponent<Image>();
        dafaultSpriteCommand = getCellImage.sprite;
    }

    /// <summary>
    /// Shows a command or function-link sprite and sets the state from isLinkFuction. isDelete
    /// false also shows the lock marker.
    /// </summary>
    public void SetCommand(Sprite commandSprite, bool isLinkFuction, bool isDelete = true)
    {
        if (!isDelete)
            maketLock.SetActive(true);

        getCellImage.color = cellColor;
        getCommandImage.sprite = commandSprite;

        // A sprite named "plus" turns the cell into a plus cell for click handling, even when set
        // through this method.
        IsPlus = commandSprite.name == "plus";

        getCommandImage.color = commandColor;
        if (!isLinkFuction)
            curState = State.command;
        else
            curState = State.linkFunction;

        transform.Find("main").gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows a closing bracket belonging to parent, with parent's current background. Empty and
    /// command cells move to their bracket states, and loop or if states return unchanged. Any
    /// other state keeps its value but still gets the bracket visuals.
    /// </summary>
    public void SetBracket(UIMemoryCell parent)
    {
        switch (curState)
        {
            case State.empty:
                curState = State.emptyWithBracket;
                break;

            case State.command:
                curState = State.commandWithBracket;
                break;

            case State._for:
            case State._while:
            case State._if:
            case State._else:
                return;
        }

        getCommandImage.sprite = UIBuilder.getSpriteByName("CloseBracket");
        getCommandImage.color = Color.white;

        // The parent's color is read now. A later change to the parent's color does not reach this
        // bracket.
        commandColorChoose = parent.getCellImage.color;
        getCellImage.color = commandColorChoose;
        cellLinkPlus = parent;

        IsBracket = true;

        transform.Find("main").gameObject.SetActive(true);

        iconCell.SetActive(false);
    }

    /// <summary>
    /// Shows a call to another function tinted with that function's color. isDelete false also
    /// shows the lock marker.
    /// </summary>
    public void SetFunctionCall(UIMemoryFunction linkFunction, Sprite functionSprite, bool isDelete = true)
    {
        if (!isDelete)
            maketLock.SetActive(true);

        getCommandImage.sprite = functionSprite;
        getCommandImage.color = linkFunction.getFunctionColor;
        curState = State.linkFunction;

        transform.Find("main").gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns the cell into a plus button for linkCell. Its background matches the function color
    /// when linkCell is the header (id -1), or linkCell's current background otherwise.
    /// </summary>
    public void SetPlus(UIMemoryFunction curFunc, UIMemoryCell linkCell, Sprite plusSprite)
    {
        getCommandImage.color = Color.white;
        getCommandImage.sprite = UIBuilder.getSpriteByName("CloseBracketPlus");
        getCommandImage.color = Color.white;
        cellLinkPlus = linkCell;

        if (linkCell.id == -1)
        {
            commandColorChoose = curFunc.getFunctionColor;
        }
        else
        {
            commandColorChoose = linkCell.getCellImage.color;
        }

        getCellImage.color = commandColorChoose;

        curState = State.plus;
        IsPlus = true;

        transform.Find("main").gameObject.SetActive(true);
    }

    /// <summary>
    /// Only command and bracket states get the highlight color. Other states, including plus and
    /// linkFunction, keep their colors.
    /// </summary>
    public void HighlightCell()
    {

        switch (curState)
        {
            case State.command:
            case State.commandWithBracket:
            case State.emptyWithBracket:
                getCellImage.color = highLightColor;
                break;
        }
    }

    /// <summary>
    /// Restores cellColor for the same three states, not the chosen or gun-mode color.
    /// </summary>
    public void UnHighlightCell()
    {
        switch (curState)
        {
            case State.command:
            case State.commandWithBracket:
            case State.emptyWithBracket:
                getCellImage.color = cellColor;
                break;
        }
    }


    #region  ------------------------------- FullMemory --------------------------------

    public ICell GetNewCell(int funcID, int cellID)
    {
        ICell newCell = null;
        var memCon = GetComponentInParent<UIMemoryController>();
        var temp_MemCon = memCon.getChoosedMemoryConstruction;
        var memory = GetComponentInParent<MainMemory>().memory;

        int distanse = memory.CheckDistance(funcID, cellID);

        return newCell;
    }
    #endregion



    /// <summary>
    /// Main click handler; mouse button 1 is right and 0 is left. After closing the result window
    /// it does nothing while program execution has begun. Otherwise it dispatches on plus cells,
    /// then on the edit mode, the cell's typeCell and the panel's selected operation.
    /// </summary>
    public void OnClick()
    {
        ResultWindowController.instance.CloseAndResetAll();

        // Releasing both buttons in the same frame while breakpoint setting is active only toggles
        // the breakpoint.
        if (Input.GetMouseButtonUp(1) && Input.GetMouseButtonUp(0)
              && ManagerBreakPointAndFastStart.isActiveSetBreakPoint)
        {
            SetMaketBreakPoint();
            return;

        }



        if (!ExecutionController.IsBeginExecution)
        {
            int funcID, cellID;
            funcID = this.GetFunction.id;
            cellID = this.id;
            var funcUI = GetFunction;
            var memCon = this.panelMenagerController.controllerUIMemoryController;
            var mem = this.panelMenagerController.mainMemory;
            var menuMode = this.panelMenagerController.currentMemoryEditMode;
            var temp_MemCon = memCon.getChoosedMemoryConstruction;
            var memory = mem.memory;
            var curSelType = panelMenagerController.currentSelectedOperationType;
            var insertMode = panelMenagerController.currentCellInsertMode;
            bool cond = (insertMode == CellInsertMode.Insert) ? true : false;

            // Right-click on a plus fills the function or construct, as a long press does on
            // Android.
            if (Input.GetMouseButtonUp(1) && IsPlus)
            {

                if (cellLinkPlus.id == -1)
                {
                    Mem.memory.AddFullMemoryFreeCellFunction(GetComponentInParent<UIMemoryFunction>().id);
                }
                else
                {
                    Mem.memory.AddFullMemoryConstruct(funcID, cellLinkPlus.id, id);
                }

                Mem.UI.ClearMemory();
                Mem.ShowMemory();
                return;
            }

            else if (IsPlus)
            {
                var ft = memory.CheckTypeCell(funcID, cellLinkPlus.id);

                if (cellLinkPlus.id == -1)
                {
                    GetComponentInParent<UIMemoryFunction>().AddCellButton(GetComponentInParent<UIMemoryFunction>());
                }
                else
                {
                    Mem.memory.AddCellConstruct(funcID, cellLinkPlus.id);

                    Mem.UI.ClearMemory();
                    Mem.ShowMemory();
                }
                return;
            }

            switch (menuMode)
            {
                // In Add mode, construct cells are edited in place and other cells receive the
                // panel's selection.
                case MemoryEditMode.Add:
                    switch (typeCell)
                    {
                        case TypeAdding.cellEmpty:
                        case TypeAdding.cellCommand:
                            goto default;

                        case TypeAdding.cellConstruct:

                            // Left-click removes one cell from the construct, or from the function
                            // through its UI for the header. This check and the right-click check
                            // below are independent.
                            if (Input.GetMouseButtonUp(0))
                            {
                                if (id == -1)
                                {
                                    GetComponentInParent<UIMemoryFunction>()
                                        .ReduseCellButton(GetComponentInParent<UIMemoryFunction>());
                                }
                                else
                                {
                                    Mem.memory.DelCellConstruct(funcID, id);
                                    Mem.UI.ClearMemory();
                                    Mem.ShowMemory();
                                }
                            }

                            // Right-click opens the construct editor with the same size rules as
                            // EndPressing.
                            if (Input.GetMouseButtonUp(1))
                            {
                                if (id == -1)
                                {
                                    int size = memory.CurState.Functions[funcID].Size + memory.CurCells;
                                    mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, id, cond, 0);
                                    memCon.EditConstruction(CommandORConstruction._Function, size,
                                        memory.CurState.Functions[funcID].Size, string.Empty, 0,
                                        memory.CurState.Functions[funcID].isDelete);
                                }
                                else
                                {
                                    var cellTemp = memory.GetCell(funcID, id);
                                    int Distanse = cellTemp.Size + memory.CheckDistance(funcID, id) - 1;
                                    int thenSize = cellTemp.Size;
                                    int elseSize = 0;
                                    int thenID = 0, elseID = 0;
                                    thenID = id;
                                    string data = cellTemp.Data;

                                    CommandORConstruction _tempCommandOrConstruction =
                                        panelMenagerController.currentCommandORConstruction;

                                    switch (cellTemp.ID)
                                    {
                                        case (int)CellID.inFor:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._for;
                                                break;
                                            }
                                        case (int)CellID.inWhile:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._while;
                                                break;
                                            }
                                        case (int)CellID.when:
                                        case (int)CellID.del:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._if;

                                                if (elseCell != null)
                                                {
                                                    _tempCommandOrConstruction = CommandORConstruction._ifElse;
                                                    elseSize = memory.GetCell(funcID, elseCell.id).Size;
                                                    thenID = id;
                                                    elseID = elseCell.id;
                                                    Distanse = memory.CheckDistance(funcID, elseID);
                                                }

                                                break;
                                            }
                                        case (int)CellID.withElse:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._ifElse;

                                                elseSize = memory.GetCell(funcID, id).Size;
                                                thenSize = memory.GetCell(funcID, elseCell.id).Size;
                                                data = memory.GetCell(funcID, elseCell.id).Data;
                                                thenID = elseCell.id;
                                                elseID = id;

                                                break;
                                            }
                                        default: break;
                                    }

                                    if (Distanse > 0)
                                    {
                                        mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, thenID, cond, elseID);
                                        memCon.EditConstruction(_tempCommandOrConstruction, Distanse, thenSize, data, elseSize,
                                            true);
                                    }
                                }
                            }


                            break;
                        // Empty and command cells: what is written depends on the panel's selected
                        // operation type.
                        default:
                            switch (curSelType)
                            {
                                // A new construct opens only if CheckDistance from this cell is
                                // positive, with that distance as its available length.
                                case selectedOperationType.typeConstruction:
                                    var ft = memory.CheckDistance(funcID, id);
                                    var ct = panelMenagerController.currentCommandORConstruction;

                                    if (ft > 0)
                                    {
                                        mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, id, cond, 0);
                                        memCon.OpenConstruction(ct, ft);
                                    }

                                    break;

                                // The selected command is stored as its enum integer in text form.
                                // The _Function entry is not written as a command here.
                                case selectedOperationType.typeCommand:
                                    var pl = panelMenagerController.currentCommandORConstruction;
                                    if (pl != CommandORConstruction._Function)
                                    {

                                        memory.ChangeCellCommand(funcID, id, ((int)pl).ToString(), cond);
                                        Mem.UI.ClearMemory();
                                        Mem.ShowMemory();
                                    }

                                    break;

                                // Stores the id of the chosen function as a call in this cell.
                                case selectedOperationType.typeFunc:
                                    var x = panelMenagerController.controllerCommandOrConstruction.idLinkFunction;

                                    memory.ChangeCellLinkFunction(funcID, id, x.ToString(), cond);
                                    Mem.UI.ClearMemory();
                                    Mem.ShowMemory();

                                    break;
                            }
                            break;
                    }
                    break;

                // In Gun mode, construct cells behave as in Add mode. Any other cell becomes the
                // gun target: the memory controller UI is reset, the target is stored on the panel
                // and gun mode is switched on.
                case MemoryEditMode.Gun:
                    switch (typeCell)
                    {
                        case TypeAdding.cellEmpty:
                        case TypeAdding.cellCommand:
                            goto default;

                        case TypeAdding.cellConstruct:

                            if (Input.GetMouseButtonUp(0))
                            {
                                if (id == -1)
                                {
                                    GetComponentInParent<UIMemoryFunction>()
                                        .ReduseCellButton(GetComponentInParent<UIMemoryFunction>());
                                }
                                else
                                {
                                    Mem.memory.DelCellConstruct(funcID, id);
                                    Mem.UI.ClearMemory();
                                    Mem.ShowMemory();
                                }
                            }

                            if (Input.GetMouseButtonUp(1))
                            {
                                if (id == -1)
                                {
                                    int size = memory.CurState.Functions[funcID].Size + memory.CurCells;
                                    mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, id, cond, 0);
                                    // Unlike Add mode, the function editor's last argument is
                                    // always true here.
                                    memCon.EditConstruction(CommandORConstruction._Function, size,
                                        memory.CurState.Functions[funcID].Size, string.Empty, 0, true);
                                }
                                else
                                {
                                    var cellTemp = memory.GetCell(funcID, id);
                                    int Distanse = cellTemp.Size + memory.CheckDistance(funcID, id) - 1;
                                    int thenSize = cellTemp.Size;
                                    int elseSize = 0;
                                    int thenID = 0, elseID = 0;
                                    thenID = id;
                                    string data = cellTemp.Data;

                                    CommandORConstruction _tempCommandOrConstruction =
                                        panelMenagerController.currentCommandORConstruction;

                                    switch (cellTemp.ID)
                                    {
                                        case (int)CellID.inFor:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._for;
                                                break;
                                            }
                                        case (int)CellID.inWhile:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._while;
                                                break;
                                            }
                                        case (int)CellID.when:
                                        case (int)CellID.del:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._if;

                                                if (elseCell != null)
                                                {
                                                    _tempCommandOrConstruction = CommandORConstruction._ifElse;
                                                    elseSize = memory.GetCell(funcID, elseCell.id).Size;
                                                    thenID = id;
                                                    elseID = elseCell.id;
                                                    Distanse = memory.CheckDistance(funcID, elseID);
                                                }

                                                break;
                                            }
                                        case (int)CellID.withElse:
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._ifElse;

                                                elseSize = memory.GetCell(funcID, id).Size;
                                                thenSize = memory.GetCell(funcID, elseCell.id).Size;
                                                data = memory.GetCell(funcID, elseCell.id).Data;
                                                thenID = elseCell.id;
                                                elseID = id;

                                                break;
                                            }
                                        default: break;
                                    }

                                    if (Distanse > 0)
                                    {
                                        mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, thenID, cond, elseID);
                                        memCon.EditConstruction(_tempCommandOrConstruction, Distanse, thenSize, data, elseSize,
                                            true);
                                    }
                                }

                            }


                            break;
                        default:
                            {

                                memCon.ResetUI();
                                panelMenagerController.gunTargetFunc = funcID;
                                panelMenagerController.gunTargetCell = id;
                                ChooseToGunMode();
                                panelMenagerController.gunModeActive = true;
                                break;
                            }
                    }

                    break;

                // Clear mode empties commands but keeps the cells. Clicking an empty cell only
                // shows a message. Command and construct cells clean the whole function for the
                // header, or the construct otherwise.
                case MemoryEditMode.Clear:
                    if (curState == State.empty)
                    {
                        UIShowMessage.instance.ShowText("Внимание",
                            "Выбран режим удаления/очистки. Для добавления команд, выберите режим вставка/пулемёт.");
                    }

                    else
                    {

                        switch (typeCell)
                        {
                            case TypeAdding.cellCommand:
                            case TypeAdding.cellConstruct:
                                if (id == -1)
                                {
                                    Mem.memory.CleanCommandsFunction(funcID);
                                }
                                else
                                {
                                    Mem.memory.CleanCommandsConstruct(funcID, id);
                                }

                                Mem.UI.ClearMemory();
                                Mem.ShowMemory();
                                break;

                        }


                    }
                    break;

                // Delete mode removes the whole function for the header through its UI, and
                // otherwise deletes the cell from the model. Empty cells only show a message.
                case MemoryEditMode.Delete:
                    if (curState == State.empty)
                    {
                        UIShowMessage.instance.ShowText("Внимание",
                            "Выбран режим удаления/очистки. Для добавления команд, выберите режим вставка/пулемёт.");
                    }

                    else
                    {
                        if (id == -1)
                        {
                            GetComponentInParent<UIMemoryFunction>().DeleteFunctionButton(GetComponentInParent<UIMemoryFunction>());
                        }
                        else
                        {
                            Mem.memory.Delete(funcID, id);
                            Mem.UI.ClearMemory();
                            Mem.ShowMemory();
                        }
                    }

                    break;


            }


        }
    }

    /// <summary>
    /// Click handler for gun mode, working in two steps. A cell that is not yet the gun target is
    /// handled as in Gun mode of OnClick, which can select it. Clicking the target again applies
    /// the panel's current selection to it.
    /// </summary>
    public void GunOnClick()
    {
        ResultWindowController.instance.CloseAndResetAll();

        if (!ExecutionController.IsBeginExecution)
        {
            int funcID, cellID;
            funcID = this.GetFunction.id;
            cellID = this.id;
            var funcUI = GetFunction;
            var memCon = this.panelMenagerController.controllerUIMemoryController;
            var mem = this.panelMenagerController.mainMemory;
            var menuMode = this.panelMenagerController.currentMemoryEditMode;
            var temp_MemCon = memCon.getChoosedMemoryConstruction;
            var memory = mem.memory;

            var curSelType = panelMenagerController.currentSelectedOperationType;
            var insertMode = panelMenagerController.currentCellInsertMode;
            bool cond = (insertMode == CellInsertMode.Insert) ? true : false;




            if (!IsGunModeCell)
            {
                switch (typeCell)
                {
                    case TypeAdding.cellEmpty:
                    case TypeAdding.cellCommand:
                        goto default;

                    case TypeAdding.cellConstruct:

                        if (Input.GetMouseButtonUp(0))
                        {
                            if (id == -1)
                            {
                                GetComponentInParent<UIMemoryFunction>()
                                    .ReduseCellButton(GetComponentInParent<UIMemoryFunction>());
                            }
                            else
                            {
                                Mem.memory.DelCellConstruct(funcID, id);
                                Mem.UI.ClearMemory();
                                Mem.ShowMemory();
                            }
                        }

                        if (Input.GetMouseButtonUp(1))
                        {
                            if (id == -1)
                            {
                                int size = memory.CurState.Functions[funcID].Size + memory.CurCells;
                                mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, id, cond, 0);
                                memCon.EditConstruction(CommandORConstruction._Function, size,
                                    memory.CurState.Functions[funcID].Size, string.Empty, 0,
                                    memory.CurState.Functions[funcID].isDelete);
                            }
                            else
                            {
                                var cellTemp = memory.GetCell(funcID, id);
                                int Distanse = cellTemp.Size + memory.CheckDistance(funcID, id) - 1;
                                int thenSize = cellTemp.Size;
                                int elseSize = 0;
                                int thenID = 0, elseID = 0;
                                thenID = id;
                                string data = cellTemp.Data;

                                CommandORConstruction _tempCommandOrConstruction =
                                    panelMenagerController.currentCommandORConstruction;

                                switch (cellTemp.ID)
                                {
                                    case (int)CellID.inFor:
                                        {
                                            _tempCommandOrConstruction = CommandORConstruction._for;
                                            break;
                                        }
                                    case (int)CellID.inWhile:
                                        {
                                            _tempCommandOrConstruction = CommandORConstruction._while;
                                            break;
                                        }
                                    case (int)CellID.when:
                                    case (int)CellID.del:
                                        {
                                            _tempCommandOrConstruction = CommandORConstruction._if;

                                            if (elseCell != null)
                                            {
                                                _tempCommandOrConstruction = CommandORConstruction._ifElse;
                                                elseSize = memory.GetCell(funcID, elseCell.id).Size;
                                                thenID = id;
                                                elseID = elseCell.id;
                                                Distanse = memory.CheckDistance(funcID, elseID);
                                            }

                                            break;
                                        }
                                    case (int)CellID.withElse:
                                        {
                                            _tempCommandOrConstruction = CommandORConstruction._ifElse;

                                            elseSize = memory.GetCell(funcID, id).Size;
                                            thenSize = memory.GetCell(funcID, elseCell.id).Size;
                                            data = memory.GetCell(funcID, elseCell.id).Data;
                                            thenID = elseCell.id;
                                            elseID = id;

                                            break;
                                        }
                                    default: break;
                                }

                                if (Distanse > 0)
                                {
                                    mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, thenID, cond, elseID);
                                    memCon.EditConstruction(_tempCommandOrConstruction, Distanse, thenSize, data, elseSize,
                                        true);
                                }
                            }
                        }


                        break;
                    default:
                        memCon.ResetUI();
                        panelMenagerController.gunTargetFunc = funcID;
                        panelMenagerController.gunTargetCell = id;
                        ChooseToGunMode();
                        panelMenagerController.gunModeActive = true;
                        break;
                }
            }
            else
            {



                switch (typeCell)
                {
                    case TypeAdding.cellEmpty:
                    case TypeAdding.cellCommand:
                        {
                            int size = 0, distanse = 0;
                            UIMemoryCell thenElseCell = null;


                            switch (curSelType)
                            {
                                case selectedOperationType.typeConstruction:
                                    // Placing a construction on a gun target is refused in Insert
                                    // mode, and a message is shown.
                                    if (insertMode == CellInsertMode.Insert)
                                    {
                                        UIShowMessage.instance.ShowText("Внимание",
                                            "В режиме добавления пулемёта,режимом вставки запрещено устанавливать конструкции.");
                                        return;
                                    }
                                    var ft = memory.CheckDistance(funcID, id);
                                    var ct = panelMenagerController.currentCommandORConstruction;

                                    if (ft > 0)
                                    {
                                        mem.OptionsAddAndEdit = new MainMemory.ParamsAdd(funcID, id, cond, 0);
                                        memCon.OpenConstruction(ct, ft);
                                    }

                                    break;

                                // Unlike OnClick, no check excludes _Function before the command
                                // is written.
                                case selectedOperationType.typeCommand:
                                    var pl = panelMenagerController.currentCommandORConstruction;

                                    memory.ChangeCellCommand(funcID, id, ((int)pl).ToString(), cond);
                                    Mem.UI.ClearMemory();
                                    Mem.ShowMemory();

                                    break;

                                case selectedOperationType.typeFunc:
                                    var x = panelMenagerController.controllerCommandOrConstruction.idLinkFunction;

                                    memory.ChangeCellLinkFunction(funcID, id, x.ToString(), cond);
                                    Mem.UI.ClearMemory();
                                    Mem.ShowMemory();

                                    break;
                            }
                        }
                        break;

                    // Construct cells that are the gun target ignore the second click.
                    default:
                        return;
                }
            }
        }
    }

    #endregion
}
