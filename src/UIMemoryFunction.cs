/*
 * Shows one function's block of memory cells in the UI. It creates, removes and finds UIMemoryCell
 * children under a grid layout, and writes commands, constructions, brackets, function calls and
 * plus links into them by cell id. Each cell is typed as command or construct, and most lookups
 * filter on that type, since AddConstruction replaces a cell's id with its construction id. The
 * button handlers change the model through Mem.memory, then clear and redraw the whole memory
 * view. SetCountCells sets back the fill position, after which SetCell gives ids to cells in
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMemoryFunction : MonoBehaviour
{
    /// <summary>
    /// Identifies this function to the memory model and the controller, and appears in cell names;
    /// DeleteFunctionButton refuses id 0.
    /// </summary>
    [HideInInspector]
    public int id;
    public List<UIMemoryCell> cells = new List<UIMemoryCell>();

    public PanelManagerController panelMenagerController;
    [HideInInspector]
    public UIMemoryController memoryController;

    [SerializeField] private Text funcTitle;
    public UnityEngine.Color color;

    private UnityEngine.Vector2 cellSize;

    [SerializeField] public UnityEngine.UI.GridLayoutGroup gridGroup;

    public GameObject scrollBar;
    /// <summary>
    /// Counts child transforms of the grid, not the cells list, so it can differ from cells.Count
    /// while a destroyed cell is still present until the end of the frame.
    /// </summary>
    public int CountCells
    {
        get
        {
            return gridGroup.transform.childCount;
        }
    }

    public UnityEngine.UI.Image getFunctionImage { get; private set; }
    public UnityEngine.Color getFunctionColor
    {
        get
        {
            return color;
        }
    }
    public MainMemory Mem
    {
        get { return panelMenagerController.mainMemory; }
    }

    /// <summary>
    /// Next position in cells that SetCell fills; SetCountCells sets it back to 0.
    /// </summary>
    private int currentMaxIndex = 0;
    private float lastValueScrollBar;
    private UnityEngine.UI.LayoutElement lElem;

    public float koefHeight;
    public int countLine;

    /// <summary>
    /// Resets every cell under the grid, then adds or removes cells at the end to reach the new
    /// count. For example, 5 cells and a new count of 3 give diff 2, so the last two are removed; a
    /// new count of 8 gives diff -3, so three are added.
    /// </summary>
    public void SetCountCells(int newCountCells)
    {
        foreach (UnityEngine.Transform child in gridGroup.transform)
        {
            child.GetComponent<UIMemoryCell>().ResetCell();
        }

        currentMaxIndex = 0;

        int diff = cells.Count - newCountCells;
        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
            {
                RemoveCell();
            }

        }
        else if (diff < 0)
        {
            for (int i = 0; i < (-diff); i++)
            {
                AddCell();
            }
        }
    }

    /// <summary>
    /// Returns the first construct cell with the given id, or null; construct cells carry the id
    /// passed to AddConstruction.
    /// </summary>
    public UIMemoryCell getCellConstruct(int cellID)
    {
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.typeCell == GalbeVia.TypeAdding.cellConstruct && cell.id == cellID)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// The type filter keeps a command id from matching a construct cell that has the same id.
    /// </summary>
    public UIMemoryCell getCell(int cellID)
    {
        UIMemoryCell findedCell = null;
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.typeCell == GalbeVia.TypeAdding.cellCommand && cell.id == cellID)
            {
                findedCell = cell;
                break;
            }
        }
        return findedCell;
    }

    /// <summary>
    /// Falls back to the first GridLayoutGroup among the children when none is assigned, and caches
    /// this object's Image for ChangeColor.
    /// </summary>
    void Awake()
    {
        if (gridGroup == null)
        {
            gridGroup = GetComponentInChildren<UnityEngine.UI.GridLayoutGroup>();
        }
        getFunctionImage = GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Loads the NewCellCommand prefab from Resources and parents it to the grid so the layout
    /// places it, then starts it as an empty command cell. Index and name use cells.Count before
    /// the add, so the first cell gets index 0 and the name ending in _0.
    /// </summary>
    public void AddCell()
    {
        UIMemoryCell newCell = null;
        newCell = (Instantiate(Resources.Load("NewCellCommand"), transform.position,
           transform.rotation) as GameObject).GetComponent<UIMemoryCell>();
        newCell.transform.SetParent(gridGroup.transform);

        newCell.getCommandImage.color = newCell.getEmptyStateColor;
        newCell.panelMenagerController = panelMenagerController;
        newCell.curState = UIMemoryCell.State.empty;
        newCell.typeCell = GalbeVia.TypeAdding.cellCommand;
        newCell.index = cells.Count;
        newCell.name = "Cell " + id + "_" + cells.Count;

        cells.Add(newCell);
    }

    /// <summary>
    /// Destroys and drops the last cell; an empty list is left as is.
    /// </summary>
    public void RemoveCell()
    {
        if (cells.Count == 0)
        {
            return;
        }
        Destroy(cells[cells.Count - 1].gameObject);
        cells.RemoveAt(cells.Count - 1);

    }

    /// <summary>
    /// Gives the next unfilled cell both its starting id and its current id, in call order; more
    /// calls than cells make the list indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public void SetCell(int cellID)
    {
        cells[currentMaxIndex].beginId = cellID;
        cells[currentMaxIndex].id = cellID;
        currentMaxIndex++;
    }

    public void ChangeTitle(string title)
    {
        funcTitle.text = title;
    }

    public void _RemoveFunction()
    {
        memoryController.RemoveFunctionFromList(id);
        Destroy(this.gameObject);
    }

    public void ShowSuccess()
    { }

    public void SetCommandInCell(int cellID, Sprite commandSprite, bool isLinkFunction = false, bool isDelete = true)
    {

        foreach (UIMemoryCell cell in cells)
        {
            if (cell.typeCell == GalbeVia.TypeAdding.cellCommand && cell.id == cellID)
            {
                cell.SetCommand(commandSprite, isLinkFunction, isDelete);
                break;
            }
        }
    }

    /// <summary>
    /// Stores the opaque color, then tints the background with a copy at alpha 50/255; Color is a
    /// struct, so setting color.a leaves the stored field unchanged.
    /// </summary>
    public void ChangeColor(Color color)
    {
        this.color = color;
        color.a = (50f / 255f);
        getFunctionImage.color = color;
    }

    /// <summary>
    /// Matches the first cell with this id of either type and passes it the construct cell found by
    /// parentID, or null if none matches.
    /// </summary>
    public void SetBracketInCell(int cellID, int parentID)
    {
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellID)
            {
                cell.SetBracket(GetBracketParentColor(parentID));
                break;
            }
        }
    }

    private UIMemoryCell GetBracketParentColor(int parentID)
    {
        UIMemoryCell findedCell = null;
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.typeCell == GalbeVia.TypeAdding.cellConstruct && cell.id == parentID)
            {
                findedCell = cell;
                break;
            }
        }
        return findedCell;
    }

    /// <summary>
    /// Turns the first cell with a matching id, of either type, into a construct cell: the
    /// construction picks its state (_ifElse maps to _else), its id becomes constructionID, and it
    /// shows the open-bracket sprite and the construction icon. The icon is white on a black cell
    /// and black on any other color. Returns the changed cell, or null if no id matched.
    /// </summary>
    public UIMemoryCell AddConstruction(int cellID, int constructionID, Color constructionColor, GalbeVia.Constructions construction, Sprite constructionSprite)
    {
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellID)
            {
                cell.getCellImage.color = constructionColor;
                switch (construction)
                {
                    case GalbeVia.Constructions._for: cell.curState = UIMemoryCell.State._for; break;
                    case GalbeVia.Constructions._while: cell.curState = UIMemoryCell.State._while; break;
                    case GalbeVia.Constructions._if: cell.curState = UIMemoryCell.State._if; break;
                    case GalbeVia.Constructions._ifElse: cell.curState = UIMemoryCell.State._else; break;
                    case GalbeVia.Constructions._Function: cell.curState = UIMemoryCell.State._function; break;
                }

                cell.typeCell = GalbeVia.TypeAdding.cellConstruct;
                cell.id = constructionID;

                cell.getCommandImage.sprite = UIBuilder.getSpriteByName("OpenBracket");
                cell.mainCell.SetActive(true);
                cell.iconCell.GetComponent<Image>().sprite = constructionSprite;
                if (constructionColor == UnityEngine.Color.black)
                {
                    cell.iconCell.GetComponent<Image>().color = UnityEngine.Color.white;
                }
                else
                {
                    cell.iconCell.GetComponent<Image>().color = UnityEngine.Color.black;
                }
                
                cell.iconCell.SetActive(true);

                return cell;
            }
        }

        return null;
    }

    /// <summary>
    /// Does not stop at the first match, so every command cell with this id gets the call.
    /// </summary>
    public void SetFunctionCallInCell(int cellID, UIMemoryFunction linkFunction, Sprite functionSprite, bool isDelete = true)
    {
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellID && cell.typeCell == GalbeVia.TypeAdding.cellCommand)
            {
                cell.SetFunctionCall(linkFunction, functionSprite, isDelete);
            }
        }
    }

/// <summary>
/// Finds the cell with id cellLink first (null if absent), then sets a plus pointing to it in the
/// first cell with id cellID; neither search checks the cell type.
/// </summary>
public void SetPlusInCell(int cellID, int cellLink, Sprite plusSprite)
    {
        UIMemoryCell linkCell = null;
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellLink)
            {
                linkCell = cell;
                break;
            }
        }

        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellID)
            {
                cell.SetPlus(this, linkCell, plusSprite);
                break;
            }
        }
    }

    /// <summary>
    /// Highlights every cell with the id and unhighlights all the rest.
    /// </summary>
    public void HighlightCell(int cellID)
    {
        foreach (UIMemoryCell cell in cells)
        {
            if (cell.id == cellID)
            {
                cell.HighlightCell();
            }
            else
            {
                cell.UnHighlightCell();
            }
        }
        
    }

    /// <summary>
    /// Asks the model for one free cell per pass, re-reading Mem.memory.CurCells at each check,
    /// then redraws the whole memory view.
    /// </summary>
    public void AddFullMemory()
    {
        for (int i = 0; i < Mem.memory.CurCells; i++)
        {
            Mem.memory.AddFreeCellFunction(this.id);
        }

        Mem.UI.ClearMemory();
        Mem.ShowMemory();

    }

    /// <summary>
    /// The button handlers act on the function passed in rather than on this one.
    /// </summary>
    public void AddCellButton(UIMemoryFunction func)
    {
        Mem.memory.AddFreeCellFunction(func.id);
        Mem.UI.ClearMemory();
        Mem.ShowMemory();
    }

    public void ReduseCellButton(UIMemoryFunction func)
    {
        Mem.memory.DelFreeCellFunction(func.id);
        Mem.UI.ClearMemory();
        Mem.ShowMemory();
    }

    public void ClearAllCommandButton(UIMemoryFunction func)
    {
        Mem.memory.CleanCommandsFunction(func.id);
        Mem.UI.ClearMemory();
        Mem.ShowMemory();

    }

    public void ClearAllMemoryButton(UIMemoryFunction func)
    {
        Mem.memory.CleanAll(func.id);
        Mem.UI.ClearMemory();
        Mem.ShowMemory();
    }

    /// <summary>
    /// Function 0 is never deleted here.
    /// </summary>
    public void DeleteFunctionButton(UIMemoryFunction func)
    {
        if (func.id == 0)
        {
            return;
        }

        Mem.memory.DelFunction(func.id);
        Mem.UI.ClearMemory();
        Mem.ShowMemory();
    }

    /// <summary>
    /// Uses sibling order under the grid rather than the cells list and returns null for the last
    /// child. For example, a cell at sibling index 4 in a grid of 5 children has no next cell.
    /// </summary>
    public UIMemoryCell GetNextCell(UIMemoryCell currentCell)
    {
        UIMemoryCell nextCell = null;
        int currentSiblingIndex = currentCell.transform.GetSiblingIndex();
        int nextSiblingIndex = currentSiblingIndex + 1;

        if (nextSiblingIndex < gridGroup.transform.childCount)
        {
            return gridGroup.transform.GetChild(nextSiblingIndex).GetComponent<UIMemoryCell>();
        }

        return nextCell;
    }
}
