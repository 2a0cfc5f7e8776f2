/*
 * Toggles live screenshot mode on a pointer press and swaps the ImageOn/ImageOff indicators to
 * match. The manual refresh button is usable only while live mode is off. A lost connection forces
 * live mode off and shows the off indicator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class LiveUpdateSliderScript : MonoBehaviour, IPointerDownHandler
{
    private GameObject onButton;
    private GameObject offButton;
    public Button RefreshButton;

    protected void Start()
    {
        // Both indicators are looked up by name when Start runs. GameObject.Find returns only
        // active objects, so both must be active in the scene at that moment.
        onButton = GameObject.Find("ImageOn");
        offButton = GameObject.Find("ImageOff");
        UiEvents.Instance.OnConnectionLost.AddListener(onLiveDisconnect);
        offButton.transform.gameObject.SetActive(true);
        onButton.transform.gameObject.SetActive(false);

        RefreshButton.onClick.AddListener(OnRefreshClicked);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The indicator is set to the state the flag will have after LiveUpdateButtonPressed
        // inverts it, so this check must run before that call.
        if (InspectorController.Instance.LiveScreenShoting == true)
        {
            offButton.transform.gameObject.SetActive(true);
            onButton.transform.gameObject.SetActive(false);
        }
        else
        {
            offButton.transform.gameObject.SetActive(false);
            onButton.transform.gameObject.SetActive(true);
        }

        LiveUpdateButtonPressed();
    }

    public void LiveUpdateButtonPressed()
    {
        InspectorController.Instance.LiveScreenShoting = !InspectorController.Instance.LiveScreenShoting;

        // Turning live mode off triggers one refresh, while turning it on requests a screenshot at
        // once.
        if (InspectorController.Instance.LiveScreenShoting == false)
        {
            InspectorController.Instance.OnRefresh();
        }
        else
        {
            InspectorController.Instance.OnGetScreenshot();
        } 
        
        RefreshButton.interactable = !InspectorController.Instance.LiveScreenShoting;
    }

    public void OnRefreshClicked()
    {
        InspectorController.Instance.OnRefresh();
    }

    private void onLiveDisconnect(ConnectionLostReason reason)
    {
        // The refresh button is re-enabled because live mode is forced off just below.
        RefreshButton.interactable = true;

        InspectorController.Instance.LiveScreenShoting = false;
        if (InspectorController.Instance.LiveScreenShoting == false)
        {
            offButton.transform.gameObject.SetActive(true);
            onButton.transform.gameObject.SetActive(false);
        }

    }
}
