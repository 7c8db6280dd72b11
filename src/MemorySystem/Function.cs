/*
 * Models a function as an ordered list of memory cells, where each EmptyCell is a free slot, a
 * Cell holds a command and a Construct nests further cells. Most lookup and editing methods
 * address a cell by a flat index: the loop spends one count per direct cell and hands the
 * remainder to a Construct, which returns -1 once it has handled the target. Removals go through
 * Destroy and DestroyRes, which refill the removed space with empty cells through InsertAt, so
 * edits trade slots rather than simply shrinking the list. Show, ShowCarriageString, ShowCodeLine
 * and ShowDebug render the tree as text by concatenating each child's output.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

namespace MemorySystem
{
    public class Function : ICell
    {
        /// <summary>
        /// Direct children in slot order; a Construct's own cells follow it in the flat numbering
        /// used by the cellID methods.
        /// </summary>
        public List<ICell> Cells;

        /// <summary>
        /// Holds this function so it can be passed by ref to EmptyCell constructors, which makes
        /// each new empty cell's parent this function.
        /// </summary>
        private ICell CurrentCell;

        /// <summary>
        /// Starts with size empty slots; a size of 0 leaves the list empty.
        /// </summary>
        public Function(int id, int size, bool isDelete)
        {
            ID = id;
            this.isDelete = isDelete;
            Cells = new List<ICell>();
            CurrentCell = this;

            for (int i = 0; i < size; i++)
            {
                Cells.Add(new EmptyСell(ref CurrentCell));
            }
        }

        public override int Size
        {
            get
            {
                int memSize = 0;
                foreach (ICell item in Cells)
                {
                    memSize += item.Size;
                }
                return memSize;
            }
        }

        public override int SizeView
        {
            get
            {
                int size = 2; //#Func(,)

                foreach (var cell in Cells)
                {
                    size += cell.SizeView;
                }

                return size;
            }
        }

        /// <summary>
        /// Counts free slots at any depth: direct empties plus whatever each Construct reports for
        /// its own cells.
        /// </summary>
        public int GetCountUnusedСells()
        {
            int count = 0;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is EmptyСell)
                {
                    count++;
                }
                if (Cells[i] is Construct)
                {
                    count += (Cells[i] as Construct).GetCountUnusedСells();
                }
            }
            return count;
        }

        /// <summary>
        /// The counter drops by one per direct cell, and a Construct gets the remainder to resolve
        /// against its own cells; a returned -1 means the target was found there. If cellID is past
        /// the end, type keeps the caller's value. Example: [Empty, Cell] with cellID 1 skips index
        /// 0 and sets cellCommand at index 1.
        /// </summary>
        public void CheckTypeCell(int cellID, ref TypeAdding type)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    if (Cells[i] is EmptyСell)
                    {
                        type = TypeAdding.cellEmpty;
                    }
                    if (Cells[i] is Cell)
                    {
                        type = TypeAdding.cellCommand;
                    }
                    if (Cells[i] is Construct)
                    {
                        type = TypeAdding.cellConstruct;
                    }
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).CheckTypeCell(counter, ref type);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds to Distance, without resetting it, the number of EmptyCells directly after the
        /// target in this list, stopping at the first non-empty cell. Example: target at index 1 in
        /// [Cell, Cell, Empty, Empty, Cell] adds 2.
        /// </summary>
        public void CheckDistance(int cellID, ref int Distance)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    //Перебираем дальше
                    for (int u = i + 1; u < Cells.Count; u++)
                    {
                        if (Cells[u] is EmptyСell)
                        {
                            Distance += 1;
                            continue;
                        }
                        break;
                    }
                    counter = -1;
                    break;
                }
                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).CheckDistance(counter, ref Distance);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each deletable Cell at any depth with a free slot; the replacement takes the
        /// removed cell's parent, overriding the CurrentCell it was built with.
        /// </summary>
        public void CleanCommands()
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is Cell && Cells[i].isDelete)
                {
                    ICell emptyСell = new EmptyСell(ref CurrentCell);
                    emptyСell.parent = Cells[i].parent;
                    Cells[i] = emptyСell;
                    continue;
                }
                if (Cells[i] is Construct)
                {
                    (Cells[i] as Construct).CleanCommands();
                }
            }
        }

        /// <summary>
        /// Same clearing as CleanCommands but limited to the addressed cell: a deletable Cell
        /// becomes empty, and an addressed Construct has all its deletable commands cleared.
        /// </summary>
        public void ClearCommandsCell(int cellID)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    if (Cells[i] is Cell && Cells[i].isDelete)
                    {
                        ICell emptyСell = new EmptyСell(ref CurrentCell);
                        emptyСell.parent = Cells[i].parent;
                        Cells[i] = emptyСell;
                    }
                    if (Cells[i] is Construct)
                    {
                        (Cells[i] as Construct).CleanCommands();
                    }
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).ClearCommandsCell(counter);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Frees each direct Cell whose Data starts with $ and whose text after that $, up to the
        /// next $, equals IDLinkFunc; for example "$7$x" matches 7. These cells are freed whatever
        /// their isDelete, and Constructs are searched recursively.
        /// </summary>
        public void CleanLinkFunc(int IDLinkFunc)
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is Cell)
                {
                    if (Cells[i].Data[0] == '$')
                    {
                        string[] textArray = Cells[i].Data.Split(new char[] { '$' });
                        if (textArray[1] == IDLinkFunc.ToString())
                        {
                            ICell emptyСell = new EmptyСell(ref CurrentCell);
                            emptyСell.parent = Cells[i].parent;
                            Cells[i] = emptyСell;
                        }
                    }
                    continue;
                }
                if (Cells[i] is Construct)
                {
                    (Cells[i] as Construct).CleanLinkFunc(IDLinkFunc);
                }
            }
        }

        /// <summary>
        /// Constructs are removed through DestroyRes, which refills their space with empty cells,
        /// and Cells become empties whatever their isDelete.
        /// </summary>
        public void CleanAll()
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is Construct)
                {
                    DestroyRes(i);
                }
                else if (Cells[i] is Cell)
                {
                    ICell emptyСell = new EmptyСell(ref CurrentCell);
                    emptyСell.parent = Cells[i].parent;
                    Cells[i] = emptyСell;
                }
            }
        }

        /// <summary>
        /// Acts only when the addressed cell is deletable: InsertAt(i - 1) opens an empty slot at i
        /// in front of it, SwapCells puts newCell there, and the last cell is then removed through
        /// DestroyRes and DelAt to trim the tail.
        /// </summary>
        public void ChangeInsertCell(int cellID, ICell newCell)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if ((counter == 0) && (Cells[i].isDelete == true))
                {
                    InsertAt(i - 1);
                    SwapCells(i, ref newCell);
                    DestroyRes(Cells.Count - 1);
                    DelAt(Cells.Count - 1);
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).ChangeInsertCell(counter, newCell);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the addressed cell with newCell through SwapCells, but only when that cell's
        /// isDelete is true; otherwise nothing is replaced at that index.
        /// </summary>
        public void ChangeCell(int cellID, ICell newCell)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if ((counter == 0) && (Cells[i].isDelete == true))
                {
                    SwapCells(i, ref newCell);
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).ChangeCell(counter, newCell);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the cell at cellID and puts back as many empty cells as the removed space
        /// measured: a Construct counts its Size, any other cell counts 1. ID 3 also takes the cell
        /// after it and ID 4 the cell before it. Example: a Construct of Size 3 at index 2 gives
        /// count 3, and three InsertAt(1) calls put three empties at index 2. Returns that count.
        /// </summary>
        public int DestroyRes(int cellID)
        {
            int count = 0;

            if (Cells[cellID] is Construct && Cells[cellID].ID == 3)//Арифметика 1 единица
            {
                count += Destroy(cellID); //Удаляем 
                count += Destroy(cellID);
            }
            else if (Cells[cellID] is Construct && Cells[cellID].ID == 4)//Арифметика 2 единица
            {
                // Steps back so both removals start at the cell in front of the ID 4 construct.
                cellID -= 1;
                count += Destroy(cellID); //Удаляем 
                count += Destroy(cellID);
            }
            else
            {
                count += Destroy(cellID); //Удаляем 
            }

            // InsertAt(cellID - 1) inserts at cellID, so the empties fill the gap left by the
            // removal.
            for (int i = 0; i < count; i++)
            {
                InsertAt(cellID - 1);
            }
            return count;
        }

        public void SwapCells(int OldCellID, ref ICell NewCell)
        {
            // The new cell inherits the old cell's parent before the old one is destroyed.
            NewCell.parent = Cells[OldCellID].parent;
            DestroyRes(OldCellID);
            Cells[OldCellID] = NewCell;
            // DestroyRes left an empty at OldCellID, now overwritten; a Construct then drops the
            // Size - 1 cells after it, so one of Size 3 placed at 4 removes the cells at 5 and 6.
            if (NewCell is Construct)
            {
                Cells.RemoveRange(OldCellID + 1, (NewCell as Construct).Size - 1);
            }
        }

        public void AddFreeCell()
        {
            Cells.Add(new EmptyСell(ref CurrentCell));
        }

        /// <summary>
        /// Shrinks the function from the end and returns how many units were removed. The list is
        /// not left empty: if it empties, one free slot is added back and the count drops by one,
        /// so removing the only empty cell returns 0.
        /// </summary>
        public int DelFreeCell()
        {
            int count = 0;
            int index = Cells.Count - 1;
            if (Cells[Cells.Count - 1] is Construct)
            {
                if (Cells[index].ID == 3)
                {
                    count += Destroy(index); //Удаляем 
                    count += Destroy(index);
                }
                else if (Cells[index].ID == 4)
                {
                    index -= 1;
                    count += Destroy(index); //Удаляем 
                    count += Destroy(index);
                }
                else
                {
                    count += Destroy(index); //Удаляем
                }
            }
            else
            {
                count++;
                DelAt(Cells.Count - 1);
            }
            if (Cells.Count == 0)
            {
                AddFreeCell();
                count--;
            }
            return count;
        }

        /// <summary>
        /// Grows the addressed Construct by one slot by consuming the EmptyCell right after it; for
        /// ID 3 the cell checked is the one after its paired neighbour. If that cell is not empty
        /// or nothing follows, Increase is not called.
        /// </summary>
        public void AddCellConstruct(int cellID)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    bool successReduce = false;
                    if (Cells[i].ID == 3)//Арифметика 1 единица
                    {
                        successReduce = ReduceAt(i + 1);
                    }
                    else
                    {
                        successReduce = ReduceAt(i);
                    }

                    if (successReduce)
                    {
                        (Cells[i] as Construct).Increase();
                    }

                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).AddCell(counter);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Calls Decrement on the addressed cell, cast to Construct; deeper targets are handed on
        /// through DelCell.
        /// </summary>
        public void DelCellConstruct(int cellID)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    (Cells[i] as Construct).Decrement();
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).DelCell(counter);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and effect as DelCellConstruct.
        /// </summary>
        public void Delete(int cellID)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    (Cells[i] as Construct).Decrement();
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).DelCell(counter);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        public void DelAt(int index)
        {
            Cells.RemoveAt(index);
        }

        /// <summary>
        /// Inserts a free slot at index + 1 by appending an empty and bubbling it back, moving each
        /// later cell one step right. Example: [A, B, C] with index 0 becomes [A, E, B, C]; index
        /// -1 inserts at the front.
        /// </summary>
        public void InsertAt(int index)
        {
            Cells.Add(new EmptyСell(ref CurrentCell));
            for (int i = (Cells.Count - 1); i > (index + 1); i--)
            {
                Cells[i] = Cells[i - 1];
                Cells[i - 1] = new EmptyСell(ref CurrentCell);
            }
        }

        /// <summary>
        /// Inserts right after the given cell, found by reference; a cell not in the list gives
        /// IndexOf -1 and so an insert at the front.
        /// </summary>
        public void InsertAt(ref ICell cell)
        {
            int index = Cells.IndexOf(cell);
            InsertAt(index);
        }

        /// <summary>
        /// Removes the cell after index only when it is an EmptyCell and reports whether it did;
        /// false when index is the last position.
        /// </summary>
        public bool ReduceAt(int index)
        {
            if (Cells.Count == index + 1)
            {
                return false;
            }
            if (Cells[index + 1] is EmptyСell)
            {
                Cells.RemoveAt(index + 1);
                return true;
            }
            return false;
        }

        public bool ReduceAt(ref ICell cell)
        {
            int index = Cells.IndexOf(cell);

            return ReduceAt(index);
        }

        /// <summary>
        /// Adds a free slot at the end, as AddFreeCell does.
        /// </summary>
        public void Increase()
        {
            Cells.Add(new EmptyСell(ref CurrentCell));
        }

        /// <summary>
        /// Removes one cell and returns its measured size: a Construct's Size, or 1 for any other
        /// cell.
        /// </summary>
        public int Destroy(int index)
        {
            int size = 1;
            if (Cells[index] is Construct)
            {
                size = (Cells[index] as Construct).Size;
            }
            int tempSize = size;
            DelAt(index);
            return tempSize;

        }

        /// <summary>
        /// Frees the addressed cell through DestroyRes when its isDelete is true.
        /// </summary>
        public void DestroyCell(int cellID)
        {
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if ((counter == 0) && (Cells[i].isDelete == true))
                {
                    DestroyRes(i);
                    counter = -1;
                    break;
                }

                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).DestroyCell(counter);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the F&amp;colorID&amp;SizeView&amp;isDelete header, then each child's debug text,
        /// passing isEmptyConstruct on to every child. Example: colorID 2, one empty child,
        /// deletable gives "F&amp;2&amp;3&amp;True 0 ".
        /// </summary>
        public override string ShowDebug(ref bool isEmptyConstruct)
        {
            string variable = string.Empty;

            string FuncAdd = $"F&{colorID}&{SizeView}&{isDelete.ToString()} ";

            variable += FuncAdd;

            foreach (ICell cell in Cells)
            {
                variable += cell.ShowDebug(ref isEmptyConstruct);
            }
            return variable;
        }

        /// <summary>
        /// Renders ID(args); from the non-empty children, comma-separated, except that no comma
        /// follows a piece ending in an apostrophe. Example: ID 4 with children showing a, a free
        /// slot and b gives "4(a,b);".
        /// </summary>
        public override string Show()
        {
            string variable = string.Empty;

            variable += ID + "(";
            int tempForSyintaxis = 0;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (!(Cells[i] is EmptyСell))
                {
                    if (tempForSyintaxis != 0 && variable[variable.Length - 1] != '\'')
                    {
                        variable += ',';
                    }
                    variable += Cells[i].Show();
                    tempForSyintaxis++;
                }
            }

            variable += ");";
            return variable;
        }

        /// <summary>
        /// Same layout as Show, built from each child's ShowCarriageString.
        /// </summary>
        public override string ShowCarriageString()
        {
            string variable = string.Empty;

            variable += ID + "(";
            int tempForSyintaxis = 0;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (!(Cells[i] is EmptyСell))
                {
                    if (tempForSyintaxis != 0 && variable[variable.Length - 1] != '\'')
                    {
                        variable += ',';
                    }
                    variable += Cells[i].ShowCarriageString();
                    tempForSyintaxis++;
                }
            }

            variable += ");";
            return variable;
        }

        public override ICell Clone()
        {
            return CloneFunc();
        }

        /// <summary>
        /// Example: colorID 3 with only empty children gives "F:3{ }", since empties add no text.
        /// </summary>
        public override string ShowCodeLine()
        {
            string variable = string.Empty;

            variable += $"F:{colorID}{{";

            foreach (ICell cell in Cells)
            {
                variable += cell.ShowCodeLine();
            }
            variable += " }";
            return variable;
        }
        /// <summary>
        /// Copies ID, isDelete and colorID and clones each child, reparenting the clones to the new
        /// function. The constructor's Size empty slots are discarded when the list is replaced;
        /// Data is not copied.
        /// </summary>
        public Function CloneFunc()
        {
            Function function = new Function(ID, Size, isDelete);
            function.Cells = new List<ICell>();
            function.colorID = colorID;
            foreach (ICell cell in Cells)
            {
                ICell tempCell = cell.Clone();
                tempCell.parent = function;
                function.Cells.Add(tempCell);
            }
            return function;
        }

        /// <summary>
        /// Returns the cell at the flat index, including cells inside Constructs, or null when the
        /// index is past the end.
        /// </summary>
        public ICell GetCell(int cellID)
        {
            ICell result = null;
            int counter = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    result = Cells[i];
                    counter = -1;
                    break;
                }
                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).GetCell(counter, ref result);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets resultCell to the addressed cell. For a direct child it returns its index plus its
        /// SizeView, e.g. index 2 with SizeView 1 gives 3; when found inside a Construct or not
        /// found, it returns int.MinValue.
        /// </summary>
        public int GetNextCell(int cellID, ref ICell resultCell)
        {
            int indexCell = int.MinValue;
            int counter = cellID;

            for (int i = 0; i < Cells.Count; i++)
            {
                if (counter == 0)
                {
                    resultCell = Cells[i];
                    indexCell = i + Cells[i].SizeView;
                    counter = -1;
                    break;
                }
                counter--;
                if (Cells[i] is Construct)
                {
                    counter = (Cells[i] as Construct).GetNextCell(counter, ref resultCell);
                    if (counter == -1)
                    {
                        break;
                    }
                }
            }
            return indexCell;
        }

        /// <summary>
        /// Each direct Construct is searched with this function's own ID and adds its matches to
        /// list.
        /// </summary>
        public void GetConstructsWithVariable(int functionId, string varName, ref List<KeyValuePair<int, int>> list)
        {
            foreach (ICell cell in Cells)
            {
                if (cell is Construct)
                {
                    (cell as Construct).GetConstructsWithVariable(this.ID, varName, ref list);
                }
            }
        }

    }
    
}
