using System;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using Xunit;

/// <summary>
/// The code languages: the language files under Resources/Text/Languages, the choice in the
/// settings, the samples of the construction dialog and long conditions.
/// </summary>
public class CodeViewTests
{
    [Fact]
    public void CodeLanguageIsTheOneChosenInTheSettings()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();

        // As UIGamePlay.Initial and, after a change in the settings, UIGamePlay.RefreshCode do.
        Language.ChangeLanguage(Configs.GetParametr<string>("CodeLanguage"));
        Assert.Equal("Java", Language.GetLanguageName());
        Assert.Equal(new[] { "C#", "Java", "Python" }, Language.GetLanguageNames().OrderBy(n => n, StringComparer.Ordinal));

        Configs.SetParametr("CodeLanguage", "Python");
        Language.ChangeLanguage(Configs.GetParametr<string>("CodeLanguage"));

        Assert.Equal("Python", Language.GetLanguageName());
        Assert.Equal("    <color=#569cd6>for</color> k <color=#569cd6>in</color> range(0, n):", Language.GetFor("~k,0,~n", 2));
    }

    [Theory]
    [InlineData("Java", "for (int i = 0; i < N; i++) {\r\n...\r\n...\r\n...\r\n}",
        "if (...) {\r\n...\r\n}\r\nelse {\r\n... }", "static void Function() {\r\n...\r\n...\r\n...\r\n}")]
    [InlineData("C#", "for (int i = 0; i < N; i++) {\r\n...\r\n...\r\n...\r\n}",
        "if (...) {\r\n...\r\n}\r\nelse {\r\n... }", "static void Function() {\r\n...\r\n...\r\n...\r\n}")]
    [InlineData("Python", "for i in range(0, N): \r\n...\r\n...\r\n...\r\n",
        "if ...: \r\n...\r\n\r\nelse: \r\n... ", "def Function(self): \r\n...\r\n...\r\n...\r\n")]
    public void ConstructionDialogShowsTheSamplesOfTheLanguage(string language, string forSample, string ifElseSample, string functionSample)
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage(language);

        // UIWindowConstructController shows these texts beside the loop, condition and function dialogs.
        Assert.Equal(forSample, Plain(Language.GetForPseudocode()));
        Assert.Equal(ifElseSample, Plain(Language.GetIfElsePseudocode()));
        Assert.Equal(functionSample, Plain(Language.GetFunctionPseudocode()));
    }

    [Fact]
    public void LongConditionEndingInAnOperatorSignIsSplit()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Java");

        Assert.Equal("    <color=#569cd6>while</color> (\nBot.Дальномер.Впереди == Bot.\nДальномер.Сзади.)",
            Language.GetWhile("Bot.Дальномер.Впереди~==~Bot.Дальномер.Сзади.", 2));
    }

    [Fact]
    public void LongConditionWithoutAnEarlyOperatorIsSplit()
    {
        TestHost.NewDataPath();
        Language.ChangeLanguage("Python");

        Assert.Equal("    <color=#569cd6>if</color> \nРазведчикСОченьДлиннымИменемНомерОдин.\nДальномер.x < 3:",
            Language.GetIf("РазведчикСОченьДлиннымИменемНомерОдин.Дальномер.x~<~3", 2));
    }

    private static string Plain(string text)
    {
        return text.Replace("<color=#569cd6>", string.Empty).Replace("</color>", string.Empty);
    }
}
