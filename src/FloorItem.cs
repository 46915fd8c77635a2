/*
 * List entry for one picture. SetUp stores the picture, shows the completion icon, colors the name
 * by the current floor and builds grayscale and colored textures from the picture. A click
 * forwards the stored picture to OnItemClicked, and nothing happens if no handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FloorItem : MonoBehaviour
{
    public const float TEXTURE_ALPHA = 0.5f;

    [SerializeField]
    private RawImage grayScaleImage;
    [SerializeField]
    private RawImage coloredImage;
    [SerializeField]
    private Image completeIcon;
    [SerializeField]
    private Text nameText;

    private PictureInformation pictureInfo;

    public Action<PictureInformation> OnItemClicked { get; set; }

    public void SetUp(PictureInformation pictureInfo)
    {
        this.pictureInfo = pictureInfo;
        completeIcon.gameObject.SetActive(pictureInfo.IsCompleted);

        SetText();

        RefreshTexture();
    }

    public void RefreshTexture()
    {
        // Both textures are regenerated on every call, and only the grayscale texture decides the
        // transform's scale. SetUp must have run first so that pictureInfo is set.
        grayScaleImage.texture = TextureMgr.GenerateGrayscaleTexture(pictureInfo, TEXTURE_ALPHA);
        coloredImage.texture = TextureMgr.GenerateColoredTexture(pictureInfo, 0.3f);

        TextureUtilities.ScaleForTexture(grayScaleImage.texture as Texture2D, grayScaleImage.transform);
    }

    public void OnClicked()
    {
        OnItemClicked?.Invoke(pictureInfo);
    }

    private void SetText()
    {
        int stage = PictureInfoMgr.Instance.Floor;
        // The default is transparent black, which stays for any floor outside 0 to 4.
        Color titleColor = new Color();

        if (stage == 0)
        {
            titleColor = new Color(0.7058f, 0.4274f, 0.498f);
        }
        else if (stage == 1)
        {
            titleColor = new Color(0.2392f, 0.4313f, 0.447f);
        }
        else if (stage == 2)
        {
            titleColor = new Color(0.1764f, 0.345f, 0.5568f);
        }
        else if (stage == 3)
        {
            titleColor = new Color(0.698f, 0.4666f, 0.705f);
        }
        else if (stage == 4)
        {
            titleColor = new Color(0.4549f, 0.1019f, 0.0862f);
        }

        nameText.text = pictureInfo.ID;
        nameText.color = titleColor;
    }
}
