/*
 * A floor marker that, when clicked, drops to y 0 and has the scene's BookController open that
 * floor; the book restores the marker's saved y once the cover has faded out.
 */
using UnityEngine;

public class MarkButton : MonoBehaviour
{
    [SerializeField]
    private int floor                       = 0;

    private float anchoredPositionY         = 0f;

    private void Start()
    {
        // ResetPosition restores the starting y recorded here.
        anchoredPositionY = (transform as RectTransform).anchoredPosition.y;
    }

    public void ButtonClick()
    {
        RectTransform r = transform as RectTransform;
        r.anchoredPosition = new Vector3(r.anchoredPosition.x, 0f);

        BookController bookController
            = FindObjectOfType(typeof(BookController)) as BookController;

        StartCoroutine(bookController.OpenBook(floor, this));

        MonoSingleton<SoundMgr>.Instance.PlayEfx("Page_turn_1");
    }

    public void ResetPosition()
    {
        RectTransform r = transform as RectTransform;
        r.anchoredPosition = new Vector3(r.anchoredPosition.x, anchoredPositionY);
    }
}
