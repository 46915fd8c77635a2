/*
 * Animates a settings panel open with the "Setting" clip and closed with "RewindSetting".
 * Reversing mid-clip starts the other clip at the mirrored point, so the panel turns back from
 * where it is. The background image's raycastTarget doubles as the open flag: it is set on opening
 * and cleared later by a delayed OnClosed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class SettingController : MonoBehaviour
{
    private Animator _animator;

    [SerializeField]
    Image backGround;
    [SerializeField]
    Sprite[] buttonSprites;
    [SerializeField]
    Image buttonImage;

    private enum PlayAnimation
    {
        Default = 0,
        Setting,
        RewindSetting
    }

    private PlayAnimation playAnimation;

    private bool openAnimation = false;

    public bool IsOpen
    {
        get { return backGround.raycastTarget; }
    }

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void ToggleAnimation()
    {
        openAnimation = !openAnimation;
        PlayAniamation();
    }

    void PlayAniamation()
    {
        string playAnimationName = openAnimation ? "Setting" : "RewindSetting";

        float invertedAnimationTime = 0;

        // A second request in the direction already playing returns early, so the clip, sound and
        // timers are not restarted.
        switch (playAnimation)
        {
            case PlayAnimation.Default:
                invertedAnimationTime = 0.0f;
                break;
            case PlayAnimation.Setting:
                if (openAnimation)
                    return;
                else
                    goto default;
            case PlayAnimation.RewindSetting:
                if (!openAnimation)
                    return;
                else
                    goto default;
            default:
                {
                    // Mirrors progress into the new clip: at 0.3 the reverse clip starts at 0.7; a
                    // finished clip (1.0 or more) makes the new one start from 0.
                    invertedAnimationTime = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    if (invertedAnimationTime >= 1.0f)
                        invertedAnimationTime = 0.0f;
                    else
                        invertedAnimationTime = 1 - invertedAnimationTime;
                }
                break;
        }

        _animator.Play(playAnimationName, 0, invertedAnimationTime);

        // The close delay in seconds equals the remaining normalized fraction, 1 minus the start
        // point.
        if (openAnimation)
        {
            buttonImage.sprite = buttonSprites[2];
            backGround.raycastTarget = true;
        }
        else
            Invoke("OnClosed", 1 - invertedAnimationTime);

        playAnimation = openAnimation ? PlayAnimation.Setting : PlayAnimation.RewindSetting;

        MonoSingleton<SoundMgr>.Instance.PlayEfx("SettingButton");
    }

    void OnDisable()
    {
        // Forgets the last clip so the first play after re-enabling starts at 0.
        playAnimation = PlayAnimation.Default;
    }

    void OnClosed()
    {
        // Skips the reset if the panel was reopened before this delayed call ran.
        if (!openAnimation)
        {
            SetButtonSprite(MonoSingleton<SceneMgr>.Instance.GetCurrentSceneName() == "Play");
            backGround.raycastTarget = false;
        }
    }

    public void OnCloseButtonClick()
    {
        openAnimation = false;
        PlayAniamation();
    }

    public void SetButtonSprite(bool isPlayScene)
    {
        // Sprite 0 is used outside the "Play" scene and 1 inside it; sprite 2 is reserved for the
        // open state.
        buttonImage.sprite = buttonSprites[isPlayScene ? 1 : 0];
    }
}
