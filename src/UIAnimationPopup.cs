/*
 * Animates a UI object every frame in one of two modes. In scale mode it pulses between its
 * starting scale and 1.5 times that; in colour mode it moves its Image colour back and forth
 * between white and a second colour. InitialScale or InitialColors picks the mode and captures
 * both endpoints. Update moves toward the current target and swaps the target on arrival, at a
 * speed read from the speedAnimation setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimationPopup : MonoBehaviour
{
    public enum typeAnimation
    {
        scale,
        colors
    }

    private Color colorOne;

    private Color colorTwo;

    private Color colorTemp;

    private Vector3 maxScale;

    private Vector3 minScale;

    private Vector3 newScale;
    public typeAnimation currentAnimation;

    /// <summary>
    /// Call after the object's scale is final, because the current localScale becomes the lower
    /// bound.
    /// </summary>
    public void InitialScale()
    {
        currentAnimation = typeAnimation.scale;
        minScale = gameObject.transform.localScale;
        maxScale = gameObject.transform.localScale * 1.5f;
        newScale = maxScale;
    }

    public void InitialColors()
    {
        currentAnimation = typeAnimation.colors;
        colorOne = Color.white;
        colorTwo = UIBuilder.getColorRGB(0, 134, 214, 255);
        colorTemp = colorOne;
    }

    public void Update()
    {
        switch (currentAnimation)
        {
            case typeAnimation.scale:
                // The step is 1.5 / (speedAnimation + 1) per second along the vector, so a larger
                // setting slows the pulse. With speedAnimation 2 and a starting scale of 1, the
                // 0.87 distance to 1.5 takes about 1.7 s.
                transform.localScale = Vector3.MoveTowards(transform.localScale, newScale,
                    Time.deltaTime * 1.5f / (Configs.GetParametr<int>("speedAnimation") + 1));
                // MoveTowards lands exactly on its target once within one step, so these checks
                // fire and reverse the direction.
                if (transform.localScale == maxScale)
                {
                    newScale = minScale;
                    return;
                }

                if (transform.localScale == minScale)
                {
                    newScale = maxScale;
                    return;
                }

                break;
            case typeAnimation.colors:
                // Here the lerp factor grows with speedAnimation, so a larger setting speeds the
                // change; at 0 the colour stays where it is.
                GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, colorTemp,
                    Time.deltaTime * 10f * Configs.GetParametr<int>("speedAnimation"));
                if (GetComponent<Image>().color == colorOne)
                {
                    colorTemp = colorTwo;
                    return;
                }

                if (GetComponent<Image>().color == colorTwo)
                {
                    colorTemp = colorOne;
                    return;
                }

                break;
            default:
                break;
        }
    }
}
