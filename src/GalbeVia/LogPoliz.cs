/*
 * Turns a logical condition into space-separated postfix tokens and evaluates such text to 1 or 0.
 * GetExpression uses an operator stack with priorities, GetDoubleOperation reads tokens that may
 * be two-character operators, and Counting walks the tokens with a value stack. Names must become
 * numbers before evaluation, as NoQuantCell.Translation does, since Counting skips letters.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	public class LogPoliz
	{
		public LogPoliz()
		{
		}
		public static string GetExpression(string input)
		{
			string text = string.Empty;
			Stack<string> stack = new Stack<string>();
			for (int i = 0; i < input.Length; i++)
			{
				if (IsDelimeter(GetDoubleOperation(input, i)))
					continue;
				string current = GetDoubleOperation(input, i);
				// Number tokens, with their minus sign, are gathered until a space or operator. For
				// example, "x>=-5" becomes "x -5 >= ".
				if (double.TryParse(current, out double _) || current == "-")
				{
					while (!IsDelimeter(GetDoubleOperation(input, i)) && !IsOperator(GetDoubleOperation(input, i)) && !char.IsLetter(current[0]))
					{
						text += GetDoubleOperation(input, i);
						i++;
						if (i == input.Length)
							break;
					}
					text += " ";
					i--;
				}
				// Identifiers are copied whole until a space or an operator, so a dotted name like
				// "a.b" stays one token.
				if (char.IsLetter(current[0]))
				{
					while (!IsDelimeter(GetDoubleOperation(input, i)) && !IsOperator(GetDoubleOperation(input, i)) && !double.TryParse(current, out _))
					{
						text += GetDoubleOperation(input, i);
						i++;
						if (i == input.Length)
							break;
					}
					text += " ";
					i--;
				}
				if (IsOperator(GetDoubleOperation(input, i)))
				{
					// "(" and "!" are pushed without popping anything; "(" has the lowest
					// priority, so later operators never pop it, and ")" pops down to it and drops
					// it.
					if (GetDoubleOperation(input, i) == "(" || GetDoubleOperation(input, i) == "!")
					{
						stack.Push(GetDoubleOperation(input, i));
					}
					else if (GetDoubleOperation(input, i) == ")")
					{
						string text2 = stack.Pop();
						while (text2 != "(")
						{
							text = text + text2 + ' ';
							text2 = stack.Pop();
						}
					}
					else
					{
						string d = current;
						if (d == "&")
						{
							d = "&&";
							i++;
						}
						if (d == "|")
						{
							d = "||";
							i++;
						}
						// Stacked operators of the same or a higher priority are popped first.
						while (stack.Count > 0 && GetPriority(d) <= GetPriority(stack.Peek()))
						{
							text = text + stack.Pop() + " ";
						}
						// For example, "a>1&&b<2" becomes "a 1 > b 2 < && ": "&&" (2) pops ">"
						// (3), and "<" (6) stacks above "&&".
						stack.Push(d);
					}
				}
			}
			while (stack.Count > 0)
			{
				text = text + stack.Pop() + " ";
			}
			return text;
		}
		private static string GetDoubleOperation(string c, int i)
		{
			if (i + 1 == c.Length)
			{
				return c.Substring(i, 1);
			}
			string text = c.Substring(i, 2);
			bool flag = false;
			if (text.Length > 1)
			{
				switch (text)
				{
					case ">=":
					case "<=":
					case "||":
					case "==":
					case "!=":
					case "&&":
						flag = true;
						break;
				}
			}
			// Only the six listed pairs count as one token; the second character of a pair is
			// later read alone and matches no branch.
			return flag ? c.Substring(i, 2) : c.Substring(i, 1);
		}
		public static bool IsDelimeter(string c)
		{
			bool result = false;
			switch (c)
			{
				case " ":
					result = true;
					break;
			}
			return result;
		}
		private static bool IsOperator(string c)
		{
			bool result = false;
			if (!(c == "(") && !(c == ")") && !(c == "!") && !(c == ">") && !(c == "<") && !(c == "<=") && !(c == ">=") && !(c == "&&") && !(c == "==") && !(c == "!=") && !(c == "||"))
			{
				return result;
			}
			return true;
		}
		/// <summary>
		/// A higher number binds tighter: "!" 9, the comparisons 3 to 8, "&amp;&amp;" 2, "||" 1,
		/// "(" 0.
		/// </summary>
		private static byte GetPriority(string s)
		{
			switch (s)
			{
				case "(":
					return 0;
				case ")":
					return 1;
				case "!":
					return 9;
				case ">":
					return 3;
				case "==":
					return 4;
				case "!=":
					return 5;
				case "<":
					return 6;
				case "<=":
					return 7;
				case ">=":
					return 8;
				case "&&":
					return 2;
				case "||":
					return 1;
				default:
					return 11;
			}
		}
		public static double Calculate(string input)
		{
			return Counting(input);
		}
		public static double Counting(string input)
		{
			double result = 0.0;
			Stack<double> stack = new Stack<double>();
			for (int i = 0; i < input.Length; i++)
			{
				// A digit or minus starts a number, read up to the next space or operator and
				// pushed as a double.
				if (char.IsDigit(input[i]) || input[i] == '-')
				{
					string text = string.Empty;
					while (!IsDelimeter(GetDoubleOperation(input, i)) && !IsOperator(GetDoubleOperation(input, i)))
					{
						text += GetDoubleOperation(input, i);
						i++;
						if (i == input.Length)
							break;
					}
					stack.Push(double.Parse(text));
					i--;
				}
				else
				{
					if (!IsOperator(GetDoubleOperation(input, i)))
						continue;
					// The top of the stack is the right operand and the one under it the left, so
					// each comparison is written reversed: "3 5 < " pops 5 then 3, and 5 > 3 gives
					// 1.
					double num = stack.Pop();
					bool flag = num != 0.0;
					if (GetDoubleOperation(input, i) != "!")
					{
						double num2 = stack.Pop();
						bool flag2 = num2 != 0.0;
						switch (GetDoubleOperation(input, i))
						{
							case "&&":
								result = ((!flag || !flag2) ? 0 : 1);
								break;
							case "==":
								result = ((num != num2) ? 0 : 1);
								break;
							case "!=":
								result = ((num == num2) ? 0 : 1);
								break;
							case "||":
								result = ((!flag && !flag2) ? 0 : 1);
								break;
							case ">=":
								result = (!(num <= num2) ? 0 : 1);
								break;
							case "<=":
								result = (!(num >= num2) ? 0 : 1);
								break;
							case ">":
								result = (!(num < num2) ? 0 : 1);
								break;
							case "<":
								result = (!(num > num2) ? 0 : 1);
								break;
						}
					}
					else
					{
						// Logical not pops one value and pushes 1 only for zero.
						result = ((num != 0.0) ? 0 : 1);
					}
					stack.Push(result);
				}
			}
			// The result is the last value pushed; an empty expression leaves the stack empty and
			// Peek throws.
			return stack.Peek();
		}
	}
}
