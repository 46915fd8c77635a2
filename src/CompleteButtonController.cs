/*
 * Drives the completed-picture screen: back and Escape return to the floor list, Replay opens a
 * confirmation popup, and Download saves the picture to the gallery. Awake reads the static
 * PREV_SCEEN_IS_PLAY flag to show a delayed ad, and CompleteHowToPopup.Start resets it. Download
 * checks Android storage permission before DownloadTexture upscales, frames and saves the image.
 */
using System.Collections;
using UnityEngine;

public class CompleteButtonController : MonoBehaviour
{
    public static bool PREV_SCEEN_IS_PLAY   = false;

    /// <summary>
    /// Width in pixels of the white frame on each side of a saved image; it is also subtracted from
    /// the screen width when the scale is chosen.
    /// </summary>
    const int IMAGE_WHITE_SPACE             = 10;

    [SerializeField]
    private ButtonAnimation backButton      = null;

	[SerializeField]
	private ReplayPopUp replayPopUp         = null;

    /// <summary>
    /// Guards DownloadTexture so that a second tap while a save is running returns at once.
    /// </summary>
    private bool isProgressing              = false;

    private void Awake()
    {
        MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(false);

        // The back button plays its click effect first, and its end callback then changes the
        // scene.
        backButton.OnEndEffect = ListButton;

        if(PREV_SCEEN_IS_PLAY)
        {
            MonoSingleton<AdMobMgr>.Instance.ShowDelayInterstitialAd();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)
        && !MonoSingleton<BlockRayCastMgr>.Instance.IsBlocking)
        {
            if(Popup.IsOpenPopUp)
            {
                Popup.CloseTopPopup();
            }
            else
            { 
                backButton.ButtonClick();
            }
        }
    }

    public void ListButton()
    {
        // The scene name is the zero-based floor plus one, e.g. Floor 2 loads "Floor3".
        MonoSingleton<SceneMgr>.Instance.LoadScene("Floor" 
                                                 + (MonoSingleton<PictureInfoMgr>.Instance.Floor + 1));
    }

	public void ReplayButton()
	{
		replayPopUp.Open();

        MonoSingleton<SoundMgr>.Instance.PlayEfx("BackButton");
    }

    public void DownButton()
    {
        Download();
    }

    void Download()
    {
        string permission = "android.permission.WRITE_EXTERNAL_STORAGE";
        if (AndroidPermissionsManager.IsPermissionGranted(permission))
        {
            StartCoroutine(DownloadTexture());
        }
        else
        {
            // Without permission, the save waits for the grant callback; a denial, with or without
            // don't-ask-again, only shows a toast.
            AndroidPermissionsManager.RequestPermission(new string[] { permission },
                                                new AndroidPermissionCallback(
                                        grantedPermission =>
                                               StartCoroutine(DownloadTexture()),
                                    deniedPermission =>
                                    {
                                        ToastPlugin.ToastHelper.ShowToast(
                                        "Plsase set the Enable Storage Permissions",
                                        false);
                                    },
                                    deniedPermissionAndDontAskAgain =>
                                    {
                                        ToastPlugin.ToastHelper
                                        .ShowToast("Plsase set the Enable Storage Permissions in Settings.",
                                        false);
                                    }));
        }
    }

    IEnumerator DownloadTexture()
    {
        if (isProgressing)
        {
            yield break;
        }

        isProgressing = true;

        yield return null;

        string fileName = MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo.Index.ToString() + ".png";

        Texture2D source = TextureMgr.GenerateAllColorTexture(MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo);
        // Copies the picture into a point-filtered ARGB32 texture without mipmaps, so upscaling
        // keeps hard pixel edges.
        Texture2D texture
            = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);
        texture.filterMode = FilterMode.Point;

        texture.SetPixels(source.GetPixels());

        // Integer division gives a whole-number scale: a 1080-wide screen and a 32-pixel picture
        // give (1080 - 10) / 32 = 33, so 1056 pixels.
        int scale = (Screen.width - IMAGE_WHITE_SPACE) / texture.width;
        TextureScale.Point(texture,
                            texture.width * scale,
                            texture.height * scale);

        // The canvas is the picture plus IMAGE_WHITE_SPACE on every side, and the picture is
        // copied in at that offset.
        Texture2D newT
            = new Texture2D(texture.width + (IMAGE_WHITE_SPACE * 2),
                            texture.height + (IMAGE_WHITE_SPACE * 2),
                            TextureFormat.ARGB32,
                            false);
        newT.filterMode = FilterMode.Point;
        newT.SetPixels(IMAGE_WHITE_SPACE,
                        IMAGE_WHITE_SPACE,
                        texture.width,
                        texture.height,
                        texture.GetPixels());

        // Paints the top and bottom border rows; the next loop paints the left and right columns.
        for (int i = 0; i < IMAGE_WHITE_SPACE; ++i)
        {
            for (int j = 0; j < newT.width; ++j)
            {
                newT.SetPixel(j, i, Color.white);
                newT.SetPixel(j, newT.height - i - 1, Color.white);
            }
        }

        for (int i = 0; i < newT.height; ++i)
        {
            for (int j = 0; j < IMAGE_WHITE_SPACE; ++j)
            {
                newT.SetPixel(j, i, Color.white);
                newT.SetPixel(newT.width - j - 1, i, Color.white);
            }
        }

        // Fully transparent pixels become white, so the saved PNG has no see-through areas.
        for (int j = 0; j < newT.height; ++j)
        {
            for (int i = 0; i < newT.width; ++i)
            {
                Color c = newT.GetPixel(i, j);
                if (c.a < float.Epsilon)
                {
                    c = Color.white;
                    newT.SetPixel(i, j, c);
                }
            }
        }

        newT.Apply();

        bool saved = true;
        NativeGallery.SaveImageToGallery(newT, "AttiLand", fileName,
            error =>
            {
                saved = false;
                ToastPlugin.ToastHelper.ShowToast(error, false);
            });

        // The success toast shows only when the save callback reported no error.
        if (saved)
        {
            ToastPlugin.ToastHelper.ShowToast("Download success", false);
        }

        // All three textures are destroyed and the guard is cleared, so a later download can run.
        Destroy(source);
        Destroy(texture);
        Destroy(newT);

        isProgressing = false;
    }
}
