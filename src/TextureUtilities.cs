using UnityEngine;

public static class TextureUtilities
{
    /// <summary>
    /// Shrinks the shorter side so the texture keeps its aspect ratio inside the transform's rect.
    /// </summary>
    public static void ScaleForTexture(Texture2D texture, Transform transform)
    {
        float width = texture.width;
        float height = texture.height;

        if (width > height)
        {
            transform.localScale = new Vector3(1, height / width, 1);
        }
        else if (width < height)
        {
            transform.localScale = new Vector3(width / height, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
}
