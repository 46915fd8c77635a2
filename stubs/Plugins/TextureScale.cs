// Replaces the TextureScale plug-in (CompleteButtonController): nearest-neighbour resize in place.
using UnityEngine;

public static class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] old = tex.GetPixels();
        int w = tex.width, h = tex.height;
        var scaled = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight && w > 0 && h > 0; y++)
        {
            for (int x = 0; x < newWidth; x++)
            {
                scaled[y * newWidth + x] = old[(int)((long)y * h / newHeight) * w + (int)((long)x * w / newWidth)];
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(scaled);
        tex.Apply();
    }
}
