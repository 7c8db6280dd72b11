/*
 * Prepares a condition for display in the active language: '~' becomes a space, and "&&" and "||"
 * become the language's logical operators. Conditions of 32 characters or fewer are returned as
 * converted. Longer ones are copied character by character into a new string that starts with a
 * newline. Once the running count reaches 32, a line break is inserted just after the most recent
 * unused operator character.
 */
using System.Collections.Generic;
using System.Linq;


namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public class LineSplitter
    {

        public const int MaxStringLength = 32;

        public LineSplitter()
        {

        }

        public static string SplitLongCondition(string input)
        {
            char[] operators = new char[] { '.', '&', '|', '>', '<', '=', '!' };
            input = input.Replace("~", " ");
            input = input.Replace("&&", Language.GetLogicOperator("&"));
            input = input.Replace("||", Language.GetLogicOperator("|"));

            string restructuredString = string.Empty;

            if (input.Length > MaxStringLength)
            {
                restructuredString += "\n";
                int symbolCounter = 0;
                int iterator = 1;

                // Holds output positions just after operator characters. iterator counts the
                // leading newline plus inserted breaks and converts an input index to an output
                // index, so an operator at input index 10 with no breaks yet is recorded as 12.
                Stack<int> booleanOperatorsIndexes = new Stack<int>();

                for (int character = 0; character < input.Length; character ++)
                {
                    restructuredString += input[character];
                    if (operators.Contains(input[character]))
                    {
                        // Two operator characters in a row, such as ">=" or "&&", are copied
                        // together so a break never falls between them.
                        if (character + 1 < input.Length && operators.Contains(input[character+1]))
                        {
                            character++;
                            symbolCounter++;
                            restructuredString += input[character];
                        }

                        booleanOperatorsIndexes.Push(character + 1 + iterator);
                    }

                    if (symbolCounter >= MaxStringLength && booleanOperatorsIndexes.Count > 0)
                    {
                        int indexOfPreviousOperand = booleanOperatorsIndexes.Pop();
                        restructuredString = restructuredString.Insert(indexOfPreviousOperand, "\n");
                        iterator++;
                        // After inserting, the counter restarts at the number of characters
                        // already written after the new break.
                        symbolCounter = character + iterator - indexOfPreviousOperand;
                    }

                    symbolCounter++;
                }
            } 
            else
            {
                return input;
            }
            return restructuredString;
        }
    }
}
