/*
 * Shows on-screen messages. Initial sets up the base controller, keeps the text object and
 * subscribes SetText, which writes each string payload into its Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowMessageController: UIController 
{
    private GameObject textGO;

    public void Initial(ref IBuffer buffer, GameObject textGO, string text = "")
    {
        Initial(ref buffer, TypeChangeInput.setText, string.Empty, TypeChangeOutput.none, keyEvents.none);
        this.textGO = textGO;
        buffer.Subscribe(keyEvents.on_GamePlay_View_ShowMessage, SetText);

    }

    void SetText(object value)
    {
        // A payload that is not a string sets the text to null.
        this.textGO.GetComponent<Text>().text = value as string;
    }

}
