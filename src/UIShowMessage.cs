/*
 * A singleton popup that shows either an informational message with a "don't show again" checkbox,
 * or a yes/no question whose answers are forwarded as key events to GameManager.GlobalBuffer.
 * Initial must run first: it sets the static instance, builds every child widget through
 * UIBuilder, wires the button handlers and hides the window. ShowText and ShowQuestionMessage fill
 * the same title and body texts and switch which buttons are visible. The close, yes and no
 * handlers then hide the window again. Message bodies the player chose to suppress are kept in
 * lockText until Initial runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIShowMessage : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Initial. ShowQuestionMessage reads it without a check, so it fails if
    /// called before Initial has run.
    /// </summary>
    public static UIShowMessage instance;

    private GameObject askPanel;
    private Toggle askToogle;
    private GameObject exitButton;
    /// <summary>
    /// Set only by ShowQuestionMessage, so yes and no keep the events of the most recent question.
    /// </summary>
    private keyEvents keyEventYes;
    private keyEvents keyEventNo;
    /// <summary>
    /// Suppressed messages are keyed by body text alone, so the same text under a different title
    /// is also skipped.
    /// </summary>
    private List<string> lockText;
    private GameObject noButton;
    private Text textGO;
    private Text titleGO;
    private GameObject yesButton;

    public void Initial()
    {
        instance = this;
        this.lockText = new List<string>();
        UIBuilder.GetInstance.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Quants_frame"), base.gameObject, Color.white, false, "GamePlay_QuantPanel_Background", false, false);
        this.titleGO = UIBuilder.GetInstance.DrawText(0f, 0.8f, 1f, 1f, string.Empty, base.gameObject, "Untagged", Color.red, FontStyle.Normal, "GamePlay_ShowMessage_Title", 0x23, TextAnchor.MiddleCenter, true).GetComponent<Text>();
        this.textGO = UIBuilder.GetInstance.DrawText(0.05f, 0.15f, 0.95f, 0.8f, string.Empty, base.gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ShowMessage_Text", 0x19, TextAnchor.MiddleCenter, false).GetComponent<Text>();
        this.exitButton = UIBuilder.GetInstance.DrawButton(0.3f, 0.05f, 0.7f, 0.15f, UIBuilder.getSpriteByName("background_MainMenuButtons"), Color.grey, Color.grey, "Закрыть", base.gameObject, FontStyle.Normal, "GamePlay_ShowMessage_ButtonClose", 0x19, TextAnchor.MiddleCenter, Color.black);
        // The visible body text serves as the suppression key. A checked toggle adds it once, with
        // no duplicates. An unchecked toggle removes it if present.
        this.exitButton.GetComponent<Button>().onClick.AddListener(() => {
            string id = this.textGO.text;
            if (this.askToogle.isOn)
            {
                if (!this.lockText.Contains(id))
                {
                    this.lockText.Add(id);
                }
            }
            else if (this.lockText.Contains(id))
            {
                this.lockText.Remove(id);
            }
            this.CloseWindow();
        });
        this.noButton = UIBuilder.GetInstance.DrawButton(0.1f, 0.05f, 0.45f, 0.15f, UIBuilder.getSpriteByName("background_MainMenuButtons"), UIBuilder.orange, UIBuilder.orange, "Нет", base.gameObject, FontStyle.Normal, "GamePlay_ShowMessage_ButtonNo", 0x19, TextAnchor.MiddleCenter, Color.black);
        this.noButton.GetComponent<Button>().onClick.AddListener(() => this.NoEventClick());
        this.yesButton = UIBuilder.GetInstance.DrawButton(0.55f, 0.05f, 0.9f, 0.15f, UIBuilder.getSpriteByName("background_MainMenuButtons"), Color.green, Color.green, "Да", base.gameObject, FontStyle.Normal, "GamePlay_ShowMessage_ButtonYes", 0x19, TextAnchor.MiddleCenter, Color.black);
        this.yesButton.GetComponent<Button>().onClick.AddListener(() => this.YesEventClick());
        UIBuilder.GetInstance.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), this.exitButton, Color.white, false, "GamePlay_Setting_SaveButton_Frame", true, false);
        UIBuilder.GetInstance.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), this.noButton, Color.white, false, "GamePlay_Setting_CancelButton_Frame", true, false);
        UIBuilder.GetInstance.DrawImage(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("Frame_buttons"), this.yesButton, Color.white, false, "GamePlay_Setting_BackButton_Frame", true, false);
        this.askPanel = UIBuilder.GetInstance.DrawPanel(0.1f, 0.2f, 0.45f, 0.25f, base.gameObject, "GamePlay_ShowMessage_Ask");
        this.askToogle = UIBuilder.GetInstance.DrawToggle(0f, 0f, 0.1f, 1f, false, this.askPanel, "GamePlay_ShowMessage_Ask_Toogle", null, null, null).GetComponent<Toggle>();
        UIBuilder.GetInstance.DrawText(0.1f, 0f, 1f, 1f, " - Больше не показывать.", this.askPanel, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ShowMessage_Ask_Text", 0x17, TextAnchor.MiddleLeft, false);
        // The window starts hidden until one of the show methods activates it.
        this.CloseWindow();
    }

    public void ShowText(string title, string text)
    {
        // A suppressed text is silently ignored, leaving the window as it was, including any
        // question already open.
        if (!this.lockText.Contains(text))
        {
            this.titleGO.text = title;
            this.textGO.text = text;
            base.gameObject.SetActive(true);
            this.exitButton.SetActive(true);
            this.askPanel.SetActive(true);
            // Resetting the toggle makes each showing start unchecked, so closing again does not
            // re-add the text by accident.
            this.askToogle.isOn = false;
            this.noButton.SetActive(false);
            this.yesButton.SetActive(false);
        }
    }

    /// <summary>
    /// Static and not filtered by lockText, so questions are always shown. The checkbox panel is
    /// hidden because only plain messages can be suppressed.
    /// </summary>
    public static void ShowQuestionMessage(string title, string text, keyEvents keyEventYes = keyEvents.none, keyEvents keyEventNo = keyEvents.none)
    {
        instance.keyEventYes = keyEventYes;
        instance.keyEventNo = keyEventNo;
        instance.titleGO.text = title;
        instance.textGO.text = text;
        instance.gameObject.SetActive(true);
        instance.exitButton.SetActive(false);
        instance.askPanel.SetActive(false);
        instance.noButton.SetActive(true);
        instance.yesButton.SetActive(true);
    }

    public void CloseWindow()
    {
        base.gameObject.SetActive(false);
    }

    public void NoEventClick()
    {
        // Sends the stored event, which is keyEvents.none when the question gave no event for this
        // answer.
        GameManager.GlobalBuffer.Notify(this.keyEventNo, null);
        base.gameObject.SetActive(false);
    }

    public void YesEventClick()
    {
        GameManager.GlobalBuffer.Notify(this.keyEventYes, null);
        base.gameObject.SetActive(false);
    }
}
