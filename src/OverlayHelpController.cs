/*
 * Help overlay toggled by the user. While it is closed, screen-size checks do nothing; once it is
 * open, the base proportion rule applies.
 */
using UnityEngine;

public class OverlayHelpController : OverlayButtonController
{
    [SerializeField]
    bool isClosed = true;
    public override void ShowObjectMinWidth()
    {
        if (isClosed)
        {
            return;
        }
        base.ShowObjectMinWidth();
    }

    public void ChangeVisibilityOfOverlayPanel(bool show)
    {
        if (ObjectToShowOrHide == null)
        {
            ObjectToShowOrHide = gameObject;
        }
        // An active panel or a false argument closes it; any other call opens it.
        if (ObjectToShowOrHide.activeInHierarchy || !show)
        {
            HidePanel();
            isClosed = true;
        }
        else
        {
            ShowPanel();
            isClosed = false;
        }
    }
}
