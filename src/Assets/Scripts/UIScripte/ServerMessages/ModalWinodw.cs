/*
 * Accept dialog opened by MessageController.AddModal: pressing AcceptButton runs acceptFunction
 * and then closes the dialog with its disappearance animation. Text given through SetText before
 * Start is stored and applied in Start, falling back to DefaultText when null or empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    internal class ModalWinodw : MonoBehaviour
    {
        private const string DefaultText = "Нажмите кнопку \"Принять\", чтобы переключиться на следующий уровень";
        private Button acceptButton;
        public Func<bool> acceptFunction;
        private Animation animation;
        private Text textPanel;

        private string textToShow;

        // Use this for initialization
        private void Start()
        {
            animation = GetComponent<Animation>();
            acceptButton = transform.Find("Modal").Find("AcceptButton").GetComponent<Button>();
            textPanel = transform.Find("Modal").Find("ModalText").GetComponent<Text>();
            // The listener reads acceptFunction when clicked, not when added, so assigning it
            // after Start still takes effect; the function's bool result is not used.
            acceptButton.onClick.AddListener(() =>
            {
                Action(acceptFunction);
                Deactivate();
            });
            if (string.IsNullOrEmpty(textToShow))
                textPanel.text = DefaultText;
            else
                textPanel.text = textToShow;
        }

        //принимает текстовое сообщение, которое будет отоброжатся в окне
        public void SetText(string text)
        {
            textToShow = text;
            if (textPanel != null) textPanel.text = string.IsNullOrEmpty(text) ? DefaultText : text;
        }


        //запускает анимацию активации экрана
        public void Activate()
        {
            // Fetched again here because AddModal calls Activate right after enabling the object,
            // possibly before Start has run.
            animation = GetComponent<Animation>();
            animation.Play("modalPanelAppearance");
        }

        //запускает анимацию деактивации экрана
        public void Deactivate()
        {
            animation.Play("modalPanelDisappearance");
            // Invoke calls by name, so SelfDeactivate must keep that name; the one-second delay
            // lets the animation play first.
            Invoke("SelfDeactivate", 1);
        }

        //принимает делегат-функцию и выполняет её
        public void Action(Func<bool> func)
        {
            func();
        }

        private void SelfDeactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
