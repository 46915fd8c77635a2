using System.Linq;
using UnityEngine;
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

        Do("click ColorPallete(Clone) 2", "tap " + Cell(1, 0), "tap " + Cell(0, 1));
        Assert.Equal(1, apple.GetProgress(0, 1));
        Assert.Equal(2, apple.ColorInfos[1].Left);

        Do("tap " + Cell(1, 1), "tap " + Cell(2, 1), "click ColorPallete(Clone) 1", "tap " + Cell(1, 2));
        Assert.True(apple.IsLevelComplete());
        Assert.True(apple.IsCompleted);
        Assert.Contains("[Sound] Complete", Said);

        Do("wait 3");
        Assert.Equal("Play", Engine.ActiveScene);
        Do("wait 1.5");
        Assert.Equal("Complete", Engine.ActiveScene);
        Assert.Equal("Apple", TextOf("PictureName"));
    }
}
