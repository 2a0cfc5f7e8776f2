/// <summary>
/// The value indexes the theme colours in ImageThemeColorController.ThemeChanged: accented,
/// inverse, background, button.
/// </summary>
public enum ImageColorOptions { accent, Highlight, Neutral, button }
