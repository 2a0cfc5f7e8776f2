/*
 * Forces an immediate layout rebuild of this object's RectTransform; UpdateLayout needs Start to
 * have cached it first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutController : MonoBehaviour
{
    RectTransform objectRectTransform;

    public void Start()
    {
        objectRectTransform = GetComponent<RectTransform>();
    }
    public void UpdateLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(objectRectTransform);
    }
}
