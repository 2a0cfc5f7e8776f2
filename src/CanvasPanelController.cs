using UnityEngine;

/// <summary>
/// Simple class to show, hide and move away any kind of interface element
/// </summary>
public class CanvasPanelController : MonoBehaviour
{
    /// <summary>
    /// Deactivates the panel and also moves it off-screen; Show resets the position before
    /// reactivating.
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
        MoveAway();
    }
    public void MoveAway()
    {
        this.gameObject.transform.localPosition = new Vector2(5000, 5000);
    }

    public void Show()
    {
        this.gameObject.transform.localPosition = new Vector2(0f, 0f);
        this.gameObject.SetActive(true);
    }
}
