/*
 * Drives the online sign-in button. On a click it reads the login and password input fields and
 * shows a popup message if either is empty. Otherwise it may save both to Configs, then notifies
 * the buffer under onClickKey with them. Update lets Tab move focus between the two fields.
 * Initial must run first, because it sets the fields, the buffer and the click listener.
 */
using UnityEngine;
using UnityEngine.UI;
using NLog;

public class OnlineController : UIController
{
    readonly Logger _log = LoggerFactory.GetLogger(nameof(OnlineController));

    GameObject LoginInputField;
    GameObject PasswordInputField;

    public OnlineController()
    {

    }

    /// <summary>
    /// The ref parameters are only copied into fields. The listener on this object's Button logs
    /// each click before it calls OnClick.
    /// </summary>
    public void Initial(ref IBuffer buffer, ref GameObject LoginInputField, ref GameObject PasswordInputField, keyEvents paramsTCO = keyEvents.none)
    {
        this.LoginInputField = LoginInputField;
        this.PasswordInputField = PasswordInputField;
        this.buffer = buffer;
        onClickKey = paramsTCO;

        GetComponent<Button>().onClick.AddListener(() => { _log.sbDebug("Auth button clicked"); OnClick(); });

    }

    public override void OnClick()
    {
         string login = LoginInputField.GetComponent<InputField>().text;
         string password = PasswordInputField.GetComponent<InputField>().text;

         System.Collections.Generic.Dictionary<string, object> toTransfer = new System.Collections.Generic.Dictionary<string, object>()
         {
             { "login", login },
             { "password", password },
             { "platform", Application.platform.ToString() }
         };

        if (login == null || password == null || login == string.Empty || password == string.Empty)
        {
            PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.NoDataAuthorization, PopUpWindow.AligmentWindow.rightUp);
            return;
        }

        // Only login and password are sent, because the dictionary built above, with its platform
        // entry, is replaced here.
        toTransfer = new System.Collections.Generic.Dictionary<string, object>()
        {
            { "login", login },
            { "password", password }
        };

        if (Configs.GetParametr<bool>("rememberMeActive"))
        {
            Configs.SetParametr("loginRememberMeActive", login);
            Configs.SetParametr("passwordRememberMeActive", password);
        }

        buffer.Notify(onClickKey, toTransfer);
    }
    public void Update()
    {
        // Tab moves focus from the login field to the password field and back, and it picks the
        // password field when neither has focus.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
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
    }
}
