/*
 * Toggles an image between onSprite and offSprite from a single flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSwap : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;

    public void ChangeSprite(bool on)
    {
        image.sprite = on ? onSprite : offSprite;
    }
}
