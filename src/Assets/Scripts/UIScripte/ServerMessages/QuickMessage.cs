/*
 * Bottom toast that plays the MessageController queue one message at a time. ShowMessages dequeues
 * the next message into a freshly spawned text panel and runs a coroutine that fills the current
 * bar over the message's time. The coroutine then runs the message's Action and either moves to
 * the next message or deactivates. Hide and Unhide swap the bar the coroutine writes to, so a
 * hidden toast keeps counting down.
 */
using System.Collections;
using NLog;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    internal class QuickMessage : MonoBehaviour
    {
        private QMProgressBar _hiddenModeProgressBar;
        private Animation _hiddenProgressBarAnimation;
        private bool _isHidden;

        private Button closeButton;
        private Coroutine currentCoroutine;
        private GameObject currentMessage;
        /// <summary>
        /// Either progressBar or the hidden-mode bar; ShowMessage writes progress through this
        /// field each frame, so switching it mid-message moves the countdown.
        /// </summary>
        private QMProgressBar currentPB;
        private Transform innerPanel;
        private Animation GOanimation;
        public bool isActive;
        private ServerMessage message;

        private GameObject messageInQueue;
        private Button nextButton;
        private Animation pbAnimation;
        public QMProgressBar progressBar;

        public Text queueText;

        private GameObject textObject;

        private void Start()
        {
            textObject = Resources.Load<GameObject>("Sprites/ServerMessage/QuickMessageText");
            innerPanel = transform.Find("BackgroundFill");
            GOanimation = GetComponent<Animation>();
            closeButton = innerPanel.Find("CloseButton").GetComponent<Button>();
            nextButton = innerPanel.Find("NextMessageButton").GetComponent<Button>();

            closeButton.onClick.AddListener(ForceDeactivation);
            nextButton.onClick.AddListener(ForceNextMessage);

            currentPB = progressBar;

            var hpb = GameObject.Find("OnscreenProgressBar");
            _hiddenModeProgressBar = hpb.GetComponent<QMProgressBar>();
            _hiddenProgressBarAnimation = hpb.GetComponent<Animation>();
        }

        /// <summary>
        /// Expects a non-empty queue, since Dequeue throws on an empty one.
        /// </summary>
        public void ShowMessages()
        {
            var textPanel = SpawnTextPanel();
            message = MessageController.messageQueue.Dequeue();
            UpdateCounter();
            currentCoroutine = StartCoroutine(ShowMessage(textPanel, message));
        }

        private GameObject SpawnTextPanel()
        {
            var newPanel = Instantiate(textObject, innerPanel);

            newPanel.name = "QM_messageText";

            var rt = newPanel.GetComponent<RectTransform>();
            rt.offsetMin = new Vector2(0, 0);
            rt.offsetMax = new Vector2(0, 0);

            return newPanel;
        }

        private IEnumerator ShowMessage(GameObject messageObj, ServerMessage message)
        {
            currentPB.Reset();
            message.SetMessageWindow(messageObj, currentPB, closeButton, nextButton);

            messageObj.GetComponent<Animation>().Play("TextApperance");
            currentMessage = messageObj;
            var timetaken = 0f;

            isActive = true;
            // Unscaled time keeps the countdown running even when Time.timeScale is 0; e.g. with
            // time 4, Progress is 0.5 after 2 seconds.
            while (timetaken < message.time)
            {
                timetaken += Time.unscaledDeltaTime;
                currentPB.Progress = timetaken / message.time;
                yield return null;
            }

            message.Action();
            messageInQueue = messageObj;

            // When more messages wait, the finished panel fades and is destroyed after a second
            // while the next one starts at once; otherwise the toast closes.
            if (MessageController.messageQueue.Count != 0)
            {
                messageObj.GetComponent<Animation>().Play("TextDisapperance");
                Destroy(messageObj, 1);
                ShowMessages();
            }
            else
            {
                Deactivate();
                Destroy(messageObj, 1);
            }
        }

        public void UpdateCounter()
        {
            var count = MessageController.messageQueue.Count;
            queueText.text = count.ToString();
            // Turning the Button component off while the queue is empty keeps ForceNextMessage
            // from being clicked with nothing to show.
            nextButton.enabled = count != 0;
        }

        public void Activate()
        {
            currentPB = progressBar;
            GOanimation.Play("qmAppearance");
            _isHidden = false;
            isActive = true;
        }

        public void Deactivate()
        {
            // Plays the exit animation of whichever view is on screen: the toast itself, or the
            // on-screen bar when hidden.
            if (!_isHidden)
            {
                GOanimation.Play("qmDisappearance");
            }
            else
            {
                _hiddenProgressBarAnimation.Play("onScreenDisappearance");
            }

            
            isActive = false;

            if (currentMessage != null) Destroy(currentMessage);
            if (messageInQueue != null) Destroy(messageInQueue);
        }

        private void ForceDeactivation()
        {
            // Stopping the coroutine before it finishes skips the message's Action, so a closed
            // message never performs it.
            StopCoroutine(currentCoroutine);
            Deactivate();
        }

        private void ForceNextMessage()
        {
            // The current message is dropped without its Action, and the next one starts
            // immediately in a new panel.
            currentMessage.GetComponent<Animation>().Play("TextDisapperance");
            Destroy(currentMessage, 1);
            StopCoroutine(currentCoroutine);
            ShowMessages();
        }

        public void Hide()
        {
            // Reset first so the on-screen bar starts from its default colour; the running
            // coroutine keeps filling it from the current progress.
            _hiddenModeProgressBar.Reset();
            _hiddenProgressBarAnimation.Play("onScreenAppearance");
            GOanimation.Play("qmDisappearance");
            _isHidden = true;
            currentPB = _hiddenModeProgressBar;
        }

        public void Unhide()
        {
            progressBar.Reset();
            GOanimation.Play("qmAppearance");
            _isHidden = false;
            currentPB = progressBar;
            _hiddenProgressBarAnimation.Play("onScreenDisappearance");
        }
    }
}
