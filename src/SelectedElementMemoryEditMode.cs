/*
 * One clickable option in the memory edit mode selector. Initial stores the mode and the parent,
 * makes the image sliced and shows the default color. On click, the parent resets every option,
 * records this mode and switches gun mode, and only then does this option take selectedColor, so
 * the reset does not erase the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedElementMemoryEditMode : UIController
{
    public MemoryEditMode curElement;

    public Color defaultColor;
    public Color selectedColor;

    public Image mainImage;

    private SelectedMemoryEditMode mainController;
    private keyEvents paramsTCI;
    private bool active;

    public int id;

    public void Initial(ref IBuffer buffer, MemoryEditMode curElement, ref SelectedMemoryEditMode mainController, Image mainImage, Color defaultColor, Color selectedColor)
    {
        this.curElement = curElement;
        this.mainController = mainController;

        base.Initial(ref buffer, TypeChangeInput.none, string.Empty, TypeChangeOutput.Click, keyEvents.none);

        this.defaultColor = defaultColor;
        this.selectedColor = selectedColor;

        this.mainImage = mainImage;
        this.mainImage.type = Image.Type.Sliced;

        ResetSprite();
    }

    public override void OnClick()
    {
        mainController.NotifyYouPress(this.curElement);
        Select();
    }

    public void ResetSprite()
    {
        this.mainImage.color = defaultColor;
    }

    public void Select()
    {
        this.mainImage.color = selectedColor;
    }
}
