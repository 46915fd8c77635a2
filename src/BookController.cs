/*
 * Shows one floor's story pages as a book that cross-fades between a closed view and an open page
 * view. OpenBook and CloseBook are coroutines started from other components; each fades one
 * CanvasGroup out and the other in, and toggles raycast blocking, which doubles as the open flag
 * read by IsOpenBook. While the book is open, buttons or swipes move _page, and PageSetUp clamps
 * it and fills the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BookController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup book                    = null;

    [SerializeField]
    private CanvasGroup openBook                = null;

    [SerializeField]
    private RawImage storyImage                 = null;

    [SerializeField]
    private Text nameText                       = null;

    [SerializeField]
    private Text storyText                      = null;

    [SerializeField]
    private Button backButton                   = null;

    [SerializeField]
    private Button prevButton                   = null;

    [SerializeField]
    private Button nextButton                   = null;

    [SerializeField]
    private Swipe swipe                         = null;

    [SerializeField]
    private GameObject emptyImage               = null;

    /// <summary>
    /// Holds only the floor's pictures that have a story, rebuilt on every OpenBook.
    /// </summary>
    private List<PictureInformation> storyPictureInfos
                                                = new List<PictureInformation>();

    private int _page                           = 0;

    /// <summary>
    /// True only from the end of the open fade to the start of the close fade, so page turns and
    /// swipes do nothing during transitions.
    /// </summary>
    public bool IsOpenBook
    {
        get { return openBook.blocksRaycasts; }
    }

    private void Awake()
    {
        book.blocksRaycasts = true;
        openBook.blocksRaycasts = false;

        // A left swipe turns forward and a right swipe turns back.
        swipe.OnLeftSwipe = NextStoryImageButton;
        swipe.OnRightSwipe = PrevStoryImageButton;
    }

    public IEnumerator OpenBook(int floor, MarkButton markButton)
    {
        // The back button stays disabled and the closed book stops taking input for the whole
        // transition.
        backButton.interactable = false;

        book.blocksRaycasts = false;

        yield return StartCoroutine(BookFade(book, 1f, 0f, 1f));

        // Page content is swapped while both views are faded out.
        markButton.ResetPosition();
        GetStoryTexture(floor);
        PageSetUp(0);

        yield return StartCoroutine(BookFade(openBook, 0f, 1f, 1f));

        openBook.blocksRaycasts = true;
        backButton.interactable = true;
    }

    public IEnumerator CloseBook()
    {
        backButton.interactable = false;

        openBook.blocksRaycasts = false;
        yield return StartCoroutine(BookFade(openBook, 1f, 0f, 1f));
        yield return StartCoroutine(BookFade(book, 0f, 1f, 1f));

        book.blocksRaycasts = true;
        backButton.interactable = true;
    }

    private void GetStoryTexture(int floor)
    {
        storyPictureInfos.Clear();

        List<PictureInformation> list
            = MonoSingleton<PictureInfoMgr>.Instance.GetFloorPictureInfos(floor);
        for(int i = 0; i < list.Count; ++i)
        {
            if(list[i].HasStory)
            {
                storyPictureInfos.Add(list[i]);
            }
        }
    }

    public void PrevStoryImageButton()
    {
        if(!IsOpenBook)
        {
            return;
        }

        // At page 0 the decrement reaches -1 and is put back to 0 without the page-turn sound,
        // though the page is still redrawn.
        if(--_page < 0)
        {
            _page = 0;
        }
        else
        {
            MonoSingleton<SoundMgr>.Instance.PlayEfx("Page_turn_1");
        }

        PageSetUp(_page);
    }

    public void NextStoryImageButton()
    {
        if (!IsOpenBook)
        {
            return;
        }

        // Past the last page the index stays at Count - 1, with no sound. With no stories it
        // becomes -1, which PageSetUp resets to 0.
        if (++_page >= storyPictureInfos.Count)
        {
            _page = storyPictureInfos.Count - 1;
        }
        else
        {
            MonoSingleton<SoundMgr>.Instance.PlayEfx("Page_turn_1");
        }

        PageSetUp(_page);
    }

    private void PageSetUp(int page)
    {
        _page = page;
        // Any out-of-range page falls back to 0, not to the nearest end.
        if (_page >= storyPictureInfos.Count || _page < 0)
        {
            _page = 0;
        }

        // With 3 stories, page 0 disables only prev and page 2 disables only next; with 0 or 1
        // stories both are disabled.
        prevButton.interactable = _page > 0;
        nextButton.interactable = _page < storyPictureInfos.Count - 1;

        // The Count check comes first so an empty list shows the placeholder without indexing.
        if (storyPictureInfos.Count == 0
         || storyPictureInfos[_page].IsCompleted == false)
        {
            storyImage.texture = null;
            storyImage.transform.localScale = Vector3.one;

            nameText.text = "???";
            storyText.text = "???";

            emptyImage.SetActive(true);
        }
        else if (storyPictureInfos[_page].IsCompleted)
        {
            Texture2D t
                = TextureMgr.GenerateAllColorTexture(storyPictureInfos[_page]);
            storyImage.texture = t;
            TextureUtilities.ScaleForTexture(t, storyImage.transform);
            nameText.text = storyPictureInfos[_page].ID;
            storyText.text = storyPictureInfos[_page].Story;

            emptyImage.SetActive(false);
        }
    }

    IEnumerator BookFade(CanvasGroup canvasGroup,
                                float startAlpha, 
                                float destAlpha, 
                                float fadeTime)
    {
        float elapsedTime = 0f;
        // Lerp clamps its factor, the final line sets destAlpha exactly, and a fadeTime of 0 skips
        // the loop.
        while (elapsedTime < fadeTime)
        {
            elapsedTime += Time.deltaTime;
            canvasGroup.alpha
                = Mathf.Lerp(startAlpha,
                            destAlpha,
                            elapsedTime / fadeTime);

            yield return null;
        }

        canvasGroup.alpha = destAlpha;
    }
}
