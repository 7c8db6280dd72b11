/*
 * Tracks the total height of elements added to a vertical group and stretches or shrinks the
 * parent's anchored area to match it. Initial must run first. It stores the builder and records
 * the starting anchors of this object and the parent, which RefreshSizeParent and Clear resize
 * from. AddElement adds to the running totals and hands each child to the builder.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIVerticalGroup : MonoBehaviour
{
    private float beginParentXmin;
    private float beginParentXmax;
    private float beginParentYmin;
    private float beginParentYmax;
    private float beginXmin;
    private float beginXmax;
    private float beginYmin;
    private float beginYmax;

    private UIBuilder builder;

    private float height;
    private GameObject parent;
    private VerticalLayoutGroup VLG;
    private float width;

    public void Initial(UIBuilder builder, GameObject parent, VerticalLayoutGroup VLG)
    {
        height = 0;
        width = 0;

        this.builder = builder;
        this.VLG = VLG;
        this.parent = parent;

        beginXmin = GetComponent<RectTransform>().anchorMin.x;
        beginXmax = GetComponent<RectTransform>().anchorMax.x;
        beginYmin = GetComponent<RectTransform>().anchorMin.y;
        beginYmax = GetComponent<RectTransform>().anchorMax.y;

        beginParentXmin = parent.GetComponent<RectTransform>().anchorMin.x;
        beginParentXmax = parent.GetComponent<RectTransform>().anchorMax.x;
        beginParentYmin = parent.GetComponent<RectTransform>().anchorMin.y;
        beginParentYmax = parent.GetComponent<RectTransform>().anchorMax.y;
    }

    /// <summary>
    /// RefreshSizeParent treats a running height of 1 as the neutral point.
    /// </summary>
    public void AddElement(GameObject newChild, float elemWidth, float elemHeight)
    {
        height += elemHeight;
        width += elemWidth;
        builder.AddElementVerticalGroup(gameObject, newChild, elemWidth, elemHeight);
    }

    public void RefreshSizeParent()
    {
        // A height of exactly 1 leaves the parent unchanged.
        if (height > 1)
        {
            // The excess beyond 1 is multiplied by 3/1.8 here, as in the shrink branch, so growing
            // and shrinking by the same amount move the parent equally.
            // For height 1.6: 0.6 * 1.667 = 1.0.
            var hPersent = (height - 1) * (3 / 1.8f);

            // Both products scale by beginParentYmin, so their difference is beginParentYmin times
            // (beginYmax minus beginYmin). With 0.5, 0.2 and 0.8 that is 0.3, so a height of 1.6
            // moves the parent's bottom anchor from 0.5 to 0.2.
            var beginHeight = beginParentYmin * (beginYmin + 1);
            var beginHeightMax = beginParentYmin * (beginYmax + 1);
            var currentHeight = (beginHeightMax - beginHeight) * hPersent;

            builder.SetSizeElement(beginParentXmin, beginParentYmin - currentHeight, beginParentXmax, beginParentYmax, parent);
        }
        else if (height < 1)
        {
            // Mirror of the branch above: the same amount raises the bottom anchor instead of
            // lowering it.
            var hPersent = (1 - height) * (3 / 1.8f);

            var beginHeight = beginParentYmin * (beginYmin + 1);
            var beginHeightMax = beginParentYmin * (beginYmax + 1);
            var currentHeight = (beginHeightMax - beginHeight) * hPersent;

            builder.SetSizeElement(beginParentXmin, beginParentYmin + currentHeight, beginParentXmax, beginParentYmax, parent);
        }
    }

    public void Clear()
    {
        height = 0;
        width = 0;


        // Puts this object and the parent back to the anchors recorded by Initial.
        builder.SetSizeElement(beginXmin, beginYmin, beginXmax, beginYmax, gameObject);
        builder.SetSizeElement(beginParentXmin, beginParentYmin, beginParentXmax, beginParentYmax, parent);
    }

    public void Update()
    { }
}
