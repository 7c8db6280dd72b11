using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory;
using MemorySystem;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The robot's program as source text: Memory → ShowCodeLine → LexicalAnalyser → the syntax tree →
/// Language, as MainMemory.ShowMemoryCode builds the lines of the code panel.
/// </summary>
public class CodeViewGameTests
{
    [Theory]
    [InlineData("Java",
        "public class Robot|{|  public static void main(String[] args)|  {|    MoveForward();|" +
        "    for (int k = 0; k < n; k++)|    {|      TurnLeft();|    }|" +
        "    if (n > 2)|    {|      Jump();|    }|    else|    {|      TurnRight();|    }|" +
        "    Function1();|  }|  static void Function1()|  {|    Pick();|  }|}")]
    [InlineData("C#",
        "class Robot|{|  static void Main()|  {|    MoveForward();|" +
        "    for (int k = 0; k < n; k++)|    {|      TurnLeft();|    }|" +
        "    if (n > 2)|    {|      Jump();|    }|    else|    {|      TurnRight();|    }|" +
        "    Function1();|  }|  static void Function1()|  {|    Pick();|  }|}")]
    [InlineData("Python",
        "class Robot:|  def main(self):|    self.MoveForward()|" +
        "    for k in range(0, n):|      self.TurnLeft()|" +
        "    if n > 2:|      self.Jump()|    else:|      self.TurnRight()|" +
        "    self.Function1()|  def Function1(self):|    self.Pick()")]
    public void ProgramIsShownAsTheLanguageWritesIt(string language, string text)
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage(language);

        Assert.Equal(text, string.Join("|", CodeText(Program())));
    }

    [Fact]
    public void CodeTextFollowsEachEdit()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Java");
        var memory = new Memory(20);
        memory.AddFunctionInitial(10, false);
        Assert.Equal(new[] { "public class Robot", "{", "  public static void main(String[] args)", "  {", "  }", "}" }, CodeText(memory));

        memory.AddVariable(new IntegerVariable("n", 3));
        memory.AddFor(0, 0, "~k,0,~n", 1, false);
        Assert.Equal("    <color=#569cd6>for</color> (<color=#569cd6>int</color> k = 0; k < n; k++)", CodeLines(memory)[4].text);

        memory.ChangeCellCommand(0, 1, "2", false);
        Assert.Equal("      TurnLeft();", CodeText(memory)[6]);

        memory.AddIfElse(0, 2, "n > 2", 1, 1, false);
        Assert.Equal(new[] { "    if (n > 2)", "    {", "    }", "    else", "    {", "    }" }, CodeText(memory).Skip(8).Take(6));

        memory.AddFunction(2);
        memory.ChangeCellLinkFunction(0, 6, "1", false);
        Assert.Equal(new[] { "    Function1();", "  }", "  static void Function1()", "  {", "  }", "}" }, CodeText(memory).Skip(14));

        memory.PopState();
        Assert.DoesNotContain("    Function1();", CodeText(memory));
    }

    [Fact]
    public void ChangingTheCodeLanguageInTheSettingsChangesTheText()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();
        Language.ChangeLanguage(Configs.GetParametr<string>("CodeLanguage"));
        Memory memory = Program();
        Assert.Equal("    MoveForward();", CodeText(memory)[4]);

        // UISettings stores the choice; UIGamePlay.RefreshCode switches the language and redraws.
        Configs.SetParametr("CodeLanguage", "Python");
        Language.ChangeLanguage(Configs.GetParametr<string>("CodeLanguage"));

        Assert.Equal("    self.MoveForward()", CodeText(memory)[2]);
    }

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

        Assert.Equal(new[] { "    while (Fuel > 0)", "    {", "      MoveForward();", "    }" }, CodeText(memory).Skip(4).Take(4));
    }

    [Fact]
    public void FunctionCallAtTheEndOfTheTextIsRead()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Python");
        var lines = new List<CodeLineController.ParametrLine>();
        int command = 0, function = -1;

        LexicalAnalyser.Parse("F:0{ $1").GetArrayOfLines(lines, ref command, ref function);

        Assert.Equal("    self.Function1()", lines.Last().text);
    }

    [Fact]
    public void NameThatTheLanguageReservesIsRefusedForAVariable()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Python");
        var builder = new GameObject("UIbuilder").AddComponent<UIBuilder>();
        builder.Initial();
        IBuffer buffer = new Buffer();
        var addButton = new GameObject("GamePlay_Variables_AddButton").AddComponent<Button>();
        var variables = new GameObject("GamePlay_Variables").AddComponent<VariableController>();
        variables.Initialize(builder, ref buffer, addButton, new VariableStorage());
        variables.SetMemory(new Memory(10), null);
        addButton.onClick.Invoke();

        StandInPlayer.Execute("type GamePlay_VariablePanel_AddNewVariable_NameInputField elif", System.IO.TextWriter.Null);

        Assert.Equal("Имя переменной зарезервировано языком",
            GameObject.Find("GamePlay_VariablePanel_AddNewVariable_ExceptionText").GetComponent<Text>().text);
        StandInPlayer.Execute("type GamePlay_VariablePanel_AddNewVariable_NameInputField el", System.IO.TextWriter.Null);
        Assert.Equal("Имя переменной свободно",
            GameObject.Find("GamePlay_VariablePanel_AddNewVariable_ExceptionText").GetComponent<Text>().text);
    }

    /// <summary>
    /// main: MoveForward; for k from 0 to n: TurnLeft; if n > 2: Jump else TurnRight; Function1.
    /// Function1: Pick.
    /// </summary>
    private static Memory Program()
    {
        var memory = new Memory(20);
        memory.AddFunctionInitial(10, false);
        memory.AddFunction(2);
        memory.AddVariable(new IntegerVariable("n", 3));
        memory.ChangeCellCommand(0, 0, "1", false);
        memory.AddFor(0, 1, "~k,0,~n", 1, false);
        memory.ChangeCellCommand(0, 2, "2", false);
        memory.AddIfElse(0, 3, "n > 2", 1, 1, false);
        memory.ChangeCellCommand(0, 4, "4", false);
        memory.ChangeCellCommand(0, 6, "3", false);
        memory.ChangeCellLinkFunction(0, 7, "1", false);
        memory.ChangeCellCommand(1, 0, "9", false);
        return memory;
    }

    private static List<CodeLineController.ParametrLine> CodeLines(Memory memory)
    {
        var lines = new List<CodeLineController.ParametrLine>();
        int command = 0, function = -1;
        LexicalAnalyser.Parse(memory.ShowCodeLine()).GetArrayOfLines(lines, ref command, ref function);
        return lines;
    }

    private static List<string> CodeText(Memory memory)
    {
        return CodeLines(memory).Select(l => l.text.Replace("<color=#569cd6>", string.Empty).Replace("</color>", string.Empty)).ToList();
    }
}
