/*
 * Tests the screens around play: floor lists, locking and scroll memory, floor stories and guide,
 * the result scene's download and replay, the story book and the ending. Complete writes
 * per-picture PlayerPrefs keys before StartAtMain runs. Host.Quit followed by StartAtMain
 * relaunches the game so changed progress is read again. Shown counts active objects by name
 * prefix, and Items returns the floor's item buttons.
 */
using System;
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    private static void Complete(int from, int count)
    {
        // Marks pictures from through from + count - 1, so Complete(1, 2) marks 1 and 2.
        for (int i = from; i < from + count; i++)
        {
            PlayerPrefs.SetInt("Complete" + i, 1);
        }
    }

    private static int Shown(string prefix) => Engine.Objects().Count(g => g.name.StartsWith(prefix) && g.activeInHierarchy);

    private static Button[] Items => Host.Find("FloorItem(Clone)").Cast<Button>().ToArray();

    [Fact]
    public void FloorListsItsPicturesAndOpensPlayOrTheResult()
    {
        Complete(0, 1);
        StartAtMain();
        Do("click Floor1", "wait 1");
        Assert.Equal("Floor1", Engine.ActiveScene);
        Assert.Contains("[Ad] banner shown", Said);
        Assert.Equal(new[] { "Heart", "Apple", "House" }, Items.Select(b => b.GetComponentInChildren<Text>().text));
        // Each thumbnail is as wide as its picture in cells: 5, 3 and 6.
        Assert.Equal(new[] { 5, 3, 6 }, Items.Select(b => b.GetComponentInChildren<RawImage>().texture.width));
        Assert.Equal(1, Shown("CompleteIcon"));
        Do("click Back", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 1", "wait 1");
        Assert.Equal("Complete", Engine.ActiveScene);
        Assert.Equal("Heart", TextOf("PictureName"));
        Do("click Back", "wait 1", "click FloorItem(Clone) 2", "wait 1");
        Assert.Equal("Play", Engine.ActiveScene);
        Assert.Equal("Apple", Find<PlayController>().PictureInfo.ID);
    }

    [Fact]
    public void LastPictureOpensAt21OfFloor5AndTheFloorKeepsItsScroll()
    {
        // With 32 pictures complete, floor 5's last item (index 21) stays locked with a Lock image
        // under it, and clicking it keeps the floor scene.
        Complete(0, 32);
        StartAtMain();
        Do("click Floor5", "wait 1");
        Assert.Equal(22, Items.Length);
        Assert.False(Items[21].interactable);
        Assert.True(Find<RawImage>("Lock").transform.IsChildOf(Items[21].transform));
        Assert.Equal(3, Shown("Coloring"));
        Find<ScrollRect>().verticalNormalizedPosition = 0;
        Do("click FloorItem(Clone) 22");
        Assert.Equal("Floor5", Engine.ActiveScene);

        // The scroll position survives leaving with escape and visiting another floor: 0.25 comes
        // back to within 0.001.
        Find<ScrollRect>().verticalNormalizedPosition = 0.25f;
        Do("key escape", "wait 1", "click Floor1", "wait 1", "key escape", "wait 1", "click Floor5", "wait 1");
        Assert.Equal(0.25f, Find<ScrollRect>().verticalNormalizedPosition, 3);

        Host.Quit();
        Complete(32, 1);
        StartAtMain();
        Do("click Floor5", "wait 1");
        Assert.True(Items[21].interactable);
        Assert.Equal(0, Shown("Lock"));
        Find<ScrollRect>().verticalNormalizedPosition = 0;
        Do("click FloorItem(Clone) 22", "wait 1");
        Assert.Equal("Play", Engine.ActiveScene);
    }

    [Fact]
    public void FloorStoryGuideAndColouringFollowTheFloorsProgress()
    {
        StartAtMain();
        // With nothing complete, the story's two lines are white then black, and the guide shows
        // until the dog is tapped.
        Do("click Floor1", "wait 1", "click Story");
        Text[] lines = Find<FloorStory>().GetComponentsInChildren<Text>().Where(t => t.name == "StoryText(Clone)").ToArray();
        Assert.Equal("The first floor has lost its colour.\nThings from home are sleeping here.", lines[0].text);
        Assert.Equal(new[] { Color.white, Color.black }, lines.Select(t => t.color));
        Assert.Equal(1, Shown("Guide"));
        Assert.Equal(0, Shown("Coloring"));
        Do("click Dog");
        Assert.Equal(0, Shown("Guide"));

        Host.Quit();
        // One completed picture hides the guide and shows one colouring; three bring the guide
        // back with four colourings.
        Complete(0, 1);
        StartAtMain();
        Do("click Floor1", "wait 1");
        Assert.Equal(0, Shown("Guide"));
        Assert.Equal(1, Shown("Coloring"));

        Host.Quit();
        Complete(1, 2);
        StartAtMain();
        Do("click Floor1", "wait 1", "click Story");
        Assert.Equal(1, Shown("Guide"));
        Assert.Equal(4, Shown("Coloring"));
        Assert.Equal("\"The house is warm again!\"", Find<Text>("StoryText(Clone)").text);
        Assert.Equal(Color.black, Find<Text>("StoryText(Clone)").color);
    }

    private void OpenHeartResult()
    {
        Complete(0, 1);
        StartAtMain();
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 1", "wait 1");
    }

    private string Gallery => Path.Combine(DataDir, "Gallery");

    [Fact]
    public void ResultShowsThePictureAndDownloadsItWithAWhiteBorder()
    {
        OpenHeartResult();
        Assert.Equal("Heart", TextOf("PictureName"));
        Assert.Equal("A heart full of love.", TextOf("PictureStory"));
        // Two downloads log exactly one permission grant.
        Do("click Download", "wait 1", "click Download", "wait 1");
        Assert.Single(Said.Split('\n'), l => l.StartsWith("[Permission] granted"));
        Assert.Contains("[Toast] Download success", Said);

        PictureInformation heart = PictureInfoMgr.Instance.ActivePictureInfo;
        Png png = Png.Open(File.ReadAllBytes(Assert.Single(Directory.GetFiles(Gallery, "0.png", SearchOption.AllDirectories))));
        // Integer division gives (1080 - 10) / 5 = 214 pixels per cell, and a 10-pixel border on
        // each side makes the file 5 * 214 + 20 = 1090 pixels square.
        int scale = (1080 - 10) / 5;
        Assert.Equal(5 * scale + 20, png.Width);
        Assert.Equal(5 * scale + 20, png.Height);
        for (int py = 0; py < png.Height; py++)
        {
            for (int px = 0; px < png.Width; px++)
            {
                // PNG rows run top-down but cells count from the bottom, so the row is flipped: py
                // = 1079 gives y = 10, the first row inside the border, which is cell row 0.
                int y = png.Height - 1 - py;
                bool border = px < 10 || y < 10 || px >= png.Width - 10 || y >= png.Height - 10;
                // Border pixels and cells numbered -1 must be white; every other pixel must match
                // its cell's colour in all four channels.
                int number = border ? -1 : heart.GetColorNumber((px - 10) / scale, (y - 10) / scale);
                Color32 c = number == -1 ? Color.white : heart.GetColor(number);
                Pixel p = png.GetPixel(px, py);
                if (p.R != c.r || p.G != c.g || p.B != c.b || p.A != c.a)
                {
                    Assert.Fail($"pixel {px},{py}");
                }
            }
        }
    }

    [Fact]
    public void DeniedStoragePermissionSavesNothing()
    {
        OpenHeartResult();
        // DenyRequests is static, so finally resets it even if the click throws, keeping the
        // denial out of later tests.
        AndroidPermissionsManager.DenyRequests = true;
        try
        {
            Do("click Download", "wait 1");
        }
        finally
        {
            AndroidPermissionsManager.DenyRequests = false;
        }
        Assert.Contains("[Toast] Plsase set the Enable Storage Permissions", Said);
        Assert.DoesNotContain("Download success", Said);
        // Nothing is written, not even the Gallery folder.
        Assert.False(Directory.Exists(Gallery));
    }

    private void PaintApple()
    {
        // Clicks through the how-to only while it exists, so the helper serves both a first play
        // and a replay.
        while (Host.Find("HowToNext").Length > 0)
        {
            Do("click HowToNext");
        }
        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0), "tap " + Cell(0, 1), "tap " + Cell(1, 1), "tap " + Cell(2, 1),
            "click ColorPallete(Clone) 1", "tap " + Cell(1, 2), "wait 4.5");
        Assert.Equal("Complete", Engine.ActiveScene);
    }

    [Fact]
    public void FirstCompletionShowsTheGuideOnceAndReplayStartsOver()
    {
        StartAtMain();
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 2", "wait 1");
        PaintApple();
        Assert.Equal("Tap the download button to save your picture.", TextOf("CompleteHowToText"));
        Do("click X");
        // Closing with X sets HaveSeen, which is why the second completion shows no guide.
        Assert.True(HowToObject.HaveSeen);
        Assert.Equal(0, Shown("CompleteHowToContents"));

        // No just closes the dialog; Yes reopens Play with the picture cleared, so (1, 0) is -1
        // and four fruit cells are left.
        Do("click Replay", "click No", "wait 1");
        Assert.Equal(0, Shown("ReplayContents"));
        Do("click Replay", "click Yes", "wait 1");
        Assert.Equal("Play", Engine.ActiveScene);
        PictureInformation apple = Find<PlayController>().PictureInfo;
        Assert.True(apple.IsReplay);
        Assert.Equal(-1, apple.GetProgress(1, 0));
        Assert.Equal(4, apple.ColorInfos[1].Left);
        PaintApple();
        Assert.Equal(0, Shown("CompleteHowToContents"));
    }

    [Fact]
    public void BookPagesAFloorsStoriesAndBackClosesItThenLeaves()
    {
        Complete(0, 1);
        StartAtMain();
        Do("click BookButton", "wait 1", "click Mark1", "wait 2.5");
        Assert.Equal("Heart", TextOf("StoryName"));
        Assert.Equal("A heart full of love.", TextOf("StoryText"));
        Assert.False(Find<Button>("Prev").interactable);
        // The apple is not complete, so its page shows ??? with the Empty image, and as the last
        // page it disables Next.
        Do("click Next");
        Assert.Equal("???", TextOf("StoryName"));
        Assert.Equal("???", TextOf("StoryText"));
        Assert.Equal(1, Shown("Empty"));
        Assert.False(Find<Button>("Next").interactable);
        // A rightward swipe turns back a page and a leftward one turns forward.
        Do("swipe 300 960 800 960");
        Assert.Equal("Heart", TextOf("StoryName"));
        Do("swipe 800 960 300 960");
        Assert.Equal("???", TextOf("StoryName"));
        Do("click Prev");
        Assert.Equal("Heart", TextOf("StoryName"));

        // The first Back closes the book but stays in the Book scene; the second returns to Main.
        Do("click Back", "wait 2.5");
        Assert.Equal("Book", Engine.ActiveScene);
        Assert.False(Find<BookController>().IsOpenBook);
        Do("click Back", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
    }

    [Fact]
    public void EndingPlaysInThePlayersLanguageAndWaitsForTaps()
    {
        // LANG set to Japanese makes the ending and photo texts the Japanese ones.
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        StartAtMain();
        Do("click EndingButton", "wait 1");
        Assert.Equal("Ending", Engine.ActiveScene);
        Assert.Equal(new[] { "塔のすべての階がまた輝いています。", "ハッピーと私は明るい島をながめます。", "色を取り戻してくれてありがとう。" },
            Enumerable.Range(1, 3).Select(i => Engine.Objects().First(g => g.name == "EndingText" + i).GetComponent<Text>().text));
        // The ending advances on timers and taps: the photo frame after 30 seconds, the paper
        // after a tap and 30 more, and Main between 7 and 9 seconds after the paper is tapped.
        Do("wait 30");
        Assert.Equal(1, Shown("PhotoFrame"));
        Do("click PhotoFrame", "wait 30");
        Assert.Equal(1, Shown("PhotoTextJap"));
        Assert.Equal(0, Shown("PhotoTextEng"));
        Assert.Equal(1, Shown("Paper"));
        Do("click Paper", "wait 7");
        Assert.Equal("Ending", Engine.ActiveScene);
        Do("wait 2");
        Assert.Equal("Main", Engine.ActiveScene);
    }
}
