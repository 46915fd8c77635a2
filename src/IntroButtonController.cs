/*
 * In the intro scene, hides the back button on first play; otherwise the button stops effects and
 * returns to Main. The setting canvas is hidden and background music is paused. Escape does
 * nothing while raycasts are blocked, closes the top popup if one is open, and otherwise triggers
 * the back button.
 */
using UnityEngine;

public class IntroButtonController : MonoBehaviour
{
    [SerializeField]
    private ButtonAnimation backButton;

    void Start()
    {
        if (SettingMgr.Instance.IsFirstPlay)
        {
            backButton.gameObject.SetActive(false);
        }
        else
        {
            backButton.OnEndEffect = BackButton;
        }

        SettingMgr.Instance.SetActiveCanvas(false);
        SoundMgr.Instance.PauseBgm();
    }

    public void BackButton()
    {
        SoundMgr.Instance.StopEfx();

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

            if (Popup.IsOpenPopUp)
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
