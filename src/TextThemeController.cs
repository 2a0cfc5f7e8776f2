/*
 * Applies the theme's text color and a set font size to every TextMeshPro text below this object.
 * This runs on Awake, on enable and on each theme-changed event.
 */
using TMPro;
using UnityEngine;

public class TextThemeController : MonoBehaviour
{
    public bool CustomFontColor;
    ThemeData themeData;
    public FontSizeOptions FontSize = FontSizeOptions.Regular;

    protected void Awake()
    {
        themeData = InspectorController.Instance.ThemeData;
        ThemeChanged();
    }

    protected void Start()
    {
        UiEvents.Instance.OnThemeChanged.AddListener(ThemeChanged);
    }

    protected void OnDestroy()
    {
        UiEvents.Instance.OnThemeChanged.RemoveListener(ThemeChanged);
    }

    protected void OnEnable()
    {
        ThemeChanged();
    }

    public void ThemeChanged()
    {
        var childrenTexts = gameObject.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (var childText in childrenTexts)
        {
            if (!CustomFontColor)
            {
                // Only RGB comes from the theme; each text keeps its own alpha.
                childText.color = new Color(themeData.TextColor.r,
                    themeData.TextColor.g,
                    themeData.TextColor.b,
                    childText.color.a);
            }
            // The enum's integer value is the point size, applied even when CustomFontColor is
            // set.
            childText.fontSize = (int)FontSize;
        }
    }

}
