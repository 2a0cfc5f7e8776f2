/// <summary>
/// The settings panel's theme options.
/// </summary>
public enum UITheme { Dark, Light }
