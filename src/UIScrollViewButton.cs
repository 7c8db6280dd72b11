/*
 * Drives a ScrollRect through its scrollbar value and keeps optional Next and Back buttons in step
 * with it. Either Intial overload picks the scrollbar and content pivot from the scroll direction.
 * AddElement, SetWeightElement, DeleteElement, SetSizeElement, Clear and the move methods all end
 * by calling UpdateButtons, which sets the arrow states and colors and snaps values near either
 * end to 0 or 1. In memory mode, sizes are counted in lines reported by each element's
 * UIMemoryFunction rather than in elements.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollViewButton : MonoBehaviour
{
    private bool activeButtonNext;
    private bool activeButtonBack;

    private Image arrowBack;
    private Image arrowNext; 
    private Button buttonNext;
    private Button buttonBack; 
    /// <summary>
    /// Raised by AddElement and SetWeightElement, lowered by DeleteElement and zeroed by Clear. It
    /// can exceed elements.Count, because SetWeightElement counts a child without listing it.
    /// </summary>
    private int countChilds;
    private int currentElement;
    private Scrollbar direction; 
    private List<DataElement> elements; 

    public bool isInitialButtons;

    /// <summary>
    /// Element count saved by Clear and compared in BackToOldValue.
    /// </summary>
    private float oldValue; 
    public bool refreshPosition;
    public bool isMemory;

    /// <summary>
    /// Scrollbar value treated as the start for the chosen direction: 0 for LeftToRight and
    /// BottomToTop, 1 for RightToLeft and TopToBottom.
    /// </summary>
    private float resetValue; 
    private ScrollRect scrollRect; 
    public float viewValue; 
    private int visibleCountElements;

    /// <summary>
    /// The setter writes to the scrollbar, which clamps to the 0 to 1 range, and viewValue copies
    /// the clamped result.
    /// </summary>
    public float Value
    {
        get
        {
            return direction.value;
        }
        set
        {
            direction.value = value;
            viewValue = direction.value;
        }
    }

    /// <summary>
    /// Sum of countLine over the tracked elements; every element body must carry a
    /// UIMemoryFunction.
    /// </summary>
    private int getSizeMemory
    {
        get
        {
            int result=0;
            foreach (DataElement item in elements)
            {
                result += item.body.GetComponent<UIMemoryFunction>().countLine;
            }

            return result;
        }
    }

    /// <summary>
    /// Moves the content back to its local origin, keeping z.
    /// </summary>
    public void RefreshPositionScroll()
    {
        RectTransform body = scrollRect.content.GetComponent<RectTransform>();
        body.localPosition = new Vector3(0, 0, body.localPosition.z);
    }

    /// <summary>
    /// Overload without buttons: isInitialButtons stays false, so UpdateButtons only updates the
    /// active flags and value and never touches the arrow images.
    /// </summary>
    public void Intial(ScrollRect scrollRect, Scrollbar.Direction direction, int visibleCountElements, bool refreshPosition = true, bool isMemory = false)
    {
        elements = new List<DataElement>();
        this.scrollRect = scrollRect;

        this.isMemory = isMemory;

        this.visibleCountElements = visibleCountElements;
        this.refreshPosition = refreshPosition;
        switch (direction)
        {
            case Scrollbar.Direction.LeftToRight:
                this.scrollRect.content.pivot = new Vector2(0, 1);
                resetValue = 0;
                this.direction = this.scrollRect.horizontalScrollbar;
                break;
            case Scrollbar.Direction.RightToLeft:
                this.scrollRect.content.pivot = new Vector2(1, 1);
                resetValue = 1;
                this.direction = this.scrollRect.horizontalScrollbar;
                break;
            case Scrollbar.Direction.BottomToTop:
                this.scrollRect.content.pivot = new Vector2(1, 0);
                resetValue = 0;
                this.direction = this.scrollRect.verticalScrollbar;
                break;
            case Scrollbar.Direction.TopToBottom:
                this.scrollRect.content.pivot = new Vector2(1, 1);
                resetValue = 1;
                this.direction = this.scrollRect.verticalScrollbar;
                break;
        }
        countChilds = 0;
        currentElement = 0;

        // Memory mode starts at the far end, value 1.
        if (isMemory)
        {
            Value = 1;
        }

        isInitialButtons = false;

        UpdateButtons();
    }

    /// <summary>
    /// Arrow images come from child index 1 of each button, so each button needs a second child
    /// with an Image. Listeners are added on every call, so initialising twice with the same
    /// buttons moves twice per click.
    /// </summary>
    public void Intial(ref ScrollRect scrollRect, ref Button buttonNext, ref Button buttonBack, Scrollbar.Direction direction, int visibleCountElements, bool refreshPosition = true, bool isMemory = false)
    {
        elements = new List<DataElement>();
        this.scrollRect = scrollRect;
        this.buttonNext = buttonNext;
        this.buttonBack = buttonBack;
        this.isMemory = isMemory;

        this.arrowNext = this.buttonNext.transform.GetChild(1).GetComponent<Image>();
        this.arrowBack = this.buttonBack.transform.GetChild(1).GetComponent<Image>();


        this.visibleCountElements = visibleCountElements;
        this.refreshPosition = refreshPosition;

        switch (direction)
        {
            case Scrollbar.Direction.LeftToRight:
                this.scrollRect.content.pivot = new Vector2(0, 1);
                resetValue = 0;
                this.direction = this.scrollRect.horizontalScrollbar;
                break;
            case Scrollbar.Direction.RightToLeft:
                this.scrollRect.content.pivot = new Vector2(1, 1);
                resetValue = 1;
                this.direction = this.scrollRect.horizontalScrollbar;
                break;
            case Scrollbar.Direction.BottomToTop:
                this.scrollRect.content.pivot = new Vector2(1, 0);
                resetValue = 0;
                this.direction = this.scrollRect.verticalScrollbar;
                break;
            case Scrollbar.Direction.TopToBottom:
                this.scrollRect.content.pivot = new Vector2(1, 1);
                resetValue = 1;
                this.direction = this.scrollRect.verticalScrollbar;
                break;
        }

        this.buttonNext.onClick.AddListener(() => NextMove());
        this.buttonBack.onClick.AddListener(() => BackMove());
        countChilds = 0;
        currentElement = 0;

        if (isMemory)
        {
            Value = 1;
        }

        isInitialButtons = true;
        UpdateButtons();
    }

    /// <summary>
    /// Steps by 1/range, where range is the count minus the visible count. For example, 10 elements
    /// with 4 visible give range 6 and steps of about 0.167, so six clicks take the value from 0 to
    /// 1. In memory mode, lines take the place of elements.
    /// </summary>
    public void NextMove()
    {
        int tempCount = countChilds;
        if (isMemory) {
            tempCount = getSizeMemory;
        }

        var range = tempCount - visibleCountElements;
        Value = Value + 1.0f / range;
        UpdateButtons();
    }

    public void BackMove()
    {
        int tempCount = countChilds;
        if (isMemory)
        {
            tempCount = getSizeMemory;
        }
        var range = tempCount - visibleCountElements;
        Value = Value - 1.0f / range;
        UpdateButtons();
    }

    public void MoveToPosition(float value)
    {
        Value = value;
        UpdateButtons();
    }

    /// <summary>
    /// When everything fits, both arrows are off and the value is left alone. Otherwise there are
    /// three cases: at or below 0.02 only Next is active and the value snaps to 0; at or above 0.98
    /// only Back is active and it snaps to 1; in between, both are active. Orange marks an active
    /// arrow and light grey an inactive one.
    /// </summary>
    private void UpdateButtons()
    {
        int tempCount = countChilds;
        if (isMemory)
        {
            tempCount = getSizeMemory;
        }

            if (tempCount <= visibleCountElements)
        {
            if (isInitialButtons)
            {
                    this.arrowNext.color = UIBuilder.lightGrey;
                    this.arrowBack.color = UIBuilder.lightGrey;
            }
                this.activeButtonNext =false;
            this.activeButtonBack =false;
        }
        else if (Value <= 0.02f)
        {
            if (isInitialButtons)
            {
                    this.arrowNext.color = UIBuilder.orange;
                    this.arrowBack.color = UIBuilder.lightGrey;
            }
                this.activeButtonNext =true;
            this.activeButtonBack =false;
            Value = 0;
        }
        else if (Value >= 0.98f)
        {
            if (isInitialButtons)
            {
                    this.arrowNext.color = UIBuilder.lightGrey;
                    this.arrowBack.color = UIBuilder.orange;
            }
                this.activeButtonNext =false;
            this.activeButtonBack =true;
            Value = 1;
        }
        else
        {
            if (isInitialButtons)
            {
                    this.arrowNext.color = UIBuilder.orange;
                    this.arrowBack.color = UIBuilder.orange;
            }
                this.activeButtonNext =true;
            this.activeButtonBack =true;
        }
    }

    /// <summary>
    /// Resizes the first element whose id matches; with no match, only the memory-mode check and
    /// UpdateButtons run. In memory mode, a value of exactly 0 is moved to 1.
    /// </summary>
    public void SetSizeElement(int id, float newWidth, float newHeight)
    {
        foreach (DataElement item in elements)
        {
            if (item.id == id)
            {
                item.SetSize(scrollRect.gameObject, newWidth, newHeight);
                break;
            }
        }

        if (isMemory && Value==0)
        {
            Value = 1;
        }
        UpdateButtons();
    }

    /// <summary>
    /// Leaving the loop right after Remove stops the foreach from advancing over a modified list,
    /// which would throw. Unity defers Destroy to the end of the frame.
    /// </summary>
    public void DeleteElement(int id)
    {
        foreach (DataElement item in elements)
        {
            if (item.id == id)
            {
                countChilds--;
                Destroy(item.body);
                elements.Remove(item);
                break;
            }
        }

        UpdateButtons();
    }

    /// <summary>
    /// index becomes the element's id for DeleteElement and SetSizeElement, and the current count
    /// becomes its serial number. Elements added with the default -1 all share id -1, and lookups
    /// find the first. autoOffset sets 0 after UpdateButtons has already run, so the arrow state
    /// reflects the earlier value.
    /// </summary>
    public void AddElement(GameObject newChild, float elemWidth, float elemHeight, int index=-1, bool autoOffset = false)
    {

        UIBuilder.GetInstance.AddElementInScrollView(scrollRect.gameObject, newChild, elemWidth, elemHeight);
        elements.Add(new DataElement(countChilds, newChild,  elemWidth, elemHeight, index));
        countChilds++;

        if (refreshPosition || countChilds <= visibleCountElements)
        {
            Value = resetValue;
        }

        UpdateButtons();

        if (autoOffset)
        {
            Value = 0;
        }

    }

    /// <summary>
    /// Places and counts a child like AddElement, but never lists it, so it cannot be deleted or
    /// resized by id and is left out of the memory line count.
    /// </summary>
    public void SetWeightElement(GameObject Child, float elemWidth, float elemHeight)
    {
        UIBuilder.GetInstance.SetElementInScrollView(scrollRect.gameObject, Child, elemWidth, elemHeight);
        countChilds++;
        if (refreshPosition || countChilds <= visibleCountElements)
        {
            Value = resetValue;
        }
        UpdateButtons();
    }

    /// <summary>
    /// Uses the count saved by the last Clear. For example, cleared at 5 and refilled to 5 keeps
    /// the position, while refilled to 6 resets it to resetValue. Does nothing when refreshPosition
    /// is set.
    /// </summary>
    public void BackToOldValue()
    {
        if (!refreshPosition && oldValue != countChilds)
        {
            Value = resetValue;
        }
    }

    /// <summary>
    /// Children go through Destroy, which Unity defers to the end of the frame, so they stay in the
    /// hierarchy until then. With the count at 0, UpdateButtons turns both arrows off; autoOffset
    /// then sets the value to 1.
    /// </summary>
    public void Clear(bool autoOffset=false)
    {
        oldValue = countChilds;
        countChilds = 0;
        elements.Clear();
        foreach (Transform child in scrollRect.content.transform)
        {
            Destroy(child.gameObject);
        }

        UpdateButtons();

        if (autoOffset)
        {
            Value = 1;
        }

    }

    /// <summary>
    /// Record for one added child: serialNumber is the count at insertion, and id is the caller's
    /// index used for lookups.
    /// </summary>
    private class DataElement
    {
        public readonly GameObject body;
        public float elemWidth;
        public float elemHeight;
        public readonly int id;
        public int serialNumber;

        public DataElement(int serialNumber,GameObject body, float elemWidth, float elemHeight, int id = -1)
        {
            this.id = id;
            this.serialNumber = serialNumber;
            this.body = body;
            this.elemWidth = elemWidth;
            this.elemHeight = elemHeight;
        }

        public void SetSize(GameObject scroll, float elemWidth, float elemHeight)
        {
            UIBuilder.GetInstance.SetElementInScrollView(scroll, body, elemWidth, elemHeight);
        }
    }
}
