/*
 * Runs a set of slide popups, keyed by index in slides, under one shared parent object, buildGO.
 * Initial links every PopupScript to this controller and adds a skip button that calls Close. When
 * eventsSlides is set, Initial also subscribes one handler per event on GamePlayState.bufferState,
 * and each handler shows buildGO and plays the slide mapped to that event. Play closes everything
 * and starts at startIndexSlide. Close hides every panel, and after a first show it hands off once
 * to nextScripts.
 */
using Assets.Scripts.UIScripte.PopupWindows;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Font = UnityEngine.Font;
using Image = UnityEngine.UI.Image;
using Random = System.Random;
using Text = UnityEngine.UI.Text;

public class ControllerScripts
{
    public static ControllerScripts instance;

    public Dictionary<int, PopupScript> slides;

    /// <summary>
    /// Holds each subscribed delegate so the same instance can be passed to Unsubscribe later.
    /// </summary>
    public Dictionary<keyEvents, System.Delegate> delegatesSlides;
    public Dictionary<keyEvents, int> eventsSlides;

    GameObject buildGO;

    [NonSerialized]
    public UIGamePlay ui;

    GameObject skipButton;

    ControllerScripts nextScripts;
    public int startIndexSlide;

    public static float xMin_Finger, yMin_Finger, xMax_Finger, yMax_Finger;
    /// <summary>
    /// True only between a Play(true) call and the next Close, and it makes that Close start
    /// nextScripts exactly once.
    /// </summary>
    bool isFirstShow;

    public void Initial(UIGamePlay ui, GameObject buildGO, Color colorDialog, ControllerScripts nextScripts = null)
    {
        this.ui = ui;

        ControllerScripts.instance = this;
        this.buildGO = buildGO;
        this.nextScripts = nextScripts;

        foreach (var popup in slides)
        {
            popup.Value.Initial(ui.UIBuilderCur, this, buildGO, colorDialog);
        }

        skipButton = UIBuilder.GetInstance.DrawButton(0.05f, 0.15f, 0.15f, 0.2f, null, UIBuilder.orange, Color.grey, "Пропустить", buildGO,
            FontStyle.Normal, "Slides_ButtonSkip", 22, TextAnchor.MiddleCenter);

        skipButton.GetComponent<Button>().onClick.AddListener(() => Close());

        if (eventsSlides != null) //редерим контроллер только при существовании списка ивент, иначе контроллер помогает только другому контроллеру
        {
            delegatesSlides = new Dictionary<keyEvents, System.Delegate>();
            foreach (KeyValuePair<keyEvents, int> currentEvent in eventsSlides)
            {
                // The lambda captures this iteration's pair, and slides is indexed only when the
                // event fires, so a slide index missing from slides throws then rather than here.
                System.Delegate del = new MethodContainer((System.Object data) =>
                {
                    buildGO.SetActive(true);
                    slides[currentEvent.Value].Play();
                });
                GamePlayState.bufferState.Subscribe(currentEvent.Key, del);
                delegatesSlides.Add(currentEvent.Key, del);
            }
            GamePlayState.bufferState.Subscribe(keyEvents.on_UnsubscribeAllView, new MethodContainer(UnSubscribes));
        }
    }

    void UnSubscribes(System.Object value = null)
    {
        if (eventsSlides != null)
            foreach (KeyValuePair<keyEvents, int> _event in eventsSlides)
            {
                keyEvents eventToClear = _event.Key;
                // Events already removed by UnSubscribeTo have no entry here and are skipped.
                if (delegatesSlides.ContainsKey(eventToClear))
                {
                    System.Delegate del = delegatesSlides[eventToClear];
                    GamePlayState.bufferState.Unsubscribe(eventToClear, ref del);
                }
            }
    }

    public void UnSubscribeTo(keyEvents _event)
    {
        if (eventsSlides != null)
            foreach (KeyValuePair<keyEvents, int> _eventfor in eventsSlides)
            {
                if (_eventfor.Key == _event){
                    System.Delegate del = delegatesSlides[_event];
                    GamePlayState.bufferState.Unsubscribe(_event, ref del);
                    delegatesSlides.Remove(_event);
                    break;
                }
            }
    }

    public void StartSlide(int index)
    {
        // An index of -1 means there is no slide to show, so the whole set is closed instead.
        if (index != -1)
        {
            buildGO.SetActive(true);
            slides[index].Play();
        }
        else
            Close();
    }

    public void Close()
    {
        foreach (var popup in slides)
        {
            popup.Value.mainPanel.SetActive(false);
        }
        buildGO.SetActive(false);
        if (isFirstShow)
        {
            if (nextScripts != null)
            {
                nextScripts.Play();
            }
            isFirstShow = false;
        }
    }

    public void Play(bool isFirstShow = false)
    {
        // Close runs before isFirstShow is overwritten, so a pending first show still chains to
        // nextScripts.
        Close();
        GameManager.slidesParent.SetActive(true);

        this.isFirstShow = isFirstShow;
        StartSlide(startIndexSlide);
    }

}
