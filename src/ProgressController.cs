/*
 * Builds the floor progress display: for each floor it reads the completion fraction, turns on
 * that share of the floor's items and records the highest fully complete floor as ReachedFloor,
 * which then picks the sky sprite and the wave color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressController : MonoBehaviour
{
    public int ReachedFloor { get; private set; }

    [SerializeField]
    private ProgressObj[] progressObjs;

    [SerializeField]
    private Image skyImage;

    [SerializeField]
    private Sprite[] skySprites;

    [SerializeField]
    private Image waveImage;

    [System.Serializable]
    public class ProgressObj
    {
        public GameObject[] items;
    }

    private void Awake()
    {
        for (int i = 0; i < progressObjs.Length; i++)
        {
            float progress = MonoSingleton<PictureInfoMgr>.Instance.GetFloorPictureInfo(i).CompleteProgress();
            if (progress == 1)
            {
                // Holds the last complete floor's index plus one, even if an earlier floor is
                // still incomplete.
                ReachedFloor = i + 1;
            }

            // Rounds down: half of 5 items turns on 2, and only full completion turns on all of
            // them.
            int imageCount = (int)(progress * progressObjs[i].items.Length);
            for (int j = 0; j < imageCount; j++)
            {
                progressObjs[i].items[j].SetActive(true);
            }
        }

        // ReachedFloor can equal the floor count, so skySprites needs one entry more than
        // progressObjs.
        skyImage.sprite = skySprites[ReachedFloor];
        // Waves turn white once more than three floors are complete.
        waveImage.color = ReachedFloor > 3 ? Color.white : Color.gray;

        MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(true);
    }
}
