using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class UIBuilderTests : System.IDisposable
{
    private readonly string resources = Path.Combine(Path.GetTempPath(), "uibuilder-tests-" + System.Guid.NewGuid().ToString("N"));
    private readonly UIBuilder builder;
    private readonly Canvas canvas;

    // The scene that GameManager expects: "Canvas" and "UIbuilder", and "GameStates" for the states.
    public UIBuilderTests()
    {
        Directory.CreateDirectory(Path.Combine(resources, "Sky"));
        File.WriteAllText(Path.Combine(resources, "Sky", "Space.mat"), string.Empty);
        StandInPlayer.Reset();
        StandInPlayer.ResourcesRoot = resources;
        canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        new GameObject("GameStates");
        builder = new GameObject("UIbuilder").AddComponent<UIBuilder>();
        builder.canvas = canvas;
        builder.Initial();
    }

    public void Dispose()
    {
        StandInPlayer.Reset();
        StandInPlayer.ResourcesRoot = null;
        Directory.Delete(resources, true);
    }

    [Fact]
    public void GarageStateDrawsItsPanelOnTheCanvasFoundByNameWhileHidden()
    {
        var builderRef = builder;
        var state = new GarageState();
        state.Initial(ref builderRef);
        state.Clear();

        Assert.Null(GameObject.Find("Garage_Main_Panel"));
        var panel = UIBuilder.GetObject("Garage_Main_Panel");
        Assert.NotNull(panel);
        Assert.Same(canvas.transform, panel.transform.parent);
        var rect = panel.GetComponent<RectTransform>();
        Assert.Equal(Vector2.zero, rect.anchorMin);
        Assert.Equal(Vector2.one, rect.anchorMax);
        Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), UIBuilder.GetScreenCoordinates(rect));

        state.Show();
        Assert.True(panel.activeInHierarchy);
        Assert.Same(builder, UIBuilder.GetInstance);
    }

    [Fact]
    public void PushTextControllerOnDrawnFieldsAndButtonSendsWhatWasTyped()
    {
        var window = builder.DrawPanel(0.2f, 0.2f, 0.8f, 0.8f, null, "Chat");
        var nameField = builder.DrawInputField(0.1f, 0.7f, 0.9f, 0.9f, string.Empty, "Имя робота", Color.white, false, window,
            name: "Chat_Name");
        var textField = builder.DrawInputField(0.1f, 0.4f, 0.9f, 0.6f, string.Empty, "Текст", Color.white, false, window,
            name: "Chat_Text");
        var send = builder.DrawButton(0.1f, 0.1f, 0.9f, 0.3f, null, Color.white, Color.grey, "Отправить", window,
            FontStyle.Normal, "Chat_Send");
        IBuffer buffer = new Buffer();
        object sent = null;
        buffer.Subscribe(keyEvents.on_GamePlay_View_ShowMessage, value => sent = value);
        send.AddComponent<PushTextController>().Initial(ref buffer, ref textField, ref nameField,
            keyEvents.on_GamePlay_View_ShowMessage);

        Assert.Equal("Отправить", send.transform.GetChild(0).GetComponent<Text>().text);
        Assert.NotNull(nameField.GetComponent<Image>());
        var output = new StringWriter();
        foreach (var line in new[] { "show", "type Chat_Name R2", "type Chat_Text привет", "click Chat_Send", "show" })
            StandInPlayer.Execute(line, output);

        Assert.Equal(new List<string> { "R2", "привет" }, sent);
        Assert.Equal("Chat_Name [input]: \nPlaceholder: Имя робота\nChat_Text [input]: \nPlaceholder: Текст\nText: Отправить\n"
            + "Chat_Name [input]: R2\nChat_Text [input]: привет\nText: Отправить\n", output.ToString());
        Assert.Empty(StandInPlayer.LoggedErrors);
    }
}
