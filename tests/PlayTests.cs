/*
 * Plays Floor 1's 3x3 apple end to end through simulated input. PlayApple starts at Main, and
 * OpenApple opens the picture and clicks through the five how-to pages. Tests then paint by tap or
 * bucket, call Restart to check what PlayerPrefs kept, and inspect the numbers mesh, zoom, minimap
 * and result scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Floor 1's second picture, the 3x3 apple: colour 1 (index 0) is the stem at (1, 2), colour 2
    /// (index 1) the fruit at (1, 0), (0, 1), (1, 1), (2, 1).
    /// </summary>
    private void PlayApple()
    {
        StartAtMain();
        OpenApple();
    }

    private void OpenApple()
    {
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 2", "wait 1");
        Assert.Equal("Play", Engine.ActiveScene);
        for (int page = 0; page < 5; page++)
        {
            Do("click HowToNext");
        }
    }

    [Fact]
    public void TapsFillThePictureAndFinishingItOpensTheResult()
    {
        PlayApple();
        PictureInformation apple = Find<PlayController>().PictureInfo;

        // Two right fruit taps take Left from 4 to 2.
        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0), "tap " + Cell(0, 1));
        Assert.Equal(1, apple.GetProgress(0, 1));
        Assert.Equal(2, apple.ColorInfos[1].Left);

        Do("tap " + Cell(1, 1), "tap " + Cell(2, 1), "click ColorPallete(Clone) 1", "tap " + Cell(1, 2));
        Assert.True(apple.IsLevelComplete());
        Assert.True(apple.IsCompleted);
        Assert.Contains("[Sound] Complete", Said);

        // At 3 seconds the scene is still Play with more than two item_click sounds from the
        // fireworks; at 4.5 seconds the result scene shows the picture's name.
        Do("wait 3");
        Assert.Equal("Play", Engine.ActiveScene);
        Assert.True(Said.Split("[Sound] item_click").Length > 3, "the fireworks sound as their particles are born");
        Do("wait 1.5");
        Assert.Equal("Complete", Engine.ActiveScene);
        Assert.Equal("Apple", TextOf("PictureName"));
    }

    private static bool Shown(string name) => Engine.Objects().Any(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// The characters the numbers text draws, one per vertex (uv0.x holds the character's code).
    /// </summary>
    private static string Numbers() => string.Concat(Find<ColorNumbersText>().Mesh.Select(v => (char)v.uv0.x));

    [Fact]
    public void FirstPlayShowsTheHowToAndPinchingInShowsNumbersGridAndMinimap()
    {
        StartAtMain();
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 2", "wait 1");
        var pages = new string[5];
        for (int page = 0; page < 5; page++)
        {
            pages[page] = TextOf("HowToText");
            Do("click HowToNext");
        }
        Assert.Equal("Pick a colour from the palette.", pages[0]);
        Assert.Equal(5, pages.Distinct().Count());
        Assert.False(Shown("PlayHowToContents"));
        // Unzoomed, the mesh draws no characters.
        Assert.Equal("", Numbers());

        Do("pinch 540 1120 200 500");
        Assert.True(Find<ZoomController>().CurrentZoom > 1);
        // One quad a cell, row by row from the bottom: the fruit's four 2s, then the stem's 1.
        Assert.Equal(new string('2', 16) + "1111", Numbers());
        Assert.True(Find<Image>("GridLine").color.a > 0);
        Assert.True(Shown("MiniMapContents"));
        Assert.False(Shown("Back"));

        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0));
        // Painting (1, 0) drops its quad: 16 - 4 = 12 fruit digits remain.
        Assert.Equal(new string('2', 12) + "1111", Numbers());

        // Pinching back out clears the numbers, hides the minimap and shows Back again.
        Do("pinch 540 1120 500 200");
        Assert.Equal("", Numbers());
        Assert.False(Shown("MiniMapContents"));
        Assert.True(Shown("Back"));
    }

    [Fact]
    public void PaintBucketFillsTheTappedColoursRegionAndSpendsACharge()
    {
        PlayApple();
        PictureInformation apple = Find<PlayController>().PictureInfo;
        Assert.Equal("5", TextOf("PaintCount"));

        // The whole fruit, (0, 1) through its corner with (1, 0), and not the stem.
        Do("click Paint", "tap " + Cell(1, 0));
        Assert.Equal(0, apple.ColorInfos[1].Left);
        Assert.Equal(1, apple.GetProgress(0, 1));
        Assert.Equal(-1, apple.GetProgress(1, 2));
        // One bucket fill spends one charge, 5 to 4.
        Assert.Equal("4", TextOf("PaintCount"));
    }

    [Fact]
    public void AHalfPaintedPictureIsThereAfterARestartAndAFinishedOneStaysComplete()
    {
        PlayApple();
        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0));
        // After Restart, PlayerPrefs still hold the painted cell, so progress 1, Left 3 and an
        // opaque pixel come back.
        Restart();
        OpenApple();
        PlayController play = Find<PlayController>();
        Assert.Equal(1, play.PictureInfo.GetProgress(1, 0));
        Assert.Equal(3, play.PictureInfo.ColorInfos[1].Left);
        Assert.Equal(1, play.ColoredTexture.GetPixel(1, 0).a);

        // The stem, selected again at the start, then the bucket on the fruit's rest.
        Do("tap " + Cell(1, 2), "click Paint", "tap " + Cell(0, 1));
        Assert.True(play.PictureInfo.IsCompleted);
        Restart();
        Do("click Floor1", "wait 1");
        // Only the apple, the second of floor 1's three items, shows a complete icon, and opening
        // it goes to the result scene.
        Assert.Equal(new[] { false, true, false }, Engine.Objects().Where(g => g.name == "CompleteIcon").Select(g => g.activeSelf));
        Do("click FloorItem(Clone) 2", "wait 1");
        Assert.Equal("Complete", Engine.ActiveScene);
    }
}
