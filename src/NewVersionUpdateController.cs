/*
 * Checks at startup for a newer desktop release and shows or hides an update panel. Awake starts a
 * coroutine that fetches the update page, finds the installer link for the current OS and reads a
 * version out of it. Only a release newer than Application.version sets the popup text and shows
 * the panel, and UpdateButtonPressed then opens that link.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class NewVersionUpdateController : MonoBehaviour
{

    private string downloadURl;
    private string releasedVersion;

    public TMPro.TMP_Text PopupDescription;
    public CanvasPanelController UpdatePanel;

    private const string ENDPOINT = "https://updates.example/altunity-pro-versions/";

    protected void Awake()
    {
        StartCoroutine(getRequest(ENDPOINT));
    }

    public void Show()
    {
        UpdatePanel.Show();
    }
    public void Hide()
    {
        UpdatePanel.Hide();
    }
    public void UpdateButtonPressed()
    {
        Application.OpenURL(downloadURl);
    }
    IEnumerator getRequest(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Requests give up after 5 seconds.
            webRequest.timeout = 5;
            yield return webRequest.SendWebRequest();


            // Only a 200 response is parsed, and every other code hides the panel.
            if (webRequest.responseCode == 200)
            {
                var answer = webRequest.downloadHandler.text;

                Regex regex = null;
                if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Windows)
                {
                    regex = new Regex("https://updates.example/app/uploads/altUnityProAlpha/AltUnityPro.*\\.exe");
                }
                else if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX)
                {
                    regex = new Regex("https://updates.example/app/uploads/altUnityProAlpha/AltUnityPro.*\\.dmg");
                }

                // Other operating systems have no installer pattern, so the panel is hidden.
                if (regex == null)
                {
                    Hide();
                    yield break;
                }

                var match = regex.Match(answer);
                // When no link matches, the panel is neither shown nor hidden.
                if (match.Success)
                {
                    downloadURl = match.Value;
                    var splitString = match.Value.Split('_');
                    // The version is the third underscore-separated piece of the link minus its
                    // first character. Anything after its third dot-separated number is ignored by
                    // the comparison.
                    releasedVersion = splitString[2].Substring(1);

                    if (isCurrentVersionEqualOrNewer(releasedVersion, Application.version))
                    {
                        Hide();
                    }
                    else
                    {
                        PopupDescription.text = "There is a new version (" + releasedVersion + ") available to download";
                        Show();
                    }
                }
            }
            else
            {
                Hide();
            }
        }
    }
    /// <summary>
    /// Compares major, minor and patch as numbers and returns true when the current version is at
    /// least the released one. For example, released 1.2.10 against current 1.2.9 gets past the
    /// equal majors and minors, then 9 &lt; 10 returns false, so the popup is shown. Both strings
    /// need three dot-separated parts that parse as short.
    /// </summary>
    bool isCurrentVersionEqualOrNewer(string releasedVersion, string version)
    {
        var releasedVersionArray = releasedVersion.Split('.');
        var currentVersionArray = version.Split('.');
        if (short.Parse(currentVersionArray[0]) != short.Parse(releasedVersionArray[0]))
        {
            if (short.Parse(currentVersionArray[0]) < short.Parse(releasedVersionArray[0]))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        if (short.Parse(currentVersionArray[1]) != short.Parse(releasedVersionArray[1]))
        {
            if (short.Parse(currentVersionArray[1]) < short.Parse(releasedVersionArray[1]))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        if (short.Parse(currentVersionArray[2]) < short.Parse(releasedVersionArray[2]))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
