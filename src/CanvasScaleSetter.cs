/*
 * Makes the CanvasScaler match width on screens narrower than 9:16 and height otherwise. Example:
 * a 1920-high screen gives (1920 / 16) * 9 = 1080, so a 900-wide screen matches width (0) and a
 * 1200-wide screen matches height (1).
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasScaleSetter : MonoBehaviour
{
    private CanvasScaler canvasScaler;

    private void Awake()
    {
        int compareScreenHeight = (Screen.height / 16) * 9; // 20대 화면 대응

        canvasScaler = GetComponent<CanvasScaler>();
        canvasScaler.matchWidthOrHeight = compareScreenHeight > Screen.width ? 0f : 1f;
    }
}
