/*
 * Scales a Texture2D to a new size by bilinear interpolation, computing every new pixel from a
 * copy of the old pixels and then writing the result back into the same texture object.
 */
using UnityEngine;

/// <summary>
/// Resizes a texture in place.
/// </summary>
public static class AltUnityTextureScale
{
    /// <summary>
    /// Each new pixel blends the four source pixels around its position, weighted by distance.
    /// </summary>
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        var source = texture.GetPixels32();
        int width = texture.width;
        int height = texture.height;
        var result = new Color32[newWidth * newHeight];
        // Maps the first and last new pixel onto the first and last source pixel: width 4 to 7
        // gives ratio 3/6 = 0.5, so x = 3 reads sourceX 1.5, between columns 1 and 2 with fraction
        // 0.5. A new size of 1 gives ratio 0, reading only column or row 0.
        float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1) : 0;
        float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1) : 0;
        for (int y = 0; y < newHeight; y++)
        {
            float sourceY = y * ratioY;
            int y0 = (int)sourceY;
            int y1 = Mathf.Min(y0 + 1, height - 1);
            float fractionY = sourceY - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sourceX = x * ratioX;
                int x0 = (int)sourceX;
                // Clamped so the last column never reads past the right edge; there x0 equals x1.
                int x1 = Mathf.Min(x0 + 1, width - 1);
                float fractionX = sourceX - x0;
                result[y * newWidth + x] = blend(
                    blend(source[y0 * width + x0], source[y0 * width + x1], fractionX),
                    blend(source[y1 * width + x0], source[y1 * width + x1], fractionX),
                    fractionY);
            }
        }
        texture.Resize(newWidth, newHeight);
        texture.SetPixels32(result);
        texture.Apply();
    }

    private static Color32 blend(Color32 a, Color32 b, float t)
    {
        // Adding 0.5 before the byte cast rounds to the nearest value instead of truncating.
        return new Color32(
            (byte)(a.r + (b.r - a.r) * t + 0.5f),
            (byte)(a.g + (b.g - a.g) * t + 0.5f),
            (byte)(a.b + (b.b - a.b) * t + 0.5f),
            (byte)(a.a + (b.a - a.a) * t + 0.5f));
    }
}
