/*
 * Parameters for a screenshot that highlights the object with a given id, carrying the colour,
 * width, size vector and quality.
 */
using Altom.AltUnityDriver;

internal class GetScreenshotIdHighlightParams : ICommandParams
{
    public int Id;
    public AltUnityColor HighlightColor;
    public float HighlightWidth;
    public AltUnityVector2 Vector2;
    public int Quality;

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return base.ToString();
    }

    public override bool Equals(object obj)
    {
        var parameters = obj as GetScreenshotIdHighlightParams;
        // Compares the same way as GetScreenshotCoordinatesHighlightParams, except that the int id
        // takes the place of the coordinate.
        return parameters != null &&
               Id == parameters.Id &&
               HighlightColor.IsEqualTo(parameters.HighlightColor) &&
               HighlightWidth == parameters.HighlightWidth &&
               Vector2.IsEqualTo(parameters.Vector2) &&
               Quality == parameters.Quality;
    }
}
