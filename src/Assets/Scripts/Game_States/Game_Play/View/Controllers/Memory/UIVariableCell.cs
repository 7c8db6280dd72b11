/*
 * Shows one integer variable as a clickable UI row. Awake finds the name and value Text on the
 * second and third child and the Button on the same object. SetVariable stores the variable and
 * fills both texts through Refresh, and a click asks the controller to open an edit window for the
 * stored variable. Refresh reads the stored variable, so it needs SetVariable to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Memory
{
    public class UIVariableCell : MonoBehaviour
    {
        private Text _nameText;
        private Text _valueText;
        private IntegerVariable _variable;
        private Button _button;

        private VariableController _controller;

        private void Awake()
        {
            _nameText = transform.GetChild(1).GetComponent<Text>();
            _valueText = transform.GetChild(2).GetComponent<Text>();
            _button = GetComponent<Button>();
        }

        public void Initialize(Text nameText, Text valueText, VariableController controller)
        {
            _nameText = nameText;
            _valueText = valueText;
            _button = GetComponent<Button>();

            // The lambda reads _variable when clicked, not when added, so a later SetVariable
            // changes which variable gets edited.
            _button.onClick.AddListener(() => controller.CallVariableEditWindow(_variable));
        }

        public void SetVariable(IntegerVariable variable, VariableController controller)
        {
            _variable = variable;

            // Keeps the first controller given; later ones are ignored. The click listener is added
            // once, with it.
            if (_controller == null)
            {
                _controller = controller;
                _button.onClick.AddListener(() => _controller.CallVariableEditWindow(_variable));
            }
            
            Refresh();
        }

        public void Refresh()
        {
            _nameText.text = _variable.Name;
            _valueText.text = _variable.Value.ToString();
        }
    }
}
