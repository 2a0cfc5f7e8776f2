/*
 * Opens or closes a collapsible section. Each press swaps the arrow sprite, shows or hides
 * ObjectToReveal, flips IsShowing and asks the parent LayoutController to re-run the layout.
 * OnEnable can force the open state when OnEnabledToShowContent is set. Start must find the
 * LayoutController before the first press, because DropDownPressed calls it directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownButtonController : MonoBehaviour
{
    public GameObject ObjectToReveal;
    public Sprite DownArrow;
    public Sprite RightArrow;
    public Image DropDownImage;
    public bool IsShowing = false;
    LayoutController layoutController;
    public bool OnEnabledToShowContent = false;

    public void Start()
    {
        layoutController = transform.GetComponentInParent<LayoutController>();
        if (layoutController == null)
        {
            Debug.LogError("No layout controller found");
        }
    }

    protected void OnEnable()
    {
        if (OnEnabledToShowContent)
        {
            DropDownImage.sprite = DownArrow;
            ObjectToReveal.SetActive(true);
            IsShowing = true;
        }
    }

    public void DropDownPressed()
    {
        if (IsShowing)
        {
            DropDownImage.sprite = RightArrow;
            ObjectToReveal.SetActive(false);
        }
        else
        {
            DropDownImage.sprite = DownArrow;
            ObjectToReveal.SetActive(true);
        }
        // IsShowing is flipped only after the sprite and visibility are set from its old value.
        IsShowing = !IsShowing;
        // The layout is rebuilt after the section changes size, so sibling elements move to fit
        // it.
        layoutController.UpdateLayout();
    }
}
