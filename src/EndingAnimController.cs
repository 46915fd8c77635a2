/*
 * Plays the ending as three timed stages of cross-fades. Start loads the localized texts and runs
 * Ani1. Ani1 ends by showing photoFrame, whose click runs Ani2; Ani2 ends by showing paper, whose
 * click runs Ani3, which fades everything out and loads Main. Two main images alternate, one
 * fading out while the other, given the next sprite, fades in, and usingSpriteIndex carries on
 * across the stages. Fades started without yield run alongside the one that is awaited.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class EndingAnimController : MonoBehaviour
{
    private const string XML_PATH             = "Xml/Ending";

    [SerializeField]
    private GameObject bgImage              = null;

    [SerializeField]
    private Image mainImage                 = null;

    [SerializeField]
    private Image mainImage2                = null;

    [SerializeField]
    private Sprite[] mainSprites            = null;

    [SerializeField]
    private GameObject photoFrame           = null;

    [SerializeField]
    private GameObject paper                = null;

    [SerializeField]
    private Image[] photoTextImages         = null;

    [SerializeField]
    private Image[] photoTextImages2        = null;

    [SerializeField]
    private Image[] paperTextImages         = null;

    [SerializeField]
    private Image[] paperTextImages2        = null;

    [SerializeField]
    private Text[] texts                    = null;

    [SerializeField]
    private CanvasGroup[] canvasGroups      = null;

    /// <summary>
    /// Advances with each sprite used: Ani1 takes 0-3, Ani2 takes 4, and Ani3 takes 5 and 6, so
    /// mainSprites needs at least seven entries.
    /// </summary>
    private int usingSpriteIndex            = 0;
    private Color bgColor                   = Color.white;

    /// <summary>
    /// Copied from SettingMgr.Language at Start and used as the index into the four per-language
    /// image arrays.
    /// </summary>
    private int language                    = 0;

    private void Start()
    {
        MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(false);

        // Background music pauses, and the Forest effect plays through the ending until Ani3 stops
        // it.
        MonoSingleton<SoundMgr>.Instance.PauseBgm();

        MonoSingleton<SoundMgr>.Instance.PlayEfx("Forest");

        language = SettingMgr.Language;

        StartCoroutine(Ani1());
    }

    void TextLoad()
    {
        XmlDocument xmlDoc = XmlLoader.Read(XML_PATH);

        string path = "./kor";
        if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            path = "./eng";
        }
        else if (SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            path = "./jap";
        }

        // The language node's text is split on '/', and each piece goes to texts in order, so
        // texts needs at least as many entries as there are pieces.
        string[] fullText
            = xmlDoc.DocumentElement.SelectSingleNode(path).InnerText.Split(  
                new char[] { '/' } );

        for(int i = 0; i < fullText.Length; ++i)
        {
            texts[i].text = fullText[i];
            texts[i].gameObject.SetActive(true);
        }

        // All canvas groups start hidden; the CanvasGroup fades reactivate them as needed.
        for(int i = 0; i < canvasGroups.Length; ++i)
        {
            canvasGroups[i].gameObject.SetActive(false);
        }
    }

    IEnumerator Ani1()
    {
        TextLoad();

        usingSpriteIndex = 0;
        mainImage.sprite = mainSprites[usingSpriteIndex++];
        mainImage2.sprite = mainSprites[usingSpriteIndex++];

        // The background is hidden for the first image and shown once that image has faded in and
        // held for two seconds.
        bgImage.SetActive(false);
        yield return StartCoroutine(FadeIn(mainImage, 1f));
        yield return new WaitForSeconds(2f);
        bgImage.SetActive(true);

        // In this cross-fade, mainImage and canvasGroups[0] change in parallel while the coroutine
        // waits only on mainImage2, and all three take one second.
        StartCoroutine(FadeOut(mainImage, 1f));
        StartCoroutine(FadeIn(canvasGroups[0], 1f));
        yield return StartCoroutine(FadeIn(mainImage2, 1f));
        yield return new WaitForSeconds(2f);

        mainImage.sprite = mainSprites[usingSpriteIndex++];
        StartCoroutine(FadeOut(mainImage2, 1f));
        StartCoroutine(FadeOut(canvasGroups[0], 1f));
        StartCoroutine(FadeIn(canvasGroups[1], 1f));
        yield return StartCoroutine(FadeIn(mainImage, 1f));
        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeOut(mainImage, 1f));
        StartCoroutine(FadeOut(canvasGroups[1], 1f));
        mainImage2.sprite = mainSprites[usingSpriteIndex++];
        yield return StartCoroutine(FadeIn(mainImage2, 1f));
        yield return new WaitForSeconds(0.5f);

        // The sequence stops here until the photo frame is clicked.
        photoFrame.SetActive(true);
    }

    IEnumerator Ani2()
    {
        StartCoroutine(FadeOut(mainImage2, 1f));
        mainImage.sprite = mainSprites[usingSpriteIndex++];
        // photoTextImages, photoTextImages2, paperTextImages and paperTextImages2 are indexed by
        // language, so each needs an entry for every language value.
        StartCoroutine(FadeIn(photoTextImages[language], 1f));
        yield return StartCoroutine(FadeIn(mainImage, 1f));

        yield return new WaitForSeconds(1f);
        paper.SetActive(true);
    }

    IEnumerator Ani3()
    {
        StartCoroutine(FadeOut(photoTextImages[language], 1f));
        StartCoroutine(FadeOut(mainImage, 1f));
        mainImage2.sprite = mainSprites[usingSpriteIndex++];
        StartCoroutine(FadeIn(canvasGroups[2], 1f));
        StartCoroutine(FadeIn(photoTextImages2[language], 1f));
        StartCoroutine(FadeIn(paperTextImages[language], 1f));
        yield return StartCoroutine(FadeIn(mainImage2, 1f));

        yield return new WaitForSeconds(2f);
        StartCoroutine(FadeOut(canvasGroups[2], 1f));
        StartCoroutine(FadeOut(photoTextImages2[language], 1f));
        StartCoroutine(FadeOut(paperTextImages[language], 1f));
        StartCoroutine(FadeOut(mainImage2, 1f));

        StartCoroutine(FadeIn(paperTextImages2[language], 1f));
        mainImage.sprite = mainSprites[usingSpriteIndex++];
        yield return StartCoroutine(FadeIn(mainImage, 1f));

        yield return new WaitForSeconds(2f);
        // The final two-second fade hides the background, then the effect sound stops before Main
        // loads.
        bgImage.SetActive(false);
        StartCoroutine(FadeOut(paperTextImages2[language], 2f));
        yield return StartCoroutine(FadeOut(mainImage, 2f));

        MonoSingleton<SoundMgr>.Instance.StopEfx();

        MonoSingleton<SceneMgr>.Instance.LoadScene("Main");
    }

    public void OnClickedPhotoFrame()
    {
        // Hiding the frame at once stops a second click from starting Ani2 again.
        photoFrame.SetActive(false);
        StartCoroutine(Ani2());
    }

    public void OnClickedPaper()
    {
        paper.SetActive(false);
        StartCoroutine(Ani3());
    }

    IEnumerator FadeIn(Graphic graphic, float lerpTime)
    {
        graphic.gameObject.SetActive(true);

        Color fromColor = graphic.color;
        fromColor.SetAlpha(0f);

        Color toColor = graphic.color;
        toColor.SetAlpha(1f);

        float elapsedTime = 0f;
        // Color.Lerp clamps its factor; after the loop toColor is set exactly, and a lerpTime of 0
        // jumps straight to it.
        while(elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            graphic.color
                = Color.Lerp(fromColor, toColor, elapsedTime / lerpTime);

            yield return null;
        }

        graphic.color = toColor;
    }

    /// <summary>
    /// Same as FadeIn but from full to zero alpha, and the object is deactivated at the end.
    /// </summary>
    IEnumerator FadeOut(Graphic graphic, float lerpTime)
    {
        graphic.gameObject.SetActive(true);

        Color fromColor = graphic.color;
        fromColor.SetAlpha(1f);

        Color toColor = graphic.color;
        toColor.SetAlpha(0f);

        float elapsedTime = 0f;
        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            graphic.color
                = Color.Lerp(fromColor, toColor, elapsedTime / lerpTime);

            yield return null;
        }

        graphic.color = toColor;
        graphic.gameObject.SetActive(false);
    }

    /// <summary>
    /// CanvasGroup fades start from a fixed alpha of 0 or 1, not from the group's current alpha.
    /// </summary>
    IEnumerator FadeIn(CanvasGroup canvasGroup, float lerpTime)
    {
        canvasGroup.gameObject.SetActive(true);

        float fromAlpha = 0f;
        float toAlpha = 1f;

        float elapsedTime = 0f;
        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            canvasGroup.alpha
                = Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / lerpTime);

            yield return null;
        }

        canvasGroup.alpha = toAlpha;
    }

    IEnumerator FadeOut(CanvasGroup canvasGroup, float lerpTime)
    {
        canvasGroup.gameObject.SetActive(true);

        float fromAlpha = 1f;
        float toAlpha = 0f;

        float elapsedTime = 0f;
        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            canvasGroup.alpha
                = Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / lerpTime);

            yield return null;
        }

        canvasGroup.alpha = toAlpha;
        // Deactivating after the fade undoes the SetActive(true) at the start, so hidden groups
        // stay inactive.
        canvasGroup.gameObject.SetActive(false);
    }
}
