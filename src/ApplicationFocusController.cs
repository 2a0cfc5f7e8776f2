/*
 * Restores the configured maximum frame rate when the window gains focus, and drops it to the idle
 * rate on losing focus unless background live update is on. On regaining focus it requests one
 * screenshot if connected, live screenshots are on and background live update is off.
 */
using UnityEngine;


public class ApplicationFocusController : MonoBehaviour
{
    private int targetFrameRateWhileIdle = 5;

    protected void Awake()
    {
        UiEvents.Instance.OnMaxFramerateChanged.AddListener(setFrameRate);

        // vSync is turned off because Unity ignores Application.targetFrameRate while vSyncCount
        // is nonzero.
        QualitySettings.vSyncCount = 0;
    }

    protected void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            Application.targetFrameRate = InspectorController.Instance.SettingsData.MaxFrameRate;
        }
        else if (InspectorController.Instance.SettingsData.BackgroundLiveUpdate == false)
        {
            Application.targetFrameRate = targetFrameRateWhileIdle;
        }

        if (focusStatus && InspectorController.IsConnected && InspectorController.Instance.LiveScreenShoting && !InspectorController.Instance.SettingsData.BackgroundLiveUpdate)
        {
            InspectorController.Instance.OnGetScreenshot();
        }
    }

    private void setFrameRate()
    {
        Application.targetFrameRate = InspectorController.Instance.SettingsData.MaxFrameRate;
    }
}
