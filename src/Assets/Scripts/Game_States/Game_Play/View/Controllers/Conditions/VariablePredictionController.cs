/*
 * Shows a button for each stored variable name that contains the typed text, and clicking a button
 * puts that name into the active input field. Initialize supplies the UI builder and the input
 * controller. OnEnable then takes the variable storage from that controller, and Search relies on
 * it. Search matches names and passes them to CheckExistentVariants, which reuses existing buttons
 * by index, creates buttons for extra matches and destroys any surplus. SendVariant writes the
 * chosen name back into the input field, fires the field's end-edit event and asks the controller
 * to hide the predictor.
 */
using System.Collections.Generic;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Conditions
{
    class VariablePredictionController : MonoBehaviour
    {
        private VariableStorage _storage;
        private List<Button> _variantList;
        private List<string> _varNames;
        private UIBuilder _ui;
        private ForVariableInputController _inputController;
        private InputField _currentInput;

        public void Initialize(UIBuilder ui, ForVariableInputController inputController)
        {
            _ui = ui;
            _inputController = inputController;
            _variantList = new List<Button>();
        }

        /// <summary>
        /// The match uses string.Contains, which is case-sensitive, so an empty string matches
        /// every name; the input field is remembered so a later click knows where to write.
        /// </summary>
        public void Search(string s, InputField input)
        {
            _varNames = _storage.GetNamesList();
            _currentInput = input;
            var variant = _varNames.FindAll(a => a.Contains(s));
            CheckExistentVariants(variant);
        }

        private void CreateButton(string variant)
        {
            var button = _ui.DrawButton(0f, 0f, 1f, 1f, UIBuilder.getSpriteByName("UISprite"), Color.white,
                Color.gray, variant, gameObject, FontStyle.Normal,"GamePlay_WindowConstruct_VariableVariant_" + variant, 14, TextAnchor.MiddleCenter, new Color()).GetComponent<Button>();
            
            // The label is read at click time rather than captured, because CheckExistentVariants
            // may later rewrite the text of a reused button.
            button.onClick.AddListener(() => SendVariant(button.GetComponentInChildren<Text>().text));
            _variantList.Add(button);
        }

        private void SendVariant(string variant)
        {
            _currentInput.text = variant;
            // Firing onEndEdit lets the field's listeners react as if the user had typed the name
            // and finished editing.
            _currentInput.onEndEdit.Invoke(variant);
            _inputController.HidePredictor();
        }

        /// <summary>
        /// Example: with 5 buttons and 2 matches, 3 buttons are destroyed and 2 relabelled; with 2
        /// buttons and 4 matches, 2 are relabelled and 2 created.
        /// </summary>
        private void CheckExistentVariants(List<string> variant)
        {
            var listCount = variant.Count;
            if (listCount < _variantList.Count) DeleteUnusedButtons(listCount);
            for (int i = 0; i < listCount; i++)
            {
                if (i >= _variantList.Count)
                {
                    CreateButton(variant[i]);
                }
                else
                {
                    var buttonText = _variantList[i].transform.GetComponentInChildren<Text>();
                    if (buttonText.text == variant[i]) continue;
                    buttonText.text = variant[i];
                }
            }
        }

        private void DeleteUnusedButtons(int startIndex)
        {
            for (int i = startIndex; i < _variantList.Count; i++)
            {
                Destroy(_variantList[i].gameObject);
            }

            // Entries are removed after their objects are destroyed, so list indices stay aligned
            // with the match list.
            _variantList.RemoveRange(startIndex, _variantList.Count - startIndex);
        }

        public void Refresh()
        {
            _variantList.ForEach(a => Destroy(a.gameObject));
            _variantList.Clear();
        }

        /// <summary>
        /// Unity can call this before Initialize, so each step is guarded against a missing
        /// controller or storage.
        /// </summary>
        public void OnEnable()
        {
            if(_inputController != null) _storage = _inputController.GetStorage();
            if (_storage != null) _varNames = _storage.GetNamesList();
        }
    }
}
