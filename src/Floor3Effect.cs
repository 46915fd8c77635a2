/*
 * Runs a one-shot rising fade on an image. Each run shows the image at its starting local
 * position, moves it up at moveSpeed units per second while lowering its alpha, and then hides it.
 * IsPlaying stays true for the whole run so a controller can pick idle instances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Floor3Effect : MonoBehaviour
{
    [SerializeField]
    private Image effectImage;

    private Transform _transform;

    private Vector3 _startLocalPosition;

    public bool IsPlaying { get; private set; }

    private void Start()
    {
        _transform = effectImage.transform;
        // The start position is captured once, so every run restarts from the same spot rather
        // than where the last run ended. Start must run before StartAnimationCoroutine because
        // _transform is only assigned here.
        _startLocalPosition = _transform.localPosition;

        effectImage.gameObject.SetActive(false);
    }

    public void StartAnimationCoroutine(float animationTime, float moveSpeed)
    {
        StartCoroutine(Animation(animationTime, moveSpeed));
    }

    private IEnumerator Animation(float animationTime, float moveSpeed)
    {
        IsPlaying = true;

        float elapsedTime = 0.0f;

        effectImage.gameObject.SetActive(true);

        effectImage.color = Color.white;

        _transform.localPosition = _startLocalPosition;

        while (elapsedTime < animationTime)
        {
            elapsedTime += Time.deltaTime;

            _transform.localPosition += Vector3.up * moveSpeed * Time.deltaTime;

            // Alpha follows 1 - t/animationTime only up to 80% of the duration and then stays put.
            // With 2 s, for example, alpha stops near 0.2 after 1.6 s, and the image is hidden
            // when the loop ends.
            if (elapsedTime <= animationTime * 0.8f)
            {
                Color newColor = new Color(1, 1, 1, 1.0f - elapsedTime / animationTime);

                effectImage.color = newColor;
            }

            yield return null;
        }

        effectImage.gameObject.SetActive(false);

        IsPlaying = false;
    }
}
