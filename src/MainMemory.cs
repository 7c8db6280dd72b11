/*
 * Keeps one program memory and one memory view per robot id, with a current id that the memory and
 * UI properties follow, and redraws the view from the memory. ShowMemory reads the memory's debug
 * string in two passes: the first collects every function's size and flag for the view, and the
 * second walks the tokens with stacks of open constructions, adding cells, closing brackets or
 * pluses, loop and branch constructions, commands and function calls. Editing, deleting, stepping
 * and refreshing each change the memory, then clear and rebuild the view. Initial must run before
 * any robot is added, since it creates both dictionaries and the colour list.
 */
using MemorySystem;
using GalbeVia;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using UnityEngine;
public class MainMemory : MonoBehaviour
{
    #region parameters
    /// <summary>
    /// Robot id to its memory; the key set matches arrayUIMemory because AddMemory and
    /// DestroyMemory change both together.
    /// </summary>
    private Dictionary<string, Memory> arrayMemory;
    private Dictionary<string, UIMemoryController> arrayUIMemory;
    private IBuffer buffer;
    [SerializeField]
    public string currentIdRobotMemory;
    private int IndexCurColors;
    /// <summary>
    /// Both properties index the dictionaries on every access, so they throw KeyNotFoundException
    /// when currentIdRobotMemory was never added.
    /// </summary>
    public Memory memory { get { return arrayMemory[currentIdRobotMemory]; } }
    public UIMemoryController UI { get { return arrayUIMemory[currentIdRobotMemory]; } }
    #endregion

    /// <summary>
    /// Returns the view of any robot by id, independent of the current selection; an unknown id
    /// throws.
    /// </summary>
    public UIMemoryController GetUIMemory(string index)
    {
        return arrayUIMemory[index];
    }

    #region memoryView
    public struct paramsLanguange
    {
        public string razd;
        public string comment;
        public string endFunction;
        public string bracketsOperationEnd;
        public string bracketsOperationBegin;

        public string Endbrackets;
        public string Startbrackets;

        public string delimetrOperation;

        public paramsLanguange(string razd, string comment, string endFunction, string bracketsOperationEnd, string bracketsOperationBegin, string Endbrackets, string Startbrackets, string delimetrOperation)
        {
            this.razd = razd;
            this.comment = comment;
            this.endFunction = endFunction;
            this.bracketsOperationEnd = bracketsOperationEnd;
            this.bracketsOperationBegin = bracketsOperationBegin;

            this.Endbrackets = Endbrackets;
            this.Startbrackets = Startbrackets;

            this.delimetrOperation = delimetrOperation;
        }
    }

    public struct paramsDicCommands
    {
        public string com;
        public string comment;
        public paramsDicCommands(string com, string comment)
        {
            this.com = com;
            this.comment = comment;
        }
    }

    public MainMemory.ParamsAdd OptionsAddAndEdit;

    /// <summary>
    /// A function-call cell recorded during ShowMemory: funcID and cellID place the cell,
    /// IDLinkFunc is the called function, and isDelete holds the flag parsed after the comma of the
    /// call token.
    /// </summary>
    public struct paramsLinkFunc
    {
        public int funcID;
        public int cellID;
        public int IDLinkFunc;
        public bool isDelete;
        public paramsLinkFunc(int f, int c, int i, bool isDelete)
        {
            funcID = f;
            cellID = c;
            IDLinkFunc = i;
            this.isDelete = isDelete;
        }
    }

    /// <summary>
    /// Target of the next add, edit or delete: funcID and cellID locate the cell (cellID -1 is a
    /// function header), cellIDElse the else part of an if-else, and Insert is passed through to
    /// the memory's Add methods.
    /// </summary>
    public struct ParamsAdd
    {
        public int funcID;
        public int cellID;
        public int cellIDElse;
        public bool Insert;
        public ParamsAdd(int f, int c, bool i, int cellIDElse = 0)
        {
            funcID = f;
            cellID = c;
            Insert = i;
            this.cellIDElse = cellIDElse;
        }
    }

    private List<Color> Colors;
    #endregion


    #region UsingMemory
    /// <summary>
    /// Pops one saved state from the memory, then clears the view so ShowMemory rebuilds it from
    /// the state now current.
    /// </summary>
    public void NextStep()
    {
        memory.PopState();
        UI.ClearMemory();
        ShowMemory();
    }
    /// <summary>
    /// Moves the other way through NextPushState and redraws in the same order.
    /// </summary>
    public void PreviousStep()
    {
        memory.NextPushState();
        UI.ClearMemory();
        ShowMemory();
    }
    #endregion   

