/*
 * Popup with two animated buttons whose ParenthesesAni raises OnEndEffect when its effect
 * finishes. The handlers either open the store page or quit the app. Both handlers ignore the
 * event while either animation is still playing.
 */
using UnityEngine;

public class BackPopUpController : Popup
{
    [SerializeField]
    private ParenthesesAni reviewParenthesesAni;
    [SerializeField]
    private ParenthesesAni exitParenthesesAni;

    private bool IsPlayAni
    {
        get { return reviewParenthesesAni.IsPlaying || exitParenthesesAni.IsPlaying; }
    }

    private void Start()
    {
        reviewParenthesesAni.OnEndEffect += ReviewButton;
        exitParenthesesAni.OnEndEffect += ExitButton;
    }

    private void ReviewButton()
    {
        if (IsPlayAni == true)
        {
            return;
        }

        Application.OpenURL("market://details?id=com.milenor.attiland");

        // Resets the review effect after the page opens so the button can run again. The exit path
        // has no matching call.
        reviewParenthesesAni.WaitAndReset();
    }

    private void ExitButton()
    {
        if (IsPlayAni == true)
        {
            return;
        }

        Application.Quit();
    }
}
