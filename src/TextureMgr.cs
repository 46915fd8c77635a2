using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a picture's textures at one pixel a cell: pixel (x, y) is cell (x, y). Cells numbered -1
/// are transparent in every texture.
/// </summary>
public static class TextureMgr
{
    private static readonly Color SELECTION_COLOR = Color.black;

    public static Texture2D GenerateAllColorTexture(PictureInformation pictureInfo)
    {
        return Generate(pictureInfo, (x, y, colorNumber) => pictureInfo.GetColor(colorNumber));
    }

    /// <summary>
    /// Each cell in the luminance grey of its colour.
    /// </summary>
    public static Texture2D GenerateGrayscaleTexture(PictureInformation pictureInfo, float alpha)
    {
        return Generate(pictureInfo, (x, y, colorNumber) =>
        {
            Color color = pictureInfo.GetColor(colorNumber);
            float gray = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
            return new Color(gray, gray, gray, alpha);
        });
    }

    /// <summary>
    /// Painted cells only: right ones in their colour, wrong ones in the painted colour at alpha.
    /// </summary>
    public static Texture2D GenerateColoredTexture(PictureInformation pictureInfo, float alpha)
    {
        return Generate(pictureInfo, (x, y, colorNumber) =>
        {
            int progress = pictureInfo.GetProgress(x, y);
            if (progress == -1)
            {
                return Color.clear;
            }
            Color color = pictureInfo.GetColor(progress);
            color.a = progress == colorNumber ? 1 : alpha;
            return color;
        });
    }

    /// <summary>
    /// Mask, grayscale, coloured, then one selection texture per palette colour, as PlayController
    /// reads them.
    /// </summary>
    public static List<Texture2D> LoadGameTextures(PictureInformation pictureInfo, float grayscaleAlpha, float selectionAlpha, float incorrectAlpha)
    {
        List<Texture2D> textures = new List<Texture2D>();
        textures.Add(Generate(pictureInfo, (x, y, colorNumber) => Color.white));
        textures.Add(GenerateGrayscaleTexture(pictureInfo, grayscaleAlpha));
        textures.Add(GenerateColoredTexture(pictureInfo, incorrectAlpha));

        Color selectionColor = SELECTION_COLOR;
        selectionColor.a = selectionAlpha;
        for (int i = 0; i < pictureInfo.GetColorCount(); i++)
        {
            int selected = i;
            // Highlights the cells of this colour that are not yet painted right.
            textures.Add(Generate(pictureInfo, (x, y, colorNumber) =>
                colorNumber == selected && !pictureInfo.IsCompletedCell(x, y) ? selectionColor : Color.clear));
        }
        return textures;
    }

    /// <summary>
    /// pixel gets (x, y, colour number) for every cell whose colour number is not -1.
    /// </summary>
    private static Texture2D Generate(PictureInformation pictureInfo, Func<int, int, int, Color> pixel)
    {
        pictureInfo.ImportFile();
        int width = pictureInfo.Width;
        int height = pictureInfo.Height;
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int colorNumber = pictureInfo.GetColorNumber(x, y);
                pixels[y * width + x] = colorNumber == -1 ? Color.clear : pixel(x, y, colorNumber);
            }
        }

        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.filterMode = FilterMode.Point;
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
