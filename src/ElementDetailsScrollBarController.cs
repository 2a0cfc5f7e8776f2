/*
 * Scrolls the details scrollbar with the mouse wheel while the pointer is inside the viewport, and
 * selects the scrollbar after each step.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll bar controller for element details panel
/// </summary>
public class ElementDetailsScrollBarController : MonoBehaviour
{
    public RectTransform ViewPort;
    Scrollbar scrollbar;
    public ScrollRect ScrollRect;
    public RectTransform Content;
    protected void Start()
    {
        scrollbar = GetComponent<Scrollbar>();
    }

    protected void Update()
    {
        if (Input.mouseScrollDelta != Vector2.zero && insideViewPort(Input.mousePosition))
        {
            // Dividing by content height turns the pixel sensitivity into a share of the 0..1
            // scrollbar range: wheel 1, sensitivity 30 and height 600 add 0.05.
            scrollbar.value += Input.mouseScrollDelta.y * ScrollRect.scrollSensitivity / Content.sizeDelta.y;
            scrollbar.Select();
        }
    }

    bool insideViewPort(Vector3 mousePosition)
    {
        var corners = new Vector3[4];
        ViewPort.GetWorldCorners(corners);
        // World corners come in the order bottom-left, top-left, top-right, bottom-right, so
        // indexes 0, 1 and 2 give the x and y limits.
        return mousePosition.x > corners[0].x && mousePosition.x < corners[2].x
            && mousePosition.y > corners[0].y && mousePosition.y < corners[1].y;
    }
}
