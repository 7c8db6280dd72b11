/*
 * Login button for token authorization. On a click, or on Return while the championship window
 * panel is active, it reads the token field, checks it, and sends it through the buffer under the
 * configured key. A rejected token shows a WrongToken pop-up and sends nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
    class TokenAuthorizationController : UIController
    {
        private GameObject tokenInputField;

        public void Initial(ref IBuffer buffer, ref GameObject tokenInputField, keyEvents paramsTCO = keyEvents.none)
        {
            this.tokenInputField = tokenInputField;
            this.buffer = buffer;
            onClickKey = paramsTCO;
            var bt = GetComponent<Button>();
            bt.onClick.AddListener(() => { OnClick(); });
        }

        public override void OnClick()
        {
            var login = tokenInputField.GetComponent<InputField>().text;
            // The same token goes in as both login and password.
            var parameters = new Dictionary<string, object>
            {
                { "login", string.Empty },
                { "password", string.Empty }
            };
            if (Validate(login))
            {
                parameters["login"] = login;
                parameters["password"] = login;
            }
            else
            {
                PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.WrongToken,
                                                    PopUpWindow.AligmentWindow.leftUp);
                return;
            }

            buffer.Notify(onClickKey, parameters);
        }

        /// <summary>
        /// Rejects null, empty and any token shorter than six characters: abc12 fails, abc123
        /// passes.
        /// </summary>
        private bool Validate(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }
            if (token.Length < 6)
            {
                return false;
            }
            return true;
        }


        public void Update()
        {
            // Update runs every frame, but GetKeyDown is true only in the frame the key goes down,
            // so one Return press calls OnClick once.
            if (UIMainMenu.instance.mainMenu_ChampionshipWindowPanel.activeSelf &&
                Input.GetKeyDown(KeyCode.Return))
            {
                OnClick();
            }
        }
    }
}
