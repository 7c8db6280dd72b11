/*
 * Drives the dialog that creates an integer variable from a name field and a value field.
 * Initialize binds the widgets and hooks per-character filters, which drop disallowed characters
 * as they are typed. It also hooks whole-text checks that run on every change and at end of edit.
 * These checks post a message, return focus to a bad field and recompute whether the Add button is
 * enabled. SetButtonInteractible re-checks the name itself, so a valid value alone does not enable
 * it. Accept hands the name and parsed value to the VariableController and hides the window, and
 * Initialize must be called before any other member.
 */
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory
{
    class AddVariableController : MonoBehaviour
    {
        #region Fields

        private Text _exceptionText;
        private InputField _nameInput;
        private InputField _valueInput;
        private Button _addButton;
        private Button _cancelButton;

        private VariableController _controller;
        /// <summary>
        /// Characters the name filter rejects outright; letters, digits and underscore are not in
        /// this set, so they pass.
        /// </summary>
        private readonly char[] UnexpectedChars = "!@#$^&*(){}[]?><.,\'\"+=-/\\;:`~%".ToCharArray();
        string ForbiddenWords;
        Color warningColor = new Color32(255, 80, 104, 255);

        #endregion

        #region Public functions

        public void Initialize(Text exText, InputField nameInputField, InputField valueInputField, Button addButton, Button cancelButton, VariableController controller)
        {
            _exceptionText = exText;
            _nameInput = nameInputField;
            _valueInput = valueInputField;
            _addButton = addButton;
            _cancelButton = cancelButton;
            _controller = controller;

            // Both onEndEdit and onValueChanged call the validators, so every keystroke and the
            // end of editing re-check the field.
            _addButton.onClick.AddListener(Accept);
            _cancelButton.onClick.AddListener(Cancel);
            _nameInput.onValidateInput += ValidateCharInName;
            _nameInput.onEndEdit.AddListener(ValidateName);
            _valueInput.onValidateInput += ValidateCharInValue;
            _valueInput.onEndEdit.AddListener(ValidateValue);
            _nameInput.onValueChanged.AddListener(ValidateName);
            _valueInput.onValueChanged.AddListener(ValidateValue);
        }

        public void Accept()
        {
            // The value text is parsed here; the character filter admits only digits, so typed
            // values carry no sign.
            _controller.AddVariable(_nameInput.text, int.Parse(_valueInput.text));
            _controller.HideVariableCreationWindow();
        }

        public void Cancel()
        {
            _controller.HideVariableCreationWindow();
        }

        private char ValidateCharInName(string text, int index, char addedChar)
        {
            // Returning '\0' makes the InputField discard the typed character.
            if (UnexpectedChars.Contains(addedChar))
                return '\0';

            // A digit is refused only at index 0, so 'a1' can be typed while '1a' cannot.
            if (index == 0 && char.IsDigit(addedChar))
                return '\0';

            return addedChar;
        }

        private char ValidateCharInValue(string text, int index, char addedChar)
        {
            if (char.IsDigit(addedChar))
            {
                // The true passed here still has to pass the name checks inside
                // SetButtonInteractible.
                SetButtonInteractible(true);
                return addedChar;
            }

            return '\0';
        }

        /// <summary>
        /// The checks run in order and the first hit wins: empty, longer than four characters,
        /// reserved word, then free versus taken. For example 'count' (5 characters) is reported as
        /// too long before any reserved-word lookup. Only a free name can enable Add, and then only
        /// if the value field is not empty.
        /// </summary>
        private void ValidateName(string s)
        {
            if (s.Length == 0)
            {
                ShowWarningMessage("Имя переменной не может быть пустым");
                PerformReturnToInput(_nameInput);
                SetButtonInteractible(false);
            }
            else if (s.Length > 4)
            {
                ShowWarningMessage("Имя переменной слишком длинное");
                PerformReturnToInput(_nameInput);
                SetButtonInteractible(false);
            }
            else if (IsForbidden(s))
            {
                ShowWarningMessage("Имя переменной зарезервировано языком");
                PerformReturnToInput(_nameInput);
                SetButtonInteractible(false);
            }
            else if (CheckName(s))
            {
                ShowMessage("Имя переменной свободно");
                SetButtonInteractible(_valueInput.text != string.Empty);
            }
            else
            {
                ShowWarningMessage("Имя переменной уже использовано");
                PerformReturnToInput(_nameInput);
                SetButtonInteractible(false);
            }
        }

        bool IsForbidden(string s)
        {
            // If the forbidden-word list is a space-separated string, padding the name with spaces
            // on both sides makes only whole words match, not a name that is merely part of a
            // longer word.
            return Language.GetForbiddenWords().Contains(" " + s + " ");
        }

        private void ValidateValue(string s)
        {
            if (s.Length == 0)
            {
                // An emptied value field is refilled with '0'; that assignment fires
                // onValueChanged again, which re-enters with '0' and takes the parse branch.
                _valueInput.text = "0";
                if (_nameInput.text.Length != 0)
                    SetButtonInteractible(true);
                return;
            }

            int value = 0;

            // With digits only, TryParse fails mainly on overflow: for example '99999999999'
            // exceeds int.MaxValue (2147483647).
            if (!int.TryParse(s, out value))
            {
                ShowWarningMessage("Неверное значение");
                PerformReturnToInput(_valueInput);
                SetButtonInteractible(false);
            }
            else
            {
                if(_nameInput.text.Length!=0)
                    SetButtonInteractible(true);
            }
        }

        private void ShowWarningMessage(string message)
        {
            _exceptionText.text = message;
            _exceptionText.color = warningColor;
        }

        private void ShowMessage(string message)
        {
            _exceptionText.text = message;
            _exceptionText.color = Color.white;
        }

        private void PerformReturnToInput(InputField input)
        {
            // Puts the cursor back in the offending field and tints its selection with the warning
            // colour.
            input.ActivateInputField();
            input.Select();
            input.selectionColor = warningColor;
        }

        private void ResetInput(InputField input)
        {
            // Clearing the text fires onValueChanged, so ValidateName or ValidateValue runs as a
            // side effect.
            input.text = string.Empty;
            input.selectionColor = Color.gray;
            SetButtonInteractible(false);
        }

        /// <summary>
        /// Prepares the dialog for a new variable. Clearing the name shows the empty-name warning,
        /// and clearing a non-empty value field re-enters ValidateValue, which writes '0' back. Add
        /// is then forced off.
        /// </summary>
        public void Refresh()
        {
            ResetInput(_nameInput);
            ResetInput(_valueInput);

            _nameInput.ActivateInputField();
            _nameInput.Select();
            SetButtonInteractible(false);
        }

        private bool CheckName(string name)
        {
            // A name is free when the VariableController does not already contain it.
            return !_controller.Contains(name);
        }

        public void SetVariable(Model.Memory.Base.Variables.IntegerVariable variable)
        {
            // Assigning both texts runs the same validators as typing does.
            _nameInput.text = variable.Name;
            _valueInput.text = variable.Value.ToString();
        }

        /// <summary>
        /// Final gate for the Add button: the caller's flag is ANDed with the length, reserved-word
        /// and uniqueness checks that ValidateName also uses.
        /// </summary>
        private void SetButtonInteractible(bool isInteractible)
        {
            // Имя проверяется и здесь: ввод значения не открывает кнопку при негодном имени.
            string name = _nameInput.text;
            _addButton.interactable = isInteractible && name.Length > 0 && name.Length <= 4 && !IsForbidden(name) && CheckName(name);
        }
        #endregion
    }
}
