/*
 * Server message that, once its countdown ends, removes the freeze overlay through
 * MessageController.RemoveFreezeModal. It shows its own text unchanged and disables the close and
 * next buttons, so the countdown cannot be skipped or dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    //класс для работы с сообщениями о разморозке экрана
    public class DefreezeServerMessage : ServerMessage
    {
        public DefreezeServerMessage(string _text, float _time) : base(_text, _time)
        {
            defaultMessage = _text;
        }

        //снять экран заморозки
        public override void Action()
        {
            MessageController.RemoveFreezeModal();
        }

        public override void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton,
            Button nextButton)
        {
            base.SetMessageWindow(messagePanel, progressBar, closeButton, nextButton);
            closeButton.interactable = false;
            nextButton.interactable = false;
        }
    }
}
