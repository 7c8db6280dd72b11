/*
 * Shows the end-of-trial window that displays a promocode read from the game's data channel.
 * Initial stores the parent UI and frame, records this object in a static field and draws
 * everything at once, then hides the object; ShowWindow later fills in the code and activates it.
 * The window has two buttons: one opens an external page through the platform and the other
 * switches the game back to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers
{
    /// <summary>
    /// The static instance field is overwritten on every Initial call, so it holds the most
    /// recently initialized controller.
    /// </summary>
    class PromocodeWindowController : UIController
    {
        #region FieldsAndProperties
        
        private GameObject window;
        private GameObject certificateMessageWindowPanel;
        private GameObject certificateNewPromocode;
        private GameObject fullscreenFrame;
        private UIGamePlay uiGamePlay;

        private UIBuilder uiBuilder;
        private string promocode;
        private static PromocodeWindowController instance;
        #endregion

        /// <summary>
        /// Must run before ShowWindow, since it creates the text that ShowWindow writes into. The
        /// builder comes from the shared UIBuilder instance, so that instance has to exist first.
        /// </summary>
        public void Initial(ref IBuffer buffer, UIGamePlay uiGamePlay, ref GameObject frame)
        {
            this.uiGamePlay = uiGamePlay;
            this.window = frame;
            instance = this;
            this.uiBuilder = UIBuilder.GetInstance;
            InitializeElements();
            
        }

        private void InitializeElements()
        {
            Sprite backgroundSprite1 = UIBuilder.getSpriteByName("Ramka_SL");
            Sprite backgroundSprite2 = UIBuilder.getSpriteByName("Zalivka_SL");
            // The frame covers the central area from 0.1 to 0.9 on both axes, and the panel fills
            // it; every later element is placed inside that panel.
            GameObject certificateMessageWindowFrame =
                uiBuilder.DrawImage(0.1f, 0.1f, 0.9f, 0.9f, backgroundSprite1, gameObject, Color.yellow, false,
                    "gameplay_CertificateWindow_frame", true);
            certificateMessageWindowPanel =
                uiBuilder.DrawImage(00, 0, 1, 1, backgroundSprite2, certificateMessageWindowFrame,
                    UIBuilder.lightPurple, false, "gameplay_CertificateWindow_panel", true);
            GameObject certificateCongratzString = uiBuilder.DrawText(0.15f, 0.6f, 0.85f, 0.9f,
                "Позравляем! Вы прошли пробный тур SNILBOT! Для полной регистрации участника введите на сайте contest.example промокод:\n",
                certificateMessageWindowPanel, "Untagged", Color.white, FontStyle.Normal,
                "gameplay_CertificateWindow_CongratzString", 25, TextAnchor.MiddleCenter);
            GameObject frameToButton = uiBuilder.DrawImage(0.25f, 0.03f, 0.75f, 0.13f,
                UIBuilder.getSpriteByName("Frame_buttons"),
                certificateMessageWindowPanel, Color.white, false, "gameplay_CertificateWindow_button_frame", true);
            // Placed just above frameToButton, so the site button and the back button do not
            // overlap.
            GameObject frameToUrl = uiBuilder.DrawImage(0.25f, 0.16f, 0.75f, 0.26f,
                UIBuilder.getSpriteByName("Frame_buttons"),
                certificateMessageWindowPanel, Color.white, false, "gameplay_url_button_frame", true);
            GameObject certificateBackButton = uiBuilder.DrawButton(0, 0, 1, 1,
                UIBuilder.getSpriteByName("background_MainMenuButtons"),
                UIBuilder.orange,
                UIBuilder.lightGrey, "Вернуться в главное меню",
                frameToButton, FontStyle.Normal, "gameplay_CertificateWindow_button", 20,
                TextAnchor.MiddleCenter, Color.black);
           
            var buttonToUrl = uiBuilder.DrawButton(0, 0, 1, 1,
                UIBuilder.getSpriteByName("background_MainMenuButtons"),
                Color.green,
                UIBuilder.lightGrey, "Перейти на сайт\r\nhttp://contest.example/promo",
                frameToUrl, FontStyle.Normal, "gameplay_url_button", 20,
                TextAnchor.MiddleCenter, Color.black);
            // Clicking opens the page through Application.OpenURL, which leaves it to the
            // platform's browser.
            buttonToUrl.GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL("http://contest.example/promo");
            });
            // Starts empty and sits between the message (0.6–0.9) and the site button (0.16–0.26);
            // ShowWindow fills it.
            certificateNewPromocode = uiBuilder.DrawText(0.15f, 0.4f, 0.85f, 0.6f, string.Empty,
                certificateMessageWindowPanel, "Unntagged", Color.yellow, FontStyle.Normal,
                "gameplay_CertificateWindow_newPromocode", 50, TextAnchor.MiddleCenter);
            // Leaving goes through GameManager's state switch rather than just hiding this window.
            certificateBackButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameManager.SwitchState(gameState.MainMenu);
            });
            // Hidden after building; ShowWindow is the only method here that shows it again.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Ignores its argument. Each call reads the code from the data channel again, prints it to
        /// the log and writes it into the large text before showing the window.
        /// </summary>
        public void ShowWindow(object value)
        {
            promocode = GameManager.DataChannel.GetPromocode();
            print(promocode);
            certificateNewPromocode.GetComponent<Text>().text = promocode;
            gameObject.SetActive(true);
        }
    }
}
