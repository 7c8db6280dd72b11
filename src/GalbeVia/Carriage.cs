using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Carriage;

namespace GalbeVia
{
    /// <summary>
    /// Stepping cursor over the parsed cells. A stack of cell indices records the enclosing
    /// function, loop and condition cells, and each GetCommand advances to the next command cell.
    /// </summary>
    public class Carriage
    {
		// Parameters
		//*********************************************************
		private string InputSTR;
		private bool Active;
		public VariableStorage _storage;
		private Commands ResultCommand;

		private List<Cell> ArrayCell;
		private Stack<int> stack;
		private Stack<int> stackRes;

		//Начальное положеиние функций
		private Dictionary<int, int> BeginIndexsFunctins;
		private int	CurrentIndexCarrier; 
		private int BeginIndex;
		private int CurIndexFunction;

		public bool isStartPosition; //true - если каретка сейчас стоит в начальном положении

		private bool stop; // for break cycle

		//Methods
		//*********************************************************
		/// <summary>
		/// TurretValue == true - означает, что события на узле, с которых пришла машина вызвали сброс таймера, причем они обработали сигнал,
		/// TurretValue == false - означает, что несмотря на то,что события сработали, каретка не выполнила ни одной команды (т.е. пришла с 
		/// узлов с нулевой загрузкой
		/// </summary>
		/// <param name="TurretValue"></param>
		public void ResetPosition(bool TurretValue = true)
		{
			// The stack is reset to index 0, the first function cell, so the walk restarts from
			// the top. Position (-1,-1) means no command has been reached yet.
			isStartPosition = true;
			if (TurretValue == false)
				Active = false; //Каретка не обработала сигнал. СОместни с ней признак таймера Time
			else
				Active = true;  //Каретка была обработана
			stack.Clear();
			stack.Push(0);
			CurrentIndexCarrier = 0;
			currentPosition.x = -1;
			currentPosition.y = -1;
		}

		public void InitialMaxFunction(int Lenght, List<int> MaxNumberFunctions)
		{
			// The i-th function cell of the program (if it has one) gets the i-th size.
			List<CellFunction> functions = ArrayCell == null ? new List<CellFunction>() : ArrayCell.OfType<CellFunction>().ToList();
			for (int i = 0; i < Lenght && i < functions.Count; i++)
				functions[i].MaxCell = MaxNumberFunctions[i];
		}

		public List<int> GetMaxNumberFunctions()
		{
			List<int> ArrayNumberOfFunctions = new List<int>();
			foreach (var item in BeginIndexsFunctins.Values)
			{
				ArrayNumberOfFunctions.Add(item);
			}
			return ArrayNumberOfFunctions;
		}
		/// <summary>
		/// Создает объект, отвечающий за запись в память ячеек каретки
		/// </summary>
		/// <returns></returns>

		public MemorySystem.StateMemory GetStateMemory()
		{
			// Builds a memory snapshot in which command and function-reference cells are numbered
			// 0,1,2… within their owning function. The numbering restarts at each CellFunction, so
			// cells must be ordered function header first.
			MemorySystem.StateMemory stateMemory = new MemorySystem.StateMemory(0); // Создаем класс, для записи памяти 

			int currentFunction = 0;
			int FreeCell = 0;
			int MaxCell = 0;

			foreach (var item in ArrayCell)
			{
				if (item is CellFunction) // Если попалась функция
				{
					CellFunction cf = item as CellFunction; //Выборка функции
					stateMemory.AddFunction(cf.NumberFunction, 

						0 , 
											false);
					currentFunction = cf.NumberFunction;
					FreeCell = 0;
				}

				if (item is CellСommand) // Если попалась ячейка-команда
				{
					CellСommand cc = item as CellСommand; //Выборка команды
					stateMemory.Functions[currentFunction].AddFreeCell(); //Добавляем команду в функцию
					bool isdelet = (cc.GetCommand() == Commands.cmdNone);
					stateMemory.ChangeCell(currentFunction,
						FreeCell,
						new MemorySystem.Cell(FreeCell, ((int)cc.GetCommand()).ToString()) { isDelete = isdelet});
					FreeCell++;
				}

				if (item is CellRefFunction)
				{
					CellRefFunction crf = item as CellRefFunction;
					stateMemory.Functions[currentFunction].AddFreeCell();
					// RefIndex already holds the list index of the target CellFunction after
					// parsing, which is resolved in CarriageParser.Parse.
					int NumberOfCurFunction = (ArrayCell[crf.RefIndex] as CellFunction).NumberFunction;
					stateMemory.ChangeCell(currentFunction,
											FreeCell,
											new MemorySystem.Cell(FreeCell, "$" + NumberOfCurFunction) { isDelete = false });
					FreeCell++;

				}
			}

			return stateMemory;
		}

