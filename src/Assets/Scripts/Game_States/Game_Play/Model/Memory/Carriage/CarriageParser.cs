/*
 * Turns a program string into a flat list of cells and a store of named integer variables. Parse
 * splits the text on ';'. A first segment containing '~' is read as variables, and every other
 * non-empty segment is read as a function whose number comes before '(' and whose body runs to
 * ')'. Inside a body, SelectNextRead dispatches on one character at a time. Each function, loop or
 * condition cell is added before its body and then sized by counting the cells added after it.
 * Function links first store a function number; once every segment is read, they are rewritten to
 * the list index of that function's cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using GalbeVia;


namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Carriage
{
    public class CarriageParser
    {
		private string _string;
		/// <summary>
		/// The segment being read; _index is the read position inside it, and every reader consumes
		/// characters by advancing _index.
		/// </summary>
		private string _currentString;
		private int _index;

		private List<Cell> _cellList;
		private VariableStorage _variableStorage;

		/// <summary>
		/// Counter behind the names of literal-valued variables; each new one is named by the next
		/// number, starting at 1.
		/// </summary>
		private int UniqueNameGenerator;
		/// <summary>
		/// Maps a function number to the list index of its function cell, so function links can be
		/// resolved after parsing.
		/// </summary>
		private Dictionary<int, int> _functionRef;

		public CarriageParser(string inputString)
		{
			_string = inputString;
			_cellList = new List<Cell>();
			_index = 0;
			_variableStorage = new VariableStorage();
			_functionRef = new Dictionary<int, int>();
			UniqueNameGenerator = 0;
		}

		/// <summary>
		/// Parsed variables go into the given storage, so a name it already holds makes AddVariable
		/// throw VariableInStorageException.
		/// </summary>
		public CarriageParser(string inputString, VariableStorage storage)
		{
			_string = inputString;
			_cellList = new List<Cell>();
			_index = 0;
			_variableStorage = storage;
			_functionRef = new Dictionary<int, int>();
		}

		public VariableStorage GetVariableStorage()
		{
			return _variableStorage;
		}

		public int GetCurrentPosition()
		{
			return _index;
		}

		public List<Cell> Parse()
		{
			string[] functions = _string.Split(';');
			for(int i = 0 ; i < functions.Length; i++)
			{
				// Skips empty segments, such as the one after a trailing ';'.
				if (functions[i] == string.Empty)
					continue;

				// Only the first segment can hold variables; a '~' in any later segment goes to
				// ReadFunction.
				if (i == 0 && functions[i].Contains('~'))
				{
					_currentString = functions[i];
					_index = 0;
					ParseVariablePart(_currentString);
				}
				else
				{
					_currentString = functions[i];
					_index = 0;
					ReadFunction();
				}
			}

			// Links are resolved only after every function is read, so a link may name a function
			// declared later. A number with no matching function makes the dictionary indexer
			// throw KeyNotFoundException.
			_cellList.ForEach( a =>
			{
				if (a is CellRefFunction)
				{
					CellRefFunction c = a as CellRefFunction;
					int newRef = _functionRef[c.RefIndex];
					c.RefIndex = newRef;
				}
			});
			
			return _cellList;
		}

		/// <summary>
		/// Reads one statement or steps over one character: any character other than a digit, '[',
		/// '{' or '$' is passed over.
		/// </summary>
		private void SelectNextRead()
		{
			//Выбираем механизм чтения в зависимости от состояния последнего минивывода
			switch (_currentString[_index])
			{
				case '[':
					_index++;
					ReadIfElseCondition();
					break;
				case '{':
					_index++;
					ReadCycle();
					break;
				case ',':
					_index++;
					break;
				case '$':
					_index++;
					ReadFunctionLink();
					break;
				default:
					if (Char.IsDigit(_currentString[_index]))
						ReadCommand();
					else
						_index++;
					break;
			}
		}

		public void ParseVariablePart(string str)
		{
			string[] variables = str.Split('~');
			foreach(string s in variables)
			{
				if (s == string.Empty)
					continue;

				_variableStorage.AddVariable(EncodeVariable(s));
			}

		}

		/// <summary>
		/// Splits at the first '=', so x=12 gives name x and value 12. Without '=', the indexing
		/// runs past the end and throws; a value that is not an integer makes int.Parse throw
		/// FormatException.
		/// </summary>
		public IntegerVariable EncodeVariable(string str)
		{
			int i = 0;
			string name = string.Empty;
			string value = string.Empty;

			for(; str[i] != '='; i++)
				name += str[i];

			++i;

			for (; i != str.Length; i++)
				value += str[i];

			return new IntegerVariable(name, int.Parse(value));
		}


		private void ReadFunction()
		{
			string functionNumber = MoveForwardToChar('(');

			// The index is taken before the cell is added, so it equals the cell's position in the
			// list.
			int f_index = _cellList.Count;
			CellFunction cellFunction = new CellFunction(f_index, int.Parse(functionNumber));
			// A repeated function number makes Add throw ArgumentException.
			_functionRef.Add(int.Parse(functionNumber), f_index);
			_cellList.Add(cellFunction);
			ReadStatementsToChar(')');
			CountCapacity(cellFunction,f_index);
		}

		/// <summary>
		/// Calls IncParams once for each cell added after index, nested cells included. A function
		/// at 0 with commands at 1 and 2 gets two calls.
		/// </summary>
		private void CountCapacity(NoQuantCell cell, int index)
		{
			for (int i = 0; i < _cellList.Count - (index + 1); i++)
			{
				cell.IncParams();
			}
		}

		/// <summary>
		/// Works like CountCapacity, but when the count reaches ElseBorder it switches the cell to
		/// counting else cells. With ElseBorder 2 and three body cells, two calls raise the true
		/// count and the third raises the else count. With ElseBorder -1, or a border equal to the
		/// whole body, no switch happens.
		/// </summary>
		private void CountIfElseCapacity(CellConditionElse cell, int index )
		{
			for (int i = 0; i < _cellList.Count - (index + 1); i++)
			{
				if (i == cell.ElseBorder)
					cell.SetDetectAdd();
				cell.IncParams();
			}
		}

		

		private void ReadCycle()
		{
			// The character after '{' picks the loop kind: '0' gives a counted loop and anything
			// else a while loop. Both readers then skip one more character before their
			// expression.
			if (_currentString[_index] == '0')
			{
				_index++;
				ReadForCycle();
			}				
			else
			{
				_index++;
				ReadWhileCycle();
			}
		}

		private void ReadForCycle()
		{

			_index++;
			ForExpression exp = ReadForExpression();
			int cellIndex = _cellList.Count;
			CellForV cell = new CellForV(cellIndex, exp);

			// The loop cell gets one IncParams before any body cell is counted.
			cell.IncParams();

			_cellList.Add(cell);
			ReadStatementsToChar('}');


			CountCapacity(cell, cellIndex);

		}

		private void ReadWhileCycle()
		{
			
			_index++;
			string ex = ReadExpression();
			int cellIndex = _cellList.Count;
			CellWhile cell = new CellWhile(_cellList.Count,ex);
			// The while cell shares the parser's storage, so it sees the variables from the
			// variable segment.
			cell.Storage = _variableStorage;
			cell.IncParams();

			
			_cellList.Add(cell);
			

			ReadStatementsToChar('}');

			CountCapacity(cell, cellIndex);

		}

		private void ReadIfElseCondition()
		{
			
			// No skip is needed because SelectNextRead has already consumed '['. The expression
			// runs to the first quote.
			string ex = ReadExpression();
			int cellIndex = _cellList.Count;
			CellConditionElse cell = new CellConditionElse(ex,cellIndex);
			cell.Storage = _variableStorage;
			// This first call raises TrueOffset from -1 to 0 before any body cell is counted.
			cell.IncParams();
			
			_cellList.Add(cell);
			ReadIfElseBody(cell,cellIndex);
			CountIfElseCapacity(cell,cellIndex);

			
		}

		/// <summary>
		/// Returns the text up to the next quote and consumes the quote. Without a quote, indexing
		/// runs past the end and throws.
		/// </summary>
		private string ReadExpression()
		{
			int bIndex = _index;
			int eIndex = _index;
			while (_currentString[_index] != '\'')
				_index++;

			eIndex = _index;
			string res = _currentString.Substring(bIndex, eIndex - bIndex);
			_index++;
			return res;
		}

		private void ReadIfElseBody(CellConditionElse cell, int cellIndex)
		{
			
			while (_currentString[_index] != ']'	)
			{
				
				switch (_currentString[_index])
				{
					case '\'':
						// A quote in the body marks where the else branch starts, stored as the
						// count of body cells read so far; after two true cells it is 2.
						cell.ElseBorder = (_cellList.Count - (cellIndex + 1));
						_index++;
						break;
					case ',':
						_index++;
						break;
					default:
						SelectNextRead();
						break;
				}
			}
			_index++;
		}

		private ForExpression ReadForExpression()
		{
			
			// Peeks without moving. A plain integer such as 3 means a fixed count, which
			// MoveForwardToChar then reads again to consume it and the quote. The loop gets fresh
			// iterator and start variables at 0 and an end variable holding 3.
			string str = LookForwardToChar('\'');
			int res = 0;

			if(Int32.TryParse(str, out res))
			{
				res = int.Parse(MoveForwardToChar('\''));
				return new ForExpression(
					CreateNewLocalVariable(0),
					CreateNewLocalVariable(0),
					CreateNewLocalVariable(res));
			}
			else
			{
				return ReadForExpessionWithVariables();
			}
		}

		private IntegerVariable ReadVariableName(char separator)
		{
			string varString;
			// A '~' prefix names a storage variable; a name not in storage yields a new variable
			// at 0 that is not added to storage. Otherwise the text is an integer literal held in
			// a fresh local variable.
			if (_currentString[_index] == '~')
			{
				_index++;
				varString = MoveForwardToChar(separator);
				return GetVariableFromStorage(varString);
			}
			else
			{
				int number = int.Parse(MoveForwardToChar(separator));
				return CreateNewLocalVariable(number);
			}
		}

		private IntegerVariable CreateNewLocalVariable(int number)
		{
			return new IntegerVariable(GenerateUniqueVariableName(), number);
		}

		private string GenerateUniqueVariableName()
		{
			return (++UniqueNameGenerator).ToString();
		}

		/// <summary>
		/// Collects characters up to the separator and also consumes it, leaving _index just past
		/// it. LookForwardToChar does the same scan without moving _index.
		/// </summary>
		private string MoveForwardToChar(char separator)
		{
			string str = string.Empty;

			while (_currentString[_index] != separator)
			{
				str += _currentString[_index];
				_index++;
			}
			_index++;
			return str;

		}

		private string LookForwardToChar(char separator)
		{
			int index = _index;
			string str = string.Empty;

			while (_currentString[index] != separator)
			{
				str += _currentString[index];
				index++;
			}
			return str;
		}

		private ForExpression ReadForExpessionWithVariables()
		{
			IntegerVariable iterator = ReadVariableName(',');
			IntegerVariable start = ReadVariableName(',');
			IntegerVariable end = ReadVariableName('\'');
			return new ForExpression(iterator, start, end);
		}

		/// <summary>
		/// Reads a run of digits and casts the number to Commands, so 12 gives a command cell for
		/// enum value 12.
		/// </summary>
		private void ReadCommand()
		{
			string number = string.Empty;

			while (Char.IsDigit(_currentString[_index]))
			{
				number += _currentString[_index];
				_index++;
			}

			int num = int.Parse(number);

			CellСommand cell = new CellСommand((Commands)num, _cellList.Count);
			_cellList.Add(cell);
		}

		private void ParseInteger()
		{
			
		}

		private IntegerVariable GetVariableFromStorage(string name)
		{
			if(_variableStorage.Contains(name))
			{
				return _variableStorage.GetVariable(name);
			}
			else
			{
				return new IntegerVariable(name, 0);
			}
		}

		/// <summary>
		/// Reads statements until the separator and then consumes it. Nested blocks consume their
		/// own closing characters, so the separator found here closes this block.
		/// </summary>
		private void ReadStatementsToChar(char separator)
		{
			while (_currentString[_index] != separator)
			{
				SelectNextRead();
			}
			_index++;
		}

		/// <summary>
		/// The digits after '$' are a function number, which Parse later replaces with that
		/// function's list index.
		/// </summary>
		private void ReadFunctionLink()
		{
			string number = string.Empty;
			while (Char.IsDigit(_currentString[_index]))
			{
				number += _currentString[_index];
				_index++;
			}

			int num = int.Parse(number);
			CellRefFunction crf = new CellRefFunction(_cellList.Count, num);
			_cellList.Add(crf);
		}

		private void db(Cell a)
		{
			if (a is CellRefFunction)
			{
				CellRefFunction c = a as CellRefFunction;
				int newRef = _functionRef[c.RefIndex];
				c.RefIndex = newRef;
			}
		}

    }
}
