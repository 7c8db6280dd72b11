/*
 * Parses the game's compact program text into a SyntaxTree. Parse cuts the text into functions,
 * each read by ReadFunction. ReadNext then walks a block character by character and dispatches
 * through SelectRead on each statement's first character: 'i' if, 'e' else, 'f' for, 'w' while,
 * '$' a reference to a user function, and anything else a numeric built-in command. All readers
 * share one position passed by ref. Each nested block is read one level deeper than its statement.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    class LexicalAnalyser
    {
        public LexicalAnalyser()
        {
        }

        public static SyntaxTree Parse(string input)
        {
            List<SyntaxTree> functions = new List<SyntaxTree>();
            // Only an 'F' followed by ':' starts a function, so names and conditions may hold 'F'.
            string[] stringFunctions = Regex.Split(input, "F(?=:)");
            foreach (var item in stringFunctions)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                int pos = 0;
                // Each piece starts at the ':' left after the split, which ReadFunction skips;
                // nesting starts at 1, so function bodies are read at level 2.
                functions.Add(ReadFunction(item, ref pos, 1));
            }
            return new SyntaxTreeRoot(0, functions);
        }

        public static List<SyntaxTree> ReadNext(string input, ref int position, int level)
        {
            List<SyntaxTree> children = new List<SyntaxTree>();
            // Stops on '}' without consuming it, or at the end of the text. Spaces and '{' are
            // skipped. Block readers leave position on their closing '}', so the increment here
            // moves past it.
            while (input[position] != '}')
            {
                if (input[position] != ' ' && input[position] != '{')
                {
                    children.Add(SelectRead(input, ref position, level));
                }
                position++;
                if (position >= input.Length)
                {
                    break;
                }
            }
            return children;
        }

        public static string ReadCondition(string input, ref int position)
        {
            // Skips the keyword character and the '(' that must directly follow it. For example,
            // at "i(x==1){" it reads "x==1" and leaves position on '{', which ReadNext then skips.
            position += 2;
            string condition = string.Empty;
            while (input[position] != ')')
            {
                condition += input[position];
                position++;
            }
            position++;
            return condition;
        }

        public static CustomMethod ReadFunction(string input, ref int position, int level)
        {
            string name = string.Empty;
            // Skips the leading ':'. The name is everything up to '{', so ":0{...}" gives "0",
            // which Language.GetFunctionBrief treats as the entry point.
            position++;
            while (input[position] != '{')
            {
                name += input[position];
                position++;
            }

            level++;
            List<SyntaxTree> methodContent = ReadNext(input, ref position, level);
            // The function node itself is always level 1, whatever level was passed in.
            return new CustomMethod(1, methodContent, name);
        }

        public static ForLoop ReadFor(string input, ref int position, int level)
        {
            string condition = ReadCondition(input, ref position);

            level++;
            List<SyntaxTree> passedString = ReadNext(input, ref position, level);
            // The node keeps the caller's level, while its children were read one level deeper.
            level--;
            return new ForLoop(level, passedString, condition);
        }

        public static IfStatement ReadIf(string input, ref int position, int level)
        {
            string condition = ReadCondition(input, ref position);

            level++;
            List<SyntaxTree> passedString = ReadNext(input, ref position, level);
            level--;
            return new IfStatement(level, passedString, condition);
        }

        public static ElseStatement ReadElse(string input, ref int position, int level)
        {
            // Steps past the 'e'; the following '{' is skipped by ReadNext.
            position++;
            level++;
            List<SyntaxTree> passedString = ReadNext(input, ref position, level);
            level--;
            return new ElseStatement(level, passedString);
        }

        public static WhileLoop ReadWhile(string input, ref int position, int level)
        {
            string condition = ReadCondition(input, ref position);

            level++;
            List<SyntaxTree> passedString = ReadNext(input, ref position, level);
            level--;
            return new WhileLoop(level, passedString, condition);
        }

        public static SimpleMethod ReadSimpleFunction(string input, ref int position, int level)
        {
            SimpleMethod method = SelectMethod(input, ref position, level);
            return method;
        }

        public static SyntaxTree SelectRead(string input, ref int position, int level)
        {
            char current = input[position];
            switch(current)
            {
                case 'i':
                    return LexicalAnalyser.ReadIf(input, ref position, level);
                case 'e':
                    return LexicalAnalyser.ReadElse(input, ref position, level);
                case 'f':
                    return LexicalAnalyser.ReadFor(input, ref position, level);
                case 'w':
                    return LexicalAnalyser.ReadWhile(input, ref position, level);
                case '$':
                    return LexicalAnalyser.ReadRefToMethod(input, ref position, level);
                default:
                    return LexicalAnalyser.ReadSimpleFunction(input, ref position, level);
            }
        }

        public static SimpleMethod SelectMethod(string input, ref int position, int level)
        {
            string number = string.Empty;
            string function_name = string.Empty;
            // Reads the run of digits forming the command number. Position ends on the first
            // non-digit, and an empty run makes Language.GetFunctionName throw.
            while (char.IsDigit(input[position]))
            {
                number += input[position];
                position++;
            }

            function_name = Language.GetFunctionName(number);

            // Built-in commands have no children, hence null.
            return new SimpleMethod(level, null, function_name);
        }

        public static FunctionReference ReadRefToMethod(string input, ref int position, int level)
        {
            string f_name = string.Empty;

            // Steps past '$'; for example, "$Move 1" gives the name "Move" and leaves position on
            // the space.
            position++;
            
            // A reference name ends with a space or with the end of the text.
            while(position < input.Length && input[position] != ' ')
            {
                f_name += input[position];
                position++;
            }

            return new FunctionReference(level, null, f_name);
        }
    }
}
