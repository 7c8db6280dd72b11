/*
 * A Construct is a block in a memory program: an ordered Cells list of command Cells, EmptyСell
 * placeholders and nested Constructs. Most lookups take a flat index that numbers all descendants
 * in pre-order. They count it down while walking Cells and recursing into child constructs, act
 * where it reaches zero, and return -1 when done or the leftover count so the caller keeps
 * walking. Edits trade cells against empty placeholders so the number of leaf slots is kept in the
 * traced cases. Show, ShowDebug and ShowCodeLine render the tree as text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalbeVia;

namespace MemorySystem
{
    public class Construct : ICell
    {
        /// <summary>
        /// Children in order. New EmptyСells are created with CurrentCell as their parent
        /// reference.
        /// </summary>
        public List<ICell> Cells;
        /// <summary>
        /// Set to this construct itself by the parentless constructor; the constructor that takes a
        /// parent does not assign it. It serves as the parent for new EmptyСells and is used to
        /// find this construct inside its parent's Cells.
        /// </summary>
        public ICell CurrentCell;

        /// <summary>
        /// Starts with size empty children whose parent is this construct; size 0 gives an empty
        /// Cells list.
        /// </summary>
        public Construct(ref ICell _parent, int id, string data, int size)
        {
            this.parent = _parent;
            this.ID = id;
            this.Data = data;
            this.Cells = new List<ICell>();

            ICell tempParent = this;

            for (int i = 1; i <= size; i++)
            {
                Cells.Add(new EmptyСell(ref tempParent));
            }
        }
        public Construct(int id, string data, int size)
        {
            this.parent = null;
            this.ID = id;
            this.Data = data;
            this.Cells = new List<ICell>();
            CurrentCell = this;

            for (int i = 1; i <= size; i++)
            {
                Cells.Add(new EmptyСell(ref CurrentCell));
            }
        }

        /// <summary>
        /// Получить размер внутреннего содержимого(как сумма всех размеров)
        /// </summary>
        /// <returns></returns>
        public override int Size
        {
            // Counts only the children, not the construct itself; nested constructs contribute
            // their own Size.
            get
            {
                int res = 0;

                foreach (ICell c in Cells)
                {
                    res += c.Size;
                }
                return res;
            }
        }

        public override int SizeView
        {
            get
            {
                // Adds 2 for the construct itself on top of its children, e.g. a construct holding
                // two Cells has Size 2 and SizeView 4.
                int r = 2;
                foreach (ICell c in Cells)
                {
                    r += c.SizeView;
                }
                return r;
            }
        }

        /// <summary>
        /// Метод, опустошающий всю внутреннюю и внешнюю память команды, включая типы Construct(полностью)
        /// </summary>
        public void CleanCommands()
        {
            // Command Cells become EmptyСells through SwapCells, so each keeps its slot and
            // parent. Nested constructs stay in place and are emptied recursively, so the tree
            // shape is kept.
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is Cell)
                {
                    ICell newCell = new EmptyСell(ref this.CurrentCell);
                    SwapCells(i, ref newCell);
                }
                else if (Cells[i] is Construct)
                {
                    (Cells[i] as Construct).CleanCommands();
                }
            }
        }

        /// <summary>
        /// Функция ищет и возвращает кол-во свободных ячеек внутри себя, в том числе для выводов конструкций
        /// </summary>
        /// <returns></returns>
        public int GetCountUnusedСells()
        {
            // Counts EmptyСells at every depth but not the constructs themselves, e.g. [Empty,
            // Construct(Empty, Cell), Cell] gives 1 + 1 = 2.
            int count = 0;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is EmptyСell)
                    count++;
                if (Cells[i] is Construct)
                {
                    count += (Cells[i] as Construct).GetCountUnusedСells();
                }
            }
            return count;
        }

        /// <summary>
        /// Очистка набранной команды(частично)
        /// </summary>
        /// <param name="cellID"></param>
        /// <returns></returns>
        public int ClearCommandsCell(int cellID)
        {
            // With Cells [A, C(x, y), B], index 0 is A, 1 is C itself, 2 is x, 3 is y and 4 is B.
            // A target Cell becomes an empty cell with the same parent, a target construct is
            // emptied but kept, and a target EmptyСell is left alone.
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    if (Cells[i] is Cell)
                    {
                        ICell c = new EmptyСell(ref this.CurrentCell);
                        c.parent = Cells[i].parent;
                        Cells[i] = c;
                    }

                    if (Cells[i] is Construct)
                    {
                        (Cells[i] as Construct).CleanCommands();
                    }
                    curr = -1;
                    break;
                }
                // Each entry at this level uses one index, then a child construct consumes its own
                // descendants and returns -1 if the target was inside it. E.g. index 3 in [A, C(x,
                // y), B]: A drops it to 2, C to 1, and inside C, x drops it to 0, so y is the
                // target.
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).ClearCommandsCell(curr);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }

        /// <summary>
        /// Очистка памяти от переменных использованных
        /// </summary>
        /// <param name="IDLinkFunc"></param>
        public void CleanLinkFunc(int IDLinkFunc)
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                if (Cells[i] is Cell)
                {
                    //имя функции
                    if (Cells[i].Data[0] == '$' && Cells[i].Data.Split('$')[1] == (IDLinkFunc).ToString())
                    {
                        ICell newCell = new EmptyСell(ref this.CurrentCell);
                        newCell.parent = Cells[i].parent;
                        Cells[i] = newCell;
                    }
                }
                else if (Cells[i] is Construct)
                {
                    (Cells[i] as Construct).CleanLinkFunc(IDLinkFunc);
                }
            }
        }

        /// <summary>
        /// Определить тип ячейки(пустая, комманда, конструкция)
        /// </summary>
        /// <param name="cellID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public int CheckTypeCell(int cellID, ref TypeAdding type)
        {
            // type is written only when the target is found and is one of the three kinds;
            // otherwise it keeps the caller's value.
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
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
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).CheckTypeCell(curr, ref type);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }

        /// <summary>
        /// Рассчитать дистанцию прыжка
        /// </summary>
        /// <param name="cellID"></param>
        /// <param name="Distance"></param>
        /// <returns></returns>
        public int CheckDistance(int cellID, ref int Distance)
        {
            // E.g. [X, Empty, Empty, Y] with X as target adds 2 to Distance, while a target that
            // is last at its level adds nothing. Empty cells inside nested constructs are not
            // counted.
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // Counts the empty cells right after the target at the same level, up to the
                    // first taken one. Distance is accumulated, not reset.
                    for (int j = i + 1; j < Cells.Count; j++)
                    {
                        if (Cells[j] is EmptyСell)
                        {
                            Distance++;
                        }
                        else break;
                    }
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).CheckDistance(curr, ref Distance);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }

        /// <summary>
        /// Замена заполнителя(EmptyСell, ЗНАЧ) на команду(Cell)
        /// </summary>
        /// <param name="cellID">ID заполнителя</param>
        /// <param name="newCell">ЗНАЧ, на которая мы хотим поменять</param>
        /// <returns></returns>
        public int ChangeCell(int cellID, ICell newCell)
        {
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // A construct placed here absorbs the entries after the slot; see SwapCells
                    // for the count.
                    SwapCells(i, ref newCell);
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).ChangeCell(curr, newCell);
                    if (curr == -1)
                        break;
                }
            }

            return curr;
        }

        public int ChangeInsertCell(int cellID, ICell newCell)
        {
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // Opens a slot at i, puts the new cell there, then removes the last cell and
                    // adds back as many empty cells as Destroy reports, so Cells.Count is
                    // restored.
                    InsertAt(i);
                    SwapCells(i, ref newCell);
                    // E.g. [A, B, C] with a Cell N at index 1 is [A, N, B, C] after the insert and
                    // swap. Destroy removes C and reports 1, one empty cell is appended and then
                    // dropped, and the list ends as [A, N, B], so C is pushed out.
                    int count = Destroy(Cells.Count - 1);
                    for (int j = 0; j < count; j++)
                    {
                        InsertAt(Cells.Count);
                    }
                    DelAt(Cells.Count - 1);
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).ChangeInsertCell(curr, newCell);
                    if (curr == -1)
                        break;
                }
            }

            return curr;
        }

        public void SwapCells(int OldCellID, ref ICell NewCell)
        {
            // The new cell takes over the old cell's parent. A construct also removes Size - 1
            // entries after the slot, e.g. Size 3 at index 1 of six entries leaves four. At least
            // that many entries must follow, and nothing is removed when the slot is the last one.
            NewCell.parent = Cells[OldCellID].parent;
            Cells[OldCellID] = NewCell;
            if ((NewCell is Construct) && (OldCellID + 1) < Cells.Count)
            {
                Cells.RemoveRange(OldCellID + 1, (NewCell as Construct).Size - 1);
            }
        }

        /// <summary>
        /// Добавить в конструкцию ячейку для добавления команды пользователем
        /// </summary>
        /// <param name="cellID"></param>
        /// <returns></returns>
        public int AddCell(int cellID)
        {
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // Grows the target by one empty child only when a free slot can be taken.
                    // ReduceAt removes the EmptyСell right after the target, or the one after the
                    // next entry when the target's ID is Else, and Increase runs only if that
                    // worked. E.g. [C(x), Empty, Y] at C becomes [C(x, Empty), Y]. The target must
                    // be a Construct for Increase.
                    bool isNotPure = false;
                    if (Cells[i].ID == (int)TypeOfConstruction.Else)
                    {
                        isNotPure = ReduceAt(i + 1);
                    }
                    else
                    {
                        isNotPure = ReduceAt(i);
                    }

                    if (isNotPure)
                    {
                        (Cells[i] as Construct).Increase();
                    }
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).AddCell(curr);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }

        /// <summary>
        /// Удалить из конструкции ячейку
        /// </summary>
        /// <param name="cellID"></param>
        /// <returns></returns>
        public int DelCell(int cellID)
        {
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // Only a target construct changes, as Decrement shrinks it by its last child;
                    // a Cell or EmptyСell target is found but left as is.
                    if (Cells[i] is Construct)
                    {
                        (Cells[i] as Construct).Decrement();
                    }
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).DelCell(curr);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }

        /// <summary>
        /// Сдвиг всех команд в правую сторону относительно индекса index
        /// </summary>
        /// <param name="index"></param>
        public void InsertAt(int index)
        {
            // Appends an empty cell, then walks down from the end, moving each entry one place
            // right and leaving a new EmptyСell behind, so index ends up holding an empty cell.
            // E.g. [A, B, C] with index 1 becomes [A, Empty, B, C]; an index equal to Count just
            // appends.
            Cells.Add(new EmptyСell(ref CurrentCell));
            for (int i = Cells.Count - 1; i > index; i--)
            {
                Cells[i] = Cells[i - 1];
                Cells[i - 1] = new EmptyСell(ref CurrentCell);
            }
        }

        /// <summary>
        /// Сдвиг всех команд в правую сторону относительно ячейки cell
        /// </summary>
        /// <param name="index"></param>
        public void InsertAt(ref ICell cell)
        {
            // cell must be an entry of Cells, since the shift below works from its index.
            int index = Cells.IndexOf(cell);
            Cells.Add(new EmptyСell(ref CurrentCell));
            for (int i = Cells.Count - 1; i > index; i--)
            {
                Cells[i] = Cells[i - 1];
                Cells[i - 1] = new EmptyСell(ref CurrentCell);
            }
        }

        /// <summary>
        /// Сдвиг всех команд в левую сторону со сдвигом на ячейку index
        /// </summary>
        /// <param name="index"></param>
        public bool ReduceAt(int index)
        {
            // Frees one slot. If the entry after index is an EmptyСell, it is removed and true is
            // returned. If index is the last entry, the parent's ReduceAt runs with this
            // construct, looking for an empty cell right after it. A taken next entry gives false
            // and changes nothing.
            if (Cells.Count == (index + 1))
            {
                if (parent is Construct)
                {
                    return (parent as Construct).ReduceAt(ref CurrentCell);
                }
                else
                {
                    return (parent as Function).ReduceAt(ref CurrentCell);
                }
            }
            else if (Cells[index + 1] is EmptyСell)
            {
                Cells.RemoveAt(index + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Сдвиг всех команд в левую сторону со сдвигом на ячейку cell
        /// </summary>
        /// <param name="index"></param>
        public bool ReduceAt(ref ICell cell)
        {
            int index = Cells.IndexOf(cell);
            return ReduceAt(index);
        }

        /// <summary>
        /// Просто уменьшение конструкции на 1 команду
        /// </summary>
        /// <param name="index"></param>
        public void DelAt(int index)
        {
            Cells.RemoveAt(index);
        }

        /// <summary>
        /// Просто увеличение конструкции на 1 ячейку
        /// </summary>
        /// <param name="index"></param>
        public void Increase()
        {
            Cells.Add(new EmptyСell(ref CurrentCell));
        }

        /// <summary>
        /// Вывод команд для дебага
        /// </summary>
        /// <returns></returns>
        public override string ShowDebug(ref bool isEmptyConstruct)
        {
            string debString = string.Empty;

            string debConstruct = string.Empty;
            string debData = Data;

            // Starts with a one-letter tag for Function, While, If or Else, followed by
            // "&colorID&Data" with spaces in Data turned into '~'. Other IDs give just "&colorID".
            // E.g. a While with colorID 2 and Data "a b" starts "w&2&a~b ". Children follow, and
            // ") " closes it.
            switch (ID)
            {
                case (int)TypeOfConstruction.Function:
                    debConstruct = string.Format("{0}f", debConstruct);
                    break;
                case (int)TypeOfConstruction.While:
                    debConstruct = string.Format("{0}w", debConstruct);
                    break;
                case (int)TypeOfConstruction.If:
                    debConstruct = string.Format("{0}i", debConstruct);
                    break;
                case (int)TypeOfConstruction.Else:
                    debConstruct = string.Format("{0}e", debConstruct);
                    break;
                default:
                    break;
            }

            if (debConstruct != string.Empty)
            {
                //'fname '
                debString += string.Format("{0}&{1}&{2} ",
                    debConstruct, colorID.ToString(), Data.Replace(' ', '~'));
            }
            else
            {
                debString += string.Format("&{0} ", colorID.ToString());
            }


            // isEmptyConstruct is set to true when every child is an EmptyСell, including when
            // there are no children. It is never reset to false here, so one such construct
            // anywhere marks the whole output.
            bool isFilled = true;

            foreach (ICell c in Cells)
            {
                debString += c.ShowDebug(ref isEmptyConstruct);

                if (!(c is EmptyСell)) isFilled = false;
            }

            if (isFilled)
            {
                isEmptyConstruct = true;
            }

            debString += ") ";

            return debString;
        }

        public override string Show()
        {
            string mes = string.Empty;
            // Data must contain '^': the text before it opens the output and the text after closes
            // it. Non-empty children are joined with commas unless the output so far ends with a
            // quote. E.g. Data "f(^)" with Cells "1" and "2" gives "f(1,2)".
            string[] dats = Data.Split('^');
            mes += dats[0];
            int countCell = 0;

            for (int i = 0; i < Cells.Count; i++)
            {
                if (!(Cells[i] is EmptyСell))
                {
                    if (countCell != 0 && mes[mes.Length - 1] != '\'')
                        mes = string.Format("{0},", mes);

                    mes = string.Format("{0}{1}", mes, Cells[i].Show());

                    countCell++;
                }
            }

            mes = string.Format("{0}{1}", mes, dats[1]);

            return mes;
        }

        /// <summary>
        /// Вывод комманд строкой, для каретки
        /// </summary>
        /// <returns></returns>
        public override string ShowCarriageString()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Подсчет кол-ва ячеек на уничтожение
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int Destroy(int index)
        {
            // Returns how many slots the removed entry took: 1 for a non-construct, otherwise the
            // construct's Size. If the removal empties the list, one EmptyСell is put back and the
            // count drops by one, so Cells never ends empty. E.g. removing a Size 3 construct from
            // two entries returns 3; if it was the only entry, it returns 2.
            int deleteSize = 1;
            if (Cells[index] is Construct)
            {
                deleteSize = (Cells[index] as Construct).Size;
            }

            int returnSize = deleteSize;

            DelAt(index);

            if (Cells.Count == 0)
            {
                InsertAt(index);
                deleteSize--;
                returnSize--;
            }

            return returnSize;
        }

        public void Decrement()
        {
            // Removes the last child and gives the freed slots to the parent as empty cells. A
            // Construct parent gets them at this construct's index + 1 (index + 2 for an Else); a
            // Function parent gets them through its InsertAt at the index (index + 2 for an Else).
            // A construct holding a single Cell keeps an empty placeholder and gives back nothing,
            // since Destroy returns 0.
            int count = Destroy(Cells.Count - 1);
            for (int i = 0; i < count; i++)
            {
                int index = 0;
                if (parent is Construct)
                {
                    index = (parent as Construct).Cells.IndexOf(CurrentCell);
                    if (ID == ((int)TypeOfConstruction.Else))
                    {
                        index++;
                    }
                    (parent as Construct).InsertAt(index + 1);
                }
                else
                {
                    index = (parent as Function).Cells.IndexOf(CurrentCell);
                    if (ID == ((int)TypeOfConstruction.Else))
                    {
                        index += 2;
                    }
                    (parent as Function).InsertAt(index);
                }
            }
        }

        public int DestroyCell(int cellID)
        {
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    // The target is removed and replaced by as many empty cells as it occupied,
                    // e.g. [A, C(x, y), B] at index 1 becomes [A, Empty, Empty, B].
                    int count = Destroy(i);
                    for (int j = 0; j < count; j++)
                    {
                        InsertAt(i);
                    }
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).DestroyCell(curr);
                    if (curr == -1)
                        break;
                }
            }
            return curr;
        }
        public override ICell Clone()
        {
            // The parentless constructor sets CurrentCell to the clone. Its placeholder children
            // are replaced by a clone of each child, each reparented to the clone. colorID is
            // copied, and the clone's own parent is left null for the caller to set.
            Construct _clone = new Construct(this.ID, this.Data, this.Size);
            _clone.Cells = new List<ICell>();
            _clone.colorID = colorID;
            foreach (ICell curCell in this.Cells)
            {
                ICell cl = curCell.Clone();
                cl.parent = _clone;
                _clone.Cells.Add(cl);
            }

            return _clone;
        }

        /// <summary>
        /// Вывод команд для дебага
        /// </summary>
        /// <returns></returns>
        public override string ShowCodeLine()
        {
            string debString = string.Empty;
            string debConstruct = " ";
            // Data is stripped by RemoveOldChars first. Function, While, If and Else give " f", "
            // w", " i" and " i", followed by "(data){" with spaces as '~'; any other ID,
            // CallFunction included, gives "e{". Children are appended and " }" closes it, e.g. an
            // If with Data "x" and Cells "3" and "0" gives " i(x){ 3 }".
            string debData = RemoveOldChars(Data);

            switch (ID)
            {
                case (int)TypeOfConstruction.Function:
                    debConstruct = string.Format("{0}f", debConstruct);
                    break;
                case (int)TypeOfConstruction.While:
                    debConstruct = string.Format("{0}w", debConstruct);
                    break;
                case (int)TypeOfConstruction.If:
                    debConstruct = string.Format("{0}i", debConstruct);
                    break;
                case (int)TypeOfConstruction.Else:
                    debConstruct = string.Format("{0}i", debConstruct);
                    break;
                case (int)TypeOfConstruction.CallFunction:
                    debConstruct = string.Format("{0}", debConstruct);
                    break;
                default:
                    break;
            }

            if (debConstruct != " ")
            {
                //'fname '
                debString = string.Format("{0}{1}({2}){{",
                    debString, debConstruct, debData.Replace(' ', '~'));
            }
            else
            {
                debString = string.Format("{0}e{{", debString);
            }

            foreach (ICell c in Cells)
            {
                debString = string.Format("{0}{1}", debString, c.ShowCodeLine());
            }

            debString = string.Format("{0} }}", debString);

            return debString;
        }

        /// <summary>
        /// Удаление устаревших символов для функций
        /// </summary>
        /// <returns></returns>
        private string RemoveOldChars(string input)
        {
            // Removes the literal pairs "{1'" and "{0" first, then applies each regex in turn:
            // quotes, square and curly brackets, '^', and any round bracket together with one
            // whitespace on each side. E.g. "f ( x )" becomes "fx".
            string output = input.Replace("{1'", string.Empty)
                .Replace("{0", string.Empty);


            string[] filter = new string[] {
                 "'", //удаляет все '
                 "\\[",
                 "\\]",
                 "\\}",
                 "\\{",
                 "\\^",
                 "\\s?[\\(\\)]\\s?"//скобки с любым количеством пробелов, значью. Это нужно, чтобы распарсить функцию, даже с лишними пробелами.
                };

            foreach (string str in filter)
            {
                output = Regex.Replace(output, str, string.Empty);
            }
            return output;
        }

        public int GetCell(int cellID, ref ICell resultCell)
        {
            // Stores the entry at the flat index in resultCell, which is left unchanged when the
            // index is past the end; a construct target is returned itself, not its first child.
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    resultCell = Cells[i];
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).GetCell(curr, ref resultCell);
                    if (curr == -1)
                        break;
                }
            }

            return curr;
        }


        public int GetNextCell(int cellID, ref ICell resultCell)
        {
            // Yields the sibling right after the target at the same level, skipping a construct
            // target's children. The target must not be the last entry at its level, or Cells[i +
            // 1] is out of range.
            int curr = cellID;
            for (int i = 0; i < Cells.Count; i++)
            {
                if (curr == 0)
                {
                    resultCell = Cells[i + 1];
                    curr = -1;
                    break;
                }
                curr--;
                if (Cells[i] is Construct)
                {
                    curr = (Cells[i] as Construct).GetNextCell(curr, ref resultCell);
                    if (curr == -1)
                        break;
                }
            }

            return curr;
        }

        public void GetConstructsWithVariable(int functionId, string varName, ref List<KeyValuePair<int, int>> list)
        {
            // A construct whose Data contains "~" plus the name adds the pair (functionId, this
            // construct's ID), and its children are not searched; otherwise only child constructs
            // are searched. The test is a substring check, so "~ab" also matches varName "a".
            if (Data.Contains(string.Format("~{0}", varName)))
            {
                list.Add(new KeyValuePair<int, int>(functionId,ID));
            }
            else
            {
                foreach (ICell cell in Cells)
                {
                    if (cell is Construct)
                    {
                        (cell as Construct).GetConstructsWithVariable(functionId, varName, ref list);
                    }
                }
            }
        }
    }
}
