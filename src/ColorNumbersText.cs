using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the number (colour + 1) centred on each visible cell not yet painted right. Its text must
/// hold the digits ("0123456789"): their glyph quads are copied onto the cells.
/// </summary>
public class ColorNumbersText : Text
{
    public PictureInformation PictureInfo { get; set; }
    public int StartX { get; set; }
    public int StartY { get; set; }
    /// <summary>
    /// Inclusive, like EndY.
    /// </summary>
    public int EndX { get; set; }
    public int EndY { get; set; }
    public float CellSize { get; set; }
    public float LetterSpacing { get; set; }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);

        // One quad of 4 vertices per character of text, in order.
        Dictionary<char, UIVertex[]> glyphs = new Dictionary<char, UIVertex[]>();
        string glyphText = text ?? "";
        for (int i = 0; i < glyphText.Length && (i + 1) * 4 <= toFill.currentVertCount; i++)
        {
            UIVertex[] quad = new UIVertex[4];
            for (int j = 0; j < 4; j++)
            {
                toFill.PopulateUIVertex(ref quad[j], i * 4 + j);
            }
            glyphs[glyphText[i]] = quad;
        }
        toFill.Clear();

        if (PictureInfo == null || !"0123456789".All(glyphs.ContainsKey))
        {
            return;
        }

        for (int y = StartY; y <= EndY; y++)
        {
            for (int x = StartX; x <= EndX; x++)
            {
                if (PictureInfo.GetColorNumber(x, y) != -1 && !PictureInfo.IsCompletedCell(x, y))
                {
                    // Cell (StartX, EndY) is centred on the text's pivot; rows go up with y.
                    AddNumber(toFill, glyphs, (PictureInfo.GetColorNumber(x, y) + 1).ToString(), new Vector2((x - StartX) * CellSize, (y - EndY) * CellSize));
                }
            }
        }
    }

    private void AddNumber(VertexHelper toFill, Dictionary<char, UIVertex[]> glyphs, string number, Vector2 center)
    {
        float totalWidth = LetterSpacing * (number.Length - 1);
        foreach (char digit in number)
        {
            totalWidth += GlyphWidth(glyphs[digit]);
        }

        float left = center.x - totalWidth / 2;
        foreach (char digit in number)
        {
            UIVertex[] quad = glyphs[digit];
            float width = GlyphWidth(quad);
            Vector2 glyphCenter = GlyphCenter(quad);
            Vector3 offset = new Vector3(left + width / 2 - glyphCenter.x, center.y - glyphCenter.y, 0);

            int start = toFill.currentVertCount;
            foreach (UIVertex vertex in quad)
            {
                UIVertex moved = vertex;
                moved.position += offset;
                toFill.AddVert(moved);
            }
            toFill.AddTriangle(start, start + 1, start + 2);
            toFill.AddTriangle(start + 2, start + 3, start);

            left += width + LetterSpacing;
        }
    }

    private static float GlyphWidth(UIVertex[] quad)
    {
        // Corners 0 and 2 are opposite.
        return Mathf.Abs(quad[2].position.x - quad[0].position.x);
    }

    private static Vector2 GlyphCenter(UIVertex[] quad)
    {
        return (quad[0].position + quad[1].position + quad[2].position + quad[3].position) / 4;
    }
}
