/*
 * Plays the scripted opening sequence, then sets IsFirstPlay to false, stops effects and loads
 * Main. Captions come from one '/'-separated string per language and are assigned in order to the
 * Text children of this object, including inactive ones. Steps chain fades on texts and images: a
 * yielded fade is waited for, while an unyielded one runs alongside the next step. FadeIn and
 * FadeOut keep the graphic's RGB and animate only alpha, and FadeOut deactivates the object when
 * it finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IntroAniController : MonoBehaviour
{
    private const string XML_PATH = "Xml/MainIntro";

    [SerializeField]
    private Image I;
    [SerializeField]
    private Image blackBg;
    [SerializeField]
    private Image shipImage;
    [SerializeField]
    private Sprite[] shipSprites;
    [SerializeField]
    private Image blackFader;
    [SerializeField]
    private Image blurHappy;
    [SerializeField]
    private Image happy;

    private void Start()
    {
        SettingMgr.Instance.SetActiveCanvas(false);
        StartCoroutine(IntroAnimation());
    }

    private IEnumerator IntroAnimation()
    {
        // Inactive Texts are included so hidden captions can be filled before they fade in. The
        // sequence reaches texts[15], so at least 16 Texts must be present.
        Text[] texts = GetComponentsInChildren<Text>(true);

        System.Xml.XmlDocument xmlDocument = XmlLoader.Read(XML_PATH);

        // 문자열 설정 부분
        string nodeHeader = "./kor";

        if(SettingMgr.Language == (int)SettingMgr.LanguageEnum.ENGLISH)
        {
            nodeHeader = "./eng";
        }
        else if(SettingMgr.Language == (int)SettingMgr.LanguageEnum.JAPAN)
        {
            nodeHeader = "./jap";
        }

        // Each '/'-separated piece fills the next Text. For example, 'a/b' fills texts[0] and
        // texts[1]. There must be no more captions than Texts.
        string[] captions = xmlDocument.DocumentElement.SelectSingleNode(nodeHeader).InnerText.Split('/');
        
        for(int i = 0; i < captions.Length; i++)
        {
            texts[i].text = captions[i];
        }

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(FadeIn(texts[0], 1.0f));

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(FadeOut(texts[0], 1.0f));

        // Not waited on, so the image fades over 1.5 s while texts[1] fades in.
        StartCoroutine(FadeOut(I, 1.5f));

        yield return StartCoroutine(FadeIn(texts[1], 1.0f));

        yield return StartCoroutine(FadeIn(texts[2], 1.0f));

        // Both fades take 1 s, so waiting on the second one also covers the first.
        StartCoroutine(FadeOut(texts[1], 1.0f));

        yield return StartCoroutine(FadeOut(texts[2], 1.0f));

        SoundMgr.Instance.PlayEfx("Sea1");

        yield return StartCoroutine(FadeOut(blackBg, 1.0f));

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(FadeIn(shipImage, 1.0f));

        yield return StartCoroutine(FadeIn(texts[3], 1.0f));

        yield return new WaitForSeconds(1.0f);

        // Alternates the first two ship sprites at 2 per second for 8 s, running alongside the
        // following caption steps.
        StartCoroutine(SpriteAnimation(shipImage, new Sprite[] { shipSprites[0], shipSprites[1] }, 2, 8.0f));

        yield return StartCoroutine(FadeOut(texts[3], 2.0f));

        yield return new WaitForSeconds(2.0f);

        yield return StartCoroutine(FadeIn(texts[4], 2.0f));

        yield return StartCoroutine(FadeIn(texts[5], 2.0f));

        shipImage.sprite = shipSprites[2];
        // Resizes the image to match each newly assigned sprite.
        shipImage.SetNativeSize();

        yield return StartCoroutine(FadeIn(texts[6], 2.0f));

        shipImage.sprite = shipSprites[3];
        shipImage.SetNativeSize();

        StartCoroutine(FadeOut(texts[4], 1.0f));
        StartCoroutine(FadeOut(texts[5], 1.0f));
        StartCoroutine(FadeOut(texts[6], 1.0f));

        // The screen fades to black, the ship is hidden while covered, and after 2 s the fader
        // fades back out.
        yield return StartCoroutine(FadeIn(blackFader, 1.0f));

        shipImage.gameObject.SetActive(false);

        yield return new WaitForSeconds(2.0f);

        yield return StartCoroutine(FadeOut(blackFader, 1.0f));

        SoundMgr.Instance.PlayEfx("Sea2");

        yield return StartCoroutine(FadeIn(texts[7], 2.0f));

        yield return StartCoroutine(FadeIn(texts[8], 2.0f));

        StartCoroutine(FadeOut(texts[7], 1.0f));

        yield return StartCoroutine(FadeOut(texts[8], 1.0f));

        yield return StartCoroutine(FadeIn(blurHappy, 2.0f));

        yield return StartCoroutine(FadeIn(texts[9], 1.5f));

        yield return StartCoroutine(FadeIn(texts[10], 1.5f));

        StartCoroutine(FadeOut(blurHappy, 2.0f));

        yield return StartCoroutine(FadeIn(happy, 2.0f));

        StartCoroutine(FadeOut(texts[9], 1.0f));
        yield return StartCoroutine(FadeOut(texts[10], 1.0f));

        yield return StartCoroutine(FadeIn(texts[11], 2.0f));
        yield return StartCoroutine(FadeIn(texts[12], 2.0f));

        StartCoroutine(FadeOut(happy, 2.0f));
        StartCoroutine(FadeOut(texts[11], 2.0f));

        yield return StartCoroutine(FadeOut(texts[12], 2.0f));

        yield return StartCoroutine(FadeIn(texts[13], 2.0f));
        yield return StartCoroutine(FadeIn(texts[14], 2.0f));
        yield return StartCoroutine(FadeIn(texts[15], 2.0f));

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(FadeOut(texts[13], 1.0f));
        StartCoroutine(FadeOut(texts[14], 1.0f));
        yield return StartCoroutine(FadeOut(texts[15], 1.0f));

        // Cleared only when the sequence reaches its end.
        SettingMgr.Instance.IsFirstPlay = false;

        SoundMgr.Instance.StopEfx();

        SceneMgr.Instance.LoadScene("Main");
    }

    private IEnumerator FadeIn(Graphic graphic, float lerpTime)
    {
        graphic.gameObject.SetActive(true);

        Color fromColor = graphic.color;
        // Only alpha differs between the start and target colors.
        fromColor.SetAlpha(0);
        Color toColor = graphic.color;
        toColor.SetAlpha(1);

        float elapsedTime = 0.0f;

        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            // On the last frame t can exceed 1. Color.Lerp clamps it, and the assignment after the
            // loop sets the exact target.
            graphic.color = Color.Lerp(fromColor, toColor, elapsedTime / lerpTime);

            yield return null;
        }

        graphic.color = toColor;
    }

    private IEnumerator FadeOut(Graphic graphic, float lerpTime)
    {
        graphic.gameObject.SetActive(true);

        Color fromColor = graphic.color;
        fromColor.SetAlpha(1);
        Color toColor = graphic.color;
        toColor.SetAlpha(0);

        float elapsedTime = 0.0f;

        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            graphic.color = Color.Lerp(fromColor, toColor, elapsedTime / lerpTime);

            yield return null;
        }

        graphic.color = toColor;

        graphic.gameObject.SetActive(false);
    }

    private IEnumerator SpriteAnimation(Image image, Sprite[] sprites, int framesASecont, float lerpTime)
    {
        float elapsedTime = 0.0f;

        while (elapsedTime < lerpTime)
        {
            elapsedTime += Time.deltaTime;

            // The frame index is floor(elapsed * framesASecont) mod the sprite count. For example,
            // 2 per second at 1.3 s gives floor(2.6) = 2, and 2 % 2 = 0.
            int index = (int)(elapsedTime / (1.0f / framesASecont)) % (sprites.Length);
            image.sprite = sprites[index];
            image.SetNativeSize();

            yield return null;
        }
    }

    /// <summary>
    /// Returns the cube of the ratio, so 0.5 gives 0.125.
    /// </summary>
    private float GetLerpTime(float progressRatio)
    {
        return progressRatio * progressRatio * progressRatio;
    }
}
