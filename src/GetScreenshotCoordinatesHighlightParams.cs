/*
 * Parameters for a screenshot that highlights whatever lies at a screen coordinate, carrying the
 * highlight colour and width, a size vector and the quality.
 */
using Altom.AltUnityDriver;

public class GetScreenshotCoordinatesHighlightParams : ICommandParams
{
    public AltUnityVector2 Coordinates;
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
        var parameters = obj as GetScreenshotCoordinatesHighlightParams;
        // Equal only when all five fields match; the width uses exact float equality, so 2.0 and
        // 1.9999999 count as different.
        return parameters != null &&
               Coordinates.IsEqualTo(parameters.Coordinates) &&
               HighlightColor.IsEqualTo(parameters.HighlightColor) &&
               HighlightWidth == parameters.HighlightWidth &&
               Vector2.IsEqualTo(parameters.Vector2) &&
               Quality == parameters.Quality;
    }
}
