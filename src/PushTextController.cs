/*
 * Sends the text of two input fields as one click event. OnClick reads the bot name and the
 * message, puts them into a list in that order (name at index 0, text at index 1) and publishes
 * the list on the buffer under the click key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PushTextController : UIController
{

    private GameObject textGO, textNameBot;

    public void Initial(ref IBuffer buffer, ref GameObject textGO, ref GameObject textNameBot, keyEvents paramsTCO = keyEvents.none)
    {
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, paramsTCO);
        this.textGO = textGO;
        this.textNameBot = textNameBot;
    }
    
    public override void OnClick()
    {
        string text = textGO.GetComponent<InputField>().text;
        string nameBot = textNameBot.GetComponent<InputField>().text;
        List<string> param = new List<string>();
        param.Add(nameBot);
        param.Add(text);
        buffer.Notify(this.onClickKey, param);
    }
}
