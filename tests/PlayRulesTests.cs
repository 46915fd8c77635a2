/*
 * Tests the Play scene's painting rules through simulated input. Each test seeds PlayerPrefs,
 * opens a picture with Open and drives taps, drags, pinches and clicks through Do. It then checks
 * progress and colour counts from the controller's PictureInformation, pixels from its textures,
 * and lines logged in Said. Point turns a screen-position string into a vector, Shown tests
 * whether a named object is active, and Count tallies log lines.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayRulesTests : GameTest
{
    /// <summary>
    /// Opens picture item of floor with the how-to already seen (so it stays closed) and pictures
    /// 0 .. complete - 1 complete, scrolling the floor to the item as a player would.
    /// </summary>
    private PlayController Open(int floor, int item, int complete = 0)
    {
        // Marking the how-to as seen keeps its popup closed over the picture, which the assertion
        // below relies on.
        PlayerPrefs.SetInt("HaveSeen", 1);
        // Pictures are numbered from 0 here, so complete = 12 marks Complete0 through Complete11.
        for (int i = 0; i < complete; i++)
        {
            PlayerPrefs.SetInt("Complete" + i, 1);
        }
        StartAtMain();
        Do("click Floor" + floor, "wait 1");
        // Items past the twelfth scroll the list to the bottom and the rest to the top, so the
        // clicked button is on screen: item 22 gets 0 and item 2 gets 1.
        Find<ScrollRect>().verticalNormalizedPosition = item > 12 ? 0 : 1;
        Do("click FloorItem(Clone) " + item, "wait 1");
        Assert.Equal("Play", Engine.ActiveScene);
        Assert.False(Find<PlayHowToPopup>().IsOpen);
        return Find<PlayController>();
    }

    private static Vector2 Point(string point)
    {
        // Parses with the invariant culture so the decimal point reads the same under any locale;
        // "540 1120" gives (540, 1120), and any further numbers are ignored.
        float[] p = point.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(p[0], p[1]);
    }

    private static bool Shown(string name) => Engine.Objects().Any(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// Counts literal, non-overlapping occurrences; escaping stops the brackets of "[Vibrate]" from
    /// acting as a character class.
    /// </summary>
    private int Count(string line) => Regex.Matches(Said, Regex.Escape(line)).Count;

    [Fact]
    public void WrongFillVibratesAndShowsFaintButARightCellStaysRight()
    {
        PlayController play = Open(1, 2);
        PictureInformation apple = play.PictureInfo;
        // Fruit (index 1) paints (1, 0) right. Tapping it again with the stem colour (index 0)
        // leaves progress at 1 and Left at 3, and logs no vibration.
        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0), "click ColorPallete(Clone) 1", "tap " + Cell(1, 0));
        Assert.Equal(1, apple.GetProgress(1, 0));
        Assert.Equal(3, apple.ColorInfos[1].Left);
        Assert.Equal(0, Count("[Vibrate]"));

        // The stem colour on fruit cell (0, 1) leaves Left unchanged, logs one vibration and draws
        // the stem colour at alpha 0.3.
        Do("tap " + Cell(0, 1));
        Assert.Equal(3, apple.ColorInfos[1].Left);
        Assert.Equal(1, Count("[Vibrate]"));
        Color faint = apple.GetColor(0);
        faint.a = 0.3f;
        Assert.Equal(faint, play.ColoredTexture.GetPixel(0, 1));

        // With vibration switched off, a wrong tap is still stored as progress 0, the painted
        // colour's index, but logs nothing.
        Do("click SettingButton", "wait 1", "click Vibration", "click SettingClose", "wait 1", "tap " + Cell(2, 1));
        Assert.Equal(0, apple.GetProgress(2, 1));
        Assert.Equal(1, Count("[Vibrate]"));

        // Repainting the wrong cell correctly counts it: Left goes from 3 to 2 and the pixel takes
        // the full fruit colour.
        Do("click ColorPallete(Clone) 2", "tap " + Cell(0, 1));
        Assert.Equal(2, apple.ColorInfos[1].Left);
        Assert.Equal(apple.GetColor(1), play.ColoredTexture.GetPixel(0, 1));
    }

    [Fact]
    public void HoldAndDragFillsARunAndAQuickSwipePansTheZoomedPicture()
    {
        PictureInformation apple = Open(1, 2).PictureInfo;
        Do("pinch 540 1120 200 500", "click ColorPallete(Clone) 2");
        Do("drag " + Cell(0, 1) + " " + Cell(2, 1));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { apple.GetProgress(0, 1), apple.GetProgress(1, 1), apple.GetProgress(2, 1) });

        Vector2 before = Point(Cell(1, 0));
        // A quick swipe that starts on unpainted cell (1, 0) leaves it at -1 and moves its screen
        // point more than 100 pixels left.
        Do("swipe " + Cell(1, 0) + " 240 800");
        Assert.Equal(-1, apple.GetProgress(1, 0));
        Assert.True(Point(Cell(1, 0)).x < before.x - 100);
    }

    [Fact]
    public void BucketFloodsOverCornersButNotAcrossEmptyCellsAndAnEmptyOneShowsARewardedAd()
    {
        // Floor 5's cherries: two red cherries (colour 1) split by an empty column, and green
        // stalks (colour 0) that touch only at their corners.
        PlayerPrefs.SetInt("RemainingPaint", 2);
        PictureInformation cherries = Open(5, 4, 12).PictureInfo;
        Do("click Paint", "tap " + Cell(0, 0));
        // The bucket on (0, 0) fills its red cherry, including (1, 1), but stops at the empty
        // column, so (3, 0) stays -1 and four red cells are left. The stalk at (1, 2) is
        // untouched.
        Assert.Equal(new[] { 1, 1, -1, -1 }, new[] { cherries.GetProgress(1, 1), cherries.GetProgress(0, 0), cherries.GetProgress(3, 0), cherries.GetProgress(1, 2) });
        Assert.Equal(4, cherries.ColorInfos[1].Left);

        // The second charge, on a stalk, reaches every green cell through corner contacts, and
        // with no charges left the count badge hides.
        Do("click Paint", "tap " + Cell(1, 2));
        Assert.Equal(0, cherries.ColorInfos[0].Left);
        Assert.False(Shown("PaintCount"));

        // Paint with no charges shows one rewarded ad, after which the badge reads 5 and the paint
        // effect stays hidden.
        Do("click Paint");
        Assert.Equal(1, Count("[Ad] rewarded ad shown"));
        Assert.Equal("5", TextOf("PaintCount"));
        Assert.False(Shown("PaintEffect"));
    }

    [Fact]
    public void FindZoomsToThreeQuartersAndCentresTheFirstUnfinishedCellOfTheSelectedColour()
    {
        Open(1, 2);
        // With (1, 0) painted, the first unfinished fruit cell counting row by row from the bottom
        // is (0, 1), and Find centres it within one pixel.
        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0), "click Find");
        ZoomController zoom = Find<ZoomController>();
        Assert.Equal(zoom.MaxZoom * 0.75f, zoom.CurrentZoom, 3);
        Assert.True(Vector2.Distance(Host.Center(zoom.RectT), Point(Cell(0, 1))) < 1);
    }

    [Fact]
    public void SavedProgressLoadsWithItsCountsAndTexturesMarkOnlyWhatIsLeft()
    {
        // The apple's fruit: (1, 0) and (1, 1) right, (0, 1) wrongly painted with the stem's colour.
        PlayerPrefs.SetString("Progress1", "-1,1,-1,0,1,-1,-1,-1,-1,");
        PlayController play = Open(1, 2);
        // Only right cells count, so Left is 4 - 2 = 2, while the wrong cell still draws faintly.
        Assert.Equal(2, play.PictureInfo.ColorInfos[1].Left);
        Assert.Equal(0.3f, play.ColoredTexture.GetPixel(0, 1).a, 3);

        Do("click ColorPallete(Clone) 2");
        foreach (Texture2D texture in new[] { play.MaskTexture, play.GrayscaleTexture, play.ColoredTexture, play.SelectionTexture })
        {
            Assert.Equal(0, texture.GetPixel(0, 0).a);
        }
        var cells = new[] { (1, 0), (1, 1), (0, 1), (2, 1), (1, 2) };
        // Selection alpha marks what remains of the selected colour: right cells 0, the wrong (0,
        // 1) and the unpainted (2, 1) 0.2, and the stem's (1, 2) 0.
        Assert.Equal(new[] { 0, 0, 0.2f, 0.2f, 0 }, cells.Select(c => play.SelectionTexture.GetPixel(c.Item1, c.Item2).a));
    }

    [Fact]
    public void TheThirteenthColourIsOnTheSecondPalettePageWithSwipesAndPageIcons()
    {
        // Floor 5's last picture, unlocked, with colours 1 to 12 painted: colour 13 is selected.
        string numbers = Regex.Match(Resources.Load<TextAsset>("Pictures/Floor5/22").text, "<ColorNumbers>([^<]*)").Groups[1].Value;
        // Turning each "12" into "-1" unpaints only the cells of index 12, which is colour 13.
        PlayerPrefs.SetString("Progress33", numbers.Replace("12", "-1"));
        Open(5, 22, 33);
        GameObject[] groups = Engine.Objects().Where(g => g.name == "PalleteGroup(Clone)").ToArray();
        Transform full = Engine.Objects().Single(g => g.name == "PageFull(Clone)").transform;
        // The first page holds twelve colours, so colour 13 opens on the second palette group.
        Assert.Equal(new[] { false, true }, groups.Select(g => g.activeSelf));
        Assert.Equal("13", TextOf("Number"));

        // A left swipe on the last page stays there; a right one goes back to the first.
        Do("swipe 900 220 300 220");
        Assert.True(groups[1].activeSelf);
        Do("swipe 300 220 900 220");
        Assert.Equal(new[] { true, false }, groups.Select(g => g.activeSelf));
        Assert.Equal(12, Host.Find("ColorPallete(Clone)").Length);
        // The full page icon's sibling index follows the page: 0 of two icons on the first page, 1
        // on the second.
        Assert.Equal(0, full.GetSiblingIndex());
        Assert.Equal(2, full.parent.childCount);

        Do("swipe 900 220 300 220");
        Assert.True(groups[1].activeSelf);
        Assert.Equal(1, full.GetSiblingIndex());
    }

    [Fact]
    public void BackGoesToTheFloorWithAnInterstitialAtMostOnceIn300Seconds()
    {
        Open(1, 2);
        Do("click Back", "wait 1");
        Assert.Equal("Floor1", Engine.ActiveScene);
        // Three Backs, the second after a 301-second wait, together log a single interstitial.
        Do("click FloorItem(Clone) 2", "wait 301", "click Back", "wait 1", "click FloorItem(Clone) 2", "wait 1", "click Back", "wait 1");
        Assert.Equal("Floor1", Engine.ActiveScene);
        Assert.Equal(1, Count("[Ad] interstitial shown"));
    }
}
