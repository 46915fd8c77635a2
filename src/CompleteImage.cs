/*
 * Shows the active finished picture with its name and story by copying the generated texture into
 * a point-filtered ARGB32 texture sized for this RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class CompleteImage : MonoBehaviour
{
    [SerializeField]
    private Text nameText                   = null;

    [SerializeField]
    private Text storyText                  = null;

    private void Awake()
    {
        Texture2D source
            = TextureMgr.GenerateAllColorTexture(MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo);

        Texture2D texture
            = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);
        texture.filterMode = FilterMode.Point;

        texture.SetPixels(source.GetPixels());
        // Apply uploads the copied pixels before the texture is assigned for display.
        texture.Apply();

        TextureUtilities.ScaleForTexture(texture, transform);

        GetComponent<RawImage>().texture = texture;
        nameText.text = MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo.ID;
        storyText.text = MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo.Story;
    }
}
