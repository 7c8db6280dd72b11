/*
 * A list row for one help slide, showing its id and the id of the slide that follows. A static map
 * from slide to row, together with currentSlide and currentElement, records which slide is chosen.
 * Selecting a row highlights only that row and asks HelpSlidesController to show the current
 * slide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementScrollHelpSlide : MonoBehaviour
{
    public static Dictionary<PopupScript, ElementScrollHelpSlide> allObject;
    public static PopupScript currentSlide;

    PopupScript slide;

    [SerializeField]
    Text nameSlide;

    [SerializeField]
    Text id;


    [SerializeField]
    public Text nextId;

    [SerializeField]
    GameObject background;

    public static ElementScrollHelpSlide currentElement;
    
    /// <summary>
    /// Assumes the map exists, which only happens after the first Initial.
    /// </summary>
    public static void UnSelectedAll()
    {
        foreach (var item in allObject)
        {
            item.Value.UnSelected();
        }
    }

    public static void SelectedObject(PopupScript target)
    {
        if (allObject != null)
        {
            if (allObject.ContainsKey(target))
            {
                allObject[target].Selected();
                currentSlide = allObject[target].slide;
            }
        }
    }


    public static void DeleteSelectedObject(PopupScript target)
    {
        if (allObject != null)
        {
            if (allObject.ContainsKey(target))
            {
                ElementScrollHelpSlide destroyElement = allObject[target];
                allObject.Remove(target);
                Destroy(destroyElement.gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys every row, ignoring any failure, and always empties the map afterwards.
    /// </summary>
    public static void DeleteAll()
    {
        if (allObject != null)
        {
            try
            {
                foreach (var slide in allObject)
                {
                    Destroy(slide.Value.gameObject);
                }

            }
            catch (Exception)
            {

            }
            allObject.Clear();
        }
    }

    public void Initial(PopupScript slide)
    {
        this.slide = slide;
        id.text = slide.id.ToString();
        nextId.text = slide.nextSlide.ToString();
        if (allObject==null)
        {
            allObject = new Dictionary<PopupScript, ElementScrollHelpSlide>();
        }
        // Add throws if the same slide is registered twice.
        allObject.Add(slide, this);
        UnSelected();
        
    }

    public void OnClick()
    {
        Selected();
    }

    /// <summary>
    /// currentSlide and currentElement are set before HelpSlidesController.instance.ShowSlide runs.
    /// That instance must exist, or the call throws after the highlight has already changed.
    /// </summary>
    public void Selected()
    {
        currentSlide = slide;
        currentElement = this;
        UnSelectedAll();
        background.SetActive(true);
        HelpSlidesController.instance.ShowSlide();
    }

    public void UnSelected()
    {
        background.SetActive(false);
    }
}
