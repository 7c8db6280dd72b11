/*
 * Builds the text of a program in the active programming language from per-language templates
 * keyed by LanguageConstruction, for the code view, pseudocode samples and pop-up hints. The
 * languages are loaded once through LanguageLoader on the first ChangeLanguage call. Every getter
 * then reads the active dictionary _lDictionary, so InitializeDefaultLanguage or ChangeLanguage
 * has to run before any of them. Templates carry placeholder words such as iter, lower, upper,
 * condition, name and comment, which are replaced with real text. AddTabulations prefixes each
 * line with two spaces per nesting level, and long conditions are wrapped by LineSplitter or by
 * the split helpers here.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    public static class Language
    {
        /// <summary>
        /// Every loaded language, keyed by the LanguageName entry of its own dictionary; null until
        /// the first ChangeLanguage call loads them.
        /// </summary>
        private static Dictionary<string, Dictionary<LanguageConstruction, string>> _languages;

        /// <summary>
        /// Templates of the active language; null means no language has been set yet, which is what
        /// IsInitialized checks.
        /// </summary>
        private static Dictionary<LanguageConstruction, string> _lDictionary;
        private static Dictionary<GalbeVia.Commands, string> _lCommands;
        /// <summary>
        /// Maps built-in command values to the function names shown in code. The getter builds the
        /// map whenever the field is null, so reads never return null.
        /// </summary>
        public static Dictionary<GalbeVia.Commands, string> LCommands
        {
            get
            {
                if(_lCommands == null)
                {
                    InitializeCommands(); 
                }
                return _lCommands;
            }
            set => _lCommands = value;
        }

        /// <summary>
        /// Line length limit for SplitCodition, SplitString and SplitAndInsert; LineSplitter keeps
        /// its own limit of 32.
        /// </summary>
        private const int MaxStringLength = 28;
        /// <summary>
        /// Nesting level at which the layout changes. Below it, line breaks are stripped from the
        /// loop and if templates, and indentation is two spaces per level. At or above it, template
        /// line breaks are kept and indentation counts from MaxLevel, so level 9 gets 4 spaces.
        /// </summary>
        private const int MaxLevel = 7;

        public static void InitializeDefaultLanguage()
        {
            // Returns early so that an already chosen language is not replaced by the configured
            // default.
            if (IsInitialized())
            {
                return;
            }

            // The configured value must equal the LanguageName of one of the loaded files, because
            // that is the key SetLanguage looks up.
            ChangeLanguage(Configs.GetParametr<string>("CodeLanguage"));
        }

        public static bool IsInitialized()
        {
            if (_lDictionary != null)
            {
                return true;
            }
            return false;
        }

        public static void ChangeLanguage(string language)
        {
            // Files are read only once; later switches reuse the loaded dictionaries, so changes
            // on disk are not picked up by later calls.
            if (_languages == null )
            {
                _languages = LanguageLoader.LoadLanguagesFromFiles();
            }
            SetLanguage(language);
            
        }

        public static void SetLanguage(string lang)
        {
            // An analytics event is sent only when a language was already active, recording the
            // old language's name and the requested key; the very first selection sends nothing.
            if(_lDictionary != null)
            {
                string name = "Language switched";

                var eventData = new Dictionary<string, object>();
                eventData.Add("from", _lDictionary[LanguageConstruction.LanguageName]);
                eventData.Add("to", lang);

                Analytics.CustomEvent(name, eventData);
            }
            
            // An unknown key makes the indexer throw KeyNotFoundException, which is logged. The
            // previous dictionary stays active, or none stays active, in which case IsInitialized
            // stays false.
            try
            {
                _lDictionary = _languages[lang];
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// Returns the ForbiddenWords entry of the active language as one raw string; no splitting
        /// is done here.
        /// </summary>
        public static string GetForbiddenWords()
        {
            return _lDictionary[LanguageConstruction.ForbiddenWords];
        }

        /// <summary>
        /// Lists the LanguageName of every loaded language in dictionary enumeration order. Each
        /// name is also its key, so any entry can be passed back to ChangeLanguage. The languages
        /// must already be loaded.
        /// </summary>
        public static List<string> GetLanguageNames()
        {
            List<string> names = new List<string>();
            foreach(var item in _languages)
            {
                names.Add(item.Value[LanguageConstruction.LanguageName]);
            }
            return names;
        }

        public static string GetLanguageName()
        {
            return _lDictionary[LanguageConstruction.LanguageName];
        }

        public static string GetProgrammBrief()
        {
            return _lDictionary[LanguageConstruction.CommonHeader];
        }

        public static string GetProgrammEnd()
        {
            return _lDictionary[LanguageConstruction.CommonFooter];
        }

        /// <summary>
        /// Indents the FunctionEnd template by level; the result matches GetFunctionEnd(name,
        /// level).
        /// </summary>
        public static string GetFunctionEnd(int level)
        {
            string endFunction = string.Empty;
            AddTabulations(ref endFunction, level);
            return $"{endFunction}{_lDictionary[LanguageConstruction.FunctionEnd]}";
        }

        /// <summary>
        /// When the language defines no opening delimiter, the result is an empty string,
        /// indentation included, rather than a line holding only spaces.
        /// </summary>
        public static string GetScopeOpen(int level)
        {
            string delNewLine = string.Empty;
            AddTabulations(ref delNewLine, level);
            string del = _lDictionary[LanguageConstruction.ScopeDelimiterOpen];

            if (string.IsNullOrEmpty(del))
            {
                return string.Empty;
            }

            return $"{delNewLine}{del}";
        }

        /// <summary>
        /// Follows the same rule as GetScopeOpen, for the closing delimiter.
        /// </summary>
        public static string GetScopeClose(int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string del = _lDictionary[LanguageConstruction.ScopeDelimiterClose];

            if (string.IsNullOrEmpty(del))
            {
                return string.Empty;
            }

            shiftedString = $"{shiftedString}{del}";

            return shiftedString;
        }

        public static string GetEndOfLine()
        {
            return _lDictionary[LanguageConstruction.EndOfString];
        }

        /// <summary>
        /// The condition is the comma-separated triple iter,lower,upper, with every '~' removed
        /// first. For example, "5,0,10" at level 1 yields the loop template indented by two spaces,
        /// with iteration variable 'h', lower bound 0 and upper bound 10. Fewer than three fields
        /// makes ReplaceForRuleWithValues index past the array.
        /// </summary>
        public static string GetFor(string condition, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string[] expression = condition.Replace("~", string.Empty).Split(',');
            string rule = ReplaceForRuleWithValues(_lDictionary[LanguageConstruction.RuleForLoop], expression, level);
            shiftedString = $"{shiftedString}{rule}";

            return shiftedString;
        }

        public static string ReplaceForRuleWithValues(string rule, string[] expression, int level)
        {
            // A numeric first field is replaced by a letter chosen from the level, 'g' plus level,
            // so level 0 gives g and level 2 gives i. A non-numeric field is used as the variable
            // name itself. Replace affects every occurrence of each placeholder in the template.
            rule = rule.Replace("iter", int.TryParse(expression[0], out int e) ? ((char)('g' + level)).ToString() : expression[0]);
            rule = rule.Replace("lower", expression[1]);
            rule = rule.Replace("upper", expression[2]);

            // Rules of 75 or more characters after substitution keep their line breaks at every
            // level; shorter ones lose them below MaxLevel.
            if (rule.Length >= 75)
            {
                return rule;
            }

            if (level < MaxLevel)
            {
                // removing all \n with substirngs
                rule = rule.Replace("\n", string.Empty);
            }
            return rule;
        }

        /// <summary>
        /// Line breaks in the template are stripped before the condition goes in, so any breaks
        /// that LineSplitter.SplitLongCondition adds to a long condition stay in the result.
        /// </summary>
        public static string GetIf(string condition, int level)
        {
            string shiftedString = string.Empty; 
            AddTabulations(ref shiftedString, level);
            string rule = _lDictionary[LanguageConstruction.RuleIf];

            if (level < MaxLevel)
            {
                // removing all \n with substirngs
                rule = rule.Replace("\n", string.Empty);
            }

            shiftedString += rule.Replace("condition", LineSplitter.SplitLongCondition(condition));
            return shiftedString;
        }

        /// <summary>
        /// Wraps a condition longer than 28 characters onto several lines. The condition is cut
        /// after each '&amp;' or '|', and pieces still too long are cut again after comparison
        /// characters. The pieces are then joined one per line, with a leading newline and no
        /// trailing one. Input of 28 characters or fewer is returned unchanged.
        /// </summary>
        public static string SplitCodition(string inp, int lvl)
        {
            string replacement = "\n";
            if (inp.Length <= Language.MaxStringLength)
            {
                return inp;
            }

            // The lookbehind splits after the operator and keeps it at the end of the left piece,
            // so "a>1&&b<2" becomes "a>1&", "&" and "b<2".
            List<string> tokens = Regex.Split(inp, @"(?<=[|&])").ToList();
            // With no '&' or '|' at all, the whole condition is cut at comparison characters
            // instead.
            if(tokens.Count == 1)
            {
                List<string> tokens2 = SubSplitCondition(inp);

                foreach (string s in tokens2)
                {
                    replacement += $"{s}\n";
                }
                return replacement.Remove(replacement.Length - 1);
            }

            for (int i = 0; i < tokens.Count; i++)
            {
                // A one-character piece is a second operator character and is appended to the
                // piece before it, so "a>1&" and "&" become "a>1&&".
                if (tokens[i].Length == 1)
                {
                    tokens[i - 1] += tokens[i];
                    tokens.RemoveAt(i);
                }
            }

            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Length > Language.MaxStringLength)
                {
                    // The long piece is replaced in place. Its sub-pieces are inserted at i, and
                    // the original, now shifted to i plus their count, is removed. Then i moves to
                    // the last inserted piece so they are not split again.
                    List<string> tokens2 = SubSplitCondition(tokens[i]);

                    tokens.InsertRange(i, tokens2);
                    tokens.RemoveAt(i + tokens2.Count);

                    i += tokens2.Count - 1;
                }
            }

            foreach (string s in tokens)
            {
                replacement += $"{s}\n";
            }
            // Drops the newline added after the last piece.
            return replacement.Remove(replacement.Length - 1);
        }

        /// <summary>
        /// Cuts after each '&lt;', '&gt;' or '=' and reattaches lone characters. For example,
        /// "x&gt;=10" first becomes "x&gt;", "=" and "10", then "x&gt;=" and "10".
        /// </summary>
        public static List<string> SubSplitCondition(string input)
        {
            List<string> tokens = Regex.Split(input, @"(?<=[<>=])").ToList();
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Length == 1)
                {
                    tokens[i - 1] += tokens[i];
                    tokens.RemoveAt(i);
                }
            }

            return tokens;
        }

        /// <summary>
        /// Splits a long expression at '&amp;' and '|', breaks oversized pieces further with
        /// SplitAndInsert, then packs neighbouring pieces back together while they fit in 28
        /// characters. The first piece is written as is. Each later piece is preceded by the
        /// level's indentation and followed by a newline.
        /// </summary>
        public static string SplitString(string input, int level)
        {
            List<string> tokens = Regex.Split(input, @"(?<=[|&])").ToList();

            for (int i = 0; i < tokens.Count; i++)
            {
                // A lone character is the second half of "&&" or "||" and joins the previous
                // piece; if that makes the piece exceed the limit, it is re-split in place.
                if (tokens[i].Length <= 1)
                {
                    tokens[i - 1] += tokens[i];
                    tokens.RemoveAt(i);

                    if (tokens[i - 1].Length > Language.MaxStringLength)
                    {
                        SplitAndInsert(tokens, tokens[i - 1], i-1);
                    }
                }

                // Greedy packing: piece i is folded into piece i-1 when both fit together, so
                // pieces of 12 and 14 characters become one piece of 26.
                if (i - 1 >= 0 && i < tokens.Count && tokens[i].Length + tokens[i - 1].Length <= Language.MaxStringLength)
                {
                    tokens[i - 1] += tokens[i];
                    tokens.RemoveAt(i);
                }
            }

            string output = string.Empty;

            for (int i = 0; i < tokens.Count; i++)
            {
                if(i == 0)
                {
                    output += tokens[i];
                    continue;
                }

                string s = string.Empty;
                AddTabulations(ref s, level);
                output += $"{s}{tokens[i]}\n";
            }
            return output;
        }

        /// <summary>
        /// Replaces list[index] with pieces of input cut after '.', '&lt;', '&gt;' or '='. A piece
        /// is glued to the next one when both fit in 28 characters, or when the next is a single
        /// character such as the '=' of "&gt;=".
        /// </summary>
        public static void SplitAndInsert(List<string> list, string input, int index)
        {
            List<string> tokens = Regex.Split(input, @"(?<=[.<>=])").ToList();
            list.RemoveAt(index);

            for (int i = 0; i < tokens.Count; i++)
            {
                if (i + 1 < tokens.Count)
                {
                    if (tokens[i].Length + tokens[i + 1].Length <= Language.MaxStringLength || tokens[i + 1].Length <= 1)
                    {
                        tokens[i] += tokens[i + 1];
                        tokens.RemoveAt(i + 1);
                    }
                }
            }

            list.InsertRange(index, tokens);
        }

        /// <summary>
        /// Unlike if and while, the else template keeps its line breaks at every level.
        /// </summary>
        public static string GetElse(int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string rule = _lDictionary[LanguageConstruction.RuleElse];

            shiftedString += rule;
            return shiftedString;
        }

        /// <summary>
        /// Applies the same layout rules as GetIf to the while template.
        /// </summary>
        public static string GetWhile(string condition, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string rule = _lDictionary[LanguageConstruction.RuleWhileLoop];
            if (level < MaxLevel)
            {
                // removing all \n with substirngs
                rule = rule.Replace("\n", string.Empty);
            }

            shiftedString += rule.Replace("condition", LineSplitter.SplitLongCondition(condition));
            return shiftedString;
        }

        public static string GetFunctionBrief(string name, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);

            // The name "0" selects the EntryPoint template instead of FunctionBrief;
            // LexicalAnalyser.ReadFunction produces such names from the text between ':' and '{'.
            if (name == "0")
            {
                shiftedString += _lDictionary[LanguageConstruction.EntryPoint];
            }
            else
            {
                string mainDeclarationString = _lDictionary[LanguageConstruction.FunctionBrief];
                shiftedString += mainDeclarationString.Replace("name", name);
            }
            return shiftedString;
        }

        public static string GetFunctionEnd(string name, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            shiftedString += _lDictionary[LanguageConstruction.FunctionEnd];
            return shiftedString;
        }

        public static string GetFunctionCall(string name, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string functionCall = _lDictionary[LanguageConstruction.RuleFunctionCall];
            // The template's "name" placeholder is replaced by the given name after the
            // indentation.
            shiftedString += functionCall.Replace("name", name);
            return shiftedString;
        }

        public static string GetComment(string comment, int level)
        {
            string shiftedString = string.Empty;
            AddTabulations(ref shiftedString, level);
            string commentString = _lDictionary[LanguageConstruction.Comment];
            // Every "comment" placeholder in the template is replaced by the text.
            shiftedString += commentString.Replace("comment", comment);
            return shiftedString;
        }

        /// <summary>
        /// Translates a C-style comparison or logical operator symbol into the active language's
        /// spelling. "&amp;" and "|" stand for logical and/or, and any other input yields an empty
        /// string.
        /// </summary>
        public static string GetLogicOperator(string input)
        {
            if (input == "==")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorEquality];
            }

            if (input == "!=")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorUnequality];
            }

            if (input == ">")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorGreather];
            }

            if (input == "<")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorLess];
            }

            if (input == ">=")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorGreatherOrEqual];
            }

            if (input == "<=")
            {
                return _lDictionary[LanguageConstruction.ComparisonOperatorLessOrEqual];
            }

            if (input == "&")
            {
                return _lDictionary[LanguageConstruction.LogicAND];
            }

            if (input == "|")
            {
                return _lDictionary[LanguageConstruction.LogicOR];
            }

            return string.Empty;
        }


        /// <summary>
        /// Appends to str rather than replacing it. Level 3 adds six spaces, level 8 adds two
        /// because counting restarts at MaxLevel, and zero or negative levels add nothing.
        /// </summary>
        public static void AddTabulations(ref string str, int level)
        {
            if (level < MaxLevel)
            {
                for (int i = 0; i < level; i++)
                {
                    str += "  ";
                }
            }
            else
            {
                for (int i = 0; i < level - MaxLevel; i++)
                {
                    str += "  ";
                }
            }
        }

        public static string GetFunctionName(string number)
        {
            // number must be a decimal integer string, since int.Parse throws on empty or
            // non-digit text. Any integer casts to the enum, and values without an entry in
            // LCommands give "UnknownCommand".
            GalbeVia.Commands command = (GalbeVia.Commands)int.Parse(number);
            if (LCommands.ContainsKey(command))
            {
                return LCommands[command];
            }

            return "UnknownCommand";
        }

        /// <summary>
        /// Builds a call with no indentation, falling back to "UnknownCommand" for commands without
        /// a name.
        /// </summary>
        public static string GetFunctionCall(GalbeVia.Commands command)
        {
            string s = string.Empty;
            if (LCommands.ContainsKey(command))
            {
                s = LCommands[command];
            }
            else
            {
                s = "UnknownCommand";
            }
            return GetFunctionCall(s, 0);
        }

        public static void InitializeCommands()
        {
            // Assigning through the setter replaces any previous map, so repeated calls do not hit
            // duplicate keys; commands not listed here resolve to "UnknownCommand".
            LCommands = new Dictionary<GalbeVia.Commands, string>();

            LCommands.Add(GalbeVia.Commands.cmdMoveForward, "MoveForward");
            LCommands.Add(GalbeVia.Commands.cmdMoveBackward, "MoveBackward");
            LCommands.Add(GalbeVia.Commands.cmdMoveLeft, "MoveLeft");
            LCommands.Add(GalbeVia.Commands.cmdMoveRight, "MoveRight");
            LCommands.Add(GalbeVia.Commands.cmdJump, "Jump");
            LCommands.Add(GalbeVia.Commands.cmdTurnLeft, "TurnLeft");
            LCommands.Add(GalbeVia.Commands.cmdTurnRight, "TurnRight");
            LCommands.Add(GalbeVia.Commands.cmdActivate, "Activate");
            LCommands.Add(GalbeVia.Commands.cmdPick, "Pick");
            LCommands.Add(GalbeVia.Commands.cmdAttack, "Attack");
            LCommands.Add(GalbeVia.Commands.cmdSelfRecharge, "SelfRecharge");
            LCommands.Add(GalbeVia.Commands.cmdRecharge, "Recharge");
            LCommands.Add(GalbeVia.Commands.cmdRepair, "Repair");
            LCommands.Add(GalbeVia.Commands.cmdReload, "Reload");
            LCommands.Add(GalbeVia.Commands.cmdShield, "ActivateShield");
            LCommands.Add(GalbeVia.Commands.cmdScan, "Scan");
        }

        /// <summary>
        /// Sample loop for display. The placeholders get the fixed values i, 0 and N, line breaks
        /// are removed, and the body is three "..." lines separated by CRLF between the scope
        /// delimiters.
        /// </summary>
        public static string GetForPseudocode()
        {
            string rule = _lDictionary[LanguageConstruction.RuleForLoop];
            rule = rule.Replace("iter", "i")
                .Replace("lower","0")
                .Replace("upper", "N")
                .Replace("\n", string.Empty);

            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n...\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetIfPseudocode()
        {
            string rule = _lDictionary[LanguageConstruction.RuleIf];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n...\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        /// <summary>
        /// Shows one "..." line in each branch, with the else template on the line after the
        /// closing delimiter.
        /// </summary>
        public static string GetIfElsePseudocode()
        {
            string rule = _lDictionary[LanguageConstruction.RuleIf];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n{GetScopeClose(0)}\r\n{_lDictionary[LanguageConstruction.RuleElse]} {GetScopeOpen(0)}\r\n... {GetScopeClose(0)}";
            return rule;
        }

        public static string GetWhilePseudocode()
        {
            string rule = _lDictionary[LanguageConstruction.RuleWhileLoop];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n...\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetFunctionPseudocode()
        {
            string rule = _lDictionary[LanguageConstruction.FunctionBrief];
            rule = rule.Replace("name", "Function");
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n...\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        /// <summary>
        /// The pop-up variants follow the pseudocode ones but show a single body line and strip the
        /// exact rich-text tags "&lt;color=#569cd6&gt;" and "&lt;/color&gt;"; color tags with any
        /// other value stay in the text.
        /// </summary>
        public static string GetForPopUpText()
        {
            string rule = _lDictionary[LanguageConstruction.RuleForLoop];
            rule = rule.Replace("iter", "i")
                .Replace("lower", "0")
                .Replace("upper", "N")
                .Replace("\n", string.Empty)
                .Replace("<color=#569cd6>", string.Empty)
                .Replace("</color>", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetIfPopUpText()
        {
            string rule = _lDictionary[LanguageConstruction.RuleIf];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty)
                .Replace("<color=#569cd6>", string.Empty)
                .Replace("</color>", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetIfElsePopUpText()
        {
            string rule = _lDictionary[LanguageConstruction.RuleIf];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty)
                .Replace("<color=#569cd6>", string.Empty)
                .Replace("</color>", string.Empty);
            // Here the else template directly follows the closing delimiter on the same line, and
            // neither branch has a body line.
            rule = $"{rule} {GetScopeOpen(0)}\r\n{GetScopeClose(0)}{_lDictionary[LanguageConstruction.RuleElse].Replace("<color=#569cd6>", string.Empty).Replace("</color>", string.Empty)} {GetScopeOpen(0)}\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetWhilePopUpText()
        {
            string rule = _lDictionary[LanguageConstruction.RuleWhileLoop];
            rule = rule.Replace("condition", "...")
                .Replace("\n", string.Empty)
                .Replace("<color=#569cd6>", string.Empty)
                .Replace("</color>", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }

        public static string GetFunctionPopUpText()
        {
            string rule = _lDictionary[LanguageConstruction.FunctionBrief];
            rule = rule.Replace("name", "Function")
                .Replace("<color=#569cd6>", string.Empty)
                .Replace("</color>", string.Empty);
            rule = $"{rule} {GetScopeOpen(0)}\r\n...\r\n{GetScopeClose(0)}";
            return rule;
        }
    }

}
