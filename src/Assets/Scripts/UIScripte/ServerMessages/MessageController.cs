/*
 * Static coordinator for server messages. AddMessage queues a ServerMessage and, if the toast is
 * idle, activates the QuickMessage and starts it showing the queue. AddModal, AddFreezeModal and
 * RemoveFreezeModal drive the accept and freeze overlays that message actions open. The UI objects
 * are looked up lazily on the first AddMessage, so the overlay methods depend on that lookup
 * having already run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    //имеет статическую очередь, в которую можно добавить "обвёртку" сообщения (ServerMessage-объект)
    //очередь будет исполняться сразу, как только добавится сообщение (если нижний тост скрыт, он появится)
    //метод AddMessage(ServerMessage message) добавляет сообщение. 
    internal class MessageController
    {
        //portable-like headers

        private static GameObject messagePanel;
        /// <summary>
        /// Shared with QuickMessage, which dequeues from it and reads its count for the counter.
        /// </summary>
        public static Queue<ServerMessage> messageQueue;

        //controll-like hesders
        private static QuickMessage qms;

        private static GameObject modalWindow;
        private static GameObject freezeWindow;

        public static void Initialize()
        {
            messageQueue = new Queue<ServerMessage>();
        }

        //добавление модального окна

        public static void AddModal(Func<bool> func, string message)
        {
            modalWindow.SetActive(true);
            var mw = modalWindow.GetComponent<ModalWinodw>();
            mw.acceptFunction = func;
            mw.SetText(message);
            mw.Activate();
        }

        public static void AddFreezeModal(string message)
        {
            freezeWindow.SetActive(true);
            var mw = freezeWindow.GetComponent<FreezeModalWindow>();
            mw.SetText(message);
            mw.Activate();
        }

        public static void RemoveFreezeModal()
        {
            // GameObject.Find sees only active objects, so this does nothing when the freeze panel
            // is already hidden.
            var tempFreezePanel = GameObject.Find("FreezePanel");
            if (tempFreezePanel != null) tempFreezePanel.transform.GetComponent<FreezeModalWindow>().Deactivate();
        }


        public static void AddMessage(ServerMessage message)
        {
            if (messageQueue == null) Initialize();
            messageQueue.Enqueue(message);
            if (messagePanel == null) FindMessagePanels();
            // When the toast is already running, the new message just waits in the queue;
            // ShowMessages dequeues the head, which is this message only when the queue was empty.
            if (!qms.isActive)
            {
                qms.Activate();
                qms.ShowMessages();
            }

            qms.UpdateCounter();
        }

        private static void FindMessagePanels()
        {
            messagePanel = GameObject.Find("QuickMessagePanel");
            qms = messagePanel.GetComponent<QuickMessage>();
            modalWindow = FindObject("ModalPanel");
            freezeWindow = FindObject("FreezePanel");
        }

        //метод для ленивой инициализации окон иинтерфейса
        private static GameObject FindObject(string name)
        {
            var canvas = GameObject.Find("Canvas");
            // Passing true includes inactive children, which is how the modal and freeze panels
            // are found while hidden; GameObject.Find only returns active objects.
            var myTransforms = canvas.GetComponentsInChildren<Transform>(true);
            foreach (var t in myTransforms)
                if (t.name == name)
                    return t.gameObject;
            return null;
        }
    }
}
