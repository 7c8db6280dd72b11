/*
 * Full-screen freeze overlay driven by MessageController. SetText may be called before Start: the
 * text is kept in messageText and applied once the LockText child is found. Activate plays the
 * appearance animation and fetches the Animation itself if Start has not run yet. Deactivate plays
 * the disappearance animation and hides the object a second later through SelfDeactivate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    internal class FreezeModalWindow : MonoBehaviour
    {
        private Animation animation;
        private string messageText;
        private Text textObj;

        private void Start()
        {
            animation = GetComponent<Animation>();
            textObj = transform.Find("LockText").GetComponent<Text>();

            if (!string.IsNullOrEmpty(messageText) && textObj.text != messageText) textObj.text = messageText;
        }

        public void Activate()
        {
            if (animation == null) animation = GetComponent<Animation>();
            animation.Play("freezeAppearance");
        }

        public void Deactivate()
        {
            animation.Play("freezeDisappearance");
            Invoke("SelfDeactivate", 1);
        }

        public void SetText(string text)
        {
            messageText = text;
            if (textObj != null) textObj.text = messageText;
        }

        public void SelfDeactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
