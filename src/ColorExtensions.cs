using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// Changes the alpha of the variable itself, since it is passed by reference.
    /// </summary>
    public static void SetAlpha(ref this Color color, float alpha)
    {
        color.a = alpha;
    }
}
