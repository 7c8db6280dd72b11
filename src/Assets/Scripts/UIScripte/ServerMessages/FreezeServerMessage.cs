/*
 * Server message that warns of an upcoming freeze and, when its countdown ends, opens the freeze
 * overlay with its own text. The toast shows a fixed warning that includes the delay (a time of 10
 * puts 10 into the label), the bar uses Warning colours, and both buttons are disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    public class FreezeServerMessage : ServerMessage
    {
        public FreezeServerMessage(string _text, float _time) : base(_text, _time)
        {
            defaultMessage = "Входящее сообщение о заморозке через " + _time + " секунд";
        }

        public override void Action()
        {
            MessageController.AddFreezeModal(text);
        }

        public override void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton,
            Button nextButton)
        {
            base.SetMessageWindow(messagePanel, progressBar, closeButton, nextButton);
            progressBar.mode = ProgressBarMode.Warning;
            closeButton.interactable = false;
            nextButton.interactable = false;
        }
    }
}
