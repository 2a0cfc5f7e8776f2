/// <summary>
/// The value is the font size.
/// </summary>
public enum FontSizeOptions { Regular = 14 }
