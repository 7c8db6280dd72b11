/*
 * One clickable option in the cell insert mode selector. Initial stores the mode and the parent,
 * switches the image to sliced drawing and shows the default color. On click, the parent first
 * resets every option and records this mode, and only then does this option take selectedColor, so
 * the parent's reset cannot undo the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedCellInsertModeElement : UIController
{
    public CellInsertMode curElement;

    public Color defaultColor;
    public Color selectedColor;

    public Image mainImage;

    private SelectedCellInsertMode mainController;
    private keyEvents paramsTCI;
    private bool active;
    
    public int id;

    public void Initial(ref IBuffer buffer, CellInsertMode curElement, ref SelectedCellInsertMode mainController, Image mainImage, Color defaultColor, Color selectedColor)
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
