/*
 * Shows the inspector, driver and server version strings. The server version arrives through
 * UiEvents into a field, and Update copies it to its text field whenever they differ. A lost
 * connection clears it, except when the reason is InspectorDestroyed. Start adds the listeners and
 * OnDestroy removes them.
 */
using Altom.AltUnityDriver;
using UnityEngine;
using TMPro;



public class VersionsController : MonoBehaviour
{

    public TMP_InputField InspectorVersionInputFieldText;
    public TMP_InputField DriverVersionInputFieldText;
    public TMP_InputField ServerVersionInputFieldText;
    /// <summary>
    /// Holds the formatted server version text, or "" when unknown.
    /// </summary>
    string serverVersion = "";

    protected void Start()
    {
        UiEvents.Instance.OnServerVersionReceived.AddListener(SetServerVersion);
        InspectorVersionInputFieldText.text = "AltUnity Pro Alpha v." + Application.version;
        DriverVersionInputFieldText.text = "AltUnity Driver v." + AltUnityDriver.VERSION;
        ServerVersionInputFieldText.text = "";
        UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
    }

    protected void OnDestroy()
    {
        UiEvents.Instance.OnServerVersionReceived.RemoveListener(SetServerVersion);
        UiEvents.Instance.OnConnectionLost.RemoveListener(onConnectionLost);
    }

    protected void Update()
    {
        // The text field is written only when it differs from serverVersion.
        if (ServerVersionInputFieldText.text != serverVersion)
        {
            ServerVersionInputFieldText.text = serverVersion;
        }
    }

    public void SetServerVersion(string version)
    {
        // For example, "1.2" becomes "AltUnity Tester v.1.2". An empty string clears the display,
        // and null gives the prefix alone.
        if (version != "")
            serverVersion = "AltUnity Tester v." + version;
        else
            serverVersion = "";
    }


    void onConnectionLost(ConnectionLostReason reason)
    {
        // On InspectorDestroyed the shown version is left unchanged.
        if (reason != ConnectionLostReason.InspectorDestroyed)
        {
            SetServerVersion("");
        }
    }
}
