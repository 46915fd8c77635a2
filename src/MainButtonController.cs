/*
 * Main menu hub. Awake binds the back, book and intro buttons' end-of-effect callbacks, and Start
 * hides the banner ad and resumes music. Escape is ignored while raycasts are blocked. Otherwise
 * it closes settings first, then the top popup, and otherwise acts as the back button.
 * LoadFloorStage and EndingButton are public and are not bound in this class.
 */
using UnityEngine;

public class MainButtonController : MonoBehaviour
{
    [SerializeField]
    private ProgressController progressController;
    [SerializeField]
    private BackPopUpController backPopUpController;

    [SerializeField]
    private ButtonAnimation backButton;
    [SerializeField]
    private ButtonAnimation bookButton;
    [SerializeField]
    private ButtonAnimation introButton;

    private void Awake()
    {
        backButton.OnEndEffect = BackButton;
        bookButton.OnEndEffect = BookButton;
        introButton.OnEndEffect = IntroButton;
    }

    private void Start()
    {
        AdMobMgr.Instance.HideBannerAd();
        SoundMgr.Instance.UnPauseBgm();
    }

    private void Update()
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

    public void LoadFloorStage(int stage)
    {
        // Only floors up to ReachedFloor load. Floor index N opens scene "Floor" + (N + 1), so
        // stage 0 loads Floor1.
        if (progressController.ReachedFloor >= stage)
        {
            PictureInfoMgr.Instance.Floor = stage;
            SceneMgr.Instance.LoadScene("Floor" + (stage + 1));
        }
    }

    public void BackButton()
    {
        backPopUpController.Open();

        // Back opens the exit popup instead of changing scene, so the button's fill is reset to
        // let it be pressed again.
        backButton.ResetFillAmount();
    }

    public void BookButton()
    {
        SceneMgr.Instance.LoadScene("Book");
    }

    public void IntroButton()
    {
        SceneMgr.Instance.LoadScene("Intro");
    }
    
    public void EndingButton()
    {
        SceneMgr.Instance.LoadScene("Ending");
    }
}
