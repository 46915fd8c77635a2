/*
 * Plays the game a frame at a time to check the main menu's moving decorations, screen layout
 * rules, the back button's input blocking, Floor3's bubbles, the play screen's tips and the
 * Singleton base. Each test starts from a fresh data folder through the GameTest base. It drives
 * the game with host commands or single frames. Then it reads engine objects, private fields by
 * reflection, or the lines the game printed. The per-frame checks assume a fixed step of 1/30 s,
 * so distances per frame are speeds divided by 30.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests : GameTest
{
    /// <summary>
    /// Advances exactly one frame, so the per-frame checks below compare consecutive states.
    /// </summary>
    private static void Frame() => Host.Frames(1);

    [Fact]
    public void MainMenuScrollsTheSkySpinsTheCompassAndReplaysTheSeagull()
    {
        StartAtMain();
        RectTransform[] sky = { Find<RectTransform>("Cloud1"), Find<RectTransform>("Cloud2") };
        // The private cloud speed is read by reflection and divided by 30 to get the distance one
        // frame should move.
        float step = (float)typeof(Cloud).GetField("moveSpeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<Cloud>()) / 30;
        Transform compass = Find<Transform>("Compass");
        Animator seagull = Find<Animator>("Seagull");
        int wraps = 0;
        var resets = new System.Collections.Generic.List<float>();
        // 360 frames is 12 seconds, long enough for a cloud wrap and at least four seagull
        // replays.
        for (int f = 0; f < 360; f++)
        {
            float[] x = sky.Select(r => r.anchoredPosition.x).ToArray();
            float z = compass.localEulerAngles.z, played = seagull.GetCurrentAnimatorStateInfo(0).normalizedTime;
            Frame();
            for (int i = 0; i < 2; i++)
            {
                // Adding the expected leftward step makes moved about 0 on a normal frame and 2160
                // on a wrap; with a step of 10, a cloud at -1075 that wraps lands at -1075 - 10 +
                // 2160 = 1075.
                float moved = sky[i].anchoredPosition.x - x[i] + step;
                wraps += moved > 1 ? 1 : 0;
                Assert.Equal(moved > 1 ? 2 * 1080 : 0, moved, 0.01);
            }
            // Both clouds must stay exactly one 1080 width apart on every frame, so they tile the
            // sky with no gap.
            Assert.Equal(1080, Math.Abs(sky[0].anchoredPosition.x - sky[1].anchoredPosition.x), 0.01);
            // The difference is folded into -180..180 so a turn across 0/360 still reads -6; going
            // from 2 to 356 gives ((354 % 360) + 540) % 360 - 180 = -6.
            Assert.Equal(-6, ((compass.localEulerAngles.z - z) % 360 + 540) % 360 - 180, 0.01);
            // A drop in normalizedTime means the seagull restarted; it must restart near zero, and
            // each restart time is kept.
            if (seagull.GetCurrentAnimatorStateInfo(0).normalizedTime < played)
            {
                Assert.True(seagull.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.05f);
                resets.Add(Time.time);
            }
        }
        Assert.True(wraps > 0);
        Assert.True(resets.Count >= 4);
        // Each restart is paired with the one before it, and every gap must be two to three
        // seconds, allowing for frame rounding.
        Assert.All(resets.Skip(1).Zip(resets, (b, a) => b - a), gap => Assert.InRange(gap, 1.95f, 3.05f));
    }

    [Fact]
    public void CanvasMatchesWidthOnlyOnScreensTallerThan16By9()
    {
        // Screen.height is global engine state, so the finally block restores it even if the start
        // fails.
        int height = Screen.height;
        Screen.height = 2340;
        try
        {
            StartAtMain();
            // At a height of 2340 the scaler must match width (0).
            Assert.Equal(0f, Find<CanvasScaler>("MainCanvas").matchWidthOrHeight);
        }
        finally
        {
            Screen.height = height;
        }
        // Restart reads the restored height, so the second start checks the other branch, matching
        // height (1).
        Restart();
        Assert.Equal(1f, Find<CanvasScaler>("MainCanvas").matchWidthOrHeight);
    }

    [Fact]
    public void FloorArtHitTestsByAlphaAndItsTitleTakesArialOnlyInJapanese()
    {
        StartAtMain();
        Do("click Floor1", "wait 1");
        // The floor art ignores clicks on pixels with alpha under 0.5.
        Assert.Equal(0.5f, Find<Image>("FloorBackground").alphaHitTestMinimumThreshold);
        Assert.NotEqual("Arial.ttf", Find<Text>("FloorTitle").font?.name);
        // LANG is read on start, so it is set before Restart and reset in finally so that later
        // tests start in English.
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        try
        {
            Restart();
            Do("click Floor1", "wait 1");
            Assert.Equal("Arial.ttf", Find<Text>("FloorTitle").font.name);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        }
    }

    [Fact]
    public void BackButtonFillBlocksInputUntilItEndsThenLeaves()
    {
        StartAtMain();
        Do("click Floor1", "wait 1", "click Back");
        // Split yields one more piece than there are matches, so this is the sound count plus one,
        // compared again at the end.
        int sounds = Said.Split("[Sound] BackButton").Length;
        Assert.True(BlockRayCastMgr.Instance.IsBlocking);
        // A second click, made straight on the component while input is blocked, must neither
        // replay the sound nor restart the leave.
        Find<ButtonAnimation>("Back").ButtonClick();
        Do("click Back");
        Assert.Contains("nothing to click: Back", Said);
        Do("wait 0.3");
        Assert.Equal("Floor1", Engine.ActiveScene);
        // After 0.3 s the fill is part way and the scene is unchanged; by 0.8 s the main menu is
        // back and input is unblocked.
        Assert.InRange(Find<Image>("BackEffect").fillAmount, 0.5f, 0.9f);
        Do("wait 0.5");
        Assert.Equal("Main", Engine.ActiveScene);
        Assert.False(BlockRayCastMgr.Instance.IsBlocking);
        Assert.Equal(sounds, Said.Split("[Sound] BackButton").Length);
    }

    [Fact]
    public void Floor3BubblesRiseFadeAndHide()
    {
        // The six completed pictures are what lets the Floor3 click below open that floor.
        for (int i = 0; i < 6; i++)
        {
            PlayerPrefs.SetInt("Complete" + i, 1);
        }
        StartAtMain();
        Do("click Floor3");
        Image[] bubbles = Engine.Objects().Where(g => g.name.StartsWith("BubbleImage")).Select(g => g.GetComponent<Image>()).ToArray();
        Assert.Equal(3, bubbles.Length);
        Image bubble = null;
        // Waits at most 40 frames for the first bubble to turn on.
        for (int f = 0; bubble == null; f++)
        {
            Assert.True(f < 40);
            Frame();
            bubble = bubbles.FirstOrDefault(b => b.gameObject.activeSelf);
        }
        float y0 = bubble.transform.localPosition.y, alpha = bubble.color.a;
        Assert.True(alpha > 0.95f);
        // For the next 58 frames the bubble must stay on, never grow more opaque, and rise 50
        // units a second; at frame 30 it is at y0 + 50.
        for (int f = 1; f < 59; f++)
        {
            Frame();
            Assert.True(bubble.gameObject.activeSelf && bubble.color.a <= alpha);
            Assert.Equal(y0 + 50 / 30f * f, bubble.transform.localPosition.y, 0.01);
            alpha = bubble.color.a;
        }
        // After about two seconds it is near 0.2 alpha, and 0.1 s later it must be hidden or back
        // near its start.
        Assert.InRange(alpha, 0.18f, 0.22f);
        Do("wait 0.1");
        Assert.True(!bubble.gameObject.activeSelf || bubble.transform.localPosition.y < y0 + 5);
    }

    [Fact]
    public void PlayShowsTheGuideUntilSeenThenTypesARandomTip()
    {
        StartAtMain();
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 1");
        // On a first play the guide is shown and the tip box holds the guide's own text.
        Assert.Equal("Tap a picture to start colouring!", TextOf("TipText"));
        Assert.NotNull(Find<Image>("HowToGuide"));
        // Setting the flag before Restart makes the next start skip the guide and type a tip
        // instead.
        HowToObject.HaveSeen = true;
        Restart();
        Do("click Floor1", "wait 1", "click FloorItem(Clone) 1");
        Assert.DoesNotContain(Engine.Objects(), g => g.name == "HowToGuide" && g.activeInHierarchy);
        string typed = TextOf("TipText");
        Do("wait 1");
        // Tips are typed ten characters a second, so one second later the text is exactly ten
        // longer.
        Assert.Equal(typed.Length + 10, TextOf("TipText").Length);
        typed = TextOf("TipText");
        Do("wait 5");
        // After five more seconds the tip is complete; it must be one of the English tips in the
        // XML and begin with what was typed earlier.
        var tips = XmlLoader.Read("Xml/RandomTip").SelectNodes("//eng").Cast<System.Xml.XmlNode>().Select(n => n.InnerText);
        Assert.Contains(TextOf("TipText"), tips);
        Assert.StartsWith(typed, TextOf("TipText"));
    }

    /// <summary>
    /// A private constructor is the form Singleton accepts; Open below has a public one and must be
    /// refused.
    /// </summary>
    private class One : Singleton<One>
    {
        private One()
        {
        }
    }

    private class Open : Singleton<Open>
    {
        public Open()
        {
        }
    }

    [Fact]
    public void SingletonMakesOneInstanceAndRefusesAPublicConstructor()
    {
        Assert.NotNull(One.Instance);
        Assert.Same(One.Instance, One.Instance);
        // Asking for the Instance of a type with a public constructor throws
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Open.Instance);
    }
}
