/*
 * Base component for UI elements that passes user input on to an IBuffer through Notify, keyed by
 * a keyEvents value. Initial must run first: it stores the buffer and the change types, and for
 * Click it connects either the Button's onClick or a PointerDown trigger to OnClick. onValueChange
 * sends the InputField text with its own key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Базовый скрипт, добавляемый всем элементам интерфейса. 
// Обеспечивает взаимодействие интерфейса с приложением
public abstract class UIController : MonoBehaviour
{
	// Буфер, обеспечивающий связь между всеми сущностями
	protected IBuffer buffer;
	protected keyEvents onClickKey;
	protected keyEvents onValueChangeKey;
	protected TypeChangeInput TCI;
	protected TypeChangeOutput TCO;

	// Метод инициализации объекта интерфейса
	public virtual void Initial(ref IBuffer buffer, TypeChangeInput TCI = TypeChangeInput.none, string paramsTCI = "", TypeChangeOutput TCO = TypeChangeOutput.none, keyEvents paramsTCO = keyEvents.none)
	{
		this.buffer = buffer;
		this.TCI = TCI;
		this.TCO = TCO;
		switch (TCO)
		{
			case TypeChangeOutput.none: 
				break;
			case TypeChangeOutput.Click:
				{
					// Objects without a Button get a PointerDown trigger instead, which reaches
					// OnClick through onEvent's switch on TCO.
					if (!GetComponent<Button>())
					{
						UIBuilder.AddTrigger(gameObject, EventTriggerType.PointerDown, onEvent);
					}
					else
						GetComponent<Button>().onClick.AddListener(OnClick);
					onClickKey = paramsTCO;
					break;
				}
			case TypeChangeOutput.ValueChange:
				onValueChangeKey = paramsTCO;
				break;
		}
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void onEvent(BaseEventData baseEvent)
	{
		switch (TCO)
		{
			case TypeChangeOutput.none:
				break;
			case TypeChangeOutput.Click:
				{
					OnClick();
					break;
				}
			case TypeChangeOutput.ValueChange:
				onValueChange();
				break;
		}
	}

	public virtual void OnClick()
	{
		// The click carries no payload, only the key saved in Initial.
		buffer.Notify(onClickKey, null);
	}

	public virtual void onValueChange()
	{
		// Needs an InputField on the same GameObject; its current text becomes the payload.
		var value = GetComponent<InputField>().text;
		buffer.Notify(onValueChangeKey, value);
	}

}
