/*
 * Shows one of the two help overlays at a time: each header label event makes its own overlay
 * visible and hides the other.
 */
using UnityEngine;

public class ScreenshotAreaController : MonoBehaviour
{
    public OverlayHelpController LiveUpdateOverlay;
    public OverlayHelpController TimeScaleOverlay;
    protected void Start()
    {
        // Subscribing in Start needs UiEvents.Instance to exist by then.
        UiEvents.Instance.OnShowHideLiveUpdateOverlay.AddListener(onShowHideLiveUpdateOverlay);
        UiEvents.Instance.OnShowHideTimeScaleOverlay.AddListener(onShowHideTimeScaleOverlay);
    }

    void onShowHideLiveUpdateOverlay()
    {
        LiveUpdateOverlay.ChangeVisibilityOfOverlayPanel(true);
        TimeScaleOverlay.ChangeVisibilityOfOverlayPanel(false);
    }

	void onShowHideTimeScaleOverlay()
    {
        TimeScaleOverlay.ChangeVisibilityOfOverlayPanel(true);
        LiveUpdateOverlay.ChangeVisibilityOfOverlayPanel(false);
    }
}
