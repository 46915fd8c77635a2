/*
 * Scrolls two sky images leftwards endlessly by leapfrogging them: they start one width apart, and
 * any image that passes -width jumps ahead by two widths.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed             = 100f;

    [SerializeField]
    private RectTransform[] skyRectTransforms     = null;

    [SerializeField]
    private float startYPosition        = 0f;

    private float width                 = 0f;

    private Vector3 startPos            = Vector3.zero;

    void Start()
    {
        width = skyRectTransforms[0].rect.width;
        skyRectTransforms[0].anchoredPosition = Vector3.zero;
        startPos = new Vector3(-width, startYPosition);
        skyRectTransforms[1].anchoredPosition = startPos;
    }

    void Update()
    {
        for (int i = 0; i < skyRectTransforms.Length; ++i)
        {
            float x = skyRectTransforms[i].anchoredPosition.x;
            x -= moveSpeed * Time.deltaTime;
            // With width 1000, an image moved to -1003 jumps to 997, one width to the right of the
            // other image at -3.
            if (x <= -width)
            {
                x += width * 2;
            }

            skyRectTransforms[i].anchoredPosition = new Vector3(x, startYPosition);
        }
    }
}
