/*
 * Drives the three input fields of a for-loop condition: the iterator name, the start bound and
 * the end bound. Initialize takes the fields and attaches three handlers to each: per-keystroke
 * filtering, a variable-name search in a prediction panel on every change, and a check against the
 * player's variable storage when editing ends. The storage is cached in _storage by SetStorage,
 * while GetStorage reads it fresh from the current level each time. Callers then use GetStatus to
 * decide whether the loop is complete, and GetParameterString to serialise it.
 */
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Conditions
{
	internal class ForVariableInputController : MonoBehaviour
	{
		private InputField _iteratorInput;
		private InputField _startValueInput;
		private InputField _endValueInput;
		private UIBuilder _builder;
		private bool _status;
		private VariableStorage _storage;
		/// <summary>
		/// Characters dropped from every field as they are typed. Because '-' is in the list,
		/// negative numbers cannot be entered.
		/// </summary>
		private readonly char[] UnexpectedChars = "!@#$^&*(){}[]?><.,'\"+=-/\\;:`~%".ToCharArray();
		/// <summary>
		/// Selection colour that PerformReturnToInput applies to mark a rejected entry.
		/// </summary>
		private readonly Color warningColor = new Color32(255, 80, 104, 255);
		private UIGamePlay _uiGamePlay;
		private VariablePredictionController _predictor;
		private GameObject _predictorPanel;
		private GameObject _predictorWrapper;

		public void Initialize
			(UIBuilder builder,
			GameObject iteratorInput,
			GameObject startInput,
			GameObject endInput,
			UIGamePlay ui)
		{
			_builder = builder;
			_iteratorInput = iteratorInput.GetComponent<InputField>();
			_startValueInput = startInput.GetComponent<InputField>();
			_endValueInput = endInput.GetComponent<InputField>();
			_uiGamePlay = ui;

			// задаём ограничения ввода и запуска поисковика вариантов при вводе символов
			_iteratorInput.onValidateInput += delegate (string input, int index, char character)
				{
					return ValidateIterator(index, character);
				};

			_iteratorInput.onValueChanged.AddListener(delegate (string s)
			{
				LaunchSearchProcedure(s, _iteratorInput);
			});

			// When a valid iterator is confirmed, the start field is filled with the variable's
			// current value and focus moves on to the end field.
			_iteratorInput.onEndEdit.AddListener(delegate (string s)
			{
				ValidateIteratorName(s);
			});

			//////////////////////////////////////////////////////////////////////////////////////////////////
			_startValueInput.onValidateInput += delegate (string input, int index, char character)
				{
					return Validate(character);
				};

			_startValueInput.onValueChanged.AddListener(delegate (string input)
			{
				LaunchSearchProcedure(input, _startValueInput);
			});

			_startValueInput.onEndEdit.AddListener(delegate (string s)
			{
				ValidateValuableInput(s, _startValueInput);
			});

			//////////////////////////////////////////////////////////////////////////////////////////////////
			_endValueInput.onValidateInput += delegate (string input, int index, char character)
				{
					return Validate(character);
				};

			_endValueInput.onValueChanged.AddListener(delegate (string input)
			{
				LaunchSearchProcedure(input, _endValueInput);
			});

			_endValueInput.onEndEdit.AddListener(delegate (string s)
			{
				ValidateValuableInput(s, _endValueInput);
			});

			// The prediction panel is built once here and stays hidden until a non-numeric entry
			// is typed.
			DrawPredictionPanel();
		}

		/// <summary>
		/// Builds a wrapper holding a background and a "no options" text, with a horizontal panel
		/// on top that hosts the VariablePredictionController. That controller receives this one
		/// when it is initialised.
		/// </summary>
		private void DrawPredictionPanel()
		{
			_predictorWrapper = _builder.DrawPanel(
				0, 1f, 1f, 2, gameObject, "GamePlay_WindowConstruct_VariableInput_Prediction_Wrapper");
			_builder.DrawImage(
				0, 0, 1f, 1f, UIBuilder.getSpriteByName("UISprite"), _predictorWrapper,
				UIBuilder.getColorRGB(27, 0, 33, 255), false, "GamePlay_WindowConstruct_VariableInput_Prediction_Background", false, false);
			_builder.DrawText(0, 0, 1f, 1f, "Нет вариантов", _predictorWrapper,
				"Untagged", Color.white, FontStyle.Normal, "GamePlay_WindowConstruct_VariableInput_Prediction_Text", 14,
				TextAnchor.MiddleCenter, false);
			_predictorPanel = _builder.DrawPanel(0, 0, 1f, 1, _predictorWrapper,
				"GamePlay_WindowConstruct_VariableInput_Prediction_Panel");
			_predictorPanel.AddComponent<HorizontalLayoutGroup>();
			_predictor = _predictorPanel.AddComponent<VariablePredictionController>();
			_predictor.Initialize(_builder, this);
			_predictorWrapper.SetActive(false);
		}

		/// <summary>
		/// Returns true only if the iterator and end fields are filled, end is not less than start,
		/// and the iterator text differs from both bounds. The iterator must also exist in storage.
		/// For example, "i", "0", "5" passes if i exists, while "i", "5", "0" fails.
		/// </summary>
		public bool GetStatus()
		{
			if (_iteratorInput.text == string.Empty ||
				_endValueInput.text == string.Empty)
			{
				return false;
			}

			if (GetValue(_endValueInput.text) < GetValue(_startValueInput.text))
			{
				return false;
			}

			// This compares raw text, so an iterator "i" with end "i" is rejected.
			if (_iteratorInput.text == _endValueInput.text || _iteratorInput.text == _startValueInput.text)
			{
				return false;
			}

			if (!LookForVariable(_iteratorInput.text))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Numeric text is parsed directly; any other text is looked up as a variable name. For
		/// example, "7" gives 7, and "n" gives n's stored value.
		/// </summary>
		private int GetValue(string nameOrValue)
		{
			if (int.TryParse(nameOrValue, out int v))
			{
				return v;
			}

			return GetStorage().GetVariable(nameOrValue).Value;
		}

		private bool LookForVariable(string input)
		{
			return _storage.Contains(input);
		}

		private char Validate(char charToValidate)
		{
			if (UnexpectedChars.Contains(charToValidate))
			{
				return '\0';
			}
			return charToValidate;
		}

		/// <summary>
		/// Функция для валидации имени итератора - в дополнение
		/// на ограничение в 4 символа я не даю печатать символы
		/// и ожидаю декларирования только на английском языке
		/// </summary>
		/// <param name="index">Позиция символа: первым не может быть цифра</param>
		/// <param name="charToValidate">Набираемый символ</param>
		/// <returns>Если он валидный - возвращает его</returns>
		private char ValidateIterator(int index, char charToValidate)
		{
			if (UnexpectedChars.Contains(charToValidate))
			{
				return '\0';
			}

			// Only the first position rejects digits, so "a1" can be typed but "1a" cannot.
			if (index == 0 && char.IsDigit(charToValidate))
			{
				return '\0';
			}

			return charToValidate;
		}

		/// <summary>
		/// A numeric entry hides the predictor. Any other text, including an empty string, shows
		/// the predictor and searches for it.
		/// </summary>
		private void LaunchSearchProcedure(string s, InputField input)
		{
			if (int.TryParse(s, out int _))
			{
				HidePredictor();
				return;
			}

			ShowPredictor();
			_predictor.Search(s, input);
		}

		/// <summary>
		/// Refreshes the cached storage before counting its variables.
		/// </summary>
		public bool IsStorageEmpty()
		{
			SetStorage();
			if (_storage.GetDictionary().Count == 0)
				return true;

			return false;
		}

		/// <summary>
		/// Accepts only a name of 1 to 4 characters that exists in storage; anything else sends
		/// focus back to the field.
		/// </summary>
		private bool ValidateIteratorName(string s)
		{
			if (_storage == null)
				SetStorage();

			if (!_storage.Contains(s)
				|| s.Length > 4
				|| s.Length == 0)
			{
				PerformReturnToInput(_iteratorInput);
				return false;
			}

			IntegerVariable foundVariable = _storage.GetVariable(s);
			_startValueInput.text = foundVariable.Value.ToString();
			_endValueInput.ActivateInputField();
			_endValueInput.Select();
			HidePredictor();
			return true;
		}

		private bool ValidateValuableInput(string s, InputField input)
		{
			if (_storage == null)
				SetStorage();

			// A numeric bound is accepted without a lookup. Otherwise the same name rules as for
			// the iterator apply.
			if(int.TryParse(s, out int _))
			{
				HidePredictor();
				return true;
			}

			if (!_storage.Contains(s) || s.Length > 4 || s.Length == 0)
			{
				PerformReturnToInput(input);
				return false;
			}
			HidePredictor();
			return true;
		}

		/// <summary>
		/// Returns focus to the field and recolours its selection. Nothing here restores the
		/// original colour.
		/// </summary>
		private void PerformReturnToInput(InputField input)
		{
			input.ActivateInputField();
			input.Select();
			input.selectionColor = warningColor;
		}

		public void SetEnabled(bool value)
		{
			_iteratorInput.interactable = value;
			_startValueInput.interactable = value;
			_endValueInput.interactable = value;
		}

		/// <summary>
		/// Joins the three fields with commas, prefixing non-integer text with "~" and turning an
		/// empty field into "0". For example, "i", "0", "n" becomes "~i,0,~n".
		/// </summary>
		public string GetParameterString()
		{
			var iton = int.TryParse(_iteratorInput.text, out int _);
			var s = !iton ? "~" + _iteratorInput.text : _iteratorInput.text;
			if (s == "~") s = "0";

			var ston = int.TryParse(_startValueInput.text, out int _);
			var st = !ston ? "~" + _startValueInput.text : _startValueInput.text;
			if (st == "~") st = "0";

			var eton = int.TryParse(_endValueInput.text, out int _);
			var en = !eton ? "~" + _endValueInput.text : _endValueInput.text;
			if (en == "~") en = "0";

			var str = s + "," + st + "," + en;
			return str;
		}

		public void SetStorage()
		{
			_storage = GetStorage();
		}

		public void ResetInput()
		{
			_iteratorInput.text = string.Empty;
			_startValueInput.text = string.Empty;
			_endValueInput.text = string.Empty;
			HidePredictor();
		}

		public void Awake()
		{
			// Skips setup while no UI or level is assigned, since storage cannot be reached before
			// that.
			if (_uiGamePlay != null && _uiGamePlay.currentViewLevel != null)
			{
				SetStorage();
				ResetInput();
			}
		}

		/// <summary>
		/// Setting InputField.text raises onValueChanged, so this can run the search and show the
		/// predictor.
		/// </summary>
		public void FillInputsWith(string iterator, string startValue, string endValue)
		{
			_iteratorInput.text = iterator;
			_startValueInput.text = startValue;
			_endValueInput.text = endValue;
		}

		/// <summary>
		/// Reads the variable storage of the current player's memory in the current level.
		/// </summary>
		public VariableStorage GetStorage()
		{
			return _uiGamePlay.currentViewLevel.GetCurrentPlayerState().currentMemory.GetVariableStorage();
		}

		/// <summary>
		/// The active-state check avoids redundant SetActive calls.
		/// </summary>
		private void ShowPredictor()
		{
			if (!_predictorWrapper.activeSelf)
				_predictorWrapper.SetActive(true);
		}

		public void HidePredictor()
		{
			if (_predictorWrapper.activeSelf)
				_predictorWrapper.SetActive(false);
		}
	}
}
