/*
 * Handles leaving the play scene: the back button's end effect and the Escape key both end in
 * BackButton, which asks for a delayed interstitial ad and loads the scene named after the active
 * floor number plus one.
 */
using UnityEngine;

public class PlayButtonController : MonoBehaviour
{
    [SerializeField]
    private ButtonAnimation backButton;

    private void Awake()
    {
        backButton.OnEndEffect = BackButton;
        // Settings and their canvas are set up as soon as the play scene loads.
        MonoSingleton<SettingMgr>.Instance.ChangeSettingSprite(true);
        MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(true);
    }

    public void BackButton()
    {
        MonoSingleton<AdMobMgr>.Instance.ShowDelayInterstitialAd();
        MonoSingleton<SceneMgr>.Instance.LoadScene("Floor" + (MonoSingleton<PictureInfoMgr>.Instance.Floor + 1));
    }

    private void Update()
    {
        // Escape acts in order: nothing while raycasts are blocked, then it closes settings, then
        // the top popup, and only when neither is open does it go back.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (MonoSingleton<BlockRayCastMgr>.Instance.IsBlocking)
                return;

            if(MonoSingleton<SettingMgr>.Instance.IsOpen)
            {
                MonoSingleton<SettingMgr>.Instance.OnCloseButtonClick();
                return;
            }

            if(Popup.IsOpenPopUp)
            {
                Popup.CloseTopPopup();
                return;
            }

            // Calls the back button's end handler directly, without its animation.
            backButton.OnEndEffect?.Invoke();
        }
    }
}
