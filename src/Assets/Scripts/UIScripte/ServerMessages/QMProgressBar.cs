/*
 * Fill-image progress bar for the message toast and for its hidden on-screen variant. Progress
 * sets the fill amount and, outside Common mode, recolours once per run: yellow above 0.5, red
 * above 0.75, with the pbWarning animation when Animate is set. Reset clears those one-shot
 * triggers and restores the starting colour. A child Button, if present, is wired to unhide the
 * toast.
 */
using NLog;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.UIScripte.ServerMessages
{
    public class QMProgressBar : MonoBehaviour
    {
        private Animation _animation;

        private Color defaultColor;
        private Image image;
        public ProgressBarMode mode;
        public bool Animate = false;

        private float progress;
        private bool trigger50;
        private bool trigger75;

        private Button unhideButton;

        public float Progress
        {
            get => progress;
            set
            {
                progress = value;
                image.fillAmount = progress;
                // A single jump, e.g. from 0.4 to 0.8, passes both checks in order, so the bar
                // ends red.
                if (mode != ProgressBarMode.Common && progress > 0.5f && !trigger50)
                {
                    trigger50 = true;
                    image.color = Color.yellow;
                }

                if (mode != ProgressBarMode.Common && progress > 0.75f && !trigger75)
                {
                    trigger75 = true;
                    image.color = Color.red;
                    if (Animate)
                    {
                        _animation.Play("pbWarning");
                    }
                }
            }
        }

        private void Start()
        {
            _animation = GetComponent<Animation>();
            image = GetComponent<Image>();
            defaultColor = image.color;
            if (transform.childCount > 0)
            {
                unhideButton = transform.GetChild(0).GetComponent<Button>();
                InitializeButton();
            }
        }

        /// <summary>
        /// Leaves fillAmount as is; the next Progress write sets it.
        /// </summary>
        public void Reset()
        {
            _animation.Stop();
            image.color = defaultColor;
            trigger50 = false;
            trigger75 = false;
        }

        private void InitializeButton()
        {
            if (unhideButton != null)
            {
                var qm = GameObject.Find("QuickMessagePanel").GetComponent<QuickMessage>();
                unhideButton.onClick.AddListener(qm.Unhide);
            }
        }
    }
}
