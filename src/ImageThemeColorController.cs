/*
 * Colors an Image with one of five theme colors, picked by ImageColorOption. Any sprite whose name
 * contains "border" is swapped for the theme's background image. The theme is applied again on
 * Awake, on enable and on each theme-changed event; the listener is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageThemeColorController : MonoBehaviour
{
    public ImageColorOptions ImageColorOption;
    public bool CustomImageColor;
    ThemeData themeData;
    Image image;
    protected void Awake()
    {
        image = gameObject.GetComponent<Image>();
        // With CustomImageColor set, ThemeChanged never touches the color, so the image stays
        // clear.
        image.color = Color.clear;
        themeData = InspectorController.Instance.ThemeData;
        ThemeChanged();
    }

    protected void Start()
    {
        themeData = InspectorController.Instance.ThemeData;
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
        if (image == null)
        {
            return;
        }
        themeData = InspectorController.Instance.ThemeData;
        Color[] colors = { themeData.AccentedColor, themeData.InverseColor, themeData.BackgroundColor, themeData.ButtonColor, themeData.ButtonColorWarning };
        if (image.sprite != null && image.sprite.name.Contains("border"))
        {
            image.sprite = themeData.BackgroundImage;

        }
        if (!CustomImageColor)
        {
            // The enum's integer value indexes the array above, so it must be 0 to 4 in that
            // order.
            image.color = colors[(int)ImageColorOption];
        }
    }
}
