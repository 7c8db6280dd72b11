/*
 * Drives the dialog that edits or deletes an existing integer variable. SetVariable loads a
 * variable and records its name in _oldName, which the validators use so that keeping the current
 * name counts as valid rather than taken. The name and value fields are filtered per character and
 * re-validated on every change and at end of edit. Save is enabled only when
 * SetButtonInteractible's own name checks also pass, and Remove only while the name field equals
 * _oldName. Accept sends the old name, the new name and the parsed value to the VariableController
 * in one call, so a rename and a value change happen together.
 */
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using Assets.Scripts.Game_States.Game_Play.View.Controllers.Code;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory
{
    class EditVariableController : MonoBehaviour
    {
        #region Fields

        private Text _exceptionText;
        private InputField _nameInput;
        private InputField _valueInput;
        private Button _saveButton;
        private Button _cancelButton;
        private Button _removeButton;

        private VariableController _controller;
        /// <summary>
        /// Same rejected-character set as the creation dialog; letters, digits and underscore pass.
        /// </summary>
        private readonly char[] UnexpectedChars = "!@#$^&*(){}[]?><.,\'\"+=-/\\;:`~%".ToCharArray();
        string ForbiddenWords;
        Color warningColor = new Color32(255, 80, 104, 255);
        /// <summary>
        /// Name of the variable being edited, set by SetVariable; it identifies that variable to
        /// UpdateVariable and is exempt from the uniqueness check.
        /// </summary>
        string _oldName;

        #endregion

        #region Public functions

        public void Initialize(Text exText, InputField nameInputField, InputField valueInputField, Button addButton, Button cancelButton,Button removeButton, VariableController controller)
        {
            _exceptionText = exText;
            _nameInput = nameInputField;
            _valueInput = valueInputField;
            _saveButton = addButton;
            _removeButton = removeButton;
            _cancelButton = cancelButton;
            _controller = controller;

            // Validators are wired to both onEndEdit and onValueChanged, so every keystroke
            // re-checks the field.
            _saveButton.onClick.AddListener(Accept);
            _removeButton.onClick.AddListener(Remove);
            _cancelButton.onClick.AddListener(Cancel);
            _nameInput.onValidateInput += ValidateCharInName;
            _nameInput.onEndEdit.AddListener(ValidateName);
            _nameInput.onValueChanged.AddListener(ValidateName);
            _valueInput.onValidateInput += ValidateCharInValue;
            _valueInput.onEndEdit.AddListener(ValidateValue);
            _valueInput.onValueChanged.AddListener(ValidateValue);
        }

        public void Accept()
        {
            // The old name locates the variable and the name field supplies its new name; the two
            // may be equal.
            _controller.UpdateVariable(_oldName, _nameInput.text, int.Parse(_valueInput.text));
            _controller.HideVariableEditWindow();
        }
        
        public void Remove()
        {
            // Deletes by the name field's text; Remove is interactive only while that text equals
            // _oldName, so this is the loaded variable.
            _controller.RemoveVariable(_nameInput.text);
            _controller.HideVariableEditWindow();
        }

        public void Cancel()
        {
            _controller.HideVariableEditWindow();
        }

        private char ValidateCharInName(string text, int index, char addedChar)
        {
            if (UnexpectedChars.Contains(addedChar))
                return '\0';

            // A digit is refused only at index 0: 'v2' can be typed, '2v' cannot.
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
        /// Same order as in the creation dialog, plus one case before the uniqueness test: an
        /// unchanged name reports 'not changed' and is allowed. For example, editing 'x' to 'y'
        /// when 'y' already exists ends in the 'already used' branch.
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
                ShowWarningMessage("Такое имя зарезервировано языком");
                PerformReturnToInput(_nameInput);
                SetButtonInteractible(false);
            }
            else if (_nameInput.text == _oldName)
            {
                ShowMessage("Имя не изменено");
                SetButtonInteractible(_valueInput.text != string.Empty);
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

            // Remove follows the name: on variable 'x', typing 'xy' disables it and reverting to
            // 'x' enables it again.
            SetRemoveButtonInteractible(_nameInput.text == _oldName);
        }

        bool IsForbidden(string s)
        {
            // If the forbidden-word list is a space-separated string, the space padding makes only
            // whole words match.
            return Language.GetForbiddenWords().Contains(" " + s + " ");
        }

        private void ValidateValue(string s)
        {
            if (s.Length == 0)
            {
                _valueInput.text = "0";
                // An empty value is replaced with "0" and Save is enabled if the name is valid.
                // The re-entrant call from setting the text has the same effect.
                SetButtonInteractible(true);
                return;
            }

            int value = 0;

            // With digits only, TryParse fails mainly on overflow past int.MaxValue (2147483647).
            if (!int.TryParse(s, out value))
            {
                ShowWarningMessage("Неверное значение");
                PerformReturnToInput(_valueInput);
                SetButtonInteractible(false);
            }
            else
            {
                // Save still depends on the name checks inside SetButtonInteractible.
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
            input.ActivateInputField();
            input.Select();
            input.selectionColor = warningColor;
        }

        /// <summary>
        /// Unlike the creation dialog's reset, this one leaves the Save button alone; Refresh
        /// disables it afterwards.
        /// </summary>
        private void ResetInput(InputField input)
        {
            input.text = string.Empty;
            input.selectionColor = Color.gray;
        }

        /// <summary>
        /// Clearing the name field runs ValidateName, which also disables Remove unless _oldName is
        /// empty.
        /// </summary>
        public void Refresh()
        {
            ResetInput(_nameInput);
            ResetInput(_valueInput);
            SetButtonInteractible(false);
            _nameInput.ActivateInputField();
            _nameInput.Select();
        }

        private bool CheckName(string name)
        {
            // The variable's own name always counts as free, since it belongs to the variable
            // being edited.
            if (name == _oldName)
                return true;
            return !_controller.Contains(name);
        }

        public void SetVariable(IntegerVariable variable)
        {
            // _oldName must be set before the name text is assigned. Assigning the text fires
            // ValidateName, and that check would otherwise compare against the previous variable's
            // name.
            _oldName = variable.Name;
            _nameInput.text = variable.Name;
            _valueInput.text = variable.Value.ToString();
            // Remove starts enabled because the name field now equals _oldName.
            SetRemoveButtonInteractible(true);
        }

        private void SetButtonInteractible(bool isInteractible)
        {
            // Имя проверяется и здесь: ввод значения не открывает кнопку при негодном имени.
            string name = _nameInput.text;
            _saveButton.interactable = isInteractible && name.Length > 0 && name.Length <= 4 && !IsForbidden(name) && CheckName(name);
        }

        private void SetRemoveButtonInteractible(bool isInteractible)
        {
            _removeButton.interactable = isInteractible;
        }

        #endregion
    }
}
