using System;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UIScripte.ServerMessages
{
    /// <summary>
    /// Attention notice: the user can only move past it with the next button, never close it.
    /// </summary>
    public class AttentionServerMessage: ServerMessage
    {
        public AttentionServerMessage(string _text, float _time) : base(_text, _time)
        {
            defaultMessage = _text;

        }
        public override void Action()
        {
        }
        /// <summary>
        /// Установка параметров окна сообщения и прогрессбара, а также установка функции обратного вызова на кнопки закрыть и далее
        /// </summary>
        /// <param name="messagePanel">Панель сообщения</param>
        /// <param name="progressBar">Счётчик отображающий оставшеес свремя до автоматического закрытия</param>
        /// <param name="closeButton">Кнопка закрыть</param>
        /// <param name="nextButton">Кнопка далее</param>
        public override void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton, Button nextButton)
        {
            // Base call comes first so the button states set below override any it applies.
            base.SetMessageWindow(messagePanel, progressBar, closeButton, nextButton);
            closeButton.interactable = false;
            nextButton.interactable = true;
        }
    }
}
