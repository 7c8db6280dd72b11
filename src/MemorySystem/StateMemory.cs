/*
 * Holds one snapshot of program memory: the functions keyed by id, the variable storage, and
 * curCells, the pool of cells not yet given to any function. Adding a function takes its length
 * from the pool and deleting one returns its size. Clone gives a copy with new Function and
 * variable objects, which Memory relies on so that each undo step stays independent. The Show
 * methods build text from the functions, sorted by ID for the debug and code-line views.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using GalbeVia;

namespace MemorySystem
{
	public class StateMemory
	{
		public int CountFunctions;
		public int curCells;
		public Dictionary<int, Function> Functions;
		public VariableStorage _Variables;
		public bool isEmptyProgram;
		public int MaxCells;

		public StateMemory()
		{
		}

		public StateMemory(int maxCells)
		{
			MaxCells = maxCells;
			curCells = MaxCells;
			CountFunctions = 0;
			isEmptyProgram = true;
			Functions = new Dictionary<int, Function>();
			_Variables = new VariableStorage();
		}

		//Добавление функций
		public void AddFunction(int colorID, int funcLength, bool isDelete)
		{
			// The id is both the dictionary key and the colorID; Dictionary.Add throws
			// ArgumentException if the id is already used. The pool is not checked here; Memory
			// checks it first.
			Function func = new Function(colorID, funcLength, isDelete) { colorID = colorID };
			curCells -= funcLength;
			Functions.Add(colorID, func);
			CountFunctions++;
		}


		//Удаление функций
		public void DelFunction(int funcID)
		{
			curCells += Functions[funcID].Size;
			Functions.Remove(funcID);
			foreach (var func in Functions)
			{
				// The remaining functions are told to drop anything that refers to the removed id.
				func.Value.CleanLinkFunc(funcID);
			}

			CountFunctions--;
		}

		public void CheckDistance(int funcID, int cellID, ref int Distance)
		{
			Functions[funcID].CheckDistance(cellID, ref Distance);
		}

		public void CheckTypeCell(int funcID, int cellID, ref TypeAdding Distance)
		{
			Functions[funcID].CheckTypeCell(cellID, ref Distance);
		}

		//изменения клетки на Новую
		public void ChangeCell(int funcID, int cellID, ICell newCell)
		{
			Functions[funcID].ChangeCell(cellID, newCell);
		}

		//Вывод дебага
		public string ShowDebug(ref bool isEmptyConstruct)
		{
			//debug
			var res = string.Empty;

			res += "StateMemory: ";
			List<Function> lists = new List<Function>();
			foreach (var function in Functions)
			{
				lists.Add(function.Value);
			}

			// Sorted by ID so the output does not depend on dictionary order.
			lists = lists.OrderBy(x => x.ID).ToList();

			foreach (var function in lists)
			{
				res += function.ShowDebug(ref isEmptyConstruct);
			}

			res += "; ";

			return res;
		}

		public string ShowCodeLines()
		{
			var res = string.Empty;

			List<Function> lists = new List<Function>();
			foreach (var function in Functions)
			{
				lists.Add(function.Value);
			}

			lists = lists.OrderBy(x => x.ID).ToList();

			foreach (var function in lists)
			{
				res += function.ShowCodeLine();
			}

			res += "; ";

			return res;
		}

		//Вывод текущего состояния
		public string Show()
		{
			var res = string.Empty;

			// Follows dictionary enumeration order; GetCarriageString builds the same text.
			foreach (var function in Functions)
			{
				res += function.Value.Show();
			}

			return res;
		}

		public string GetCarriageString()
		{
			var res = string.Empty;

			foreach (var function in Functions)
			{
				res += function.Value.Show();
			}

			return res;
		}

		public StateMemory Clone()
		{
			StateMemory state = new StateMemory();
			state.CountFunctions = CountFunctions;
			state.MaxCells = MaxCells;
			state.curCells = curCells;

			state.Functions = new Dictionary<int, Function>();
			foreach (var func in Functions)
			{
				//Перебор функций
				state.Functions.Add(func.Key, func.Value.CloneFunc());
			}

			state._Variables = new VariableStorage();
			foreach (var ve in _Variables.GetDictionary())
			{
				// Each state gets its own copies, so changing a variable in a later state leaves
				// earlier states (and undo) as they were.
				state._Variables.AddVariable(ve.Value.Clone());
			}

			return state;
		}

		//Для вызова DestroyCell
		public void DelCell(int funcID, int cellID)
		{
			Functions[funcID].DestroyCell(cellID);
		}

		public int GetCountUnusedСells()
		{
			// Free cells are the pool plus each function's own unused cells.
			int countUnusedCells = curCells;
			foreach (var func in Functions)
			{
				countUnusedCells += func.Value.GetCountUnusedСells();
			}

			return countUnusedCells;
		}

		public VariableStorage GetVariableStorage()
		{
			// Created on first use for snapshots built with the parameterless constructor.
			if (_Variables == null) _Variables = new VariableStorage();
			return _Variables;
		}
	}
}
