/*
 * Unity editor panel for a list of popup slides, used for help or for a scenario: it loads a
 * ControllerScripts object into a scroll view, lets the user edit the selected slide through
 * dropdowns and input fields, and writes the result back on Close. Initial must run first, since
 * it sets the static instance, frees the id pool, reads the target-object file and rebuilds the
 * list. Selection lives in static members of ElementScrollHelpSlide, and each Refresh handler
 * writes one widget value straight into currentSlide without a null check, so a slide must be
 * selected before they run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HelpSlidesController : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private Button addButton;
    [SerializeField]
    private Button deleteButton;
    [SerializeField]
    private Button saveButton;
    [SerializeField]
    private Dropdown rotateDropdown;
    [SerializeField]
    private Dropdown typeSlideDropdown;
    [SerializeField]
    private Dropdown nextSlide;
    [SerializeField]
    private Dropdown targetObject;
    [SerializeField]
    private Text titleTargetObject;
    [SerializeField]
    private InputField dialogText;
    [SerializeField]
    private InputField dialogTextMobile;

    public static HelpSlidesController instance;

    /// <summary>
    /// Maps each slide id to true while it is free and false once a slide holds it.
    /// </summary>
    public Dictionary<int, bool> ids;
    public ControllerScripts controllerScripts;

    /// <summary>
    /// Decides whether Close stores the result as scenarioScripts or helpScripts.
    /// </summary>
    private bool isScenario;

    public InputField eventSlides;

    /// <summary>
    /// Maps display names, which are the targetObject option texts, to the exitArea values stored
    /// on slides.
    /// </summary>
    private Dictionary<string, string> dictionaryTargetObject;
    public Dropdown DDButtonMouseClick;

    public void InitialHelp()
    {
        ControllerScripts controllerScripts = Constructor.MainControllerConstructor.helpScripts;
        isScenario = false;
        Initial(controllerScripts);
    }
    public void InitialScenario()
    {
        ControllerScripts controllerScripts = Constructor.MainControllerConstructor.scenarioScripts;
        isScenario = true;
        Initial(controllerScripts);
    }
    public void Initial(ControllerScripts helpScripts)
    {
        instance = this;
        ids = new Dictionary<int, bool>();
        // Every id from 1 to 1000 starts free; loaded slides then claim theirs.
        for (int i = 1000; i >= 1; i--)
        {
            ids.Add(i, true);
        }
        ElementScrollHelpSlide.DeleteAll();
        InitialDictionaryTargetObject();

        if (helpScripts != null)
        {
            foreach (KeyValuePair<int, PopupScript> pair in helpScripts.slides)
            {
                // The dictionary key overrides the slide's own id, so the element, the ids pool
                // and the saved dictionary agree.
                pair.Value.id = pair.Key;
                AddSlide(pair.Value);
                ids[pair.Value.id] = false;
            }
        }
        // Runs after the ids are claimed, so the next-slide dropdown lists the loaded slides.
        RefreshDropDownNextSlide();

        eventSlides.text = string.Empty;
        if (helpScripts != null)
        {
            // For example, two entries a→2 and b→5 become the text "a:2,b:5", the same format
            // GetControllerScripts parses.
            int index = 0;
            foreach (KeyValuePair<keyEvents, int> pair in helpScripts.eventsSlides)
            {
                if (index != 0)
                {
                    eventSlides.text += ",";
                }
                eventSlides.text += pair.Key.ToString() + ":" + pair.Value;
                index++;
            }
        }

        titleTargetObject.gameObject.SetActive(false);
    }

    public void AddSlide(PopupScript slide)
    {
        // Instantiates the ElementHelpScripts prefab from Resources, binds it to the slide, then
        // places it in the scroll view.
        GameObject HelpSlide = Instantiate(Resources.Load("ElementHelpScripts"), Vector3.zero, Quaternion.identity) as GameObject;
        HelpSlide.GetComponent<ElementScrollHelpSlide>().Initial(slide);
        Constructor.MainControllerConstructor.AddElementInScrollView(scroll, HelpSlide, 1f, 0.1f);
    }

    private PopupScript CurrentSelectedSlide { get { return ElementScrollHelpSlide.currentSlide; } }

    public void DeleteSlide()
    {
        if (ElementScrollHelpSlide.currentElement != null)
        {
            Constructor.MainControllerConstructor.ClearElementScrollView(scroll, ElementScrollHelpSlide.currentElement.gameObject);

            // Releasing the id lets NewSlide reuse it, and removing the slide from allObject keeps
            // it out of GetControllerScripts.
            ids[CurrentSelectedSlide.id] = true;
            ElementScrollHelpSlide.allObject.Remove(CurrentSelectedSlide);

            ElementScrollHelpSlide.currentElement = null;
        }
    }

    public void NewSlide()
    {
        PopupScript slide = new PopupScript();
        int id = 0;
        // Takes the lowest free id: with slides 1, 2 and 4 present it picks 3; if all 1000 are
        // taken, id stays 0.
        for (int i = 1; i <= 1000; i++)
        {
            if (ids[i])
            {
                id = i;
                ids[i] = false;
                break;
            }
        }

        slide.id = id;
        // With id 3 this gives the name "Slide 3" and the text "Slide 3: Text".
        slide.nameSlide = "Slide " + slide.id;
        slide.text = slide.nameSlide + ": Text";
        slide.fontSize = 22;
        slide.right = 0;
        slide.typeExit = PopupScript.TypeExit.all;
        slide.buttonClickMouse = PopupScript.ButtonsClickMouse.leftButton;
        slide.exitArea = string.Empty;
        slide.unsubscribeEvent = keyEvents.none;
        slide.locationPointer = PopupScript.LocationPointer.N;
        // -1 stands for no next slide and matches the first option of the next-slide dropdown.
        slide.nextSlide = -1;
        AddSlide(slide);
    }

    public void RefreshDropDownNextSlide()
    {
        // Options are "-1" followed by every id currently held by a slide.
        List<Dropdown.OptionData> IdList = new List<Dropdown.OptionData>();
        IdList.Add(new Dropdown.OptionData("-1"));
        nextSlide.ClearOptions();
        foreach (KeyValuePair<int, bool> pair in ids)
        {
            if (!pair.Value)
            {
                IdList.Add(new Dropdown.OptionData(pair.Key.ToString()));
            }
        }
        nextSlide.AddOptions(IdList);
    }

    public void ShowSlide()
    {
        // Rebuilt first so the next-slide lookup below sees the current ids.
        RefreshDropDownNextSlide();

        if (ElementScrollHelpSlide.currentElement != null)
        {
            dialogText.text = CurrentSelectedSlide.text;
            dialogTextMobile.text = CurrentSelectedSlide.textMobile;
            rotateDropdown.value = CurrentSelectedSlide.right;
            typeSlideDropdown.value = (int)CurrentSelectedSlide.typeExit;
            DDButtonMouseClick.value = (int)CurrentSelectedSlide.buttonClickMouse;

            // Matches by option text; if the slide's nextSlide is not listed, the dropdown keeps
            // its previous value.
            for (int i = 0; i < nextSlide.options.Count; i++)
            {
                if (nextSlide.options[i].text == CurrentSelectedSlide.nextSlide.ToString())
                {
                    nextSlide.value = i;
                    break;
                }
            }
            int index = 0;
            // The index is the position in the same dictionary enumeration that filled
            // targetObject, so it selects the option whose name maps to the slide's exitArea.
            foreach (KeyValuePair<string, string> pair in dictionaryTargetObject)
            {
                if (CurrentSelectedSlide.exitArea == pair.Value)
                {
                    targetObject.value = index;
                    break;
                }
                index ++;
            }
        }
    }

    public ControllerScripts GetControllerScripts()
    {
        ControllerScripts controllerScripts = null;
        // Returns null when allObject is null and also when it holds no slides.
        if (ElementScrollHelpSlide.allObject != null)
        {
            ControllerScripts newControllerScripts = new ControllerScripts();
            newControllerScripts.startIndexSlide = 1;
            newControllerScripts.slides = new Dictionary<int, PopupScript>();
            controllerScripts = newControllerScripts;

            if (ElementScrollHelpSlide.allObject.Count == 0)
            {
                return null;
            }

            foreach (KeyValuePair<PopupScript, ElementScrollHelpSlide> pair in ElementScrollHelpSlide.allObject)
            {
                controllerScripts.slides.Add(pair.Key.id, pair.Key);
            }

            controllerScripts.eventsSlides = new Dictionary<keyEvents, int>();
            string text = eventSlides.text;
            // Splits "a:2,b:5" into pairs; a pair whose name matches no keyEvents member is
            // skipped, and a missing or non-numeric id makes int.Parse throw.
            if (eventSlides != null && eventSlides.text != string.Empty)
            {
                string[] r_key = text.Split(new char[]{','});
                foreach (string s in r_key)
                {
                    string[] key = s.Split(new char[]{':'});
                    int index = 0;
                    foreach (var item in Enum.GetValues(typeof(keyEvents)))
                    {
                        if (item.ToString() == key[0])
                        {

                            // The position of the matching name within Enum.GetValues is cast back
                            // to keyEvents.
                            controllerScripts.eventsSlides.Add((keyEvents)index, int.Parse(key[1]));
                            break;
                        }
                        index++;
                    }
                }
            }
            // Delegates always start empty; they are not part of the edited data.
            controllerScripts.delegatesSlides = new Dictionary<keyEvents, Delegate>();
        }
        return controllerScripts;
    }

    public void RefreshDialogText()
    {
        CurrentSelectedSlide.text = dialogText.text;
    }
    public void RefreshDialogTextMobile()
    {
        CurrentSelectedSlide.textMobile = dialogTextMobile.text;
    }

    public void RefreshButtonMouseClick()
    {
        CurrentSelectedSlide.buttonClickMouse = (PopupScript.ButtonsClickMouse)DDButtonMouseClick.value;
    }

    public void RefreshTypeSlide()
    {
        CurrentSelectedSlide.typeExit = (PopupScript.TypeExit)typeSlideDropdown.value;
        targetObject.gameObject.SetActive(true);
        // The target-object title is shown only for exit types other than all.
        titleTargetObject.gameObject.SetActive(CurrentSelectedSlide.typeExit != PopupScript.TypeExit.all);
    }

    public void RefreshRotateDialog()
    {
        CurrentSelectedSlide.right = rotateDropdown.value;
    }

    public void RefreshNextSlide()
    {
        // Parses the selected option text back to an id, stores it on the slide and mirrors it on
        // the list element's label.
        int num = int.Parse(nextSlide.options[nextSlide.value].text);
        CurrentSelectedSlide.nextSlide = num;
        ElementScrollHelpSlide.currentElement.nextId.text = num.ToString();
    }

    public void RefreshTargetObject()
    {
        string key = targetObject.options[targetObject.value].text;
        // Translates the chosen display name into the exitArea value kept on the slide.
        CurrentSelectedSlide.exitArea = dictionaryTargetObject[key];
    }

    public static bool IsOpen
    {
        get
        {
            // True only while an instance set by Initial exists and its GameObject is active.
            return instance != null && instance.gameObject.active;
        }
    }
    public void Open()
    {
        gameObject.SetActive(true);
    }
    public void Close()
    {
        // Saves the edited slides to the field matching the mode Initial was started in; clearing
        // instance makes IsOpen false.
        if (isScenario)
        {
            Constructor.MainControllerConstructor.scenarioScripts = GetControllerScripts();
        }
        else
        {
            Constructor.MainControllerConstructor.helpScripts = GetControllerScripts();
        }
        instance = null;
        gameObject.SetActive(false);
    }

    private void InitialDictionaryTargetObject()
    {
        dictionaryTargetObject = new Dictionary<string, string>();

        // Each line is read as "name=value"; a line without '=' throws, and a repeated name throws
        // from Add.
        using (System.IO.StreamReader reader = new System.IO.StreamReader(Application.dataPath + "/DictinaryObjects.txt"))
        {
            while (!reader.EndOfStream)
            {
                string[] str = reader.ReadLine().Split('=');
                dictionaryTargetObject.Add(str[0], str[1]);
            }
        }
        // Option order follows this dictionary's enumeration, which ShowSlide relies on when
        // mapping exitArea to an index.
        List<Dropdown.OptionData> AllObects = new List<Dropdown.OptionData>();
        foreach (KeyValuePair<string, string> pair in dictionaryTargetObject)
        {

            AllObects.Add(new Dropdown.OptionData(pair.Key));
        }
        targetObject.AddOptions(AllObects);
    }
}
