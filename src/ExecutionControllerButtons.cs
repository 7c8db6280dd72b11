/*
 * Builds and drives the gameplay execution controls: a start/pause/continue button, a step button
 * and a reset button, each drawn through UIBuilder with an icon child. Initial must run before any
 * click handler, because it stores the event keys and creates the buttons and icons that the other
 * methods recolor. Clicks publish the stored keyEvents to ui.buffer. The buffer's reset, pause and
 * stop notifications call back into Reset, SetStepByStepButton and StopExecuton to bring the
 * visuals back in line. Two fields are shared by all of these: currentType, which decides what the
 * next start click means, and isStepByStep, which gates the step button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контроллер кнопок исполнений для Геймпея
/// </summary>
public class ExecutionControllerButtons : MonoBehaviour
{
    /// <summary>
    /// The three meanings of a start click: start launches a run, pause pauses a running one, and
    /// Continue resumes a paused one. Because start is the default value, the first click launches
    /// a run even before Reset has been called.
    /// </summary>
    private enum TypeClickEvent
    {
        start,
        pause,
        Continue,
    }

    //UI
    private Button buttonStart;
    private GameObject playIconGO;
    private Button buttonStartStepByStep;
    private GameObject stepIconGO;
    private Button buttonReset;
    private GameObject stopIconGO;
    private GameObject pauseIconGO;

    /// <summary>
    /// Changed by clicks, by the buffer callbacks and by Reset, and read only by OnClickStart to
    /// choose its branch.
    /// </summary>
    private TypeClickEvent currentType;

    /// <summary>
    /// Event keys supplied by Initial and published to ui.buffer with a null payload. This class
    /// never inspects their values.
    /// </summary>
    private keyEvents startEvent;
    private keyEvents resetEvent;
    private keyEvents stepEvent;
    private keyEvents pauseEvent;
    private keyEvents continueEvent;

    private UIGamePlay ui;

    /// <summary>
    /// While false, OnClickStartStepByStep ignores clicks. Only starting or resuming a continuous
    /// run sets it false; every other handler sets it back to true.
    /// </summary>
    private bool isStepByStep;

    /// <summary>
    /// Устанавливаем нужные параметры
    /// </summary>
    public void Initial(UIGamePlay ui, keyEvents startEvent, keyEvents resetEvent, keyEvents stepEvent, keyEvents pauseEvent, keyEvents continueEvent)
    {
        this.ui = ui;
        this.startEvent = startEvent;
        this.resetEvent = resetEvent;
        this.stepEvent = stepEvent;
        this.pauseEvent = pauseEvent;
        this.continueEvent = continueEvent;

        // The three buttons get identical anchor values under this object and differ only in color
        // and name.
        this.buttonStart = UIBuilder.GetInstance.DrawButton(0.5062702f, 0.005f, 0.7360001f, 0.1683249f, null, Color.green, Color.grey, string.Empty, this.gameObject, FontStyle.Normal, "GamePlay_StartButton", 14, TextAnchor.MiddleCenter, default(Color)).GetComponent<Button>();
        this.buttonReset = UIBuilder.GetInstance.DrawButton(0.5062702f, 0.005f, 0.7360001f, 0.1683249f, null, Color.red, Color.grey, string.Empty, this.gameObject, FontStyle.Normal, "GamePlay_ResetButton", 14, TextAnchor.MiddleCenter, default(Color)).GetComponent<Button>();
        this.buttonStartStepByStep = UIBuilder.GetInstance.DrawButton(0.5062702f, 0.005f, 0.7360001f, 0.1683249f, null, UIBuilder.getColorRGB(0, 220, 255, 255), Color.grey, string.Empty, this.gameObject, FontStyle.Normal, "GamePlay_StartButtonByStep", 14, TextAnchor.MiddleCenter, default(Color)).GetComponent<Button>();

        this.buttonStart.onClick.AddListener(() => { OnClickStart(); });
        this.buttonReset.onClick.AddListener(() => { OnClickReset(); });
        this.buttonStartStepByStep.onClick.AddListener(() => { OnClickStartStepByStep(); });

        // The play and pause icons share buttonStart, and the handlers keep one of them active to
        // show what the next start click will do.
        this.playIconGO = UIBuilder.GetInstance.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, UIBuilder.getSpriteByName("play"), this.buttonStart.gameObject, Color.white, true, "GamePlay_StartButton_Icon_Play", true, false);
        this.stopIconGO = UIBuilder.GetInstance.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, UIBuilder.getSpriteByName("stop"), this.buttonReset.gameObject, Color.white, true, "GamePlay_StartButton_Icon_Stop", true, false);
        this.pauseIconGO = UIBuilder.GetInstance.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, UIBuilder.getSpriteByName("Pause"), this.buttonStart.gameObject, Color.white, true, "GamePlay_StartButton_Icon_Pause", true, false);
        this.stepIconGO = UIBuilder.GetInstance.DrawImage(0.25f, 0.25f, 0.75f, 0.75f, UIBuilder.getSpriteByName("stepByStep"), this.buttonStartStepByStep.gameObject, Color.white, true, "GamePlay_StartButton_Icon_StepByStep", true, false);

        // Stepping is allowed from the start, so the first action can be either a step or a full
        // run.
        isStepByStep = true;

        // These subscriptions let the execution side drive the buttons. An interface reset
        // restores the defaults, a pause switches to Continue with the play icon, and a stop greys
        // out start and step.
        ui.buffer.Subscribe(keyEvents.on_GamePlay_View_ResetInterface, new MethodContainer(Reset));
        ui.buffer.Subscribe(keyEvents.on_GamePlay_PauseExecution, new MethodContainer(SetStepByStepButton));
        ui.buffer.Subscribe(keyEvents.on_GamePlay_StopExecution, new MethodContainer(StopExecuton));

    }

    /// <summary>
    /// Greys the start and step buttons but leaves currentType unchanged, so a later start click in
    /// pause or Continue falls through to OnClickReset once IsBeginExecution is false. isStepByStep
    /// stays true, so the grey step button still accepts clicks.
    /// </summary>
    private void StopExecuton(object value)
    {
        SetColorButton(buttonStartStepByStep, Color.grey);
        SetColorButton(buttonStart, Color.grey);

        isStepByStep = true;
    }


    /// <summary>
    /// Sets currentType to Continue so that the next start click resumes rather than relaunches. It
    /// also restores the step button's color and swaps the pause icon for play.
    /// </summary>
    private void SetStepByStepButton(object value)
    {
        SetColorButton(buttonStartStepByStep, UIBuilder.getColorRGB(0, 220, 255, 255));
        isStepByStep = true;
        currentType = TypeClickEvent.Continue;

        SetColorButton(buttonStart, Color.green);
        this.pauseIconGO.SetActive(false);
        this.playIconGO.SetActive(true);
    }

    /// <summary>
    /// Button.colors is a ColorBlock struct, so it is copied, edited and assigned back. Giving
    /// normal, highlighted and pressed the same color stops the tint from changing on hover or
    /// press; the disabled color is left as it was.
    /// </summary>
    private void SetColorButton(Button button, Color color)
    {
        var colors = button.colors;
        colors.normalColor = color;
        colors.highlightedColor = color;
        colors.pressedColor = color;
        button.colors = colors;
    }

    /// <summary>
    /// Нажатие на кнопку "Пошаговое выполнение"
    /// </summary>
    public void OnClickStartStepByStep()
    {
        // Ignored while a continuous run is going, because starting or resuming clears
        // isStepByStep.
        if (isStepByStep)
        {
            if (!ExecutionController.IsBeginExecution)
            {
                // A fresh step run needs a non-empty program; if the program is empty, nothing is
                // published and no state changes.
                if (!ui.IsCheckProgrammIsEmpty())
                {
                    // When the fast-start flag is set,
                    // ManagerBreakPointAndFastStart.OnClickFastStart is called before the step
                    // event is published, in both branches.
                    if (ExecutionController.isFastStart)
                    {
                        ManagerBreakPointAndFastStart.OnClickFastStart();
                    }
                    ui.buffer.Notify(stepEvent, null);
                    this.isStepByStep = true;
                    SetColorButton(buttonReset, Color.red);
                    // Moving to Continue means a later start click resumes continuous execution
                    // instead of launching again. The red reset button shows that there is now a
                    // run to stop.
                    currentType = TypeClickEvent.Continue;
                }
            }
            else
            {
                // Once execution has begun, each click only publishes the step event again and
                // leaves the buttons as they are.
                if (ExecutionController.isFastStart)
                {
                    ManagerBreakPointAndFastStart.OnClickFastStart();
                }
                ui.buffer.Notify(stepEvent, null);
            }

        }
    }

    /// <summary>
    /// Нажатие на запуск/пауза
    /// </summary>
    public void OnClickStart()
    {
        // Example trace on a non-empty program: the first click moves start to pause and publishes
        // startEvent; a second click while running moves to Continue and publishes pauseEvent; a
        // third click moves back to pause and publishes continueEvent.
        switch (currentType)
        {
            case TypeClickEvent.start:
                // With an empty program the click is ignored and currentType stays start.
                if (!ui.IsCheckProgrammIsEmpty())
                {
                    currentType = TypeClickEvent.pause;
                    SetColorButton(buttonStart, UIBuilder.orange);
                    this.pauseIconGO.SetActive(true);
                    this.playIconGO.SetActive(false);
                    ui.buffer.Notify(startEvent, null);
                    this.isStepByStep = false;
                    SetColorButton(buttonStartStepByStep, Color.grey);
                    SetColorButton(buttonReset, Color.red);
                }

                break;
            case TypeClickEvent.pause:
                // If execution has already ended when pause is pressed, the click acts as a reset
                // instead.
                if (ExecutionController.IsBeginExecution)
                {
                    currentType = TypeClickEvent.Continue;
                    SetColorButton(buttonStart, Color.green);
                    this.pauseIconGO.SetActive(false);
                    this.playIconGO.SetActive(true);
                    ui.buffer.Notify(pauseEvent, null);
                }
                else
                {
                    OnClickReset();
                }


                break;


            // Resuming greys the step button and disables stepping, just as starting does, but it
            // leaves the reset button's color alone.
            case TypeClickEvent.Continue:
                if (ExecutionController.IsBeginExecution)
                {
                    currentType = TypeClickEvent.pause;
                    SetColorButton(buttonStart, UIBuilder.orange);
                    this.pauseIconGO.SetActive(true);
                    this.playIconGO.SetActive(false);
                    ui.buffer.Notify(continueEvent, null);
                    this.isStepByStep = false;
                    SetColorButton(buttonStartStepByStep, Color.grey);
                }
                else
                {
                    OnClickReset();
                }


                break;


            default:
                break;
        }
    }

    /// <summary>
    /// Нажатие на Стоп/сброс исполнения
    /// </summary>
    public void OnClickReset()
    {
        // The buttons are restored to their start state locally first, and then resetEvent is
        // published for the rest of the game.
        Reset();
        ui.buffer.Notify(resetEvent, null);
    }

    /// <summary>
    /// Сброс кнопок
    /// </summary>
    /// <param name="value"></param>
    public void Reset(object value = null)
    {
        // The value argument is ignored. It is optional so that Reset can serve both as a
        // MethodContainer callback and as a direct call. The grey reset button shows there is
        // nothing to stop.
        currentType = TypeClickEvent.start;
        SetColorButton(buttonStart, Color.green);
        SetColorButton(buttonStartStepByStep, UIBuilder.getColorRGB(0, 220, 255, 255));
        SetColorButton(buttonReset, Color.grey);
        this.pauseIconGO.SetActive(false);
        this.playIconGO.SetActive(true);
        this.isStepByStep = true;
    }




}
