/*
 * Shows or hides an overlay object by the screen's proportions and checks again on every
 * screen-size event. ObjectToShowOrHide defaults to this GameObject, and subclasses can override
 * each step.
 */
using UnityEngine;

public class OverlayButtonController : MonoBehaviour
{
    protected GameObject ObjectToShowOrHide;
    int minWidth = 1000;
    protected void Awake()
    {
        ObjectToShowOrHide = gameObject;
        ShowObjectMinWidth();
        UiEvents.Instance.OnScreensizeChanged.AddListener(ShowObjectMinWidth);
    }

    public virtual void ShowPanel()
    {
        if (ObjectToShowOrHide == null)
        {
            ObjectToShowOrHide = gameObject;
        }
        ObjectToShowOrHide.SetActive(true);
    }

    public virtual void HidePanel()
    {
        if (ObjectToShowOrHide == null)
        {
            ObjectToShowOrHide = gameObject;
        }
        ObjectToShowOrHide.SetActive(false);
    }

    public virtual void ShowObjectMinWidth()
    {
        // The panel hides when width squared is below 1000 × height. For 600×800, 360000 < 800000,
        // so it is hidden; for 1920×1080, about 3.7M > 1.08M, so it is shown.
        float height = minWidth * ((float)Screen.height / Screen.width);
        if (Screen.width < height)
        {
            HidePanel();
        }
        else
        {
            ShowPanel();
        }
    }
}
