using UnityEngine;

public static class Utilities
{
    /// <summary>
    /// The canvases' reference (design) resolution.
    /// </summary>
    public static readonly Vector2 ReferenceResolution = new Vector2(1080, 1920);

    /// <summary>
    /// The rect's area in screen pixels; on an overlay canvas world points are screen points.
    /// </summary>
    public static Rect GetScreenCoordinates(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
    }
}
