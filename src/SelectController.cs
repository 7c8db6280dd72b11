/*
 * Slider entry control. Initial sets up a click-output UIController and stores the entry's index.
 * OnClick logs the key and index, then notifies the buffer with that index.
 */
using NLog;
using UnityEngine;
using NLog;


public class SelectController : UIController {


    //  номер в слайдере, который вернётся при отработке события
    private int numberInSlider;
    private readonly NLog.Logger _log = LoggerFactory.GetLogger(typeof(SelectController).Name);

    public void Initial(ref IBuffer buffer, int numberInSlider, keyEvents paramsTCO = keyEvents.none)
    {
        Initial(ref buffer, TypeChangeInput.none, "", TypeChangeOutput.Click, paramsTCO);
        this.numberInSlider = numberInSlider;
    }

    public override void OnClick()
    {
        _log.sbDebug($"{onClickKey.ToString()} : {numberInSlider}");
        buffer.Notify(onClickKey, numberInSlider);

    }

}
