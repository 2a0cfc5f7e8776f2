/*
 * On a click, finds the TextMeshPro link under the mouse and opens its link ID as a URL. A click
 * outside every link does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class OpenHyperlinks : MonoBehaviour, IPointerClickHandler
{
    public TMP_Text Text;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The null camera argument matches a Screen Space Overlay canvas.
        var linkIndex = TMP_TextUtilities.FindIntersectingLink(Text, Input.mousePosition, null);
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = Text.textInfo.linkInfo[linkIndex];
            if (linkInfo.GetLinkID().Equals("https://vendor.example/my-account"))
            {
                Application.OpenURL("https://vendor.example/my-account");
            }
            else
            {
                Application.OpenURL(linkInfo.GetLinkID());
            }
        }
    }
}
