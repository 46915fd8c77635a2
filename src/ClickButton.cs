/*
 * Shows this object only when the next floor is not yet completed, or the current floor is the
 * final one, and the current floor's progress is exactly 0 or exactly 1. The dog button then hides
 * it when clicked. In every other case the object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickButton : MonoBehaviour
{
    [SerializeField]
    private Button i_DogButton;

    void Start()
    {
        if (PictureInfoMgr.Instance.Floor != (int)Floors.FINAL)
        {
            if (!PictureInfoMgr.Instance.GetFloorCompleted(PictureInfoMgr.Instance.Floor + 1))
            {
                ActivatesSetting();
                return;
            }
                
        }
        else
        {
            ActivatesSetting();
            return;
        }

        DeactivatesSetting();
    }

    private void ActivatesSetting()
    {
        float completeProgress = PictureInfoMgr.Instance.GetFloorPictureInfo(PictureInfoMgr.Instance.Floor).CompleteProgress();

        // Progress counts as 0 or complete only within float.Epsilon. For example, 0.0 and 1.0
        // show the object, while 0.5 falls through to DeactivatesSetting.
        if (completeProgress < float.Epsilon || Mathf.Abs(1.0f - completeProgress) < float.Epsilon)
        {
            gameObject.SetActive(true);
            i_DogButton.onClick.AddListener(() => { gameObject.SetActive(false); });
        }
        else
        {
            DeactivatesSetting();
        }
    }

    private void DeactivatesSetting()
    {
        gameObject.SetActive(false);
    }
}