		/// <summary>
		/// Инициализация каретки. Устанавливает в каретку инструкцию и устанавливает ее в начало
		/// </summary>
		public void Initial(string STR)
		{
			InputSTR = STR;
			CarriageParser carriageParser = new CarriageParser(STR);

			// The storage comes from the parser, so variables named in the string's "~" part are
			// shared with the condition and loop cells built in the same parse.
			ArrayCell = carriageParser.Parse();
			_storage = carriageParser.GetVariableStorage();
			
			ResetPosition();
			Active = true;
		}

		/// <summary>
		/// Проверка на закрывающую скобку (цикл или условие). Вообще то эта функция анализирует что находится в текущей позиции каретки
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool CheckFrom(bool value = true, Dictionary<string, TGameObject> arraysObject = null)
		{
			// Unwinds finished bodies from the top of the stack. Each finished loop or condition
			// may either pop or jump; a jump without a pop re-enters a loop header, so nothing
			// further is popped this call. An empty stack sets stop and gives false, meaning the
			// whole program has run out.
			bool result = true;
			NoQuantCell temp = null;
			bool Permission_Of_Ink = true;
			int index = -1;
			while (true)// не таймер
			{
				if (stack.Count != 0)
				{
					index = stack.Peek();
					temp = ArrayCell[index] as NoQuantCell;
				}
				else
				{
					stop = true;
					result = false;
					break;
				}

				// The detector is refreshed before testing the end, because loop and condition
				// state may depend on game objects.
				temp.UpdateDetector(arraysObject);

				if (temp.IsEndBody(CurrentIndexCarrier)) //узел окончания цикла или условия
				{
					if (temp.IsPoP())
					{
						stack.Pop();//Конец функций - не делаем
						if (temp.IsJump())
						{
							CurrentIndexCarrier = temp.GetIndexEndBody(ref ArrayCell, arraysObject);
						}
					}
					else
					{
						if (temp.IsJump())
						{
							CurrentIndexCarrier = temp.GetIndexEndBody(ref ArrayCell, arraysObject);
							Permission_Of_Ink = false;
							break; //break - т.к. вызван переход - значит скопилась команда.
						}
					}
				}
				else //узел тела цикла или условия
				{ // либо условие + begin
					if (Permission_Of_Ink)
					{
						// Steps past the cell just returned. On the first call after a reset it
						// moves off the function cell at index 0.
						if (value)
							CurrentIndexCarrier++;
					}
					break;
				}
			}
			return result;
		}

