/*
 * Plays this object's AudioSource while the effects setting is on, starts or stops it when the
 * setting changes, and unsubscribes on destroy unless the app is closing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SeaSoundController : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        if (MonoSingleton<SettingMgr>.Instance.UseEfx)
            audioSource.Play();

        MonoSingleton<SettingMgr>.Instance.OnUseEfxChanged += OnUseEfxChanged;
    }

    private void OnDestroy()
    {
        // During app shutdown the SettingMgr singleton is not touched.
        if(!MonoSingleton<SettingMgr>.AppIsClosing)
            MonoSingleton<SettingMgr>.Instance.OnUseEfxChanged -= OnUseEfxChanged;
    }

    private void OnUseEfxChanged(bool useEfx)
    {
        // Gets the source again if it is not cached yet.
        if(audioSource == null)
            audioSource = GetComponent<AudioSource>();

        if (useEfx)
            audioSource.Play();
        else
            audioSource.Stop();
    }
}
