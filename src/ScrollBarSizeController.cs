/*
 * Clamps the scrollbar handle size to 0.05–1 on request; Awake replaces any serialized reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarSizeController : MonoBehaviour
{
    [SerializeField]
    Scrollbar scrollbar;

    protected void Awake()
    {
        scrollbar = GetComponent<Scrollbar>();
    }
    public void ResizeScrollBar()
    {
        scrollbar.size = Mathf.Clamp(scrollbar.size, 0.05f, 1);
    }
}