    #region InitialView
    public void SaveStates()
    {
        // Each robot's current state becomes its begin state in the level view, looked up under
        // the same robot id.
        foreach (var x in arrayMemory)
            ExecutionController.currentLevel.viewLevel.playersState[x.Key].beginStateMemory = x.Value.GetState();
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException for an id already present, so each robot can be
    /// added once until DestroyMemory; the new robot becomes current and is drawn at once.
    /// </summary>
    public void AddMemory(string idRobot, ref Memory memory, ref UIMemoryController newUIMemoryController)
    {
        arrayMemory.Add(idRobot, memory);
        arrayUIMemory.Add(idRobot, newUIMemoryController);

        SelectMemory(idRobot);
        ShowMemory();
    }

    public void SelectMemory(string idRobot)
    {
        currentIdRobotMemory = idRobot;
    }

    public void ShowCurrentMemory()
    {
        ResetColors();
        UI.ClearMemory();
        ShowMemory();
    }

    /// <summary>
    /// Creates fresh dictionaries and the colour list and keeps the buffer; calling it again drops
    /// earlier entries without destroying their views.
    /// </summary>
    public void Initial(ref IBuffer buffer)
    {
        arrayMemory = new Dictionary<string, Memory>();
        arrayUIMemory = new Dictionary<string, UIMemoryController>();
        ResetColors();
        this.buffer = buffer;
    }

    public void DestroyMemory()
    {
        arrayMemory.Clear();
        // The views are scene GameObjects, so each is destroyed before the dictionary drops its
        // reference.
        foreach (var a in arrayUIMemory) Destroy(a.Value.gameObject);
        arrayUIMemory.Clear();
    }
    #endregion

    #region visualPartOfMemory

    private void ResetColors()
    {
        // One R,G,B triple of 0 to 255 values per line; the resulting list is indexed by colour
        // id.
        string allColors = "0,0,0\r\n0,255,0\r\n0,255,255\r\n255,0,0\r\n255,0,255\r\n255,215,0\r\n0,0,255\r\n220,112,203\r\n67,253,125\r\n117,175,242\r\n173,122,217\r\n249,149,153\r\n217,188,74\r\n231,70,177\r\n78,186,159\r\n186,246,163\r\n217,173,75\r\n74,142,173\r\n148,202,224\r\n234,142,78\r\n172,230,77\r\n238,113,107\r\n230,86,228\r\n251,211,113\r\n83,113,250\r\n234,212,186\r\n249,157,160";

        // Splitting on '\n' leaves '\r' at the end of every line but the last, which float.Parse
        // accepts as trailing white space.
        string[] color = allColors.Split('\n');
        Colors = new List<Color>();
        foreach (var x in color)
        {
            string[] RGB = x.Split(',');
            // Values are scaled to Unity's 0 to 1 range: 255,215,0 becomes (1, 0.843, 0).
            float R = float.Parse(RGB[0]) / 255f;
            float G = float.Parse(RGB[1]) / 255f;
            float B = float.Parse(RGB[2]) / 255f;
            Colors.Add(new Color(R, G, B));
        }
        IndexCurColors = 0;
    }

    /// <summary>
    /// Wraps ids at or above the list length with modulo, so with 27 colours id 30 becomes 3;
    /// smaller ids come back unchanged.
    /// </summary>
    public int GetIDcolor(int colorID)
    {
        if (colorID >= Colors.Count)
        {
            colorID = colorID % Colors.Count;
        }
        return colorID;
    }
    public Color GetColor(int colorID)
    {
        return Colors[GetIDcolor(colorID)];
    }


    public void ShowMemory()
    {
        IndexCurColors = 0;
        // Tokens are separated by spaces; both loops skip the first token and the last two, and
        // each token is a tag optionally followed by '&'-separated fields.
        string str = memory.ShowDebug();
        memory.isEmptyProgram = true;
        // When CurCells is 0, every closing cell is drawn as a bracket rather than a plus,
        // whatever the function's flag.
        var empty = memory.CurCells == 0;
        string[] strs = str.Split(' ');

        int sizeFunction = 0;
        int deepFunction = 0;
        // stackForCycle holds the cell index of each open construction, with -1 pushed under an
        // if-else to mark that an else part follows; stackForElse holds the if cell waiting for
        // its else cell.
        Stack<int> FindidIndexesColor = new Stack<int>();
        Stack<int> stackForCycle = new Stack<int>();
        Stack<UIMemoryCell> stackForElse = new Stack<UIMemoryCell>();
        Color col;

        int curFunc = 0;
        int curCell = 0;
        // Closing cells get their own ids counting down from -2 (-2, -3, ...), kept apart from -1,
        // which is the function header cell.
        int errorCell = -2;
        Dictionary<int, int> funcSize = new Dictionary<int, int>();
        Dictionary<int, bool> funcIsDoit = new Dictionary<int, bool>();
        Dictionary<int, bool> isEmptyFunc = new Dictionary<int, bool>();
        #region BuildControllers

        // Constructions take colours from id 9 upward, one per construction across the whole
        // program: the first gets 9, the next 10, wrapping through GetIDcolor.
        int constructionColorID = 9;

        // First pass reads only function headers "F&id&size&flag", so every function's size and
        // flag are known before any cell is added.
        for (int i = 1; i < strs.Length - 2; i++)
        {
            var add = strs[i].Split('&');
            var str1 = add[0];
            if (str1 == "F")
            {
                bool isDoit = bool.Parse(add[3]);
                int size = int.Parse(add[2]);
                int idFunc = int.Parse(add[1]);
                funcSize.Add(idFunc, size);
                funcIsDoit.Add(idFunc, isDoit);
                isEmptyFunc.Add(idFunc, true);
            }
           
        }

        UI.BeginBuild(funcSize);
        #endregion

        #region logic
        List<MainMemory.paramsLinkFunc> linkFunction = new List<MainMemory.paramsLinkFunc>();
        for (int i = 1; i < strs.Length-2; i++)
        {
            if (strs[i] == string.Empty) continue;
            string[] add = strs[i].Split('&');
            string str1 = add[0]; // тип метки
            int ColorID = 0;
            if (add.Length > 1)
                ColorID = int.Parse(add[1]); //ID цвета
            ColorID = GetIDcolor(ColorID);

            // After the if part of an if-else closes, the -1 marker is on top: the token here is
            // consumed as the start of the else part, an _ifElse cell is added and both
            // construction cells point at each other through elseCell. The continue skips this
            // token's own tag and the end-of-program check.
            if (stackForCycle.Count != 0 && stackForCycle.Peek() == -1)
            {
                stackForCycle.Pop();
                UI.AddCell(curFunc, sizeFunction);
                col = GetColor(constructionColorID++);
                FindidIndexesColor.Push(curCell);
                stackForCycle.Push(sizeFunction);
                UIMemoryCell UICell = UI.AddConstruction(curFunc, sizeFunction, sizeFunction, col, Constructions._ifElse);
                stackForElse.Peek().elseCell = UICell;
                UICell.elseCell = stackForElse.Pop();
                curCell++;
                sizeFunction++;
                continue;
            }

            else if (str1 == ")")
            {
                // A closing cell: if the next token is an empty cell "0", it becomes a plus linked
                // to the construction popped from stackForCycle, otherwise a bracket; at the last
                // token handled it is always a bracket.
                UI.AddCell(curFunc, errorCell);
                if (i + 1 < strs.Length - 2)
                {
                    string[] add2 = strs[i + 1].Split('&');
                    string str2 = add2[0];
                    if (str2 == "0")
                    {
                        if (UI.GetCellConstruct(curFunc, stackForCycle.Peek()).curState == UIMemoryCell.State._else) //если закончился блок else, то вручную организуем связь
                        {
                            // Takes the cell just before the construction cell in its parent and
                            // sets that cell's plus again, using the id of its own cellLinkPlus.
                            UIMemoryCell ConstrucCell = UI.GetCellConstruct(curFunc, stackForCycle.Peek());
                            int indexController = ConstrucCell.transform.GetSiblingIndex();
                            UIMemoryCell prevCell = ConstrucCell.transform.parent.GetChild(indexController - 1).GetComponent<UIMemoryCell>();
                            int cellID = prevCell.id;
                            UI.SetPlusInCell(curFunc, cellID, prevCell.cellLinkPlus.id);
                        }
                        UI.SetPlusInCell(curFunc, errorCell, stackForCycle.Pop());
                    }
                    else
                        UI.SetBracketInCell(curFunc, errorCell, stackForCycle.Pop());
                }
                else
                    UI.SetBracketInCell(curFunc, errorCell, stackForCycle.Pop());
                errorCell--;
            }

            else if (str1 == "0")
            {
                // An empty cell takes the next index but does not mark the function non-empty.
                UI.AddCell(curFunc, sizeFunction);
                sizeFunction++;
            }

            else if (str1 == "F")
            {
                // The first header opens Main; each later one first closes the previous function,
                // whose id is still in curFunc, with a plus or bracket pointing at -1. A header
                // for id 3 is named "F-3".
                int idFunc = int.Parse(add[1]);
                string NameFunc = "F-";
                if (deepFunction == 0) NameFunc = "Main";
                else
                {
                    NameFunc += idFunc;
                    UI.AddCell(curFunc, errorCell);
                    if (!empty && funcIsDoit[curFunc]) UI.SetPlusInCell(curFunc, errorCell, -1); else UI.SetBracketInCell(curFunc, errorCell, -1);
                    errorCell--;
                }
                // Functions are coloured by their own id, constructions by constructionColorID.
                col = GetColor(idFunc);
                FindidIndexesColor.Push(idFunc);
                curFunc = idFunc;
                UI.SetFunction(idFunc, NameFunc, col);
                deepFunction++;
                UI.AddCell(curFunc, -1);
                UI.AddConstruction(curFunc, -1, -1, col, Constructions._Function);
                // Cell indexes restart at 0 in each function; the header cell itself uses -1.
                sizeFunction = 0;
                curCell = 0;
            }
            #region cyrcle
            else if (str1 == "f")
            {
                // for, while and if each add their cell, push its index as the open construction
                // and advance both counters; the matching ")" pops it.
                UI.AddCell(curFunc, sizeFunction);
                col = GetColor(constructionColorID++);
                FindidIndexesColor.Push(curCell);
                stackForCycle.Push(sizeFunction);
                UI.AddConstruction(curFunc, sizeFunction, sizeFunction, col, Constructions._for);
                curCell++;
                sizeFunction++;
            }
            else if (str1 == "w")
            {
                UI.AddCell(curFunc, sizeFunction);
                col = GetColor(constructionColorID++);
                FindidIndexesColor.Push(curCell);
                stackForCycle.Push(sizeFunction);
                UI.AddConstruction(curFunc, sizeFunction, sizeFunction, col, Constructions._while);
                curCell++;
                sizeFunction++;
            }
            else if (str1 == "i")
            {
                UI.AddCell(curFunc, sizeFunction);
                col = GetColor(constructionColorID++);
                FindidIndexesColor.Push(curCell);
                stackForCycle.Push(sizeFunction);
                UI.AddConstruction(curFunc, sizeFunction, sizeFunction, col, Constructions._if);
                curCell++;
                sizeFunction++;
            }
            else if (str1 == "e")
            {
                UI.AddCell(curFunc, sizeFunction);
                col = GetColor(constructionColorID++);
                // The -1 goes below the if index so that the ")" of the if part leaves the marker
                // on top for the next token; the if cell is kept for the else link.
                stackForCycle.Push(-1);
                FindidIndexesColor.Push(curCell);
                stackForCycle.Push(sizeFunction);
                stackForElse.Push(UI.AddConstruction(curFunc, sizeFunction, sizeFunction, col, Constructions._if));
                curCell++;
                sizeFunction++;
            }
            #endregion
            else if (str1.Length > 0)
            {
                // Command tokens are "id,flag"; a leading '$' marks a call, so "$2,True" calls
                // function 2 and is only recorded here, to be drawn after the loop.
                string[] parametr = str1.Split(',');
                bool isDoit = bool.Parse(parametr[1]);
                if (parametr[0][0] == '$')
                {
                    UI.AddCell(curFunc, sizeFunction);
                    int IDLinkFunc = int.Parse((parametr[0].Split('$'))[1]);
                    linkFunction.Add(new paramsLinkFunc(curFunc, sizeFunction, IDLinkFunc, isDoit));
                    sizeFunction++;
                    isEmptyFunc[curFunc] = false;
                }
                else
                {
                    // Command id "0" leaves a blank cell that does not count as content; any other
                    // id is cast to Commands and marks the function non-empty.
                    UI.AddCell(curFunc, sizeFunction);
                    if (parametr[0] != "0")
                    {
                        UI.SetCommandInCell(curFunc, sizeFunction, (Commands)int.Parse(parametr[0]), isDoit);
                        isEmptyFunc[curFunc] = false;
                    }
                    sizeFunction++;
                }
            }
            // At the last token handled, the current function is closed the same way a new header
            // closes the previous one.
            if (i + 1 == strs.Length - 2) // если конец программы
            {
                UI.AddCell(curFunc, errorCell);
                if (!empty && funcIsDoit[curFunc]) UI.SetPlusInCell(curFunc, errorCell, -1); else UI.SetBracketInCell(curFunc, errorCell, -1);
                errorCell--;
            }
        }
        #endregion

        #region EndActions
        // The program counts as empty if any function was left without a command or call, for
        // example a function holding only blank cells.
        bool isempty = false;
        foreach (var a in isEmptyFunc)
            if (a.Value == true)
            {
                isempty = true;
                memory.isEmptyProgram = true;
                break;
            }
        memory.isEmptyProgram = isempty;

        UI.ShowSuccess();
        // Calls are set only now, when every function from the string exists in the view.
        foreach (var a in linkFunction)
        {
            UI.SetFunctionCallInCell(a.funcID, a.cellID, a.IDLinkFunc, a.isDelete);
        }
        UI.ChangeAvaibleSpace(memory.CurCells);
        UI.panelMenagerController.controllerCommandOrConstruction.SetSelectFunctionLink();
        UI.panelMenagerController.ShowCodeText();
        UI.variableController.Redraw();
        #endregion
    }

    public void ShowFuncWindow()
    {
        // The function window opens only while CurCells is above 0; at 0 the construction error
        // window is shown.
        int func = memory.CurCells;
        if (func > 0) UI.OpenConstruction(CommandORConstruction._Function, func);
        else UI.ShowConstructionErrorWindow();
    }

    public void DelConstruct()
    {
        // cellID -1 addresses a function header: any function but id 0 is removed whole, function
        // 0 stays; any other cell id deletes that one cell. The view is rebuilt in every case.
        if (OptionsAddAndEdit.cellID == -1)
        {
            if (OptionsAddAndEdit.funcID != 0)
                memory.DelFunction(OptionsAddAndEdit.funcID);
        }
        else memory.Delete(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID);
        UI.ClearMemory();
        ShowMemory();
    }

    public void EditConstruct(Constructions construct, string parametrs, int size, int sizeElse = 0)
    {

        // Reads the target from OptionsAddAndEdit, which must be set first; a function edit uses
        // only funcID and size, an if-else also cellIDElse and sizeElse, and any other
        // construction changes nothing but still redraws.
        switch (construct)
        {
            case Constructions._for:
                memory.EditFor(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size);
                break;

            case Constructions._while:
                memory.EditWhile(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size);
                break;

            case Constructions._if:
                memory.EditIf(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size);
                break;

            case Constructions._ifElse:
                memory.EditIfElse(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID,
                OptionsAddAndEdit.cellIDElse, parametrs, size, sizeElse);
                break;

            case Constructions._Function:
                memory.EditFunction(OptionsAddAndEdit.funcID, size);
                break;
        }
        UI.ClearMemory();
        ShowMemory();
    }

    public void AddConstruct(Constructions construct, string parametrs, int size, int sizeElse = 0)
    {
        // Adds at OptionsAddAndEdit with its Insert flag; a new function uses only size and
        // ignores the target cell.
        switch (construct)
        {
            case Constructions._for:
                memory.AddFor(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size, OptionsAddAndEdit.Insert);
                break;

            case Constructions._while:
                memory.AddWhile(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size, OptionsAddAndEdit.Insert);
                break;

            case Constructions._if:
                memory.AddIf(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size, OptionsAddAndEdit.Insert);
                break;

            case Constructions._ifElse:
                memory.AddIfElse(OptionsAddAndEdit.funcID, OptionsAddAndEdit.cellID, parametrs, size, sizeElse, OptionsAddAndEdit.Insert);
                break;

            case Constructions._Function:
                memory.AddFunction(size, true);
                break;
        }
        UI.ClearMemory();
        ShowMemory();
    }
    #endregion

    private void Update()
    {
        // Copies while Left Ctrl is held and C goes down in this frame, so holding both copies
        // once per press of C.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.C))
        {
            PlaceCodeToClipboard();
        }
    }
    #region Other Methods

    /// <summary>
    /// Resets the carriage of every robot's memory, not only the current one.
    /// </summary>
    public void InitialCarriageAll()
    {
        foreach (var x in arrayMemory)
        {
            x.Value.InitialCarriage();
        }
    }
    

    #endregion
    protected string _errorText;
    public string errorText { get { return _errorText; } }
    /// <summary>
    /// Returns true when every robot's program is empty or when any robot has an empty
    /// construction; errorText lists such robots one per line after the plural ending, or after the
    /// singular ending and a space for a single robot.
    /// </summary>
    public bool IsEmptyProgram()
    {
        bool res = true;
        _errorText = string.Empty;
        List<string> EmptyConstrucionsRobots = new List<string>();

        foreach (var x in arrayMemory)
        {
            if (!x.Value.isEmptyProgram)
                res = false;
            if (x.Value.IsEmptyConstruct)
                EmptyConstrucionsRobots.Add(x.Key);
        }
        if (res)
            _errorText += "Программа не задана.\r\n";

        if (EmptyConstrucionsRobots.Count != 0)
        {
            _errorText += "Пустые конструкции у робот" + (EmptyConstrucionsRobots.Count != 1 ? "ов:\n" : "a ");
            foreach (var idRobot in EmptyConstrucionsRobots)
            {
                _errorText += idRobot + "\n";
            }
        }
        return (EmptyConstrucionsRobots.Count != 0) ? true : res;
    }

    public void ShowPositionsCarriageAllPlayers()
    {
        foreach (var x in arrayMemory)
        {
            PositionCor curPosition = x.Value.GetPositionCarriagePlayer();
            arrayUIMemory[x.Key].ShowPositionCarriage(curPosition);
            // Каретка даёт id функции, а код нумерует функции по порядку id (0, 1, 2...).
            curPosition.y = x.Value.CurState.Functions.Keys.Count(id => id < curPosition.y);
            // With function ids 0, 2 and 5 and the carriage in function 5, the count gives 2, so
            // the code view gets the third function while the memory view above got the raw id.
            arrayUIMemory[x.Key].panelMenagerController.codeController.ShowPosition(curPosition);
        }
    }

    public void ShowCode(CodeControllerPlayer codeController)
    {
        // ShowMemoryCode returns null when no robot was added, and the controller then keeps its
        // current code.
        var parameterLines =ShowMemoryCode();

        if (parameterLines == null)
            return;

        codeController.SetCode(parameterLines);
    }

    public List<CodeLineController.ParametrLine> ShowMemoryCode()
    {
        if (arrayMemory.Count == 0)
            return null;

        // Parses the current robot's code line and keeps the tree in _syntaxTree, which
        // GetParameterLines and the clipboard copy read later.
        string str = memory.ShowCodeLine();
        
        _syntaxTree = LexicalAnalyser.Parse(str);
        return GetParameterLines();
    }

    SyntaxTree _syntaxTree;

    /// <summary>
    /// Needs _syntaxTree from an earlier ShowMemoryCode; the tree appends lines while advancing the
    /// operation counter from 0 and the line counter from -1 by reference.
    /// </summary>
    private List<CodeLineController.ParametrLine> GetParameterLines()
    {
        List<CodeLineController.ParametrLine> parameterLines = new List<CodeLineController.ParametrLine>();
        var currentOperationNumber = 0;
        var currentLineNumber = -1;
        _syntaxTree.GetArrayOfLines(parameterLines, ref currentOperationNumber, ref currentLineNumber);
        return parameterLines;
    }

    private void PlaceCodeToClipboard()
    {
        // Copies the lines of the last parsed tree, one per line, with colour tags removed.
        var lineText = GetCodeText();
        Clipboard.Buffer = lineText.ToString();
    }

    private StringBuilder GetCodeText()
    {
        var parameterLines = GetParameterLines();

        var linesCount = parameterLines.Count;
        var lineText = new StringBuilder();

        for (var i = 0; i < linesCount; i++)
        {
            lineText.AppendLine(ClearString(parameterLines[i].text));
        }

        return lineText;
    }

    /// <summary>
    /// Strips the colour markup of keywords, so the clipboard gets plain code; a condition with a
    /// less-than sign before a greater-than sign keeps both.
    /// </summary>
    private string ClearString(string input)
    {
        // For "<color=red>for</color> (i)" this leaves "for (i)".
        return Regex.Replace(input, @"</?color[^>]*>", string.Empty);
    }

    public void ResetMemory()
    {
        // Resets every robot's view, not only the current one.
        foreach (var UIMemory in arrayUIMemory)
            UIMemory.Value.ResetUI();
    }

    public void RefreshMemory()
    {
        UI.ClearMemory();
        ShowMemory();
    }
}
