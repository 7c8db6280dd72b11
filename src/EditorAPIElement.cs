/*
 * One row in the scene edit panel list for a scene object. It draws a black background with the
 * object's name in white. On click it asks EditorAPI to reset the rows and select the object,
 * inverts the row colors and puts a translucent black image over the object itself. Reset restores
 * the colors and removes that image.
 */
using UnityEngine;
using UnityEngine.UI;

// Class for each object on the scene edit panel 
public class EditorAPIElement : UIController
{
    private Image background;
    private Button button;
    private RectTransform currentData;
    private EditorAPI mainController;
    private Image targetImage;
    private Text textGO;

    /// <summary>
    /// Must run once before use, since the drawn background and text are created here and used by
    /// Reset and OnClick.
    /// </summary>
    public void Initial(EditorAPI mainController, RectTransform currentData)
    {
        // This gameObject reports clicks
        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);
        this.mainController = mainController;
        this.currentData = currentData;

        // Black background draw
        background = mainController.builder.DrawImage(0f, 0f, 1f, 1f, null, gameObject,
            Color.black,
            false, "EditorAPI_PanelsObject_Line_Background").GetComponent<Image>();

        // Object name draw
        textGO = mainController.builder.DrawText(0.05f, 0f, 1f, 1f, currentData.gameObject.name, gameObject,
            "Untagged", Color.white, FontStyle.Normal, "EditorAPI_PanelsObject_Line_Text", 14, TextAnchor.MiddleLeft)
            .GetComponent<Text>();
    }

    // Reset this element on the edit panel list
    public void Reset()
    {
        textGO.color = Color.white;
        background.color = Color.black;
        // Only present after a click; the check lets Reset run on rows that were never selected.
        if (targetImage != null) Destroy(targetImage);
    }

    // On click reset other elements and select this one
    public override void OnClick()
    {
        mainController.ResetObjects();
        mainController.SelectedElements(currentData);
        // Inverts the colors set in Reset to mark this row as selected.
        textGO.color = Color.black;
        background.color = Color.white;
        // Semi-transparent image over the selected gameObject
        targetImage = mainController.builder.DrawImage(0f, 0f, 1f, 1f, null, currentData.gameObject,
            new Color(0f, 0f, 0f, 0.4f),
            false).GetComponent<Image>();
    }
}
