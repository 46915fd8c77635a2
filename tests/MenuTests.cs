using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashWaitsForItsVideoAndTheTitleForItsPicturesThenOpensTheIntroOnTheFirstStart()
    {
        // Without the FirstPlay flag that StartAtMain sets, this is a first start, so the title
        // leads to the intro.
        Host.Start();
        // At 1.5 s the splash is still waiting for its video to end.
        Do("wait 1.5");
        Assert.Equal("Splash", Engine.ActiveScene);
        Do("wait 1", "click OpenBackground");
        Assert.Equal("Open", Engine.ActiveScene);
        // At 2.5 s the title is still loading: the slider is part way and the title animation has
        // not begun.
        Assert.InRange(Find<Slider>("LoadingSlider").value, 0.01f, 0.99f);
        Assert.DoesNotContain("TitleAnimation", Host.Look());

        // Two seconds later loading is done and the animation plays; a tap now opens the intro.
        Do("wait 2");
        Assert.Contains("TitleAnimation", Host.Look());
        Do("click OpenBackground", "wait 0.1");
        Assert.Equal("Intro", Engine.ActiveScene);
        // By then every picture is loaded, 22 of them on floor 4.
        Assert.Equal(34, PictureInfoMgr.PICTUREINFOS.Count);
        Assert.Equal(22, PictureInfoMgr.Instance.GetFloorPictureInfos(4).Count);
    }

    [Fact]
    public void IntroShowsItsCaptionsInThePlayersLanguageAndIsNotReplayedOnLaterStarts()
    {
        // A Korean locale gives Korean captions.
        Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
        Host.Start();
        Do("wait 4", "click OpenBackground", "wait 1");
        Assert.StartsWith("예전에 나의 세상은", TextOf("Caption1"));
        // IntroBack is absent on the first showing, so the intro can't be left early; after 75 s
        // it ends at the main menu by itself.
        Assert.Empty(Host.Find("IntroBack"));

        Do("wait 75");
        Assert.Equal("Main", Engine.ActiveScene);
        // On a later start the intro opens only from IntroButton and can be left with IntroBack.
        Restart();
        Do("click IntroButton", "wait 1");
        Assert.Equal("Intro", Engine.ActiveScene);
        Do("click IntroBack", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
    }

    [Fact]
    public void MainMenuShowsEachFloorsProgressAndOpensOnlyReachedFloors()
    {
        // Pictures 0 to 3 completed: enough to open Floor2 but, as the clicks below show, not
        // Floor3.
        for (int index = 0; index < 4; index++)
        {
            PlayerPrefs.SetInt("Complete" + index, 1);
        }
        StartAtMain();
        Assert.Contains("[Ad] banner hidden", Said);
        Assert.True(SoundMgr.Instance.IsPlayBgm());
        Assert.Equal("Sky2", Find<Image>("Sky").sprite.name);
        Assert.True(Find<Image>("Floor1Item3").gameObject.activeSelf);
        Assert.Empty(Host.Find("Floor2Item2"));
        Assert.Equal(Color.gray, Find<Image>("Wave").color);

        // Clicking a floor not yet reached leaves the main menu in place.
        Do("click Floor3", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
        Do("click Floor2", "wait 1");
        Assert.Equal("Floor2", Engine.ActiveScene);
    }

    [Fact]
    public void EscapeClosesTheSettingsThenThePopupThenOpensTheQuitPopup()
    {
        StartAtMain();
        Do("click SettingButton", "wait 1");
        Assert.True(SettingMgr.Instance.IsOpen);
        // Escape closes settings first; with nothing open it opens the quit popup, and a further
        // escape closes it.
        Do("key escape", "wait 1");
        Assert.False(SettingMgr.Instance.IsOpen);
        Do("key escape", "wait 1");
        Assert.True(Find<BackPopUpController>().IsOpen);
        Do("key escape", "wait 1");
        Assert.False(Find<BackPopUpController>().IsOpen);

        // Two escapes sent together still leave the popup open a second later.
        Do("key escape", "key escape", "wait 1");
        Assert.True(Find<BackPopUpController>().IsOpen);
        Do("click Review", "wait 2");
        Assert.Contains("[Application] OpenURL market://", Said);
        Do("click Exit", "wait 1");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void SettingSwitchesAreKeptAcrossARestart()
    {
        StartAtMain();
        // A click on Music before the panel opens neither opens it nor toggles music; otherwise
        // the second Music click would turn it back on and the restart checks would fail.
        Do("click Music");
        Assert.False(SettingMgr.Instance.IsOpen);
        Do("click SettingButton", "wait 1", "click Music", "click Effects", "click Vibration", "click SettingClose", "wait 1");
        Assert.False(SettingMgr.Instance.IsOpen);
        Assert.False(SoundMgr.Instance.IsPlayBgm());
        Assert.False(Find<AudioSource>("Wave").isPlaying);

        Restart();
        // All three switches come back off after a restart, and the Music icon keeps its off
        // sprite.
        Assert.False(SettingMgr.Instance.UseBgm || SettingMgr.Instance.UseEfx || SettingMgr.Instance.UseVibration);
        Assert.Equal("MusicOff", Find<Image>("Music").sprite.name);
        Assert.False(SoundMgr.Instance.IsPlayBgm());
        // Turning effects and music back on plays Wave again and restarts the playlist at Bgm1.
        Do("click SettingButton", "wait 1", "click Effects", "click Music");
        Assert.True(Find<AudioSource>("Wave").isPlaying);
        Assert.Equal("Bgm1", SoundMgr.Instance.GetPlayingBgmName());
    }

    [Fact]
    public void MusicWalksTheEnabledPlaylistAndPausesWithTheIntro()
    {
        StartAtMain();
        // Clicking a track removes it from the playlist: with Bgm1 off, Bgm2 plays.
        Do("click SettingButton", "wait 1", "click Bgm1");
        Assert.Equal("Bgm2", SoundMgr.Instance.GetPlayingBgmName());
        // With Bgm3 also off, playback goes from Bgm2 to Bgm4 within 121 s; once all four are off,
        // nothing plays, and turning Bgm3 back on plays it.
        Do("click Bgm3", "wait 121");
        Assert.Equal("Bgm4", SoundMgr.Instance.GetPlayingBgmName());
        Do("click Bgm2", "click Bgm4");
        Assert.False(SoundMgr.Instance.IsPlayBgm());
        Do("click Bgm3");
        Assert.Equal("Bgm3", SoundMgr.Instance.GetPlayingBgmName());

        // The intro pauses the music; 200 s later it has ended, and the same track, Bgm3, plays
        // again.
        Do("click SettingClose", "wait 1", "click IntroButton", "wait 1");
        Assert.False(SoundMgr.Instance.IsPlayBgm());
        Do("wait 200");
        Assert.Equal("Bgm3", SoundMgr.Instance.GetPlayingBgmName());
        Assert.True(SoundMgr.Instance.IsPlayBgm());
    }

    [Fact]
    public void CloudSaveAndLoadBringCompletedPicturesBackWithLoadingShownMeanwhile()
    {
        PlayerPrefs.SetInt("Complete1", 1);
        StartAtMain();
        Do("click SettingButton", "wait 1");
        ((Button)Host.Find("CloudSave")[0]).onClick.Invoke();
        Assert.True(BlockRayCastMgr.Instance.IsBlocking);
        Assert.True(Find<Image>("LoadingContents").gameObject.activeSelf);
        Do("wait 0.1");
        Assert.False(BlockRayCastMgr.Instance.IsBlocking);
        Assert.Equal("1", File.ReadAllText(Path.Combine(DataDir, "cloud.sav")));

        // The loaded list names 1, 4 and 99, where 99 is beyond the 34 pictures; the test needs
        // picture 4 to come back completed, with cell (0,0) filled in its own colour.
        File.WriteAllText(Path.Combine(DataDir, "cloud.sav"), "1,4,99");
        Do("click CloudLoad", "wait 0.1");
        PictureInformation loaded = PictureInfoMgr.PICTUREINFOS[4];
        Assert.True(loaded.IsCompleted && loaded.IsLevelComplete());
        Assert.Equal(loaded.GetColorNumber(0, 0), loaded.GetProgress(0, 0));
        // The loaded completion must still be there after a restart.
        Restart();
        Assert.True(PictureInfoMgr.PICTUREINFOS[4].IsCompleted);
    }

    [Fact]
    public void EffectsPlayFromAPoolOfTen()
    {
        StartAtMain();
        // Counts Page_turn_1 lines, which is the count plus one, before and after. Eleven requests
        // in one frame print only ten, one for each source in the pool.
        int before = Said.Split("[Sound] Page_turn_1").Length;
        for (int i = 0; i < 11; i++)
        {
            SoundMgr.Instance.PlayEfx("Page_turn_1");
        }
        Assert.Equal(before + 10, Said.Split("[Sound] Page_turn_1").Length);
    }
}
