/*
 * TransformBoundsTo turns a rect's world corners into an axis-aligned box in another transform's
 * local space. NormalizeScrollDistance turns a local distance into a fraction of the scrollable
 * range. ScrollToCenter uses both to scroll a target to the viewport's vertical center.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Static class implementig helper methods for RectTransform class
/// </summary>
public static class UIExtensions
{
    /// <summary>
    /// Corner buffer reused by every call to TransformBoundsTo.
    /// </summary>
    private static Vector3[] corners = new Vector3[4];

    public static Bounds TransformBoundsTo(this RectTransform source, Transform target)
    {
        var bounds = new Bounds();
        // A null source gives a zero-size bounds at the origin.
        if (source != null)
        {
            source.GetWorldCorners(corners);

            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            var matrix = target.worldToLocalMatrix;
            for (int i = 0; i < 4; i++)
            {
                var v = matrix.MultiplyPoint3x4(corners[i]);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }

            bounds = new Bounds(vMin, Vector3.zero);
            bounds.Encapsulate(vMax);
        }
        return bounds;
    }


    public static float NormalizeScrollDistance(this ScrollRect scrollRect, int axis, float distance)
    {
        var viewport = scrollRect.viewport;
        // Falls back to the ScrollRect's own RectTransform when no viewport is assigned.
        var viewRect = viewport != null ? viewport : scrollRect.GetComponent<RectTransform>();
        var viewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);

        var content = scrollRect.content;
        var contentBounds = content != null ? content.TransformBoundsTo(viewRect) : default(Bounds);

        var contentSize = contentBounds.size[axis];
        var viewSize = viewBounds.size[axis];
        var availableSpace = contentSize - viewSize;

        // Example: distance 50, content 600 and view 200 give 0.125. When the content fits inside
        // the view there is nothing to scroll, so the distance is 0.
        return availableSpace > 0 ? distance / availableSpace : 0;
    }
    public static void ScrollToCenter(this ScrollRect scrollRect, RectTransform target)
    {
        var viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.GetComponent<RectTransform>();
        var viewRect = viewport.rect;
        var targetBounds = target.TransformBoundsTo(viewport);

        // A positive deltaY means the target is below the view center. Subtracting it lowers
        // verticalNormalizedPosition, where 1 is the top, which brings the target up.
        var deltaY = viewRect.center.y - targetBounds.center.y;

        var normalizedDelta = scrollRect.NormalizeScrollDistance(1, deltaY);
        var verticalNormalizedPosition = scrollRect.verticalNormalizedPosition - normalizedDelta;

        // Clamped so a target near either end stops at the scroll limit.
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(verticalNormalizedPosition, 0, 1);
    }
}
