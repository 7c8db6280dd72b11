/*
 * Builds a titled panel with two icon buttons that send the parameter names Здоровье and Заряд to
 * the ConditionController as _integer values. Initial stores the controller, draws the title text
 * and both buttons with empty labels, places a sprite image inside each button, attaches a
 * ButtonCondition and hides the panel. Show and Close toggle the game object, and Pressing
 * forwards only _integer presses.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParametrsConditionController : PanelCondition 
{
	public ParametrsConditionController()
	{
	}

	public override void Initial(ConditionController mainController){
		this.mainController = mainController;
		mainController.ui.UIBuilderCur.DrawText(0f, 0.7f, 1f, 1f, "Параметры", gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Parametrs_Title", 30, TextAnchor.MiddleCenter, false);
		namePanel = "Параметры";

		// These feed the button bounds. The health button spans (0.1, 0.3, 0.45, 0.7) and the
		// charge button (0.55, 0.3, 0.9, 0.7), so both share one vertical band.
		float x = 0.45f;
		float y = 0.3f;
		float z = 0.7f;
		float w = 0.7f;

		GameObject hButon=mainController.ui.UIBuilderCur.DrawButton(0.1f, y, x, z, null, Color.grey, Color.grey, string.Empty, gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Parametrs_Button_Health", 14, TextAnchor.MiddleCenter, Color.white);
		GameObject cButon=mainController.ui.UIBuilderCur.DrawButton(0.55f, 0.3f, 0.9f, w, null, Color.grey, Color.grey, string.Empty, gameObject, FontStyle.Normal, "GamePlay_ConditionsController_SelectedConditions_Parametrs_Button_Charge", 14, TextAnchor.MiddleCenter, Color.white);

		// Each image is drawn with its button as parent, at the same bounds (0, 0.2, 0.3, 0.8)
		// within that button. It is the only visible content, since the button labels are empty.
		mainController.ui.UIBuilderCur.DrawImage (0f, 0.2f, 0.3f, 0.8f, UIBuilder.getSpriteByName("heart96"), hButon, Color.white, true, "GamePlay_ConditionsController_SelectedConditions_Parametrs_Button_Health_Image",false,false);
		mainController.ui.UIBuilderCur.DrawImage (0f, 0.2f, 0.3f, 0.8f, UIBuilder.getSpriteByName("battery96"), cButon, Color.white, true, "GamePlay_ConditionsController_SelectedConditions_Parametrs_Button_Charge_Image",false,false);

		// The value sent is a parameter name rather than a number. It is still tagged _integer,
		// and that tag is what lets Pressing accept it.
		hButon.AddComponent<ButtonCondition> ().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Здоровье");
		cButon.AddComponent<ButtonCondition> ().Initial(ref mainController.ui.buffer, this, ConditionController.TypeValue._integer, "Заряд");
		Close();
	}

public override void Show()
    {
        gameObject.SetActive(true);
    }

public override void Close()
    {
        gameObject.SetActive(false);
    }

	public override void Pressing (ConditionController.TypeValue typeValue, string value)
	{
		if (typeValue == ConditionController.TypeValue._integer) {
				mainController.SetValue (typeValue, value);
		}
	}
}
