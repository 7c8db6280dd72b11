/*
 * A runtime panel that lists the RectTransforms under the builder's canvas and lets the user edit
 * the anchors of the one they pick. Initial builds the whole UI through UIBuilder: a scrollable
 * list with up and down buttons, four anchor fields, and a step field, each with minus and plus
 * buttons. Show makes the panel visible and rebuilds the list, handing this instance to every row.
 * SelectedElements loads the chosen transform's anchors into the fields. Each plus or minus click
 * moves one field by step, clamps it to 0..1 and calls Apply, which writes all four values back as
 * anchors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class EditorAPI : MonoBehaviour {
	
	/// <summary>
	/// One row per RectTransform found by the last Show. It stays null until Show has run at least
	/// once.
	/// </summary>
	private List<EditorAPIElement> arrayObject;
	public UIBuilder builder;
	/// <summary>
	/// The transform picked through SelectedElements; Apply writes the edited anchors to it.
	/// </summary>
	private RectTransform currentObject;
	public InputField minX;
	public InputField maxX;
	public InputField minY;
	public InputField maxY;
	public InputField stepIF;
	private GameObject panelsObject;
	private UIScrollViewButton Scroll;
	/// <summary>
	/// Always equals 1 / 10^stepCount: 0.1 at the start, then 0.01, 0.001 and so on as StepMinus
	/// raises stepCount.
	/// </summary>
	public float step;
	public int stepCount;
	
	public void Initial(){
		builder = UIBuilder.GetInstance;
		// The list area sits between the down button below it and the up button above it; both
		// buttons are drawn further down in this method.
		panelsObject = builder.DrawImage(0f, 0.55f, 1f, 0.95f, null, gameObject, Color.black, false, "EditorAPI_PanelsObject", false, false);		
		GameObject scrollView = builder.DrawScrollView(0f, 0f, 1f, 1f, panelsObject, "EditorAPI_PanelsObject_Scroll", true, false, false, false);
		GameObject btnDown = builder.DrawButton(0f, 0.5f, 1f, 0.55f, UIBuilder.getSpriteByName("scroll_btn_down"), Color.grey, Color.grey, string.Empty, gameObject, FontStyle.Bold, "EditorAPI_PanelsObject_Button_Down", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject downArrow = builder.DrawImage(0.43f, 0.2f, 0.57f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_down"), btnDown.gameObject, default(Color), false, "EditorAPI_PanelsObject_Button_Down_Arrow", false, false);
		downArrow.GetComponent<Image>().type = Image.Type.Sliced;
		btnDown.GetComponent<Button>().image.type = Image.Type.Sliced;
		
		GameObject btnUp = builder.DrawButton(0f, 0.95f, 1f, 1f, UIBuilder.getSpriteByName("scroll_btn_up"), Color.grey, Color.grey, string.Empty, gameObject, FontStyle.Bold, "EditorAPI_PanelsObject_Button_Up", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject upArrow = builder.DrawImage(0.43f, 0.2f, 0.57f, 0.8f, UIBuilder.getSpriteByName("scroll_arrow_up"), btnUp.gameObject, default(Color), false, "EditorAPI_PanelsObject_Button_Up_Arrow", false, false);
		upArrow.GetComponent<Image>().type = Image.Type.Sliced;
		btnUp.GetComponent<Button>().image.type = Image.Type.Sliced;
		
		ScrollRect sScrollView = scrollView.GetComponent<ScrollRect>();
		Button sbtnUp = btnUp.GetComponent<Button>();
		Button sbtnDown = btnDown.GetComponent<Button>();
		Scroll = scrollView.AddComponent<UIScrollViewButton>();
		// Connects the scroll view to the up and down buttons so they scroll the list from top to
		// bottom.
		Scroll.Intial(ref sScrollView, ref sbtnUp, ref sbtnDown, Scrollbar.Direction.TopToBottom, 15, false, false);
		// The panel is hidden as soon as the list is built. The controls below are still created
		// while it is inactive, and Show makes it visible later.
		SetActive(false);
		
		// The four anchor fields start empty. float.Parse throws a FormatException on empty text,
		// so the plus and minus buttons need SelectedElements to have filled the fields first.
		minX = builder.DrawInputField(0.25f, 0.4f, 0.75f, 0.5f, string.Empty, "minX", Color.white, false, gameObject, null, "EditorAPI_MinX_InputField", TextAnchor.MiddleCenter, 15).GetComponent<InputField>();
		maxX = builder.DrawInputField(0.25f, 0.3f, 0.75f, 0.4f, string.Empty, "maxX", Color.white, false, gameObject, null, "EditorAPI_MaxX_InputField", TextAnchor.MiddleCenter, 15).GetComponent<InputField>();
		minY = builder.DrawInputField(0.25f, 0.2f, 0.75f, 0.3f, string.Empty, "minY", Color.white, false, gameObject, null, "EditorAPI_MinY_InputField", TextAnchor.MiddleCenter, 15).GetComponent<InputField>();
		maxY = builder.DrawInputField(0.25f, 0.1f, 0.75f, 0.2f, string.Empty, "maxY", Color.white, false, gameObject, null, "EditorAPI_MaxY_InputField", TextAnchor.MiddleCenter, 15).GetComponent<InputField>();
		
		GameObject btnMinusMinX = builder.DrawButton(0f, 0.4f, 0.25f, 0.5f, UIBuilder.getSpriteByName("buttonMinus"), Color.grey, Color.grey, "-", gameObject, FontStyle.Bold, "EditorAPI_MinX_Button_Minus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnPlusMinX = builder.DrawButton(0.75f, 0.4f, 1f, 0.5f, UIBuilder.getSpriteByName("buttonPlus"), Color.grey, Color.grey, "+", gameObject, FontStyle.Bold, "EditorAPI_MinX_Button_Plus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnMinusMaxX = builder.DrawButton(0f, 0.3f, 0.25f, 0.4f, UIBuilder.getSpriteByName("buttonMinus"), Color.grey, Color.grey, "-", gameObject, FontStyle.Bold, "EditorAPI_MaxX_Button_Minus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnPlusMaxX = builder.DrawButton(0.75f, 0.3f, 1f, 0.4f, UIBuilder.getSpriteByName("buttonPlus"), Color.grey, Color.grey, "+", gameObject, FontStyle.Bold, "EditorAPI_MaxX_Button_Plus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnMinusMinY = builder.DrawButton(0f, 0.2f, 0.25f, 0.3f, UIBuilder.getSpriteByName("buttonMinus"), Color.grey, Color.grey, "-", gameObject, FontStyle.Bold, "EditorAPI_MinY_Button_Minus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnPlusMinY = builder.DrawButton(0.75f, 0.2f, 1f, 0.3f, UIBuilder.getSpriteByName("buttonPlus"), Color.grey, Color.grey, "+", gameObject, FontStyle.Bold, "EditorAPI_MinY_Button_Plus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnMinusMaxY = builder.DrawButton(0f, 0.1f, 0.25f, 0.2f, UIBuilder.getSpriteByName("buttonMinus"), Color.grey, Color.grey, "-", gameObject, FontStyle.Bold, "EditorAPI_MaxY_Button_Minus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnPlusMaxY = builder.DrawButton(0.75f, 0.1f, 1f, 0.2f, UIBuilder.getSpriteByName("buttonPlus"), Color.grey, Color.grey, "+", gameObject, FontStyle.Bold, "EditorAPI_MaxY_Button_Plus", 12, TextAnchor.MiddleCenter, Color.black);
		
		// Each delegate reads the field, such as minX, when it is clicked. Whatever InputField the
		// field holds at that moment is the one that gets changed.
		btnMinusMinX.GetComponent<Button>().onClick.AddListener(delegate(){Minus(minX);});
		btnPlusMinX.GetComponent<Button>().onClick.AddListener(delegate(){Plus(minX);});
		btnMinusMaxX.GetComponent<Button>().onClick.AddListener(delegate(){Minus(maxX);});
		btnPlusMaxX.GetComponent<Button>().onClick.AddListener(delegate(){Plus(maxX);});
		btnMinusMinY.GetComponent<Button>().onClick.AddListener(delegate(){Minus(minY);});
		btnPlusMinY.GetComponent<Button>().onClick.AddListener(delegate(){Plus(minY);});
		btnMinusMaxY.GetComponent<Button>().onClick.AddListener(delegate(){Minus(maxY);});
		btnPlusMaxY.GetComponent<Button>().onClick.AddListener(delegate(){Plus(maxY);});
		
		GameObject btnStepMinus = builder.DrawButton(0f, 0f, 0.25f, 0.1f, UIBuilder.getSpriteByName("buttonMinus"), Color.grey, Color.grey, "-", gameObject, FontStyle.Bold, "EditorAPI_Step_Button_Minus", 12, TextAnchor.MiddleCenter, Color.black);
		GameObject btnStepPlus = builder.DrawButton(0.75f, 0f, 1f, 0.1f, UIBuilder.getSpriteByName("buttonPlus"), Color.grey, Color.grey, "+", gameObject, FontStyle.Bold, "EditorAPI_Step_Button_Plus", 12, TextAnchor.MiddleCenter, Color.black);
		btnStepMinus.GetComponent<Button>().onClick.AddListener(delegate(){StepMinus();});
		btnStepPlus.GetComponent<Button>().onClick.AddListener(delegate(){StepPlus();});
		
		// The step starts at its coarsest allowed value, 0.1, and stepIF shows that value.
		stepCount = 1;
		step = 0.1f;
		stepIF = builder.DrawInputField(0.25f, 0f, 0.75f, 0.1f, step.ToString(), "Step", Color.white, false, gameObject, null, "EditorAPI_Step_InputField", TextAnchor.MiddleCenter, 15).GetComponent<InputField>();
	}
	
	/// <summary>
	/// Makes the step ten times finer. For example, stepCount 1 becomes 2, so step becomes 1/100 =
	/// 0.01. There is no lower limit.
	/// </summary>
	public void StepMinus(){
		stepCount++;
		step = 1/Mathf.Pow(10, stepCount);
		stepIF.text = step.ToString();
	}
	
	/// <summary>
	/// A stepCount of 1 is the floor, so the step never grows above 0.1.
	/// </summary>
	public void StepPlus(){
		if(stepCount == 1)
			return;
		
		stepCount--;
		step = 1f/Mathf.Pow(10, stepCount);
		stepIF.text = step.ToString();
	}
	
	/// <summary>
	/// Subtracts step and clamps the result to 0..1. For example, "0.05" minus 0.1 gives -0.05,
	/// which is stored as 0. A null field does nothing. Apply then re-reads all four fields, not
	/// only this one.
	/// </summary>
	public void Minus(InputField currentInputField){
		if(currentInputField != null){
			float f = float.Parse(currentInputField.text);
			f -= step;
			if(f < 0f)
				f = 0f; 
			else if(f > 1f)
				f = 1f;
			currentInputField.text = f.ToString();
			Apply();
		}
	}
	
	/// <summary>
	/// Adds step and clamps the result to 0..1. For example, "0.95" plus 0.1 gives 1.05, which is
	/// stored as 1.
	/// </summary>
	public void Plus(InputField currentInputField){
		if(currentInputField != null){
			float f = float.Parse(currentInputField.text);
			f += step;
			if(f < 0f)
				f = 0f; 
			else if(f > 1f)
				f = 1f;
			currentInputField.text = f.ToString();
			Apply();
		}
	}
	
	/// <summary>
	/// Empties the scroll list and fills it again with one row per RectTransform returned for the
	/// canvas. That includes the canvas's own RectTransform. Each row takes 0.06666667 (one
	/// fifteenth) of the view height.
	/// </summary>
	private void InitialElementsCanvas(){
		Scroll.Clear(false);
		arrayObject = new List<EditorAPIElement>();
		RectTransform[] arrayRTransforms = builder.canvas.GetComponentsInChildren<RectTransform>();
		foreach(RectTransform rTran in arrayRTransforms){
			GameObject eLine = builder.DrawImage(0f, 0f, 1f, 1f, null, null, new Color(0f, 0f, 0f, 0f), false, "EditorAPI_PanelsObject_Line_Panel", false, false);
			EditorAPIElement buttonEditorAPI = eLine.AddComponent<EditorAPIElement>();
			buttonEditorAPI.Initial(this, rTran);
			Scroll.AddElement(eLine, 1f, 0.06666667f, -1, false);
			arrayObject.Add(buttonEditorAPI);
		}
	}
	
	/// <summary>
	/// SetAsLastSibling draws the panel above its siblings. The list is rebuilt on every call, so
	/// it matches the hierarchy at that moment.
	/// </summary>
	public void Show(){
		SetActive(true);
		transform.SetAsLastSibling();
		InitialElementsCanvas();
	}
	
	public void SetActive(bool active){
		gameObject.SetActive(active);
	}
	
	/// <summary>
	/// Calls Reset on every row from the last Show. A NullReferenceException occurs if Show has
	/// never run.
	/// </summary>
	public void ResetObjects(){
		foreach(EditorAPIElement eae in arrayObject){
			eae.Reset();
		}
	}
	
	/// <summary>
	/// Copies the anchors into the four fields without calling Apply, so the transform does not
	/// change until a plus or minus button is used.
	/// </summary>
	public void SelectedElements(RectTransform currentRectTransform){
		currentObject = currentRectTransform;
		minX.text = currentObject.anchorMin.x.ToString();
		maxX.text = currentObject.anchorMax.x.ToString();
		minY.text = currentObject.anchorMin.y.ToString();
		maxY.text = currentObject.anchorMax.y.ToString();
	}
	
	public void Update(){}
	
	/// <summary>
	/// Parses all four fields on every call. The x values go to anchorMin.x and anchorMax.x, the y
	/// values to the y components. No check here keeps the minimum values below the maximum values.
	/// </summary>
	public void Apply(){
		float minFX = float.Parse(minX.text);
		float maxFX = float.Parse(maxX.text);
		float minFY = float.Parse(minY.text);
		float maxFY = float.Parse(maxY.text);
		UIBuilder.SetAnchorsAndStretchElem(currentObject, new Vector2(minFX, minFY), new Vector2(maxFX, maxFY));
	}
}
