/*
 * Holds one coloring picture, loaded lazily from an XML text asset, together with the player's
 * per-cell progress. The constructor only registers the object in PictureInfoMgr.PICTUREINFOS, and
 * ImportFile parses the asset once. Before that call, the caller must set IsCompleted, IsReplay
 * and LoadProgress, because the import reads them to seed progress. Grids are stored as [y, x]. A
 * color number of -1 marks a cell with nothing to paint, and -1 in progress marks an unpainted
 * cell. Each ColorInfo.Left counts the cells of that color still unpainted, and completion checks
 * rely only on those counters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class PictureInformation
{
    public enum Language { Korean, English, Jpan }

    public class ColorInfo
    {
        public Color32 Color { get; set; }
        /// <summary>
        /// Number of cells of this color whose progress does not yet match; starts at 0 and is
        /// filled in by the import or by ResetProgress.
        /// </summary>
        public int Left { get; set; }
        public ColorInfo(Color32 color)
        {
            Color = color;
            Left = 0;
        }
    }

    public readonly int Index;
    public bool IsImportedFile { get; private set; }
    public bool IsCompleted { get; set; }
    
    /// <summary>
    /// Comma-separated progress in the format produced by GetStrProgress; read only during import
    /// and only when the picture is not a finished non-replay.
    /// </summary>
    public string LoadProgress { get; set; }

    private TextAsset _textAsset;
    private int[,] _colorNumbers;
    public int[,] _progress;

    public List<ColorInfo> ColorInfos { get; private set; }

    public string ID { get; private set; }
    public string Story { get; private set; }

    public int Width { get; private set; }

    public int Height { get; private set; }

    public bool HasStory
    {
        get
        {
            return !string.IsNullOrEmpty(Story);
        }
    }

    public bool IsReplay { get; set; }

    public bool HasProgress
    {
        get
        {
            return _progress != null;
        }
    }

    public PictureInformation(TextAsset textAsset)
    {
        // The index is the list count before adding, so the first registered picture gets 0, the
        // next 1, and so on.
        Index = PictureInfoMgr.PICTUREINFOS.Count;
        PictureInfoMgr.PICTUREINFOS.Add(this);
        _textAsset = textAsset;
    }

    public int GetColorNumber(int x, int y)
    {
        return _colorNumbers[y, x];
    }

    public Color GetColor(int colorNumber)
    {
        return ColorInfos[colorNumber].Color;
    }

    public void SetProgress(int x, int y, int colorNumber)
    {
        _progress[y, x] = colorNumber;
    }

    public int GetProgress(int x, int y)
    {
        return _progress[y, x];
    }

    public int GetColorCount()
    {
        return ColorInfos.Count;
    }

    public bool IsCompletedCell(int x, int y)
    {
        // Cells whose color number is -1 keep progress -1 after a fresh start, so they count as
        // completed.
        return _progress[y, x] == _colorNumbers[y, x];
    }

    /// <summary>
    /// Returns false until progress exists, i.e. before import. With zero colors the loop does not
    /// run and the result is true.
    /// </summary>
    public bool IsLevelComplete()
    {
        if (HasProgress)
        {
            bool isComplete = true;
            for (int colorIndex = 0; colorIndex < ColorInfos.Count; colorIndex++)
            {
                if (!IsColorComplete(colorIndex))
                {
                    isComplete = false;
                    break;
                }
            }
            return isComplete;
        }
        return false;
    }

    public bool IsColorComplete(int colorIndex)
    {
        return HasProgress && ColorInfos[colorIndex].Left == 0;
    }

    private void ImportFile(TextAsset textAsset)
    {
        XmlDocument xmlData = new XmlDocument();
        xmlData.XmlResolver = null;
        xmlData.LoadXml(textAsset.text);
        XmlElement node = xmlData.DocumentElement;
        // SettingMgr.Language yields 0, 1 or 2, so the name and story are taken from attributes by
        // position, e.g. Japanese system language reads the third attribute.
        ID = node.SelectSingleNode("Name").Attributes[SettingMgr.Language].Value;
        if (node.SelectSingleNode("Story") != null)
        {
            Story = node.SelectSingleNode("Story").Attributes[SettingMgr.Language].Value;
        }

        var size = node.SelectSingleNode("Size");
        // Size is read by attribute position: the first attribute is the width, the second the
        // height. Both must be set before the grid loaders run.
        Width = Convert.ToInt32(size.Attributes[0].Value);
        Height = Convert.ToInt32(size.Attributes[1].Value);

        LoadStrColorNumbers(node.SelectSingleNode("ColorNumbers").InnerText);

        ColorInfos = new List<ColorInfo>();
        var colors = node.SelectSingleNode("Colors").Attributes;
        for (int i = 0; i < colors.Count; i++)
        {
            var values = colors[i].Value.Split(',');
            // Each color attribute is "r,g,b" as floats parsed with the invariant culture, so a
            // decimal point parses the same on every device locale; alpha comes from the Color
            // constructor.
            var color = new Color(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));
            ColorInfos.Add(new ColorInfo(color));
        }

        _progress = new int[Height, Width];

        // A finished picture that is not being replayed shows the solution: progress is copied and
        // every Left stays 0, so IsLevelComplete returns true.
        if (IsCompleted == true && IsReplay == false)
        {
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    _progress[y, x] = _colorNumbers[y, x];
                }
            }
        }
        else
        {
            if (string.IsNullOrEmpty(LoadProgress) == true)
            {
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        _progress[y, x] = -1;
                        if (_colorNumbers[y, x] != -1)
                        {
                            // Only paintable cells count, e.g. a 2x1 row "0,-1" gives color 0 a
                            // Left of 1.
                            ColorInfos[_colorNumbers[y, x]].Left++;
                        }
                    }
                }
            }
            else
            {
                LoadStrProgress(LoadProgress);
            }
        }

        IsImportedFile = true;
    }

    /// <summary>
    /// Writes the progress row by row with a comma after every value, e.g. a 2x1 grid with progress
    /// -1 and 3 becomes "-1,3,". Splitting that leaves an empty final element, which
    /// LoadStrProgress never reads because it stops after Width*Height entries.
    /// </summary>
    public string GetStrProgress()
    {
        var builder = new System.Text.StringBuilder();
        for(int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                builder.Append(_progress[y, x]);
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    private void LoadStrColorNumbers(string str)
    {
        _colorNumbers = new int[Height, Width];
        var colorNumbers = str.Split(',');
        int index = 0;
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                // Values are consumed in row-major order, so the string must hold at least
                // Width*Height numbers; any extra ones are ignored.
                _colorNumbers[y, x] = Convert.ToInt32(colorNumbers[index++]);
            }
        }
    }

    private void LoadStrProgress(string str)
    {
        var progress = str.Split(',');
        int index = 0;
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                _progress[y, x] = System.Convert.ToInt32(progress[index++]);
                var colorNumber = _colorNumbers[y, x];
                // Left is rebuilt from saved progress: a paintable cell counts as remaining only
                // while its saved value differs from its color number.
                if (colorNumber != -1 && _progress[y, x] != colorNumber)
                {
                    ColorInfos[_colorNumbers[y, x]].Left++;
                }
            }
        }
    }

    /// <summary>
    /// Import runs only on the first call; later calls keep the parsed data and the current
    /// progress.
    /// </summary>
    public void ImportFile()
    {
        if (IsImportedFile == false)
        {
            ImportFile(_textAsset);
        }
    }

    public void ResetProgress()
    {
        // Counters are zeroed first because the loop below only increments them, and stale counts
        // would otherwise add up.
        for (int colorIndex = 0; colorIndex < ColorInfos.Count; colorIndex++)
        {
            ColorInfos[colorIndex].Left = 0;
        }

        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                _progress[y, x] = -1;
                if (_colorNumbers[y, x] != -1)
                {
                    ColorInfos[_colorNumbers[y, x]].Left++;
                }
            }
        }
        // Marks the picture as a replay, so IsCompleted alone no longer decides how the picture is
        // seeded.
        IsReplay = true;
    }
}
