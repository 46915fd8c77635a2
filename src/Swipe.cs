/*
 * Each frame, a press of the primary button inside this rect starts a swipe, and its release fires
 * the left or right callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Raises OnLeftSwipe or OnRightSwipe for a mostly horizontal drag that starts over this rect.
/// </summary>
public class Swipe : MonoBehaviour
{
    private const float MIN_SWIPE_DISTANCE = 100f;

    public Action OnLeftSwipe { get; set; }
    public Action OnRightSwipe { get; set; }

    private bool isSwiping;
    private Vector2 startPosition;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            // A press outside the rect clears isSwiping, so its release is ignored.
            isSwiping = Utilities.GetScreenCoordinates(transform as RectTransform).Contains(startPosition);
        }

        if (isSwiping && Input.GetMouseButtonUp(0))
        {
            isSwiping = false;
            Vector2 move = (Vector2)Input.mousePosition - startPosition;
            // The drag needs at least 100 pixels across and more sideways than vertical movement:
            // (150, 80) fires OnRightSwipe, while (-150, 200) fires nothing.
            if (Mathf.Abs(move.x) >= MIN_SWIPE_DISTANCE && Mathf.Abs(move.x) > Mathf.Abs(move.y))
            {
                if (move.x < 0)
                {
                    OnLeftSwipe?.Invoke();
                }
                else
                {
                    OnRightSwipe?.Invoke();
                }
            }
        }
    }
}
