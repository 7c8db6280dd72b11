/*
 * Holds the reading state for C#-like source text: Parse stores the input in CurrentString, resets
 * CurrentIndex to 0 and returns an empty string. ParseFunctions walks the text from CurrentIndex.
 * For each header it reads up to '{' with ReadToSeparator, records the header in Functions and
 * appends a "0:{ " marker to Output, then peeks ahead with LookForwardInString. ReadToSeparator
 * advances the shared CurrentIndex, while LookForwardInString only reads from a copy of it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code.ReverseInterpreter.Languages
{

    public class CSharpInterpreter : IInterpreter
    {

        private List<string> Functions;
        /// <summary>
        /// Keywords dropped while reading: the accumulated token is cleared whenever it equals one
        /// exactly, so "private static void Move()" reads as "Move()".
        /// </summary>
        private List<string> Skips;

        private string CurrentString;
        private int CurrentIndex;

        private string Output;

		public CSharpInterpreter () 
        {
            Functions = new List<string>();

            Skips = new List<string>();

            Skips.Add("private");
            Skips.Add("static");
            Skips.Add("void");
            Skips.Add("int");
            Skips.Add("string");

            Output = string.Empty;
		}
		

		public string Parse (string input)
        {
            CurrentString = input;
            CurrentIndex = 0;

			return string.Empty;
		}

        private string ParseFunctions()
        {
            while(CurrentIndex != CurrentString.Length - 1)
            {
                string function = ReadToSeparator('{');
                Functions.Add(function);
                Output += "0:{ ";
                SlectNextRead(LookForwardInString(new [] { '(', ';' }));
            }
            return string.Empty;
        }

        private bool SlectNextRead(string name)
        {
            return true;
        }

        /// <summary>
        /// Spaces are skipped rather than copied, and CurrentIndex is left just after the
        /// separator.
        /// </summary>
        private string ReadToSeparator(char separator)
        {
            string read = string.Empty;

            while(CurrentString[CurrentIndex] != separator)
            {
                if (CurrentString[CurrentIndex] == ' ')
                {
                    CurrentIndex++;
                    continue;
                }
                read += CurrentString[CurrentIndex];
                CurrentIndex++;

                if(Skips.Contains(read))
                {
                    read = string.Empty;
                }
            }

            CurrentIndex++;
            return read;
        }

        /// <summary>
        /// Returns the text from CurrentIndex up to the first of the given separators, without
        /// moving CurrentIndex.
        /// </summary>
        private string LookForwardInString(char[] separators)
        {
            int tempIndex = CurrentIndex;
            string output = string.Empty;

            while(!separators.Contains(CurrentString[tempIndex]))
            {
                output += CurrentString[tempIndex];
                tempIndex++;
            }

            return output;
        }

    }
}
