/*
 * Tells the ScreenshotViewController on this object or a parent whether the pointer is over this
 * object, setting MouseOnScreenshot on enter and clearing it on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MouseOverThisObject : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    ScreenshotViewController screenshotViewController;

    protected void Start()
    {
        screenshotViewController = GetComponentInParent<ScreenshotViewController>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        screenshotViewController.MouseOnScreenshot = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        screenshotViewController.MouseOnScreenshot = false;
    }
}
