/*
 * Repeatedly waits a random delay between minDelay and maxDelay, then starts a 2-second animation
 * on one randomly chosen Floor3Effect that is not currently playing. The coroutine starts a new
 * copy of itself after each pick, so effects keep firing while this component runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Floor3EffectController : MonoBehaviour
{
    [SerializeField]
    private Floor3Effect[] floor3Effects;

    [SerializeField]
    private float minDelay = 0.5f;
    [SerializeField]
    private float maxDelay = 1.0f;

    [SerializeField]
    private float moveSpeed = 50.0f;

    void Start()
    {
        StartCoroutine(StartEffect());
    }

    private IEnumerator StartEffect()
    {
        float randomDelay = Random.Range(minDelay, maxDelay);

        yield return new WaitForSeconds(randomDelay);

        PlayEffect(GetNonPlayingEffects());

        // Starts a fresh coroutine instead of looping, so every pick is preceded by a new random
        // delay.
        StartCoroutine(StartEffect());
    }

    private List<Floor3Effect> GetNonPlayingEffects()
    {
        // A null array yields null, which PlayEffect treats the same as an empty list.
        if (floor3Effects == null)
        {
            return null;
        }

        List<Floor3Effect> nonPlayingEffects = new List<Floor3Effect>();

        for (int i = 0; i < floor3Effects.Length; i++)
        {
            if (!floor3Effects[i].IsPlaying)
            {
                nonPlayingEffects.Add(floor3Effects[i]);
            }
        }

        return nonPlayingEffects;
    }

    private void PlayEffect(List<Floor3Effect> nonPlayingEffects)
    {
        // When every effect is busy, nothing plays this round and the next attempt waits for the
        // next delay.
        if(nonPlayingEffects != null && nonPlayingEffects.Count > 0)
        {
            int index = Random.Range(0, nonPlayingEffects.Count);

            nonPlayingEffects[index].StartAnimationCoroutine(2.0f, moveSpeed);
        }
    }
}
