/*
 * Plays a half-second press effect: ButtonClick starts a coroutine that slides both parenthesis
 * images from their start positions toward x = 0 while fading the image, then raises OnEndEffect.
 * Awake saves the start positions, and they are restored on every enable or one second after
 * WaitAndReset. IsPlaying ignores presses while the effect runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ParenthesesAni : MonoBehaviour
{
    public const float EFFECT_TIME = 0.5f;

    public System.Action OnEndEffect { get; set; }
    public bool IsPlaying { get; private set; }

    [SerializeField]
    private RectTransform leftParenthesesRT;

    [SerializeField]
    private RectTransform rightParenthesesRT;

    [SerializeField]
    private Image image;

    private Vector2 leftStartPos;
    private Vector2 rightStartPos;

    private void Awake()
    {
        // Captured in Awake so that Reset, which runs from OnEnable, has positions to restore.
        leftStartPos = leftParenthesesRT.anchoredPosition;
        rightStartPos = rightParenthesesRT.anchoredPosition;
    }

    private void OnEnable()
    {
        Reset();
    }

    public void ButtonClick()
    {
        if (IsPlaying)
            return;

        StartCoroutine(ButtonClickCoroutine());
    }

    private IEnumerator ButtonClickCoroutine()
    {
        IsPlaying = true;
        float elapsedTime = 0;

        // The last frame can push elapsedTime past EFFECT_TIME; Lerp clamps at 0, but alpha can
        // dip slightly below zero.
        while (elapsedTime <= EFFECT_TIME)
        {
            elapsedTime += Time.deltaTime;
            leftParenthesesRT.anchoredPosition = new Vector2(Mathf.Lerp(leftStartPos.x, 0f, elapsedTime / EFFECT_TIME), leftParenthesesRT.anchoredPosition.y);
            rightParenthesesRT.anchoredPosition = new Vector2(Mathf.Lerp(rightStartPos.x, 0f, elapsedTime / EFFECT_TIME), rightParenthesesRT.anchoredPosition.y);
            // Alpha falls linearly from 1 to 0 over the effect, in step with the slide.
            image.color = new Color(1f, 1f, 1f, 1 - elapsedTime / EFFECT_TIME);

            yield return null;
        }

        IsPlaying = false;
        OnEndEffect?.Invoke();
    }

    private void Reset()
    {
        leftParenthesesRT.anchoredPosition = leftStartPos;
        rightParenthesesRT.anchoredPosition = rightStartPos;
        image.color = Color.white;
    }

    public void WaitAndReset()
    {
        // Reset is named as a string through Invoke, so renaming it breaks this delayed call.
        Invoke(nameof(Reset), 1f);
    }
}
