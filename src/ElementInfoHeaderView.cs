/*
 * Handles the header buttons. Settings shows the CanvasSettingsPanel, found by name and searched
 * including inactive children. Disconnect reports a user disconnect to InspectorController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementInfoHeaderView : MonoBehaviour
{
    public void OnSettingsButtonPressed()
    {
        GameObject.Find("CanvasSettingsPanel").GetComponentInChildren<CanvasPanelController>(true).Show();
    }

    public void OnDisconnectButtonPressed()
    {
        InspectorController.Instance.OnDisconnect(ConnectionLostReason.UserDisconnect);
    }
}
