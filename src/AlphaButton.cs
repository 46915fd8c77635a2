/*
 * Image raycasts only hit pixels whose alpha is at least 0.5, so transparent areas of the sprite
 * ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AlphaButton : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;
    }
}
