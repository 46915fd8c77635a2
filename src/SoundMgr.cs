/*
 * Owns all game audio: a fixed pool of effect sources and one music source, added to this object
 * in Init. Effects are found by clip name in dictionaries built at startup, and each one plays on
 * the first idle source. Music runs as a playlist over bgmClips filtered by SettingMgr's per-track
 * toggles. Update advances to the next enabled track whenever the current clip stops, unless the
 * music is paused or switched off. Init reads SettingMgr.Instance, so that singleton must be
 * reachable during this Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundMgr : MonoSingleton<SoundMgr>
{
    [SerializeField] private AudioClip[] efxClips = null;
    [SerializeField] private AudioClip[] bgmClips = null;
    /// <summary>
    /// Number of tracks switched on through AddBgmList, kept between 0 and bgmClips.Length.
    /// </summary>
    private int bgmPlayListClipCount = 0;
    private bool isbgmPause = false;

    [SerializeField, Range(0.0f, 1.0f)] private float efxVolume;
    public float EfxVolume
    {
        get => efxVolume;
    }
    [SerializeField, Range(0.0f, 1.0f)] private float bgmVolume;
    public float BgmVolume
    {
        get => bgmVolume;
    }

    private Dictionary<string, AudioClip> bgmDictionary = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> efxDictionary = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Index of the current track in bgmClips; -1 means the next search starts at index 0.
    /// </summary>
    private int bgmPlayIndex = -1;

    private AudioSource[] efxSources = null;
    private AudioSource bgmSource = null;
    /// <summary>
    /// Read once in Init to size the pool; a change after Init does not resize the pool.
    /// </summary>
    public int efxSourceCount = 10;
    [Range(0.8f, 1f)] public float lowPitchRange = .98f;
    [Range(1f, 1.2f)] public float highPitchRange = 1.02f;
    
    private SoundMgr()
    {
    }

    private void Awake()
    {
        // A duplicate manager returns before Init, so it adds no audio sources.
        if(InstanceCheck() == false)
        {
            return;
        }

        Init();
    }

    private void Init()
    {
        efxSources = new AudioSource[efxSourceCount];

        for (int i = 0; i < efxSourceCount; i++)
        {
            efxSources[i] = gameObject.AddComponent<AudioSource>();
            efxSources[i].playOnAwake = false;
        }

        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.playOnAwake = false;

        ChangeEfxVolume(MonoSingleton<SettingMgr>.Instance.UseEfx ? 1 : 0);

        SoundLoad();
    }

    private void SoundLoad()
    {
        if (efxClips != null)
        {
            for (int i = 0; i < efxClips.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so clip names must be unique within
                // each array.
                efxDictionary.Add(efxClips[i].name, efxClips[i]);
            }
        }

        if (bgmClips != null)
        {
            for (int i = 0; i < bgmClips.Length; i++)
            {
                bgmDictionary.Add(bgmClips[i].name, bgmClips[i]);
            }
        }
    }

    public void AddBgmList(int index)
    {
        if (++bgmPlayListClipCount > bgmClips.Length)
        {
            bgmPlayListClipCount = bgmClips.Length;
        }

        // Playback starts only when the count goes from 0 to 1, i.e. when the first track is
        // enabled; further tracks just join the rotation.
        if (bgmPlayListClipCount == 1)
        {
            PlayNextPlayList();
        }
    }

    public void RemoveBgmList(int index)
    {
        if (--bgmPlayListClipCount < 0)
        {
            bgmPlayListClipCount = 0;
        }

        // Skips ahead only if the removed track is the current clip, matched by name.
        if (bgmSource.clip != null && bgmSource.clip.name == bgmClips[index].name)
        {
            PlayNextPlayList();
        }
    }

    public void UnPauseBgm()
    {
        isbgmPause = false;
        bgmSource.UnPause();
    }

    public void PauseBgm()
    {
        isbgmPause = true;
        bgmSource.Pause();
    }

    public void OnUseBgmChanged(bool value)
    {
        if (value == true)
        {
            bgmPlayIndex = -1;
            PlayNextPlayList();
        }
        else
        {
            bgmSource.Stop();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A stopped clip, whether it finished or was stopped, triggers the next track. While
        // paused or with music off, PlayNextPlayList returns early, so the clip stays as it is.
        if (bgmSource.clip != null && bgmSource.isPlaying == false)
        {
            PlayNextPlayList();
        }
    }

    private AudioClip FindNextPlayList()
    {
        // Searches the other tracks in order after the current one and wraps around. The last step
        // (i equal to the length) returns to the current track, so a single enabled track repeats.
        // Example: 3 clips and bgmPlayIndex 2 with only track 0 enabled gives (2+1)%3 = 0.
        for (int i = 1; i <= bgmClips.Length; i++)
        {
            int index = (bgmPlayIndex + i) % bgmClips.Length;
            if (MonoSingleton<SettingMgr>.Instance.GetBgmToggle(index) == true)
            {
                bgmPlayIndex = index;
                return bgmClips[index];
            }
        }

        // With no enabled track, or an empty array, null is returned. The music source then holds
        // no clip, and Update stops advancing.
        return null;
    }

    private void PlayNextPlayList()
    {
        if (isbgmPause == true || MonoSingleton<SettingMgr>.Instance.UseBgm == false)
            return;

        bgmSource.clip = FindNextPlayList();
        if (bgmSource.clip != null)
        {
            bgmSource.Play();
        }
    }

    public void PlayEfx(string _name)
    {
        AudioSource source = GetAvailableEfxSource();

        // If all pooled sources are busy, the effect is dropped silently.
        if (source)
        {
            source.pitch = 1f;
            // An unknown name logs an error and leaves a null clip, so nothing audible plays.
            source.clip = FindEfx(_name);
            source.Play();
        }
    }

    public void PlayEfxUsingPitch(string _name)
    {
        AudioSource source = GetAvailableEfxSource();

        if (source)
        {
            // Random.Range with floats returns a pitch between lowPitchRange and highPitchRange,
            // with both ends included.
            float randomPitch = Random.Range(lowPitchRange, highPitchRange);
            source.pitch = randomPitch;
            source.clip = FindEfx(_name);
            source.Play();
        }
    }

    public void PlayBgm(string _name = null)
    {
        // Without a name, the clip already assigned is replayed.
        if (_name != null)
            bgmSource.clip = FindBgm(_name);

        bgmSource.Play();
    }

    public bool ComparePlayingBgmName(string name)
    {
        if (bgmSource.clip == null)
            return false;

        if (bgmSource.isPlaying == false)
            return false;

        return bgmSource.clip.name == name;
    }

    public void StopEfx()
    {
        for (int i = 0; i < efxSourceCount; i++)
        {
            if (efxSources[i].isPlaying)
            {
                efxSources[i].Stop();
            }
        }
    }

    public void ChangeBgmVolume(float volume)
    {
        bgmVolume = volume;
        bgmSource.volume = bgmVolume;
    }

    public void ChangeEfxVolume(float volume)
    {
        efxVolume = volume;
        for(int i = 0; i < efxSourceCount; i++)
        {
            efxSources[i].volume = efxVolume;
        }
    }

    private AudioSource GetAvailableEfxSource()
    {
        for (int i = 0; i < efxSourceCount; i++)
        {
            if (!efxSources[i].isPlaying)
            {
                return efxSources[i];
            }
        }

        return null;
    }
    private AudioClip FindEfx(string _name)
    {
        AudioClip clip = null;
        if (!efxDictionary.TryGetValue(_name, out clip))
        {
            Debug.LogError("FindEfx " + _name + " 을 찾을수 없음");
        }

        return clip;
    }

    private AudioClip FindBgm(string _name)
    {
        AudioClip clip = null;
        if (!bgmDictionary.TryGetValue(_name, out clip))
        {
            Debug.LogError("FindBgm " + _name + " 을 찾을수 없음");
        }

        return clip;
    }

    public bool IsPlayBgm()
    {
        return bgmSource.isPlaying;
    }

    /// <summary>
    /// Requires a clip to be assigned; unlike ComparePlayingBgmName, there is no null check here.
    /// </summary>
    public string GetPlayingBgmName()
    {
        return bgmSource.clip.name;
    }

    /// <summary>
    /// Ramps the music volume from a fixed 1 to 0 over fadeTIme seconds and does not read
    /// bgmVolume. A non-positive time skips the loop and mutes at once.
    /// </summary>
    IEnumerator FadeOutBgmVolum(float fadeTIme)
    {
        float elapsedTime = 0.0f;

        while (elapsedTime < fadeTIme)
        {
            elapsedTime += Time.deltaTime;
            bgmSource.volume = Mathf.Lerp(1f, 0f, elapsedTime / fadeTIme);
            yield return null;
        }

        // The final assignment pins the end value, because the last frame's ratio can fall short
        // of or go past 1.
        bgmSource.volume = 0f;
    }

    IEnumerator FadeInBgmVolum(float fadeTIme)
    {
        float elapsedTime = 0.0f;

        while (elapsedTime < fadeTIme)
        {
            elapsedTime += Time.deltaTime;
            // The ratio can pass 1 on the last frame, e.g. fadeTime 0.5 with 0.2-second frames
            // gives 0.4, 0.8, then 1.2, before the line after the loop sets exactly 1.
            bgmSource.volume = elapsedTime / fadeTIme;
            yield return null;
        }

        bgmSource.volume = 1f;
    }

    /// <summary>
    /// Fades run as coroutines on this object, and nothing here stops an earlier fade, so two
    /// overlapping fades would both write the volume.
    /// </summary>
    public void FadeBgmVolume(bool isFadeIn, float fadeTime)
    {
        if(isFadeIn == true)
        {
            StartCoroutine(FadeInBgmVolum(fadeTime));
        }
        else
        {
            StartCoroutine(FadeOutBgmVolum(fadeTime));
        }
    }
}
