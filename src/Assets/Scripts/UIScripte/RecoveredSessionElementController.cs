/*
 * Shows one recovered session as a username and a local last-update time, and lets the user
 * re-authenticate it with a password. SetSession fills both labels and wires the button and the
 * field. Authenticate starts the connection procedure with the shown username and the typed
 * password, then empties the field.
 */
using System;
using DefaultNamespace.Source;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
    public class RecoveredSessionElementController : MonoBehaviour
    {
        public Text UsernameText;
        public Text LastDate;
        public InputField PasswoField;
        public Button ApplyButton;

        private CachedSession _session;

        public void SetUsername(string username)
        {
            UsernameText.text = username;
        }

        public void SetLastDate(DateTime date)
        {
            // ToLocalTime treats a DateTime of Unspecified kind as UTC.
            LastDate.text = date.ToLocalTime().ToString();
        }

        public void SetSession(CachedSession session)
        {
            _session = session;
            SetUsername(_session.GetUsername());
            SetLastDate(_session.GetLastUpdate());

            // Apply stays disabled until ValidateValue sees a non-empty password from the field's
            // change or end-edit events.
            ApplyButton.interactable = false;
            ApplyButton.onClick.AddListener(() => { Authenticate(); });
            PasswoField.onValueChanged.AddListener(ValidateValue);
            PasswoField.onEndEdit.AddListener(ValidateValue);
        }

        private void ValidateValue(string s)
        {
            ApplyButton.interactable = !string.IsNullOrEmpty(s);
        }

        public void Authenticate()
        {
            GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(String.Empty, -1, UsernameText.text,
                PasswoField.text);
            PasswoField.text = String.Empty;
        }
    }
}
