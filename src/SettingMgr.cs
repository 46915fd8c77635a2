/*
 * Holds the player's persisted settings and drives the settings screen. Flags for music, effects,
 * vibration, first play and each music track's toggle are read from and written to PlayerPrefs on
 * every access. Button handlers flip a flag, refresh its sprite and forward the change to
 * SoundMgr. Cloud save and load are wrapped between OnDataLoadingStart and OnDataLoadingEnd, which
 * show a loading overlay and block input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingMgr : MonoSingleton<SettingMgr>
{
    public enum LanguageEnum { KOREA, ENGLISH, JAPAN }

    [SerializeField] private GameObject canvas;
    [SerializeField] private Toggle[] bgmToggles;
    [SerializeField] private SpriteSwap bgmSpriteSwap;
    [SerializeField] private SpriteSwap efxSpriteSwap;
    [SerializeField] private SpriteSwap vibrationSpriteSwap;
    [SerializeField] private SettingController settingController;
    [SerializeField] private GameObject loadingUIContents;

    private bool isProcessing = false;

    public Action<bool> OnUseEfxChanged { get; set; }

    /// <summary>
    /// Maps the device language to 0, 1 or 2. Picture XML attributes are picked by this index, and
    /// any language other than Korean or Japanese falls back to English.
    /// </summary>
    public static int Language
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return (int)LanguageEnum.KOREA;
                case SystemLanguage.Japanese:
                    return (int)LanguageEnum.JAPAN;
            }

            return (int)LanguageEnum.ENGLISH;
        }
    }

    public bool IsFirstPlay
    {
        get
        {
            int notFirst = PlayerPrefs.GetInt("FirstPlay", 0);
            return notFirst == 0;
        }
        // The assigned value is ignored: any assignment records that the first play has happened,
        // and nothing here sets the flag back.
        set
        {
            PlayerPrefs.SetInt("FirstPlay", 1);
        }
    }

    public bool UseBgm
    {
        get
        {
            // A missing key defaults to 1, so music, effects and vibration start enabled.
            return PlayerPrefs.GetInt("UseBgm", 1) == 1;
        }
        private set
        {
            PlayerPrefs.SetInt("UseBgm", value ? 1 : 0);
        }
    }

    public bool UseEfx
    {
        get
        {
            return PlayerPrefs.GetInt("UseEfx", 1) == 1;
        }
        private set
        {
            PlayerPrefs.SetInt("UseEfx", value ? 1 : 0);
        }
    }

    public bool UseVibration
    {
        get
        {
            return PlayerPrefs.GetInt("UseVibration", 1) == 1;
        }
        private set
        {
            PlayerPrefs.SetInt("UseVibration", value ? 1 : 0);
        }
    }

    public bool IsOpen
    {
        get => settingController.IsOpen;
    }

    public void SetBgmToggle(int index, bool value)
    {
        PlayerPrefs.SetInt("BgmToggle" + index, value ? 1 : 0);
    }

    public bool GetBgmToggle(int index)
    {
        // Each track's toggle is stored under its own key, "BgmToggle" followed by the index, and
        // defaults to on.
        return PlayerPrefs.GetInt("BgmToggle" + index, 1) == 1;
    }

    private void Awake()
    {
        InstanceCheck();
    }

    private void Start()
    {
        // Brings the sprites and track toggles in line with the stored values before the canvas is
        // hidden.
        bgmSpriteSwap.ChangeSprite(UseBgm);
        efxSpriteSwap.ChangeSprite(UseEfx);
        vibrationSpriteSwap.ChangeSprite(UseVibration);

        for (int i = 0; i < bgmToggles.Length; i++)
        {
            bgmToggles[i].isOn = GetBgmToggle(i);
        }

        // The canvas starts hidden until something calls SetActiveCanvas(true).
        SetActiveCanvas(false);
    }

    public void SetActiveCanvas(bool value)
    {
        canvas.SetActive(value);
    }

    public void OnCloseButtonClick()
    {
        if (IsOpen == true)
        {
            settingController.OnCloseButtonClick();
        }
    }

    public void OnBgmButtonClick()
    {
        // Stores the flipped value first, so BgmChange reads the new setting back from
        // PlayerPrefs.
        UseBgm = !UseBgm;
        BgmChange();
    }

    private void BgmChange()
    {
        MonoSingleton<SoundMgr>.Instance.OnUseBgmChanged(UseBgm);
        MonoSingleton<SoundMgr>.Instance.PlayEfx("SettingButton");
        bgmSpriteSwap.ChangeSprite(UseBgm);
    }

    public void OnEfxButtonClick()
    {
        UseEfx = !UseEfx;
        EfxChange();
    }

    private void EfxChange()
    {
        // Effects are muted by volume 0 rather than by skipping playback, and the click plays only
        // when effects are turned back on.
        MonoSingleton<SoundMgr>.Instance.ChangeEfxVolume(UseEfx ? 1 : 0);
        efxSpriteSwap.ChangeSprite(UseEfx);
        if (UseEfx)
        {
            MonoSingleton<SoundMgr>.Instance.PlayEfx("SettingButton");
        }

        // Subscribers get the new effects setting after the volume and sprite have changed.
        OnUseEfxChanged?.Invoke(UseEfx);
    }

    public void OnVibrationButtonClick()
    {
        UseVibration = !UseVibration;
        VibrationChange();
    }

    private void VibrationChange()
    {
        vibrationSpriteSwap.ChangeSprite(UseVibration);
        MonoSingleton<SoundMgr>.Instance.PlayEfx("SettingButton");
    }

    /// <summary>
    /// The toggle's current state is saved and reported to SoundMgr. Turning a track on increments
    /// its playlist count, and turning it off skips ahead if that track is the one playing.
    /// </summary>
    public void OnBgmToggleClick(int index)
    {
        bool before = bgmToggles[index].isOn;
        SetBgmToggle(index, bgmToggles[index].isOn);

        if (before == true)
        {
            MonoSingleton<SoundMgr>.Instance.AddBgmList(index);
        }
        else
        {
            MonoSingleton<SoundMgr>.Instance.RemoveBgmList(index);
        }
    }

    public void OnDataSaveButtonClick()
    {
        // isProcessing stays set until OnDataLoadingEnd runs, so repeated clicks during a save or
        // load are ignored.
        if (isProcessing == true)
            return;
        
        OnDataLoadingStart();
        MonoSingleton<PictureInfoMgr>.Instance.SaveCompleteDataInCloud();
    }

    public void OnDataLoadButtonClick()
    {
        if (isProcessing == true)
            return;

        OnDataLoadingStart();
        MonoSingleton<PictureInfoMgr>.Instance.LoadCompleteDataInCloud();
    }

    public void ChangeSettingSprite(bool isPlayScene)
    {
        settingController.SetButtonSprite(isPlayScene);
    }

    public void OnDataLoadingStart()
    {
        isProcessing = true;
        loadingUIContents.SetActive(true);
        // The blocking object is switched on together with the overlay and off again in
        // OnDataLoadingEnd, so the two calls must stay paired.
        MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(true);
    }

    public void OnDataLoadingEnd()
    {
        isProcessing = false;
        loadingUIContents.SetActive(false);
        MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(false);
    }
}
