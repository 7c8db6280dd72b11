using System;
using Object = System.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    //базовый класс для сообщений от сервера
    public abstract class ServerMessage
    {

        protected string defaultMessage;
        public string text;
        public float time;

        //действия, исполняемые при удачном отображении сообщения
        public abstract void Action();

        public ServerMessage(string _text, float _time)
        {
            text = _text;
            time = _time;
        }

        //производит настройку окна для отображения сообщения (устанавливает текст, настройку кнопок и тд)
        //только виузальное отображение
        public virtual void SetMessageWindow(GameObject messagePanel, QMProgressBar progressBar, Button closeButton,
            Button nextButton)
        {
            // The panel shows defaultMessage, which each subclass sets in its constructor and
            // which can differ from text.
            messagePanel.GetComponent<Text>().text = defaultMessage;
        }
    }
}
