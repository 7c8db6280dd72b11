/*
 * Drives a sign-in button in one of two modes set by Initial. When online, it reads the login and
 * password fields, rejects empty input with a popup message, may store both in Configs, and
 * notifies the buffer under onClickKey. When offline, it sends empty strings for both with no
 * checks. Update only acts when online: it cycles focus with Tab and submits with Return.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAuthorizationController : UIController
{
    GameObject LoginInputField;
    GameObject PasswordInputField;

    /// <summary>
    /// Set once by Initial, and it turns off validation, saving of the values and keyboard
    /// handling.
    /// </summary>
    bool isOffline;

    public PanelAuthorizationController()
    {

    }

    public void Initial(ref IBuffer buffer, ref GameObject LoginInputField, ref GameObject PasswordInputField, keyEvents paramsTCO = keyEvents.none, bool isOffline = false)
    {
        this.LoginInputField = LoginInputField;
        this.PasswordInputField = PasswordInputField;
        this.buffer = buffer;
        this.isOffline = isOffline;
        onClickKey = paramsTCO;

        GetComponent<Button>().onClick.AddListener(() => { OnClick(); });
    }

    public override void OnClick()
    {
        string login = LoginInputField.GetComponent<InputField>().text;
        string password = PasswordInputField.GetComponent<InputField>().text;

        System.Collections.Generic.Dictionary<string, object> toTransfer = new System.Collections.Generic.Dictionary<string, object>()
         {
             { "login", login },
             { "password", password }
         };

        // Offline mode still reads both fields above, but it sends only empty strings.
        if (!isOffline)
        {
            if (login == null || password == null || login == string.Empty || password == string.Empty)
            {
                PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.NoDataAuthorization, PopUpWindow.AligmentWindow.rightUp);
                return;
            }

            toTransfer = new System.Collections.Generic.Dictionary<string, object>()
        {
            { "login", login },
            { "password", password }
        };

            // Runs only after validation has passed and only when the rememberMeActive setting is
            // true, so empty values are never stored.
            if (Configs.GetParametr<bool>("rememberMeActive"))
            {
                Configs.SetParametr("loginRememberMeActive", login);
                Configs.SetParametr("passwordRememberMeActive", password);
            }
                
        }else
        {
            toTransfer = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "login", string.Empty },
                { "password", string.Empty }
            };
        }

        buffer.Notify(onClickKey, toTransfer);
    }
    public void Update()
    {
        if (!isOffline)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Tab moves from login to password and back, and it defaults to the password field
                // when neither has focus.
                if (LoginInputField.GetComponent<InputField>().isFocused)
                {
                    PasswordInputField.GetComponent<InputField>().Select();
                    PasswordInputField.GetComponent<InputField>().ActivateInputField();
                }
                else if (PasswordInputField.GetComponent<InputField>().isFocused)
                {
                    LoginInputField.GetComponent<InputField>().Select();
                    LoginInputField.GetComponent<InputField>().ActivateInputField();
                }
                else
                {
                    PasswordInputField.GetComponent<InputField>().Select();
                    PasswordInputField.GetComponent<InputField>().ActivateInputField();
                }
            }
            // Return calls OnClick directly, so a key press and a button click go through the same
            // validation and the same notify.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnClick();
            }
        }
    }
}
