/*
 * Checks how code panel text is built: a Memory program, or a raw code string, is parsed by
 * LexicalAnalyser.Parse and expanded by GetArrayOfLines into panel lines. Language turns loop and
 * condition headers into the chosen language and splits long conditions. Each test first calls
 * TestHost.NewDataPath and then Language.ChangeLanguage, because Language keeps the current
 * language as shared state that every later call reads.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using MemorySystem;
using Xunit;

/// <summary>
/// Rules of the code text: a function starts only at "F:", a call may end the text, long conditions are split.
/// </summary>
public class CodeViewTests
{
    [Fact]
    public void VariableAndConditionMayHoldTheLetterF()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Java");
        var memory = new Memory(10);
        memory.AddFunctionInitial(5, false);
        memory.AddVariable(new IntegerVariable("Fuel", 2));
        memory.AddWhile(0, 0, "Fuel > 0", 1, false);
        memory.ChangeCellCommand(0, 1, "1", false);

        // Skips the first four panel lines and compares the next four, which are the while block;
        // Plain strips the keyword colour tags so only the text is compared.
        Assert.Equal(new[] { "    while (Fuel > 0)", "    {", "      MoveForward();", "    }" },
            Lines(memory.ShowCodeLine()).Skip(4).Take(4).Select(Plain));
    }

    [Fact]
    public void FunctionCallAtTheEndOfTheTextIsRead()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Python");

        // "F:0{ $1" is a function body whose call is the last thing in the text; the last panel
        // line must be that call in Python form.
        Assert.Equal("    self.Function1()", Lines("F:0{ $1").Last());
    }

    [Fact]
    public void LongConditionEndingInAnOperatorSignIsSplit()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Java");

        // In the condition, "~" marks the spaces around an operator; the expected text shows where
        // the long condition is broken with "\n".
        Assert.Equal("    <color=#569cd6>while</color> (\nBot.Дальномер.Впереди == Bot.\nДальномер.Сзади.)",
            Language.GetWhile("Bot.Дальномер.Впереди~==~Bot.Дальномер.Сзади.", 2));
    }

    [Fact]
    public void LongConditionWithoutAnEarlyOperatorIsSplit()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Python");

        // This condition has no operator near its start, so the breaks come at the dots of the
        // long name instead.
        Assert.Equal("    <color=#569cd6>if</color> \nРазведчикСОченьДлиннымИменемНомерОдин.\nДальномер.x < 3:",
            Language.GetIf("РазведчикСОченьДлиннымИменемНомерОдин.Дальномер.x~<~3", 2));
    }

    /// <summary>
    /// The lines of the code panel as MainMemory.ShowMemoryCode builds them.
    /// </summary>
    private static List<string> Lines(string codeLine)
    {
        var lines = new List<CodeLineController.ParametrLine>();
        // GetArrayOfLines takes these counters by ref, so it can advance them as it adds lines;
        // function starts at -1.
        int command = 0, function = -1;
        LexicalAnalyser.Parse(codeLine).GetArrayOfLines(lines, ref command, ref function);
        return lines.Select(l => l.text).ToList();
    }

    private static string Plain(string text)
    {
        // Only the keyword colour tag and closing tags are removed; any other markup stays in the
        // text.
        return text.Replace("<color=#569cd6>", string.Empty).Replace("</color>", string.Empty);
    }
}
