/*
 * Server message announcing a level switch. After its countdown it opens the accept dialog with
 * its text and _func, which falls back to SwitchLevel when no function is given. The toast shows
 * DefaultMessage with a Warning bar, and both buttons are disabled.
 */
using System;
using NLog;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    //класс для работы с сообщениями о скором переключении уровня
    public class SwitchServerMessage : ServerMessage
    {
        public const string DefaultMessage = "Входящее сообщение о переключении уровня";
        private readonly Func<bool> _func;

        private int nextIDTask;

        public SwitchServerMessage(string _text, float _time, int _noteTaskID, Func<bool> func = null) : base(_text, _time)
        {
            defaultMessage = DefaultMessage;
            _func = func;
            nextIDTask = _noteTaskID;
            if (func == null) _func = SwitchLevel;
        }

        //запрашивает переключение уровня
        public override void Action()
        {
            MessageController.AddModal(_func, text);
        }

        public override void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton,
            Button nextButton)
        {
            base.SetMessageWindow(messagePanel, progressBar, closeButton, nextButton);
            progressBar.mode = ProgressBarMode.Warning;
            closeButton.interactable = false;
            nextButton.interactable = false;
        }

        /// <summary>
        /// Notifies on_ForceSwitchNextLevel with the stored task ID and returns true only while the
        /// game state is GamePlay; in any other state nothing is sent and it returns false.
        /// </summary>
        public bool SwitchLevel()
        {
            if (GameManager.currentGameState == gameState.GamePlay)
            {
                GameManager.GlobalBuffer.Notify(keyEvents.on_ForceSwitchNextLevel, nextIDTask);
                return true;
            }

            return false;
        }
    }
}
