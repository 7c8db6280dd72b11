/*
 * Drives the memory panel, which shows each program function as a block of cells in a scroll view.
 * Functions are kept by id in the functions dictionary, and most methods look up that id and
 * forward the call to the UIMemoryFunction, adding sprites found in the serialized command and
 * construction tables. Initial must run first, because it sets the cells per row and the
 * row-height fraction that AddFunction and BeginBuild use to size each block. BeginBuild brings
 * the dictionary in line with a map of function id to cell count. ShowPositionCarriage,
 * ShowSuccess and ResetUI move the running highlight and the gun-mode target, which is held in the
 * panel manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

public class UIMemoryController : MonoBehaviour
{
    /// <summary>
    /// Values are cast straight from UI event ints, so 0 to 4 map in declared order to _for through
    /// _func.
    /// </summary>
    public enum MemoryConstructions
    {
        _for,
        _while,
        _if,
        _ifElse,
        _func
    }

    /// <summary>
    /// Inspector table entry that pairs a command with its sprite; GetCommandSprite scans these
    /// entries in order.
    /// </summary>
    [Serializable]
    public struct commandSprite
    {
        public Commands command;
        public Sprite sprite;
    }

    /// <summary>
    /// Inspector table entry that pairs a construction with its sprite; GetConstructionSprite scans
    /// these entries in order.
    /// </summary>
    [Serializable]
    public struct constructionSprite
    {
        public Constructions construction;
        public Sprite sprite;
    }

    public static Stopwatch test;

    [SerializeField] public Text avaibleSpaceText;

    [SerializeField]
    private List<UIMemoryCommand> commandsList;

    [SerializeField] public commandSprite[] commandsSprite;

    [SerializeField] private ToggleGroup commandsVerticalGroup;

    [SerializeField] public constructionSprite[] constructionsSprite;

    public UIWindowConstructController controllerWindow;
    /// <summary>
    /// Cells per row. It is stored as a float but cast to int wherever it divides cell counts, so
    /// rows come out whole.
    /// </summary>
    public float countCellsColumn;
    /// <summary>
    /// Number of rows that fill the scroll view's height; koefHeight is derived from it.
    /// </summary>
    public float countColumn;
    /// <summary>
    /// Cell found by the last position search. It is not cleared between calls, so a search with no
    /// match leaves the previous result in place.
    /// </summary>
    private UIMemoryCell currentCell;
    /// <summary>
    /// All function blocks keyed by function id. The indexer lookups below throw
    /// KeyNotFoundException for an unknown id.
    /// </summary>
    public Dictionary<int, UIMemoryFunction> functions = new Dictionary<int, UIMemoryFunction>();
    public GameObject forWindow;
    public GameObject whileWindow;
    public GameObject ifWindow;
    public GameObject ifElseWindow;
    public GameObject funcWindow;
    public GameObject errorConstructionsWindow;
    public int index;
    private List<int> indexLastFunctions;
    private List<int> indexNewFunction;
    public bool isFunctionActive;
    private bool IsInitialSizeCells;
    /// <summary>
    /// Player name forwarded to the while, if and if-else windows.
    /// </summary>
    private string namePlayer;
    public PanelManagerController panelMenagerController;
    public Sprite plusSprite;
    /// <summary>
    /// Cell that currently carries the running highlight, so the next move or ResetUI can clear it.
    /// </summary>
    private UIMemoryCell previousCell;
    public UIScrollViewButton scroll;
    private UIGamePlay ui;
    public VariableController variableController;
    private float widthCell;
    private float heightCell;
    /// <summary>
    /// Share of the scroll view's height taken by one row of cells.
    /// </summary>
    private float koefHeight;

    public MemoryEditMode getChoosedMemoryEditMode { get; private set; }

    public MemoryConstructions getChoosedMemoryConstruction { get; private set; }

    public void Initial(string namePlayer, UIGamePlay ui)
    {
        this.ui = ui;
        this.namePlayer = namePlayer;
        indexLastFunctions = new List<int>();
        indexNewFunction = new List<int>();
        IsInitialSizeCells = false;
        // Four columns is the default and stays for any aspect ratio the switch does not list;
        // only 5:4 and 4:3 drop to three.
        countCellsColumn = 4;
        switch (UIBuilder.currentAspectRatio)
        {
            case UIBuilder.AspectRatio.a5_4:
                countCellsColumn = 3;
                break;
            case UIBuilder.AspectRatio.a4_3:
                countCellsColumn = 3;
                break;
            case UIBuilder.AspectRatio.a3_2:
                countCellsColumn = 4;
                break;
            case UIBuilder.AspectRatio.a16_9:
                countCellsColumn = 4;
                break;
            case UIBuilder.AspectRatio.a16_10:
                countCellsColumn = 4;
                break;
            default:
                break;
        }

        countColumn = 9;
        // With nine rows this is 1/9, about 0.111, so a block of three rows takes a weight of 3/9.
        koefHeight = 1f/countColumn;
        // Clearing the flag makes the next AddFunction measure the cell size again against the
        // current layout.
        IsInitialSizeCells = false;
    }


    private void InitialSizeCells()
    {
        var canvas = UIBuilder.GetInstance.canvas;
        // Cell size comes from the panel's pixel-adjusted rect. For example, an 800 by 900 rect
        // with 4 columns and 9 rows gives 200 by 100 cells.
        var r = RectTransformUtility.PixelAdjustRect(GetComponent<RectTransform>(), canvas);
        widthCell = (r.width) / countCellsColumn;
        heightCell = (r.height) / countColumn;
        IsInitialSizeCells = true;
    }

    public void _UIChooseMemoryConstruction(int constrID)
    {
        // No range check is done; an int outside 0 to 4 produces an enum value that has no name.
        getChoosedMemoryConstruction = (MemoryConstructions) constrID;
    }

    public void _UIChooseMemoryEditMode(int constrID)
    {
        getChoosedMemoryEditMode = (MemoryEditMode) constrID;
    }

    public void RemoveFunctionFromList(int id)
    {
        functions.Remove(id);
    }

    public UIMemoryCell GetCell(int funcID, int cellID)
    {
        // Searches only regular cells; construction header cells are reached through
        // GetCellConstruct.
        return functions[funcID].getCell(cellID);
    }

    public UIMemoryCell GetCellConstruct(int funcID, int cellID)
    {
        return functions[funcID].getCellConstruct(cellID);
    }

    public void AddCell(int funcID, int cellID)
    {
        functions[funcID].SetCell(cellID);
    }

    public void AddFunction(int id, int countCellsView)
    {
        // Instantiates the FuncMemory prefab from Resources at the panel's position; the cast
        // requires the loaded asset to be a GameObject.
        var func = ((GameObject) Instantiate(Resources.Load("FuncMemory"), transform.position,
            transform.rotation)).GetComponent<UIMemoryFunction>();

        func.koefHeight = this.koefHeight;
        func.name = "Func " + id;
        func.countLine = 1;

        // The block is first registered with a one-row weight and resized below if it needs more
        // rows.
        scroll.AddElement(func.gameObject, 1f, koefHeight, id, false);

        // Ceiling division. For example, 10 cells with 4 per row gives 2 rows plus 1 for the
        // remainder, so 3 rows and a weight of 3/9. Zero cells gives 0 rows, so the weight becomes
        // 0.
        int countLines = countCellsView / (int) countCellsColumn;

        if (countCellsView % (int) countCellsColumn != 0)
            countLines = countLines + 1;

        var t = koefHeight * countLines;
        // The block is resized only when the row count is not exactly one, because one row already
        // matches the starting weight.
        if (func.koefHeight != t)
        {
            func.countLine = countLines;
            func.koefHeight = t;
            scroll.SetWeightElement(func.gameObject, 1f, koefHeight * countLines);
        }

        func.memoryController = this;
        func.panelMenagerController = panelMenagerController;
        // The cell size is measured only once, on the first function added after Initial; later
        // blocks reuse it.
        if (!IsInitialSizeCells)
            InitialSizeCells();
        func.gridGroup.constraintCount = (int)countCellsColumn;
        func.gridGroup.cellSize = new Vector2(widthCell, heightCell);
        func.gridGroup.cellSize = new Vector2(widthCell,  heightCell);
        func.id = id;
        func.SetCountCells(countCellsView);
        // The block goes into the dictionary last, after it is fully configured. A duplicate id
        // makes Add throw.
        functions.Add(id, func);
    }

    public void SetFunction(int id, string title, Color funcColor)
    {
        functions[id].ChangeColor(funcColor);
        // Function 0 never gets a call entry in the palette; every other function is offered as a
        // callable command.
        if (id != 0)
            AddFuncCallToCommandsList(id);
    }

    public void SetCommandInCell(int funcID, int cellID, Commands command, bool isDelete = true)
    {
        // The boolean tells the function whether the cell holds a function call, which changes how
        // the cell is drawn.
        functions[funcID].SetCommandInCell(cellID, GetCommandSprite(command), command == Commands.cmdFunction,
            isDelete);
    }

    /// <summary>
    /// Linear scan that returns the first matching sprite, or null if the table has no entry for
    /// the command.
    /// </summary>
    private Sprite GetCommandSprite(Commands command)
    {
        Sprite commandSprite = null;
        foreach (var sprite in commandsSprite)
            if (sprite.command == command)
            {
                commandSprite = sprite.sprite;
                break;
            }

        return commandSprite;
    }

    public void SetBracketInCell(int funcID, int cellID, int parentID)
    {
        functions[funcID].SetBracketInCell(cellID, parentID);
    }

    public UIMemoryCell AddConstruction(int funcID, int cellID, int constructionID, Color constructionColor,
        Constructions construction)
    {
        return functions[funcID].AddConstruction(cellID, constructionID, constructionColor,
            construction, GetConstructionSprite(construction));
    }

    /// <summary>
    /// Same first-match scan as GetCommandSprite, over the construction table; returns null when
    /// nothing matches.
    /// </summary>
    private Sprite GetConstructionSprite(Constructions construction)
    {
        Sprite constructionSprite = null;
        foreach (var sprite in constructionsSprite)
            if (sprite.construction == construction)
            {
                constructionSprite = sprite.sprite;
                break;
            }

        return constructionSprite;
    }

    public void SetFunctionCallInCell(int funcID, int cellID, int linkFunctionID, bool isDelete = true)
    {
        // The cell receives the linked function's own UIMemoryFunction, so linkFunctionID must
        // already exist in the dictionary.
        functions[funcID].SetFunctionCallInCell(cellID, GetFunctionInfo(linkFunctionID),
            GetCommandSprite(Commands.cmdFunction),
            isDelete);
    }

    public void SetPlusInCell(int funcID, int cellID, int cellLink)
    {
        // cellLink identifies the cell that the plus marker belongs to; the plus sprite comes from
        // the command table.
        functions[funcID].SetPlusInCell(cellID, cellLink, GetCommandSprite(Commands.cmdPlus));
    }

    private UIMemoryFunction GetFunctionInfo(int funcID)
    {
        var func = functions[funcID];


        return func;
    }

    public void ClearMemory()
    {
        panelMenagerController.DellAllFunctionUI();
    }

    public void ShowSuccess()
    {
        panelMenagerController.ShowSuccess();

        // Everything below runs only in gun mode. It moves the gun target past the cell that was
        // just filled, or picks that cell again.
        if (panelMenagerController.gunModeActive)
        {
            var funcId = panelMenagerController.gunTargetFunc;
            var cellId = panelMenagerController.gunTargetCell;

            // A function id of -1 means there is no gun target, so there is nothing to move.
            if (funcId == -1)
                return;

            // The target is looked up among regular cells first and then, if needed, among
            // construction header cells.
            var cell = functions[funcId].getCell(cellId);
            // In insert mode the target moves forward to the next plain command cell, skipping
            // construction headers, plus markers and brackets.
            if (panelMenagerController.currentCellInsertMode == CellInsertMode.insertNewCell)
            {
                if (cell == null)
                    cell = functions[funcId].getCellConstruct(cellId);

                if (cell != null)
                {
                    // isBreak stays true only when the walk stops on a plain cell. Each skipped
                    // cell sets it false, and reaching the end with no plain cell leaves it false,
                    // which ends gun mode.
                    var isBreak = true;
                    cell = functions[funcId].GetNextCell(cell);
                    if (cell != null)
                    {
                        while (cell != null)
                        {
                            if (cell.typeCell != TypeAdding.cellConstruct && !cell.IsPlus && !cell.IsBracket)
                            {
                                funcId = cell.GetFunction.id;
                                cellId = cell.id;
                                panelMenagerController.gunTargetFunc = funcId;
                                panelMenagerController.gunTargetCell = cellId;
                                isBreak = true;
                                break;
                            }
                            // The walk stays in the target's function; funcId changes only once a
                            // plain cell is found.
                            cell = functions[funcId].GetNextCell(cell);
                            isBreak = false;
                        }

                        if (isBreak)
                        {
                            panelMenagerController.gunModeReplaceConstruct = false;
                            // After the new target is chosen, control falls through to the lookup
                            // below, which resolves the target again by the updated ids.
                            cell.ChooseToGunMode();
                        }
                        else
                        {
                            panelMenagerController.gunModeReplaceConstruct = false;
                            panelMenagerController.gunModeActive = false;
                            return;
                        }
                    }
                    else
                    {
                        panelMenagerController.gunModeReplaceConstruct = false;
                        panelMenagerController.gunModeActive = false;
                        return;
                    }
                }


                // If both lookups above found nothing, this also finds nothing and the else branch
                // switches gun mode off.
                cell = functions[funcId].getCell(cellId);
                if (cell == null)
                    cell = functions[funcId].getCellConstruct(cellId);
                // The cell must have a model before it can be a gun target.
                if (cell != null && cell.ModelCell != null)
                {
                    var func = functions[funcId];
                    // The walk starts at the target cell itself, so a plain target is kept as it
                    // is. Only construction headers, plus markers and brackets are skipped, and
                    // running past the end switches gun mode off.
                    while (true)
                    {
                        if (cell != null)
                        {
                            if (cell.typeCell != TypeAdding.cellConstruct && !cell.IsPlus && !cell.IsBracket)
                            {
                                funcId = cell.GetFunction.id;
                                cellId = cell.id;
                                panelMenagerController.gunTargetFunc = funcId;
                                panelMenagerController.gunTargetCell = cellId;
                                break;
                            }
                            cell = func.GetNextCell(cell);
                        }
                        else
                        {
                            panelMenagerController.gunModeReplaceConstruct = false;
                            panelMenagerController.gunModeActive = false;
                            return;
                        }
                    }
                    panelMenagerController.gunModeReplaceConstruct = false;
                    cell.ChooseToGunMode();
                }
                else
                {
                    panelMenagerController.gunModeReplaceConstruct = false;
                    panelMenagerController.gunModeActive = false;
                }
            }
            else
            {
                // A target that became a construction header is no command cell: gun mode ends.
                if (cell != null)
                    cell.ChooseToGunMode();
                else
                {
                    // With no regular cell at the target id, construct replacement and gun mode
                    // are both switched off.
                    panelMenagerController.gunModeReplaceConstruct = false;
                    panelMenagerController.gunModeActive = false;
                }
            }
        }
    }

    public void HighlightCell(int funcID, int cellID)
    {
        functions[funcID].HighlightCell(cellID);
    }

    public void ChangeAvaibleSpace(int space)
    {
        avaibleSpaceText.text = space.ToString();
    }

    public void EditConstruction(CommandORConstruction construction, int freeCellsLength, int currentValueMemory,
        string param = "", int currentValueMemory2 = 0, bool isDelete = true)
    {
        // Runs before a window opens so that only one construction window is shown.
        CloseAllConstructionsWindow();
        switch (construction)
        {
            case CommandORConstruction._for:
                controllerWindow.ShowFor(UIWindowConstructController.ModeWindow.edit, freeCellsLength,
                    currentValueMemory, param);
                break;
            case CommandORConstruction._while:
                // The condition is the text between the first two single quotes. For example,
                // "x'a>b'y" gives "a>b". A param with no quote, such as the default empty string,
                // makes the [1] index throw.
                string contidionTempWhile = param.Split(new[] {'\''})[1];
                controllerWindow.ShowWhile(UIWindowConstructController.ModeWindow.edit, freeCellsLength,
                    currentValueMemory, namePlayer, contidionTempWhile);
                break;
            case CommandORConstruction._if:
                // Either '[' or a single quote ends the first piece. For example, both "a'b" and
                // "a[b" give "b". If neither delimiter is present, the index throws.
                string contidionTemp = param.Split("['".ToCharArray())[1];
                controllerWindow.ShowIf(UIWindowConstructController.ModeWindow.edit, freeCellsLength,
                    currentValueMemory, namePlayer, contidionTemp);
                break;
            case CommandORConstruction._ifElse:
                string contidionTempIfElse = param.Split("['".ToCharArray())[1];
                controllerWindow.ShowIfElse(UIWindowConstructController.ModeWindow.edit, freeCellsLength,
                    currentValueMemory, currentValueMemory2, namePlayer, contidionTempIfElse);
                break;
            case CommandORConstruction._Function:
                controllerWindow.ShowFunction(UIWindowConstructController.ModeWindow.edit, freeCellsLength,
                    currentValueMemory, isDelete);
                break;
        }
    }

    public void OpenConstruction(CommandORConstruction construction, int freeCellsLength)
    {
        switch (construction)
        {
            case CommandORConstruction._for:
                if (freeCellsLength > 0)
                    controllerWindow.ShowFor(UIWindowConstructController.ModeWindow.create, freeCellsLength, 1,
                        "0,0,2");
                else
                    UIShowMessage.instance.ShowText("Ошибка!!!",
                        "Для добавления новой конструкции " +
                        "неоходимо иметь свободную память. " +
                        "Пожалуйста, освободите и попробуйте снова.");
                break;
            case CommandORConstruction._while:
                if (freeCellsLength > 0)
                    controllerWindow.ShowWhile(UIWindowConstructController.ModeWindow.create, freeCellsLength, 1,
                        namePlayer, string.Empty);
                else
                    UIShowMessage.instance.ShowText("Ошибка!!!",
                        "Для добавления новой конструкции " +
                        "неоходимо иметь свободную память. " +
                        "Пожалуйста, освободите и попробуйте снова.");
                break;
            case CommandORConstruction._if:
                if (freeCellsLength > 0)
                    controllerWindow.ShowIf(UIWindowConstructController.ModeWindow.create, freeCellsLength, 1,
                        namePlayer, string.Empty);
                else
                    UIShowMessage.instance.ShowText("Ошибка!!!",
                        "Для добавления новой конструкции " +
                        "неоходимо иметь свободную память. " +
                        "Пожалуйста, освободите и попробуйте снова.");
                break;
            case CommandORConstruction._ifElse:
                // If-else needs at least two free cells because each branch starts with one cell,
                // which is why 1 is passed for both counts.
                if (freeCellsLength > 1)
                    controllerWindow.ShowIfElse(UIWindowConstructController.ModeWindow.create, freeCellsLength, 1, 1,
                        namePlayer, string.Empty);
                else
                    UIShowMessage.instance.ShowText("Ошибка!!!",
                        "Для добавления If Else " +
                        " неоходимо иметь 2 и более свободной ячейки памяти. " +
                        "Пожалуйста, освободите и попробуйте снова.");
                break;
            case CommandORConstruction._Function:
                // The function window opens for any nonzero free count; the other constructions
                // test for a positive count.
                if (freeCellsLength != 0)
                    controllerWindow.ShowFunction(UIWindowConstructController.ModeWindow.create, freeCellsLength, 1,
                        true);
                else
                    UIShowMessage.instance.ShowText("Ошибка!!!",
                        "Для добавления новой функции " +
                        "неоходимо иметь свободную память. " +
                        "Пожалуйста, освободите и попробуйте снова.");
                break;
        }
    }

    public void _UIChangeConstructionsAmountSliderText(int constrID)
    {
        GameObject constructWindow = null;
        // constrID must be one of the five listed constructions; otherwise constructWindow stays
        // null and the Find below throws.
        switch ((Constructions) constrID)
        {
            case Constructions._for:
                constructWindow = forWindow;
                break;
            case Constructions._while:
                constructWindow = whileWindow;
                break;
            case Constructions._if:
                constructWindow = ifWindow;
                break;
            case Constructions._ifElse:
                constructWindow = ifElseWindow;
                // If-else has a second slider for its else branch, so its label is refreshed here,
                // in addition to the shared label below.
                constructWindow.transform.Find("ElseCommandsAmount").GetComponent<Text>().text =
                    "Количество команд: " + constructWindow.transform.Find("ElseCommandsAmountSlider")
                        .GetComponent<Slider>()
                        .value;
                break;
            case Constructions._Function:
                constructWindow = funcWindow;
                break;
        }

        // Child objects are found by name, so the window prefabs must contain CommandsAmount and
        // CommandsAmountSlider.
        constructWindow.transform.Find("CommandsAmount").GetComponent<Text>().text =
            "Количество команд: " + constructWindow.transform.Find("CommandsAmountSlider")
                .GetComponent<Slider>()
                .value;
    }

    public void _UICreateConstruction(int constrID)
    {
        var construction = (Constructions) constrID;
        GameObject constructWindow = null;
        switch (construction)
        {
            case Constructions._for:
                constructWindow = forWindow;
                break;
            case Constructions._while:
                constructWindow = whileWindow;
                break;
            case Constructions._if:
                constructWindow = ifWindow;
                break;
            case Constructions._ifElse:
                constructWindow = ifElseWindow;
                break;
            case Constructions._Function:
                constructWindow = funcWindow;
                break;
        }

        // Slider values are cast to int, which truncates them. Every construction except if-else
        // passes 0 as the else-branch count.
        if (construction != Constructions._ifElse)
            GetComponent<MainMemory>().AddConstruct(construction, string.Empty,
                (int) constructWindow.transform.Find("CommandsAmountSlider").GetComponent<Slider>().value, 0);
        else
            GetComponent<MainMemory>().AddConstruct(construction, string.Empty,
                (int) constructWindow.transform.Find("CommandsAmountSlider").GetComponent<Slider>().value,
                (int) constructWindow.transform.Find("ElseCommandsAmountSlider").GetComponent<Slider>().value);

        CloseAllConstructionsWindow();
    }


    public void CloseAllConstructionsWindow()
    {
    }

    public void ShowConstructionErrorWindow()
    {
        CloseAllConstructionsWindow();
        errorConstructionsWindow.SetActive(true);
    }

    public void DisableConstructionsErrorWindow()
    {
        errorConstructionsWindow.SetActive(false);
    }

    public void _UIAddFunction()
    {
        // These three handlers forward to the MainMemory component on the same GameObject, which
        // must be present.
        GetComponent<MainMemory>().ShowFuncWindow();
    }

    public void _UIBack()
    {
        GetComponent<MainMemory>().PreviousStep();
    }

    public void _UINextStep()
    {
        GetComponent<MainMemory>().NextStep();
    }

    public void AddCommandToCommandsList(Commands command, UIMemoryFunction linkFunc = null)
    {
        // Only linkFunc is forwarded, by ref, so the panel manager can reassign it; the panel
        // manager builds the palette entry itself.
        panelMenagerController.AddFunctionUI(ref linkFunc);
    }

    public void RemoveCommandFromCommandsList(Commands command)
    {
        // Function-call entries are never removed through this method.
        if (command == Commands.cmdFunction)
            return;

        for (var i = 0; i < commandsList.Count; i++)
        {
            if (commandsList[i].getThisCommand == command)
            {
                // Unity defers the actual destruction to the end of the frame, but the entry
                // leaves the list at once.
                Destroy(commandsList[i].gameObject);
                commandsList.RemoveAt(i);
            }
        }
    }

    public void AddFuncCallToCommandsList(int funcID)
    {
        AddCommandToCommandsList(Commands.cmdFunction, functions[funcID]);
    }

    public void RemoveAllCommandFromCommandsList()
    {
        // Iterating backwards keeps RemoveAt from shifting entries that have not been visited yet.
        for (var i = commandsList.Count - 1; i >= 0; i--)
        {
            Destroy(commandsList[i].gameObject);
            commandsList.RemoveAt(i);
        }
    }

    public selectedOperationType GetSelectedOperationType()
    {
        var optype = selectedOperationType.typeCommand;

        var isExist = false;
        // Every entry is checked, so if several toggles are on, the last one in list order decides
        // the type.
        foreach (var command in commandsList)
            if (command.gameObject.GetComponent<Toggle>().isOn)
            {
                if (command.getThisCommand == Commands.cmdFunction)
                    optype = selectedOperationType.typeFunc;
                else
                    optype = selectedOperationType.typeCommand;

                isExist = true;
            }

        // When no toggle is on, the selection is assumed to be a construction.
        if (!isExist)
            optype = selectedOperationType.typeConstruction;

        return optype;
    }

    public UIMemoryCommand GetChoosedCommandsFromCommandList()
    {
        UIMemoryCommand thisCommand = null;
        // Returns the first entry whose toggle is on, or null if none is on.
        foreach (var command in commandsList)
            if (command.gameObject.GetComponent<Toggle>().isOn)
            {
                thisCommand = command;
                break;
            }

        return thisCommand;
    }

    public void SetActiveConstruction(Constructions construction)
    {
        GameObject constructionType = null;
        // Only the four listed constructions have a window here. Any other value, including
        // _Function, leaves constructionType null, and SetActive then throws.
        switch (construction)
        {
            case Constructions._for:
                constructionType = forWindow;
                break;
            case Constructions._while:
                constructionType = whileWindow;
                break;
            case Constructions._if:
                constructionType = ifWindow;
                break;
            case Constructions._ifElse:
                constructionType = ifElseWindow;
                break;
        }

        constructionType.SetActive(true);
    }


    public UIMemoryCell ShowWarningPosition(PositionCor currentPosition)
    {
        // y selects the function. The indexer throws for an unknown id, unlike
        // ShowPositionCarriage, which uses TryGetValue.
        var numberFunc = currentPosition.y;

        var numberCommand = currentPosition.x;

        UIMemoryFunction func = null;

        func = functions[numberFunc];
        var k = 0;
        if (func == null)
            return null;

        // x is a 1-based position counted over command cells of all functions, in dictionary
        // enumeration order. The break exits only the inner loop, but k keeps growing past x, so
        // no later cell can match.
        foreach (var function in functions)
        foreach (var command in function.Value.cells)
            if (command.curState == UIMemoryCell.State.command)
            {
                k++;
                if (k == numberCommand)
                {
                    currentCell = command;
                    break;
                }
            }
        return currentCell;
    }


    /// <summary>
    /// Moves the running-cell highlight; y is the id of the running function.
    /// </summary>
    public void ShowPositionCarriage(PositionCor currentPosition)
    {
        var numberFunc = currentPosition.y;

        var numberCommand = currentPosition.x;

        UIMemoryFunction func = null;

        // An unknown function id leaves func null, and the method returns without moving the
        // highlight.
        functions.TryGetValue(numberFunc, out func);

        var k = 0;
        if (func == null)
            return;
        // The count runs over every function, not only y. For example, if the first enumerated
        // function has 3 command cells, x = 4 selects the first command cell of the next function.
        foreach (var function in functions)
        foreach (var command in function.Value.cells)
            if (command.curState == UIMemoryCell.State.command)
            {
                k++;
                if (k == numberCommand)
                {
                    currentCell = command;
                    break;
                }
            }

        // currentCell is null only if no search has ever matched; later misses keep the last match
        // highlighted.
        if (currentCell == null)
            return;
        // The old highlight is cleared before the new one is set, and the new cell is kept for the
        // next move and for ResetUI.
        if (previousCell != null)
            previousCell.UnChoose();

        currentCell.Choose();
        previousCell = currentCell;
    }

    public void ResetUI()
    {
        if (previousCell != null)
            previousCell.UnChoose();
        previousCell = null;
        // After the running highlight and the code controller are reset, warnings are cleared on
        // command cells only.
        panelMenagerController.codeController.Reset();
        foreach (var function in functions)
        foreach (var command in function.Value.cells)
            if (command.curState == UIMemoryCell.State.command)
                command.ResetWarning();
        {
            var funcId = panelMenagerController.gunTargetFunc;
            var cellId = panelMenagerController.gunTargetCell;
            // The gun target is cleared only if its regular cell exists. Any exception from the
            // lookup, such as an unknown function id, is swallowed so the reset still completes.
            try
            {
                if (funcId != -1)
                {
                    var cell = functions[funcId].getCell(cellId);
                    if (cell != null)
                    {
                        cell.UnChooseToGunMde();
                        panelMenagerController.gunTargetFunc = -1;
                        panelMenagerController.gunTargetCell = -1;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    public void InvokeCell(int funcID, int cellID)
    {
        // Function id -1 means there is no target. Otherwise the cell's gun-mode click handler
        // runs as if the cell had been clicked.
        if (funcID != -1)
            functions[funcID].getCell(cellID).GunOnClick();
    }

    /// <summary>
    /// indexFunctions maps function id to cell count. Known ids are resized, new ids are created
    /// through AddFunction, and ids missing from the map are removed.
    /// </summary>
    public void BeginBuild(Dictionary<int, int> indexFunctions)
    {
        foreach (var func in indexFunctions)
        {
            UIMemoryFunction function;
            if (functions.TryGetValue(func.Key, out function))
            {
                function.SetCountCells(func.Value);

                int countCells = func.Value / (int) countCellsColumn;
                // Unlike AddFunction, counts up to one full row, including 0, always take one row.
                // For example, 9 cells with 4 per row gives 2 rows plus 1 for the remainder, so 3
                // rows and a weight of 3/9.
                if (func.Value <= (int) countCellsColumn)
                    countCells = 1;
                else if (func.Value % (int) countCellsColumn != 0)
                    countCells = countCells + 1;

                var t = koefHeight * countCells;
                // The scroll element is resized by id only when the row weight actually changes.
                if (function.koefHeight != t)
                {
                    function.koefHeight = t;
                    function.countLine = countCells;
                    scroll.SetSizeElement(func.Key, 1, koefHeight * countCells);
                }
            }
            else
                AddFunction(func.Key, func.Value);
        }

        {
            // Stale ids are collected first, because changing the dictionary while enumerating it
            // would throw.
            var indexsForRemove = new List<int>();
            foreach (var func in functions)
                if (!indexFunctions.ContainsKey(func.Key))
                    indexsForRemove.Add(func.Key);
            
            foreach (var func in indexsForRemove)
            {
                // Each stale function is removed from the scroll view and then told to remove
                // itself; whether it leaves the dictionary depends on _RemoveFunction.
                scroll.DeleteElement(func);
                functions[func]._RemoveFunction();
            } 
        }
    }
}
