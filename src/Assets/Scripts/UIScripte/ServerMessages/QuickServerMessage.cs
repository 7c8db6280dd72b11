using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    //класс, для работы с входящими сообщениями, которые должны показываться только в нижнем "тосте"
    //без каких либо эффектов, вроде дейтвий, вызова модального окна и т.д.
    public class QuickServerMessage : ServerMessage
    {
        public QuickServerMessage(string _text, float _time) : base(_text, _time)
        {
            // A quick notice shows its own text, and the user may close it or skip to the next
            // one.
            defaultMessage = _text;
        }

        public override void Action()
        {
        }

        public override void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton,
            Button nextButton)
        {
            base.SetMessageWindow(messagePanel, progressBar, closeButton, nextButton);
            progressBar.mode = ProgressBarMode.Common;
            closeButton.interactable = true;
            nextButton.interactable = true;
        }
    }
}
