/*
 * Keeps an undo/redo history of program-memory snapshots (StateMemory) and applies every edit to
 * functions, cells, constructs and variables through it. Almost every editing method clones the
 * current snapshot, changes the clone and pushes it with PushState, so older snapshots stay
 * untouched and PopState can undo by popping. NextPushState redoes only the most recently popped
 * snapshot. A stack of free function ids and a running colour counter are shared across all edits
 * and are not part of any snapshot, so undo does not roll them back. Construct cells carry their
 * kind and parameters as text such as "{0'3'^}".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using GalbeVia;

namespace MemorySystem
{
	public class Memory
	{
		/// <summary>
		/// Count of bottom snapshots PopState may not remove; starts at 1 and grows with each
		/// AddFunctionInitial, so initial functions cannot be undone.
		/// </summary>
		private int beginIndexState;
		public StateMemory beginState;
		public Carriage carriage;

		/// <summary>
		/// Shared counter that hands out colorIDs to new constructs and ids to initial functions.
		/// </summary>
		private int colorIDcounter;
		public bool isEmptyProgram;

		private bool NextFlag = false;

		/// <summary>
		/// The snapshot removed by the last PopState; NextPushState pushes it back.
		/// </summary>
		private StateMemory NextState;

		/// <summary>
		/// Free function ids for AddFunction.
		/// </summary>
		private readonly Stack<int> stackIDFunction;

		/// <summary>
		/// Snapshot history; the top is the current state, and it always holds at least the
		/// starting snapshot.
		/// </summary>
		private readonly Stack<StateMemory> States;
		private bool isEmptyConstruct;

		public Memory(int maxCells)
		{
			States = new Stack<StateMemory>();
			PushState(new StateMemory(maxCells));
			NextFlag = false;
			colorIDcounter = 0;
			beginIndexState = 1;
			//заполнения стека возможными id функций
			stackIDFunction = new Stack<int>();
			// Pushed from 31 down to 1, so the first Pop yields 1 and ids are handed out in
			// ascending order.
			for (int i = 31; i >= 1; i--)
			{
				stackIDFunction.Push(i);
			}
		}

		public StateMemory CurState => States.Peek();
		public int CurCells => CurState.curCells;
		public int MaxCells => CurState.MaxCells;

		public bool IsEmptyConstruct => isEmptyConstruct;

		public void CheckEmptyConstructs()
		{
		}

		// Начальное состояние
		public void InitialStartState(StateMemory state)
		{
			States.Clear();
			PushState(state);
			beginIndexState = 1;
		}

		//передача состояния в память
		public void PushState(StateMemory state)
		{
			States.Push(state);
			// Новая правка отменяет возможность вернуть отменённое состояние.
			NextFlag = false;
		}

		//изменения клетки на Новую
		public void ChangeCell(int funcID, int cellID, ICell newCell)
		{
			// CheckDistance measures room from cellID in the current state; a cell larger than
			// that room is silently ignored and no snapshot is pushed.
			if (newCell.Size <= CheckDistance(funcID, cellID))
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				state.Functions[funcID].ChangeCell(cellID, newCell);

				PushState(state);
			}
		}

		public void ChangeInsertCell(int funcID, int cellID, ICell newCell)
		{
			if (newCell.Size <= CheckDistance(funcID, cellID))
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();
				state.Functions[funcID].ChangeInsertCell(cellID, newCell);
				PushState(state);
			}
		}

		public void ChangeCellCommand(int funcID, int cellID, string data, bool Insert)
		{
			ICell newCell = new Cell(0, data);
			if (Insert) ChangeInsertCell(funcID, cellID, newCell);
			else ChangeCell(funcID, cellID, newCell);
		}

		public void ChangeCellLinkFunction(int funcID, int cellID, string data, bool Insert)
		{
			// Same path as ChangeCellCommand, except the stored data gets a leading "$".
			ICell newCell = new Cell(0, "$" + data);
			if (Insert) ChangeInsertCell(funcID, cellID, newCell);
			else ChangeCell(funcID, cellID, newCell);
		}

		//Добавление пустой клетки в список клеток
		public void AddFreeCellFunction(int fucnID)
		{
			// Takes one cell from the shared pool (curCells) and gives it to the function; needs a
			// free cell and a function marked isDelete.
			if (CurCells > 0 && CurState.Functions[fucnID].isDelete)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				state.Functions[fucnID].AddFreeCell();
				state.curCells -= 1;

				PushState(state);
			}
		}

		public void AddFullMemoryFreeCellFunction(int fucnID)
		{
			if (CurCells > 0 && CurState.Functions[fucnID].isDelete)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				// The pool size is read before the loop so that every free cell is moved: with 5
				// free cells the function gains 5 and the pool ends at 0.
				var curCells = CurCells;

				for (int i = 0; i < curCells; i++)
				{
					state.Functions[fucnID].AddFreeCell();
				}

				state.curCells = 0;

				PushState(state);
			}
		}

		//Удаление пустой клетки в последовательности клеток
		public void DelFreeCellFunction(int fucnID)
		{
			if (CurState.Functions[fucnID].isDelete)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				// DelFreeCell returns how many cells it removed, and that many go back to the
				// pool.
				state.curCells += state.Functions[fucnID].DelFreeCell();

				PushState(state);
			}
		}


		public void AddCellConstruct(int fucnID, int cellID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.Functions[fucnID].AddCellConstruct(cellID);

			PushState(state);
		}

		public void AddFullMemoryConstruct(int funcID, int cellIDConstruct, int cellID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();
			// The room is measured in the current state before the clone is changed, so the body
			// grows by exactly that many cells.
			int size = CheckDistance(funcID, cellIDConstruct);

			for (int i = 0; i < size; i++)
			{
				state.Functions[funcID].AddCellConstruct(cellIDConstruct);
			}

			PushState(state);
		}

		public void DelCellConstruct(int fucnID, int cellID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.Functions[fucnID].DelCellConstruct(cellID);

			PushState(state);
		}


		public void AddVariable(IntegerVariable variable)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();


			state.GetVariableStorage().AddVariable(variable);

			PushState(state);
		}


		public void RemoveVariable(string name)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();


			state.GetVariableStorage().RemoveVariable(name);
			// Конструкции с переменной удаляются по номеру ячейки, с конца функции: удаление не
			// сдвигает номера ещё не проверенных ячеек.
			foreach (var func in state.Functions)
			{
				int cellID = 0;
				while (func.Value.GetCell(cellID) != null) cellID++;
				// With the cell count n found above, cellID walks n-1 down to 0.
				while (--cellID >= 0)
					if (func.Value.GetCell(cellID) is Construct construct && Regex.IsMatch(construct.Data, "~" + Regex.Escape(name) + @"(?!\w)"))
						state.DelCell(func.Key, cellID);
			}

			PushState(state);
		}

		public void UpdateVariable(string oldName, string newName, int value)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();
			if (oldName == newName)
			{
				IntegerVariable varN = state.GetVariableStorage().GetVariable(oldName);
				varN.OverrideInitialValue(value);
				varN.Value = value;
				PushState(state);
				return;
			}

			state.GetVariableStorage().UpdateVariable(oldName, newName, value);

			foreach (var funcKey in state.Functions)
				RenameVariable(funcKey.Value.Cells, oldName, newName);

			PushState(state);
		}


		// Переименование во всех конструкциях, вложенные тоже; "~a" не задевает "~ab".
		private static void RenameVariable(List<ICell> cells, string oldName, string newName)
		{
			foreach (var cell in cells)
			{
				if (!(cell is Construct construct))
					continue;
				construct.Data = Regex.Replace(construct.Data, "~" + Regex.Escape(oldName) + @"(?!\w)", "~" + newName);
				RenameVariable(construct.Cells, oldName, newName);
			}
		}

		//Удаление клетки
		public void Delete(int fucnID, int cellID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.DelCell(fucnID, cellID);

			PushState(state);
		}

		//возвращение в предыдущее состояние
		public void PopState()
		{
			// Example: after the constructor and two AddFunctionInitial calls, Count is 3 and
			// beginIndexState is 3, so nothing pops until a further edit makes Count 4.
			if (States.Count > beginIndexState)
			{
				NextState = States.Pop();
				// Id функции, которую отмена убрала, снова свободен (повтор вернёт функцию, AddFunction его пропустит).
				foreach (int funcID in NextState.Functions.Keys)
					if (!CurState.Functions.ContainsKey(funcID)) stackIDFunction.Push(funcID);

				NextFlag = true;
			}
		}

		//возвращение к предыдущему состоянию из предыдущего
		public void NextPushState()
		{
			// Redo works only right after a pop; any PushState in between clears NextFlag.
			if (NextFlag)
			{
				// PushState already clears NextFlag, so a second redo needs another PopState.
				PushState(NextState);
				NextFlag = false;
			}
		}


		//Вывод дебага
		public string ShowDebug()
		{
			//debug
			string res = string.Empty;
			// Reset before each call; CurState.ShowDebug sets it through ref, and IsEmptyConstruct
			// reports the result afterwards.
			isEmptyConstruct = false;

			if (States.Count == 0)
			{
			}
			else
			{
				res += CurState.ShowDebug(ref isEmptyConstruct);
			}

			return res;
		}

		public string ShowCodeLine()
		{
			string res = string.Empty;

			if (States.Count == 0)
			{
			}
			else
			{
				res += CurState.ShowCodeLines();
			}

			return res;
		}


		//Вывод верхнего состояния на экран
		public string Show()
		{
			var res = string.Empty;

			//Вывод состояния памяти
			res += GetVariableStorage().GetCarriageString() + ";";

			if (States.Count == 0)
			{
			}
			else
			{
				res += CurState.Show();
			}

			return res;
		}

		public void InitialCarriage()
		{
			// carriage is a public field that this class never assigns; it must be set before this
			// or GetPositionCarriagePlayer is called.
			carriage.Initial(Show());
		}

		public StateMemory GetState()
		{
			return States.Peek();
		}

		public PositionCor GetPositionCarriagePlayer()
		{
			return carriage.ShowPosition();
		}

		public int CheckDistance(int funcID, int cellID)
		{
			// Distance starts at 1 and is passed by ref, so 1 is the result whenever the function
			// leaves it untouched.
			int Distance = 1;
			CurState.CheckDistance(funcID, cellID, ref Distance);
			return Distance;
		}

		private static bool IsOperator(char с)
		{
			// True for the apostrophe, comma, ']' and '}' characters, the separators used in the
			// construct data strings built here.
			if ("',]}".IndexOf(с) != -1)
			{
				return true;
			}

			return false;
		}

		public void AddFunctionInitial(int funcLength, bool isDelete = true)
		{
			// A function needs at least one cell and no more than the pool holds; otherwise
			// nothing happens.
			if (funcLength > 0 && funcLength <= CurCells)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				// When exactly one function exists, the shared counter restarts at 1 before it is
				// used as the new function's id.
				if (CurState.CountFunctions == 1) colorIDcounter = 1;
				//Уменьшение количество оставшихся клеток и создание функции

				state.AddFunction(colorIDcounter, funcLength, isDelete);
				colorIDcounter++;
				PushState(state);
				// Raising the floor makes this snapshot permanent for PopState.
				beginIndexState++;
			}
		}

		//Добавление функций
		public void AddFunction(int funcLength, bool isDelete = true)
		{
			if (funcLength > 0 && funcLength <= CurCells)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();

				//Уменьшение количество оставшихся клеток и создание функции

				// Id, уже занятый функцией (начальной, из готовой программы или возвращённой отменой), пропускается.
				int id;
				// Ids that are found in use are popped and not pushed back here. Pop throws
				// InvalidOperationException once all free ids are used up.
				do id = stackIDFunction.Pop(); while (state.Functions.ContainsKey(id));
				state.AddFunction(id, funcLength, isDelete);
				PushState(state);
			}
		}

		public void CleanCommandsFunction(int funcID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.Functions[funcID].CleanCommands();

			PushState(state);
		}

		public void CleanCommandsConstruct(int funcID, int cellID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.Functions[funcID].ClearCommandsCell(cellID);

			PushState(state);
		}

		public void CleanAll(int funcID)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			state.Functions[funcID].CleanAll();

			PushState(state);
		}

		public ICell GetCell(int funcId, int cellId)
		{
			// Returns the live object from the current snapshot, so changing it alters the current
			// state without adding an undo step.
			return CurState.Functions[funcId].GetCell(cellId);
		}

		public Function GetFunction(int funcId)
		{
			return CurState.Functions[funcId];
		}

		public void EditFor(int funcID, int cellID, string repetition, int size)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			Construct oldConstruct = state.Functions[funcID].GetCell(cellID) as Construct;
			// The body is resized at cellID until Size equals the requested size. Example: Size 5
			// and target 3 mean two DelCellConstruct calls; Size 2 and target 4 mean two
			// AddCellConstruct calls.
			oldConstruct.Data = "{0'" + repetition + "'^}";

			int size2 = oldConstruct.Size - size;
			if (size2 > 0)
			{
				int i = 0;
				// Ends because DelCellConstruct shrinks oldConstruct, which is the same object
				// held in the cloned state.
				while (oldConstruct.Size > size)
				{
					state.Functions[funcID].DelCellConstruct(cellID);
					i++;
				}

				if (oldConstruct.Size < size)
				{
					int j = 0;
					while (oldConstruct.Size != size)
					{
						state.Functions[funcID].AddCellConstruct(cellID);
						j++;
					}
				}
			}
			else if (size2 < 0)
			{
				size2 *= -1;

				for (var i = 0; i < size2; i++)
				{
					state.Functions[funcID].AddCellConstruct(cellID);
				}
			}

			PushState(state);
		}

		public void EditWhile(int funcID, int cellID, string data, int size)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			Construct oldConstruct = state.Functions[funcID].GetCell(cellID) as Construct;
			// Same resizing as EditFor; only the kind marker 1 in the data differs.
			oldConstruct.Data = "{1'" + data + "'^}";

			int size2 = oldConstruct.Size - size;
			if (size2 > 0)
			{
				int i = 0;
				while (oldConstruct.Size > size)
				{
					state.Functions[funcID].DelCellConstruct(cellID);
					i++;
				}

				if (oldConstruct.Size < size)
				{
					int j = 0;
					while (oldConstruct.Size != size)
					{
						state.Functions[funcID].AddCellConstruct(cellID);
						j++;
					}
				}
			}
			else if (size2 < 0)
			{
				size2 *= -1;

				for (var i = 0; i < size2; i++)
				{
					state.Functions[funcID].AddCellConstruct(cellID);
				}
			}

			PushState(state);
		}

		public void EditIf(int funcID, int cellID, string data, int size)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			Construct oldConstruct = state.Functions[funcID].GetCell(cellID) as Construct;
			// An if construct's data uses square brackets instead of the braces of the loops.
			oldConstruct.Data = "[" + data + "'^]";

			int size2 = oldConstruct.Size - size;
			if (size2 > 0)
			{
				int i = 0;
				while (oldConstruct.Size > size)
				{
					state.Functions[funcID].DelCellConstruct(cellID);
					i++;
				}

				if (oldConstruct.Size < size)
				{
					int j = 0;
					while (oldConstruct.Size != size)
					{
						state.Functions[funcID].AddCellConstruct(cellID);
						j++;
					}
				}
			}
			else if (size2 < 0)
			{
				size2 *= -1;

				for (var i = 0; i < size2; i++)
				{
					state.Functions[funcID].AddCellConstruct(cellID);
				}
			}

			PushState(state);
		}

		public void EditIfElse(int funcID, int cellID, int cellElseID, string data, int size, int sizeTwo)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			Construct oldConstruct = state.Functions[funcID].GetCell(cellID) as Construct;
			Construct oldConstructElse = state.Functions[funcID].GetCell(cellElseID) as Construct;
			// Only the if part's data is rewritten; the else construct keeps its data and only its
			// body size changes.
			oldConstruct.Data = "[" + data + "'^'";

			int size2 = oldConstruct.Size - size;
			if (size2 > 0)
			{
				int i = 0;
				while (oldConstruct.Size > size)
				{
					state.Functions[funcID].DelCellConstruct(cellID);
					i++;
				}

				if (oldConstruct.Size < size)
				{
					int j = 0;
					while (oldConstruct.Size != size)
					{
						state.Functions[funcID].AddCellConstruct(cellID);
						j++;
					}
				}
			}
			else if (size2 < 0)
			{
				size2 *= -1;

				for (var i = 0; i < size2; i++)
				{
					state.Functions[funcID].AddCellConstruct(cellID);
				}
			}

			// Правка тела if сдвигает else: его номер ищется заново за телом if.
			cellElseID = cellID + 1;
			// Matches by reference identity, so it finds the else construct wherever the if body's
			// resize moved it.
			while (state.Functions[funcID].GetCell(cellElseID) != oldConstructElse)
				cellElseID++;

			int size3 = oldConstructElse.Size - sizeTwo;
			if (size3 > 0)
			{
				int i = 0;
				while (oldConstructElse.Size > sizeTwo)
				{
					state.Functions[funcID].DelCellConstruct(cellElseID);
					i++;
				}

				if (oldConstructElse.Size < sizeTwo)
				{
					int j = 0;
					while (oldConstructElse.Size != sizeTwo)
					{
						state.Functions[funcID].AddCellConstruct(cellElseID);
						j++;
					}
				}
			}
			else if (size3 < 0)
			{
				size3 *= -1;

				for (var i = 0; i < size3; i++)
				{
					state.Functions[funcID].AddCellConstruct(cellElseID);
				}
			}

			PushState(state);
		}

		public void EditFunction(int funcID, int size)
		{
			StateMemory state = new StateMemory();
			state = CurState.Clone();

			// Shrinking or growing is done with free cells, which go back to or come from the
			// pool.
			int osize = state.Functions[funcID].Size;

			int size2 = osize - size;
			if (size2 > 0)
			{
				int i = 0;
				for (i = 0; i < size2; i++)
				{
					var removedCells = state.Functions[funcID].DelFreeCell();
					state.curCells += removedCells;
					// DelFreeCell may remove several cells at once, so i advances by that count.
					// Example: shrinking 8 to 5 (size2 3) with returns 1 then 3 leaves i at 4, and
					// one cell is added back below.
					i += removedCells - 1;
				}

				if (i > size2)
				{
					var counter = i - size2;
					for (int j = 0; j < counter; j++)
					{
						state.Functions[funcID].AddFreeCell();
						state.curCells -= 1;
					}
				}
			}
			else if (size2 < 0)
			{
				size2 *= -1;

				for (int i = 0; i < size2; i++)
				{
					state.Functions[funcID].AddFreeCell();
					state.curCells -= 1;
				}
			}

			PushState(state);
		}
		//Конструкции
		//Добавление конструкции for

		public void AddFor(int funcID, int cellID, string repetition, int size, bool Insert)
		{
			// The counter advances even if ChangeCell then rejects the construct for lack of room.
			Construct construct = new Construct(0, "{0'" + repetition + "'^}", size) { colorID = colorIDcounter++ };

			if (Insert) ChangeInsertCell(funcID, cellID, construct);
			else ChangeCell(funcID, cellID, construct);
		}

		public void AddFor(int funcID, int cellID, IntegerVariable start, IntegerVariable initialValue,
			IntegerVariable end, int size, bool Insert)
		{
			Construct construct =
				new Construct(0, "{0'" + CreateDataString(start, initialValue, end) + "'^}", size)
				{
					colorID = colorIDcounter++
				};
			if (Insert) ChangeInsertCell(funcID, cellID, construct);
			else ChangeCell(funcID, cellID, construct);
		}

		private string CreateDataString(IntegerVariable start, IntegerVariable initialValue, IntegerVariable end)
		{
			var res = string.Empty;
			// Each bound is written as "~name" when the variable has a name, otherwise as its
			// value: start "i", an unnamed 0 and end "n" give "~i,0,~n".
			res += start.Name != string.Empty? "~" + start.Name: start.Value.ToString();
			res += ",";
			res += initialValue.Name != string.Empty? "~" + initialValue.Name: initialValue.Value.ToString();
			res += ",";
			res += end.Name != string.Empty? "~" + end.Name : end.Value.ToString();
			return res;
		}

		//Добавление конструкции while

		public void AddWhile(int funcID, int cellID, string Params, int size, bool Insert)
		{
			Construct construct = new Construct(1, "{1'" + Params + "'^}", size) { colorID = colorIDcounter++ };
			if (Insert) ChangeInsertCell(funcID, cellID, construct);
			else ChangeCell(funcID, cellID, construct);
		}

		//Добавление конструкции if
		public void AddIf(int funcID, int cellID, string Params, int size, bool Insert)
		{
			Construct construct = new Construct(2, "[" + Params + "'^]", size) { colorID = colorIDcounter++ };
			if (Insert) ChangeInsertCell(funcID, cellID, construct);
			else ChangeCell(funcID, cellID, construct);
		}

		public void AddIfElse(int funcID, int cellID, string Params, int sizeIf, int sizeElse, bool Insert)
		{
			// Both bodies must fit together; unlike AddIf, this skips ChangeCell's size check and
			// writes both constructs into one snapshot, so a single undo removes both.
			if (sizeIf + sizeElse <= CheckDistance(funcID, cellID))
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();
				Construct construct = new Construct(3, "[" + Params + "'^'", sizeIf) { colorID = colorIDcounter++ };
				Construct construct2 = new Construct(4, "^]", sizeElse) { colorID = colorIDcounter++ };
				if (Insert)
				{
					state.Functions[funcID].ChangeInsertCell(cellID, construct);
					// The else construct goes at cellID + sizeIf + 1: an if at cell 2 with sizeIf
					// 3 puts the else at cell 6.
					state.Functions[funcID].ChangeInsertCell(cellID + sizeIf + 1, construct2);
				}
				else
				{
					state.Functions[funcID].ChangeCell(cellID, construct);
					state.Functions[funcID].ChangeCell(cellID + sizeIf + 1, construct2);
				}

				PushState(state);
			}
		}

		public void DelFunction(int funcID)
		{
			// Only functions marked isDelete can be removed; the call is ignored otherwise.
			if (CurState.Functions[funcID].isDelete)
			{
				StateMemory state = new StateMemory();
				state = CurState.Clone();
				state.DelFunction(funcID);
				// The id goes back on the free stack for reuse; AddFunction skips ids still in use.
				stackIDFunction.Push(funcID);
				PushState(state);
			}
		}

		public TypeAdding CheckTypeCell(int funcID, int cellID)
		{
			// Starts as cellEmpty and is passed by ref, so it is the result when the function
			// leaves it unchanged.
			var result = TypeAdding.cellEmpty;
			CurState.CheckTypeCell(funcID, cellID, ref result);
			return result;
		}

		public VariableStorage GetVariableStorage()
		{
			return CurState.GetVariableStorage();
		}
	}
}
