/*
 * Draws the picture's cell grid as thin black UI images under this object, centred on its pivot.
 * SetupGridLines destroys the lines of any earlier call, then adds Width + 1 vertical and Height +
 * 1 horizontal lines spaced by cellSize, and SetGridAlpha fades them all at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays a line on every column and row border of the picture. Its own rect covers the picture,
/// pivoted at the centre.
/// </summary>
public class GridLineController : MonoBehaviour
{
    private const float THICKNESS = 2f;

    private List<Image> gridLines = new List<Image>();

    public void SetupGridLines(PictureInformation pictureInfo, float cellSize)
    {
        foreach (Image gridLine in gridLines)
        {
            Destroy(gridLine.gameObject);
        }
        // Emptying the list keeps SetGridAlpha from reaching destroyed images.
        gridLines.Clear();

        float width = pictureInfo.Width * cellSize;
        float height = pictureInfo.Height * cellSize;

        for (int x = 0; x <= pictureInfo.Width; x++)
        {
            // Borders run from the left edge to the right one: with Width 3 and cellSize 10, width
            // is 30 and lines sit at x = -15, -5, 5 and 15.
            AddLine(new Vector2(-width / 2 + x * cellSize, 0), new Vector2(THICKNESS, height));
        }
        for (int y = 0; y <= pictureInfo.Height; y++)
        {
            AddLine(new Vector2(0, -height / 2 + y * cellSize), new Vector2(width, THICKNESS));
        }
    }

    private void AddLine(Vector2 position, Vector2 size)
    {
        GameObject line = new GameObject("GridLine", typeof(RectTransform), typeof(Image));
        RectTransform rectTransform = line.GetComponent<RectTransform>();
        // Passing false keeps the local values, so the anchored position below is measured from
        // this rect's centre.
        rectTransform.SetParent(transform, false);
        rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.anchoredPosition = position;
        rectTransform.sizeDelta = size;

        Image image = line.GetComponent<Image>();
        image.color = Color.black;
        // The lines take no taps, so taps reach whatever lies under them.
        image.raycastTarget = false;
        gridLines.Add(image);
    }

    public void SetGridAlpha(float alpha)
    {
        foreach (Image gridLine in gridLines)
        {
            // Color is a struct, so it is copied, changed and assigned back.
            Color color = gridLine.color;
            color.a = alpha;
            gridLine.color = color;
        }
    }
}
