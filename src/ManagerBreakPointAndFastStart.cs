/*
 * Draws two buttons and keeps their modes in static fields: the break-point button toggles
 * isActiveSetBreakPoint, and the fast-start button toggles ExecutionController.isFastStart, but
 * only while activate is true. Red and green mark an idle mode, white an active one, and
 * DeActivate greys both. Initial must run first, since the static buttons are created there, and
 * it subscribes Reset to the level-show event so each shown level starts with both modes off.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

#region buildPlaceOfStartAndPlaceOfMenu
public class ManagerBreakPointAndFastStart : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set by Initial and Activate, cleared by DeActivate; while false, fast start cannot toggle
    /// and Reset leaves the grey colours alone.
    /// </summary>
    private static bool activate;
    public static bool isActiveSetBreakPoint;

    public static UIMemoryCell currentCellBreakPoint;

    static UnityEngine.UI.Button buttonBreakPoint;
    static UnityEngine.UI.Button buttonFastStart;


    public void DeActivate()
    {

        UIBuilder.SetColorButton(buttonBreakPoint, UIBuilder.middleGrey);
        UIBuilder.SetColorButton(buttonFastStart, UIBuilder.middleGrey);
        activate = false;
    }

    public void Activate()
    {
        UIBuilder.SetColorButton(buttonBreakPoint, UnityEngine.Color.red);
        UIBuilder.SetColorButton(buttonFastStart, UnityEngine.Color.green);
        activate = true;
    }

    public void Initial()
    {
        buttonBreakPoint = UIBuilder.GetInstance.DrawButton(0.05386663f, 0.5100806f, 0.9561759f, 0.9720158f, null,
            UnityEngine.Color.red, UIBuilder.darkGrey, "Точка остановки", this.gameObject,
            UnityEngine.FontStyle.Normal, "GamePlay_Button_BreakPoint", 14, UnityEngine.TextAnchor.MiddleCenter, default(UnityEngine.Color)).GetComponent<UnityEngine.UI.Button>();
        buttonBreakPoint.onClick.AddListener(delegate () { OnClickBreakPoint(); });



        buttonFastStart = UIBuilder.GetInstance.DrawButton(0.0f, 0f, 0.5f, 1f, null,
            UnityEngine.Color.green, UIBuilder.darkGrey, "Быстрый старт", this.gameObject,
            UnityEngine.FontStyle.Normal, "GamePlay_Button_FastStart", 14, UnityEngine.TextAnchor.MiddleCenter, default(UnityEngine.Color)).GetComponent<UnityEngine.UI.Button>();
        buttonFastStart.onClick.AddListener(delegate () { OnClickFastStart(); });
        // Both modes start off, and the break-point button is drawn non-interactable.
        buttonBreakPoint.interactable = false;
        activate = true;
        isActiveSetBreakPoint = false;

        GamePlayState.bufferState.Subscribe(keyEvents.on_GamePlay_View_ShowLevel, Reset);
    }



    /// <summary>
    /// Clears both modes and the chosen cell, restoring the idle colours only while activate is
    /// true.
    /// </summary>
    void Reset(object value)
    {
        isActiveSetBreakPoint = false;
        currentCellBreakPoint = null;
        ExecutionController.isFastStart = false;
        if (activate)
        {
            UIBuilder.SetColorButton(buttonBreakPoint, UnityEngine.Color.red);
            UIBuilder.SetColorButton(buttonFastStart, UnityEngine.Color.green);
        }
    }

    #region methods

    static void OnClickBreakPoint()
    {
       
        if (isActiveSetBreakPoint)
        {
            isActiveSetBreakPoint = false;
            UIBuilder.SetColorButton(buttonBreakPoint, UnityEngine.Color.red);
        }
        else
        {
            isActiveSetBreakPoint = true;
            UIBuilder.SetColorButton(buttonBreakPoint, UnityEngine.Color.white);
        }
    }

    /// <summary>
    /// Stores the cell and then toggles the mode, so with the mode on this turns it off and the
    /// button red.
    /// </summary>
    public static void SetCurrentCellBreakPoint(UIMemoryCell cell)
    {
        currentCellBreakPoint = cell;
        OnClickBreakPoint();
    }

    /// <summary>
    /// Does nothing while deactivated; otherwise flips isFastStart, with white showing it on and
    /// green off.
    /// </summary>
    public static void OnClickFastStart()
    {
        if (activate)
        {
            if (ExecutionController.isFastStart)
            {
                ExecutionController.isFastStart = false;
                UIBuilder.SetColorButton(buttonFastStart, UnityEngine.Color.green);
            }

            else
            {
                ExecutionController.isFastStart = true;
                UIBuilder.SetColorButton(buttonFastStart, UnityEngine.Color.white);
            }
        }
    }

    #endregion
}
#endregion
