/*
 * Builds source text from a tree of code nodes: each node supplies a header (Body), an opening
 * piece and a closing piece, and holds its child nodes in _methods. Print walks the tree depth
 * first and joins those pieces into one string. GetArrayOfLines walks it in the same order to
 * produce tagged line records. It numbers plain calls and function definitions through two
 * counters passed by reference and shared across the whole walk. The node kinds differ mainly in
 * which Language formatter they call for their three pieces, and the call, reference and
 * definition kinds forward Accept to the visitor.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public abstract class SyntaxTree
    {
        protected SyntaxTree(int level, List<SyntaxTree> methods)
        {
            _level = level;
            _methods = methods;
        }

        /// <summary>
        /// Nesting depth handed to the Language formatters; the level argument of Print is a
        /// separate local count and never changes this field.
        /// </summary>
        public int _level;
        /// <summary>
        /// Child nodes, emitted in list order between this node's opening and closing pieces; null
        /// and an empty list both make the node a leaf.
        /// </summary>
        public List<SyntaxTree> _methods;

        public abstract string OpenBracket();
        public abstract string Body();
        public abstract string CloseBracket();

        public abstract void Accept(ISyntaxTreeVisitor syntaxTreeVisitor);

        /// <summary>
        /// Returns rootStr with this subtree appended: a newline, the header, a newline, the
        /// opening piece, every child in turn, then the closing piece. For a call node, whose
        /// brackets are empty strings, this adds the newline, header, newline and a final newline
        /// before the empty closing piece.
        /// </summary>
        public virtual string Print(string rootStr, int level = 0)
        {
            rootStr += "\n";
            rootStr += Body();
            rootStr += "\n";
            rootStr += OpenBracket();
            if (_methods != null && _methods.Count != 0)
            {
                level++;
                foreach (var syntaxTree in _methods)
                {
                    // Each child receives the accumulated string and returns it extended, so the
                    // children's text appears in list order.
                    rootStr = syntaxTree.Print(rootStr,level);
                }
            }
            // A closing ";" is glued to the end of the current line; any other closing piece, an
            // empty one included, starts after a newline.
            if (CloseBracket() != ";")
            {
                rootStr += "\n";
                rootStr += CloseBracket();
            }
            else
            {
                rootStr += CloseBracket();
            }

            return rootStr;
        }

        /// <summary>
        /// Appends ParametrLine records for this subtree to list, in the same order Print produces
        /// text. command and function are shared counters: each SimpleMethod increments command and
        /// takes the new value, and each CustomMethod increments function. For example, starting
        /// from command 0, two calls in a row are tagged 1 and 2.
        /// </summary>
        public virtual void GetArrayOfLines(List<CodeLineController.ParametrLine> list, ref int command, ref int function)
        {
            int tempCommand = command;
            int tempFunction = function;
            var tempType = CodeLineController.TypeLine.none;
            // Exact type comparisons rather than "is", so a subclass of one of these kinds falls
            // through to the final branch.
            if (this.GetType() == typeof(SyntaxTreeRoot))
            {
                // The root's header line carries -1 for both numbers and keeps type none.
                tempCommand = (-1);
                tempFunction = (-1);
            }
            else if (this.GetType() == typeof(SimpleMethod))
            {
                tempCommand = ++command;
                tempType = CodeLineController.TypeLine._function;
            }
            else if (this.GetType() == typeof(CustomMethod))
            {
                // A definition carries no command number; because function is incremented in
                // place, its opening bracket and the following lines use the new number too.
                tempCommand = -1;
                tempFunction = ++function;
                tempType = CodeLineController.TypeLine._function;
            }
            else if (this.GetType() == typeof(FunctionReference))
            {
                tempCommand = -1;
                tempFunction = function;
            }
            else
            {
                // If, else, while and for headers keep the current function number and carry no
                // command number.
                tempCommand = -1;
                tempType = CodeLineController.TypeLine._function;
            }

            AddLine(list, Body(), tempCommand, tempFunction, tempType);
            // Bracket lines never carry a command number. The closing one is added after the
            // children, so it takes the function counter's value after any definitions nested
            // inside.
            AddLine(list, OpenBracket(), -1, function,  CodeLineController.TypeLine._function);
            if (_methods != null && _methods.Count != 0)
            {
                foreach (var syntaxTree in _methods)
                {
                    syntaxTree.GetArrayOfLines(list,ref command,ref function);
                }
            }
            AddLine(list, CloseBracket(), -1, function, CodeLineController.TypeLine._function);
        }

        /// <summary>
        /// Splits on '\n' and drops empty pieces, so "a\n\nb\n" gives ["a", "b"].
        /// </summary>
        public static List<string> SplitLine(string input)
        {
            string[] subStrings = input.Split('\n');
            List<string> finalString = new List<string>();
            foreach (var subString in subStrings)
            { 
                if (!string.IsNullOrEmpty(subString))
                    finalString.Add(subString);
            }
            return finalString;

        }

        /// <summary>
        /// Adds one record per '\n'-separated piece of text. An empty text adds nothing, but the
        /// check looks at the whole text, so a piece left empty by a doubled or trailing newline
        /// inside a non-empty text is still added.
        /// </summary>
        static void AddLine(List<CodeLineController.ParametrLine> list, string text, int command = -1, int function = -1, CodeLineController.TypeLine type = CodeLineController.TypeLine.none)
        {
            string[] lines = text.Split('\n');
            foreach (var l in lines) {
                if (string.IsNullOrEmpty(text)) return;
                CodeLineController.ParametrLine newLine =  new CodeLineController.ParametrLine(type, l, function , command);
                list.Add(newLine);
            }

        }
    }

    /// <summary>
    /// Top of the tree: empty header, with the program opening and ending from Language as its
    /// brackets.
    /// </summary>
    public class SyntaxTreeRoot : SyntaxTree
    {
        public SyntaxTreeRoot(int level, List<SyntaxTree> methods) : base(level, methods) { }

        public override string OpenBracket()
        {
            return Language.GetProgrammBrief();
        }

        public override string Body()
        {
            return string.Empty;
        }

        public override string CloseBracket()
        {
            return Language.GetProgrammEnd();
        }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
            
        }
    }

    /// <summary>
    /// A one-line call: only the header carries text, ending with Language's end-of-line marker,
    /// and it has no brackets.
    /// </summary>
    public class SimpleMethod : SyntaxTree
    {
        private string _name;

        public SimpleMethod(int level, List<SyntaxTree> methods,string name) : base(level, methods) { _name = name; }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
            syntaxTreeVisitor.Visit(this);
        }

        public override string OpenBracket()
        {
            return string.Empty;
        }

        public override string Body()
        {
            return Language.GetFunctionCall(_name, _level) + Language.GetEndOfLine();
        }

        public override string CloseBracket()
        {
            return string.Empty;
        }
    }

    public class FunctionReference : SyntaxTree
    {
        string _name;

        public FunctionReference(int level, List<SyntaxTree> methods, string name) : base(level, methods) {
            // Stored with the "Function" prefix, so a name "2" is called as "Function2".
            _name = "Function" + name;
        }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
            syntaxTreeVisitor.Visit(this);
        }

        public override string OpenBracket()
        {
            return string.Empty;
        }

        public override string Body()
        {
            return Language.GetFunctionCall(_name, _level) + Language.GetEndOfLine();
        }

        public override string CloseBracket()
        {
            return string.Empty;
        }
    }

    public class CustomMethod : SyntaxTree
    {
        public string _name;

        public CustomMethod(int level, List<SyntaxTree> methods, string name) : base(level, methods)
        {
            _name = name;

            // The name "0" is kept as it is; any other name gets the prefix, for example "3"
            // becomes "Function3".
            if (name != "0")
            {
                _name = "Function" + name;
            }
        }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
            syntaxTreeVisitor.Visit(this);
        }

        public override string OpenBracket()
        {
            return Language.GetScopeOpen(_level);
        }

        public override string Body()
        {
            return Language.GetFunctionBrief(_name, _level);
        }

        public override string CloseBracket()
        {
            return Language.GetScopeClose(_level);
        }
    }

    /// <summary>
    /// Block node: header from Language.GetIf, with scope open and close at this node's level
    /// around the children; ElseStatement, WhileLoop and ForLoop follow the same shape.
    /// </summary>
    public class IfStatement : SyntaxTree
    {
        string _condition;

        public IfStatement(int level, List<SyntaxTree> methods,string condition) : base(level, methods){ _condition = condition; }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
        }

        public override string OpenBracket()
        {
            return Language.GetScopeOpen(_level);
        }

        public override string Body()
        {
            return Language.GetIf(_condition, _level);
        }

        public override string CloseBracket()
        {
            return Language.GetScopeClose(_level);
        }
    }

    public class ElseStatement : SyntaxTree
    {
        public ElseStatement(int level, List<SyntaxTree> methods) : base(level, methods){ }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
        }

        public override string OpenBracket()
        {
            return Language.GetScopeOpen(_level);
        }

        public override string Body()
        {
            return Language.GetElse(_level);
        }

        public override string CloseBracket()
        {
            return Language.GetScopeClose(_level);
        }
    }

    public class WhileLoop : SyntaxTree
    {
        string _condition;

        public WhileLoop(int level, List<SyntaxTree> methods,string condition) : base(level, methods){ _condition = condition; }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
        }

        public override string OpenBracket()
        {
            return Language.GetScopeOpen(_level);
        }

        public override string Body()
        {
            return Language.GetWhile(_condition, _level);
        }

        public override string CloseBracket()
        {
            return Language.GetScopeClose(_level);
        }
    }

    public class ForLoop : SyntaxTree
    {
        string _condition;

        public ForLoop(int level, List<SyntaxTree> methods, string condition) : base(level, methods){ _condition = condition; }

        public override void Accept(ISyntaxTreeVisitor syntaxTreeVisitor)
        {
        }

        public override string OpenBracket()
        {
            return Language.GetScopeOpen(_level);
        }

        public override string Body()
        {
            return Language.GetFor(_condition, _level);
        }

        public override string CloseBracket()
        {
            return Language.GetScopeClose(_level);
        }
    }
}
