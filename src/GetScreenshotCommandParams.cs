/*
 * Screenshot request parameters: a size vector and an image quality, compared by value and printed
 * as a dash-joined key.
 */
using Altom.AltUnityDriver;

public class GetScreenshotCommandParams : ICommandParams
{
    public AltUnityVector2 Vector;
    public int Quality;

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        // Example: Quality 75 with Vector (800, 600) yields "75-800-600".
        return string.Join("-", Quality, Vector.x, Vector.y);
    }

    public override bool Equals(object obj)
    {
        var parameters = obj as GetScreenshotCommandParams;
        return parameters != null &&
               parameters.Quality == Quality &&
               parameters.Vector.IsEqualTo(Vector);
    }
}
