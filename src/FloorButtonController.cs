/*
 * When a floor scene loads, binds the back button to return to Main, shows the setting canvas with
 * its floor sprite, plays a sound and shows the banner ad. Escape is ignored while raycasts are
 * blocked. Otherwise it closes settings first, then the top popup, and only then acts as the back
 * button.
 */
using UnityEngine;

public class FloorButtonController : MonoBehaviour
{
    [SerializeField]
    private ButtonAnimation backButton;

    private void Awake()
    {
        backButton.OnEndEffect = PreviousScene;

        SettingMgr.Instance.SetActiveCanvas(true);
        SettingMgr.Instance.ChangeSettingSprite(false);
        SoundMgr.Instance.PlayEfx("OpenTitle");

        AdMobMgr.Instance.ShowBannerAd();
    }

    private void PreviousScene()
    {
        SceneMgr.Instance.LoadScene("Main");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (BlockRayCastMgr.Instance.IsBlocking)
            {
                return;
            }

            if (SettingMgr.Instance.IsOpen)
            {
                SettingMgr.Instance.OnCloseButtonClick();
            }
            else if (Popup.IsOpenPopUp)
            {
                Popup.CloseTopPopup();
            }
            else
            {
                backButton.ButtonClick();
            }
        }
    }
}
