using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIBuilderTests
{
    [Fact]
    public void MainMenuDrawnThroughUIBuilderKeepsTheElementsItsCodeFindsByName()
    {
        TestHost.NewDataPath();
        Configs.LoadsConfigs();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var builder = new GameObject("UIbuilder").AddComponent<UIBuilder>();
        builder.canvas = canvas;
        builder.Initial();
        IBuffer buffer = new Buffer();
        var menu = new GameObject("UIMainMenu").AddComponent<UIMainMenu>();

        menu.Initial(ref builder, ref buffer);

        // The menu is drawn hidden (Show makes it visible), so only GetObject sees it.
        Assert.Null(GameObject.Find("MainMenu_LoginInputField"));
        var login = UIBuilder.GetObject("MainMenu_LoginInputField");
        var password = UIBuilder.GetObject("MainMenu_PasswordInputField");
        Assert.Same(canvas.transform, login.transform.root);
        Assert.Equal(InputField.ContentType.Standard, login.GetComponent<InputField>().contentType);
        Assert.Equal(InputField.ContentType.Password, password.GetComponent<InputField>().contentType);
        Assert.Equal("Пароль", ((Text)password.GetComponent<InputField>().placeholder).text);
        foreach (var (name, text) in new[] { ("MainMenu_Button_Input", "Авторизация"), ("MainMenu_Button_Input_Off", "Демо"),
                     ("MainMenu_Button_Test_Case", "Вход по токену"), ("MainMenu_Button_Support", "Настройки"), ("MainMenu_Button_Exit", "Выйти") })
        {
            var button = UIBuilder.GetObject(name);
            Assert.NotNull(button.GetComponent<Button>());
            Assert.Equal(text, button.transform.GetChild(0).GetComponent<Text>().text);
        }
        var groupWindow = UIBuilder.GetObject("mainMenu_GroupAuthWindowPanel");
        Assert.False(groupWindow.activeSelf);
        var scroll = groupWindow.transform.Find("mainMenu_GroupAuthWindowFrame/mainMenu_GroupAuth_Window/GroupAuth_Window_Scroll").GetComponent<ScrollRect>();
        Assert.NotNull(scroll.viewport.GetComponent<Mask>());
        Assert.NotNull(scroll.content.GetComponent<GridLayoutGroup>());
        Assert.NotNull(UIBuilder.GetObject("MainMenu_GroupAuth_CloseButton").GetComponent<Button>());
    }
}
