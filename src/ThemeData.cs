using UnityEngine;

/// <summary>
/// The colours of the chosen theme, read by every theme controller.
/// </summary>
public class ThemeData : ScriptableObject
{
    public Color AccentedColor;
    public Color InverseColor;
    public Color BackgroundColor;
    public Color ButtonColor;
    public Color ButtonColorWarning;
    public Color TextColor;
    /// <summary>
    /// Its name contains "border", so that ImageThemeColorController replaces it again at the next
    /// theme change.
    /// </summary>
    public Sprite BackgroundImage;

    public void SetThemeColors(UITheme theme)
    {
        if (theme == UITheme.Light)
        {
            AccentedColor = new Color(0.25f, 0.5f, 0.9f);
            InverseColor = new Color(0.78f, 0.8f, 0.84f);
            BackgroundColor = new Color(0.95f, 0.95f, 0.96f);
            ButtonColor = new Color(0.85f, 0.86f, 0.89f);
            ButtonColorWarning = new Color(0.9f, 0.4f, 0.35f);
            TextColor = new Color(0.1f, 0.1f, 0.12f);
        }
        else
        {
            AccentedColor = new Color(0.2f, 0.42f, 0.8f);
            InverseColor = new Color(0.32f, 0.34f, 0.38f);
            BackgroundColor = new Color(0.15f, 0.16f, 0.19f);
            ButtonColor = new Color(0.24f, 0.26f, 0.3f);
            ButtonColorWarning = new Color(0.75f, 0.25f, 0.2f);
            TextColor = new Color(0.9f, 0.9f, 0.92f);
        }
        var texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, BackgroundColor);
        BackgroundImage = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero);
        BackgroundImage.name = theme + " background border";
    }
}
