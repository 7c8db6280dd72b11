/*
 * One row of the code view: a transparent background image under left-aligned text in the
 * builder's code font, plus a type and function and command indices that say which part of the
 * program the row shows. Initial creates the image and text, so it must run before SetLine,
 * SetText, GetCurrentText or SetColorBackground. ParametrLine carries a row's content from the
 * code view to the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CodeLineController : MonoBehaviour {

    Image background;
    public int indexFunction;
    public int indexCommand;

    Text text;

    /// <summary>
    /// ShowPosition highlights only rows of type _function; blank pool rows carry none.
    /// </summary>
    public TypeLine typeLine;

    public enum TypeLine
    {
        none,
        _class,
        _function
    }

    UIGamePlay ui;

    UIBuilder builder { get { return ui.UIBuilderCur; } }

    public void SetColorBackground(Color newColor)
    {
        background.color = newColor;
    }

    public void Initial(UIGamePlay ui, ParametrLine line)
    {
        this.ui = ui;
        InitialElements();
        SetLine(line._typeLine, line.text, line.indexFunction, line.indexCommand);
    }

    private void InitialElements()
    {
        background = builder.DrawImage(0f, 0f, 1f, 1f, null, gameObject, new Color(0f, 0f, 0f, 0f), false, "GamePlay_CodeController_Line_Background").GetComponent<UnityEngine.UI.Image>();
        text = builder.DrawText(0.02f, 0f, 1f, 1f, string.Empty, this.gameObject, "Untagged", Color.white, FontStyle.Normal, "GamePlay_CodeController_Line_Text", 14, TextAnchor.MiddleLeft).GetComponent<UnityEngine.UI.Text>();
        text.font = builder.codeFont;
    }

    #region External/Public

    /// <summary>
    /// Same effect as the public overload, with the text set through SetText; within this class
    /// only Initial calls it.
    /// </summary>
    private void SetLine(TypeLine _typeLine, string text, int indexFunction = -1, int indexCommand = -1)
    {
        typeLine = _typeLine;
        SetText(text);
        this.indexCommand = indexCommand;
        this.indexFunction = indexFunction;
    }

    public void SetLine(ParametrLine line)
    {
        typeLine = line._typeLine;
        indexCommand = line.indexCommand;
        indexFunction = line.indexFunction;
        text.text = line.text;
    }

    public string GetCurrentText()
    {
        return text.text;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public bool IsNecessary(int funcID, int commandID)
    {
        // True only when both the function index and the command index match.
        return (indexFunction == funcID && indexCommand == commandID);
    }

    public void ResetColor()
    {
        // Fully transparent black restores the unhighlighted look that InitialElements sets up.
        SetColorBackground(new Color(0f, 0f, 0f, 0f));
    }
    #endregion

    /// <summary>
    /// Plain data holder whose fields are public and written directly; both indices default to -1
    /// when not given.
    /// </summary>
    public class ParametrLine
    {
        public TypeLine _typeLine;
        public string text;
        public int indexFunction;
        public int indexCommand;

        public ParametrLine()
        {

        }

        public ParametrLine(TypeLine _typeLine, string text, int indexFunction = -1, int indexCommand = -1)
        {
            this._typeLine = _typeLine;
            this.text = text;
            this.indexFunction = indexFunction;
            this.indexCommand = indexCommand;
        }
    }
}
