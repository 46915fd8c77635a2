/*
 * Plays a half-second radial fill on an Image each time the attached Button is clicked, with other
 * raycasts blocked meanwhile, then raises OnEndEffect. isPlaying ignores further clicks while an
 * effect runs, and ResetFillAmount empties the image so the effect can run again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAnimation : MonoBehaviour
{
    [SerializeField]
    private Image effectImage;

    public Action OnEndEffect { get; set; }

    public const float EFFECT_TIME = 0.5f;

    private bool isPlaying;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(ButtonClick);
    }

    public void ButtonClick()
    {
        if (isPlaying)
        {
            return;
        }
        MonoSingleton<SoundMgr>.Instance.PlayEfx("BackButton");

        StartCoroutine(ButtonClickCoroutine());
    }

    private IEnumerator ButtonClickCoroutine()
    {
        isPlaying = true;
        MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(true);
        float elapsedTime = 0;

        // fillAmount follows elapsed time over EFFECT_TIME; for example, at 0.25 s it is 0.5. The
        // raycast block is lifted before OnEndEffect, so the callback runs with input restored.
        while (elapsedTime <= EFFECT_TIME)
        {
            elapsedTime += Time.deltaTime;
            effectImage.fillAmount = elapsedTime / EFFECT_TIME;
            yield return null;
        }
        MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(false);
        OnEndEffect?.Invoke();
        isPlaying = false;
    }

    public void ResetFillAmount()
    {
        effectImage.fillAmount = 0;
    }
}