		public Commands GetCommand( Dictionary<string, TGameObject> arraysObject = null)
		{
			if (ArrayCell == null)
				return Commands.cmdNone;

			if ((!Active) || (ArrayCell.Count == 0))
				return Commands.cmdNone;

			ResultCommand = Commands.cmdNone;
			NoQuantCell NQ;
			// A snapshot taken so the stack can be restored if the search below gives up.
			stackRes = new Stack<int>(stack);
			stop = false;
			bool isCondition = CheckFrom(true, arraysObject); // условие цикла для перехода в тело цикла (переносим в первую ячейку цикла)

			if (stack.Count == 0) // Если все ячейки пройдены, значит обошли все условия + обошли команды
			{
				ResultCommand = Commands.cmdNone;
				isCondition = false;
				Active = false; //Хватит каретке обходить пустоту
			}
			int count = 0;
			// Keeps entering non-command cells, such as loop headers, conditions and function
			// calls, until a command cell is found or the program ends.
			while (isCondition == true)// цикл, для определения команды перехода
			{
				if (ArrayCell.Count <= CurrentIndexCarrier) //Конец обхода
				{
					isCondition = CheckFrom(true, arraysObject);
				}
				else
				{
					if (ArrayCell[CurrentIndexCarrier] is QuantCell)
					{
						ResultCommand = (ArrayCell[CurrentIndexCarrier] as QuantCell).GetCommand(); // команда для события таймера
						break;
					}
					else
					{
						// These two 500 limits stop runaway nesting or a body with no commands
						// from hanging the frame. When it hits the 500-step limit, the stack is
						// rolled back and cmdNone is returned.
						if (stack.Count > 500)
						{
							ResultCommand = Commands.cmdNone;
							break;
						}
						if (count >= 500)
						{
							stack = new Stack<int>(stackRes);
							ResultCommand = Commands.cmdNone;
							break;
						}
						stack.Push(CurrentIndexCarrier);
						count++;
						NQ = ArrayCell[CurrentIndexCarrier] as NoQuantCell; //Некоторые ячейки выполняют в процессе работы полезное дело,но прерывания выполнения не запускают
						CurrentIndexCarrier = NQ.Run(ref ArrayCell, true, arraysObject);   //Например - ForCycle создает переменную после первого нхождения на него (что этого не было, технически, при инициализации)
						//Этой метод запускает некоторые локальные задачи, но не запускает таймер
						if (NQ.IsCondition())
							isCondition = CheckFrom(true, arraysObject);
					}
				}
			}
			if (stop)
			{
				ResultCommand = Commands.cmdNone;
				return ResultCommand;
			}

			int CommandNumber = 0;
			int SymbolNumberRes = 0;
			// Counts command cells 1-based up to the cursor. Only CellСommand cells are counted,
			// so function-reference cells do not shift the number.
			for (int i = 0; i < ArrayCell.Count; i++)
			{
				if (ArrayCell[i] is CellСommand)
				{
					CommandNumber++;
					if (CurrentIndexCarrier == i)
					{
						SymbolNumberRes = CommandNumber;
						break;
					}
				}
			}
			int symbolNumber = 0;
			int FunctionNumber = 0;
			// Stack enumeration goes from top to bottom, so this finds the innermost enclosing
			// function.
			foreach (var item in stack)
			{
				if (ArrayCell[item] is CellFunction)
				{
					FunctionNumber = (ArrayCell[item] as CellFunction).NumberFunction;
					break;
				}
			}
			symbolNumber = SymbolNumberRes;
			if (stack.Count != 0)
			{
				// Inside a do-while the reported symbol is shifted one back.
				if (ArrayCell[stack.Peek()] is CellDoWhile)
				{
					symbolNumber = symbolNumber - 1;

				}
			}
			currentPosition.y = FunctionNumber;
			currentPosition.x = symbolNumber;
			isStartPosition = false;
			return ResultCommand;
		}

		/// <summary>
		/// Отображает текущую команду каретки
		/// </summary>
		/// <returns></returns>
		public string ShowCommand() => InputSTR;
		private PositionCor currentPosition;
        public PositionCor ShowPosition() => currentPosition;
		/// <summary>
		/// Необходим для формирвания одного элемента строки каретки
		/// </summary>
		/// <param name="с"></param>
		/// <returns></returns>
		static private bool IsOperator(char с)
		{
			// Unused separator set for program strings, kept apart from Arif's arithmetic
			// operators.
			if ("',]}".IndexOf(с) != -1)
				return true;
			return false;
		}

		//Конструкторы
		//*******************************************************
		public Carriage(int BIndex)
		{
			BeginIndex = BIndex;
			Active = true;
			stack = new Stack<int>();
			stackRes = new Stack<int>();
			CurrentIndexCarrier = BIndex;
			CurIndexFunction = 0;
			currentPosition.x = -1;
			currentPosition.y = -1;
		}
	}
}
