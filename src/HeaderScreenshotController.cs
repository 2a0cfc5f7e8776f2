/*
 * Turns clicks on the live update and time scale header labels into overlay show/hide events.
 */
using UnityEngine;
using UnityEngine.UI;


public class HeaderScreenshotController : MonoBehaviour
{
    public void OnLiveUpdateLabelClicked()
    {
        UiEvents.Instance.OnShowHideLiveUpdateOverlay.Invoke();
    }
	public void OnTimeScaleLabelClicked()
    {
        UiEvents.Instance.OnShowHideTimeScaleOverlay.Invoke();
    }

}
