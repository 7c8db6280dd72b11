using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory;
using GalbeVia;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The program as source text in the started game: the demo level "Шаг вперёд" (robot "Robot", 6 memory cells,
/// Main taking 1), its memory panel (MainMemory), the code panel, the settings, the construction dialog and the
/// variable windows.
/// </summary>
public class CodeViewGameTests
{
    [Fact]
    public void CodeTextFollowsEachEdit()
    {
        MainMemory main = EnterLevel("Java");
        Assert.Equal(new[] { "public class Robot", "{", "  public static void main(String[] args)", "  {", "  }", "}" }, Code());

        // Main takes four more cells by clicks on its end cell. The demo's level texts open no variables,
        // constructions or functions: what the variable window's Accept, the dialogs' Create and a click on a
        // cell with a function chosen call make them.
        for (int i = 0; i < 4; i++)
            main.UI.GetCell(0, -2).OnClick();
        UIBuilder.GetObject("GamePlay_VariablePanel").GetComponent<VariableController>().AddVariable("n", 3);
        Construct(main, 0, Constructions._for, "~k,0,~n", 1);
        Assert.Equal(new[] { "    for (int k = 0; k < n; k++)", "    {", "    }" }, Code().Skip(4).Take(3));

        TestHost.Run("click Command_cmdTurnLeft");
        main.UI.GetCell(0, 1).OnClick();
        Assert.Equal("      TurnLeft();", Code()[6]);

        Construct(main, 2, Constructions._ifElse, "n > 2", 1, 1);
        Assert.Equal(new[] { "    if (n > 2)", "    {", "    }", "    else", "    {", "    }" }, Code().Skip(8).Take(6));

        main.AddConstruct(Constructions._Function, string.Empty, 1);
        main.memory.ChangeCellLinkFunction(0, 6, "1", false);
        main.RefreshMemory();
        Assert.Equal(new[] { "    Function1();", "  }", "  static void Function1()", "  {", "  }", "}" }, Code().Skip(14));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void CtrlCCopiesTheCodeText()
    {
        MainMemory main = EnterLevel("Java");
        Construct(main, 0, Constructions._for, "0,0,3", 1);

        TestHost.Run("key LeftControl C", "wait 0.1");

        Assert.Equal("public class Robot\n{\n  public static void main(String[] args)\n  {\n" +
            "    for (int i = 0; i < 3; i++)\n    {\n    }\n  }\n}\n", GUIUtility.systemCopyBuffer.Replace("\r", ""));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ChangingTheCodeLanguageInTheSettingsChangesTheText()
    {
        MainMemory main = EnterLevel("Java");
        TestHost.Run("click Command_cmdMoveForward");
        main.UI.GetCell(0, 0).OnClick();

        string shown = TestHost.Run("click GamePlay_SupportButton", "click Java", "click Python", "click GamePlay_Setting_SaveButton", "show");

        Assert.Equal(new[] { "class Robot:", "  def main(self):", "    self.MoveForward()" }, Code());
        Assert.Contains("GamePlay_CodePanel_Title: Исходный код (Python)\n", shown);
        Assert.Equal("Python", Configs.GetParametr<string>("CodeLanguage"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void ConstructionDialogShowsTheSamplesOfTheLanguage()
    {
        MainMemory main = EnterLevel("Java");

        // What a click on a free cell with the loop chosen opens, then the add-function button.
        main.UI.OpenConstruction(CommandORConstruction._for, 1);
        Assert.Equal("for (int i = 0; i < N; i++) {\n...\n...\n...\n}", Shown("GamePlay_ConstructWindow_Code_Text"));
        TestHost.Run("click GamePlay_WindowConstruct_ButtonCreate_Cancel");
        Language.ChangeLanguage("Python");
        main.ShowFuncWindow();

        Assert.Equal("def Function(self): \n...\n...\n...\n", Shown("GamePlay_ConstructWindow_Code_Text"));
        Assert.Equal("Исходный код (Python)", Shown("GamePlay_ConstructWindow_Code_Title"));
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    [Fact]
    public void NameTheLanguageReservesIsRefusedForAVariable()
    {
        MainMemory main = EnterLevel("Python", accessTools.VariablesAndRepetitionsFor);

        TestHost.Run("click GamePlay_AddNewVariable_Button", "type GamePlay_VariablePanel_AddNewVariable_NameInputField elif");
        Assert.Equal("Имя переменной зарезервировано языком", Shown("GamePlay_VariablePanel_AddNewVariable_ExceptionText"));
        TestHost.Run("type GamePlay_VariablePanel_AddNewVariable_NameInputField elf",
            "type GamePlay_VariablePanel_AddNewVariable_ValueInputField 1", "click Добавить");
        TestHost.Run("click elf", "type GamePlay_VariablePanel_EditVariable_NameInputField elif");

        Assert.Equal("Такое имя зарезервировано языком", Shown("GamePlay_VariablePanel_EditVariable_ExceptionText"));
        Assert.False(UIBuilder.GetObject("GamePlay_VariablePanel_EditVariable_UpdateButton").GetComponent<Button>().interactable);
        Assert.Equal(new[] { "elf" }, main.memory.GetVariableStorage().GetNamesList());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }

    /// <summary>
    /// Starts the game and opens the demo level "Шаг вперёд" with the given code language (the language is
    /// static, so it outlives the test before) and with the given tools opened in the level.
    /// </summary>
    private static MainMemory EnterLevel(string language, params accessTools[] tools)
    {
        TestHost.StartGame();
        Language.ChangeLanguage(language);
        TestHost.Run("click MainMenu_Button_Input_Off", "wait 2", "click Первые шаги", "wait 3");
        StorageLevels.GetLevel(101).viewLevel.accessTools.AddRange(tools);
        TestHost.Run("click Шаг вперёд", "wait 1");
        return UIBuilder.GetObject("GamePlay_MemoryWindow").GetComponent<MainMemory>();
    }

    /// <summary>
    /// The target cell as a click on it sets it, then what the construction dialog's Create calls.
    /// </summary>
    private static void Construct(MainMemory main, int cellID, Constructions construct, string parametrs, int size, int sizeElse = 0)
    {
        main.OptionsAddAndEdit = new MainMemory.ParamsAdd(0, cellID, false);
        main.AddConstruct(construct, parametrs, size, sizeElse);
    }

    /// <summary>
    /// The code panel's lines as show prints them, without the line numbers and the colour tags.
    /// </summary>
    private static List<string> Code()
    {
        return TestHost.Run("show").Split('\n')
            .Select(l => Regex.Match(l, "^GamePlay_CodeController_Line_Text: \\d+\t(.*)$"))
            .Where(m => m.Success)
            .Select(m => Regex.Replace(m.Groups[1].Value, "</?color[^>]*>", string.Empty))
            .ToList();
    }

    private static string Shown(string name)
    {
        return Regex.Replace(GameObject.Find(name).GetComponent<Text>().text.Replace("\r", ""), "</?color[^>]*>", string.Empty);
    }
}
