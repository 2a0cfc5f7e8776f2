/*
 * Raises the shared screen-size event on any frame where the width or height differs from the
 * stored values, the first frame included, since resolution starts at zero.
 */
using UnityEngine;

public class ScreenSizeChangeController : MonoBehaviour
{
    Vector2 resolution;

    protected void Update()
    {
        if (resolution.x != Screen.width || resolution.y != Screen.height)
        {
            resolution.x = Screen.width;
            resolution.y = Screen.height;
            UiEvents.Instance.OnScreensizeChanged.Invoke();
        }
    }
}
