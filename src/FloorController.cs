/*
 * Builds the picture list for the current floor with one FloorItem per picture. Each item reports
 * clicks to OnItemClick, which starts the level in the Complete or Play scene. The share of
 * completed items sets how many coloringObjects are switched on. An uncompleted last picture can
 * be locked until the final floor has enough completions. Scroll position is kept per floor in a
 * static array: OnDestroy writes it and Start restores it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloorController : MonoBehaviour
{
    [SerializeField]
    private FloorItem pf_floorItem;
    [SerializeField]
    private GameObject[] coloringObjects;
    [SerializeField]
    private Transform lockImage;
    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// Holds one slot per floor index 0 to 4. A value of 1.0 is the top of the list, which stays
    /// the default until a floor has been left once in this run.
    /// </summary>
    private static float[] ScrollVerticalNormalizedPosition = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };

    private int _floor;

    void Start()
    {
        _floor = PictureInfoMgr.Instance.Floor;

        List<PictureInformation> floorPictureInfo = PictureInfoMgr.Instance.GetFloorPictureInfos(_floor);

        int completeItemCount = 0;

        if (lockImage != null)
        {
            lockImage.gameObject.SetActive(false);
        }

        for (int i = 0; i < floorPictureInfo.Count; i++)
        {
            FloorItem floorItem = Instantiate(pf_floorItem, transform);

            floorItem.SetUp(floorPictureInfo[i]);
            floorItem.OnItemClicked = OnItemClick;

            if (floorPictureInfo[i].IsCompleted)
            {
                completeItemCount += 1;
            }
            else if(lockImage != null && IsLastPictureInfo(floorPictureInfo[i].Index) && PictureInfoMgr.Instance.GetFloorPictureInfo((int)Floors.FINAL).CompleteCount() < 21)
            {
                floorItem.GetComponent<Button>().interactable = false;

                lockImage.GetComponent<RawImage>().SetNativeSize();

                lockImage.SetParent(floorItem.transform, false);
                lockImage.localPosition = Vector3.zero;
                lockImage.SetAsLastSibling();

                lockImage.gameObject.SetActive(true);
            }
        }

        // Truncates the proportional count. For example, 3 of 8 complete with 5 objects gives
        // (int)(0.375 * 5) = 1, and a fully completed floor turns on every object.
        int activeCount = (int)((float)completeItemCount / floorPictureInfo.Count * coloringObjects.Length);

        for (int i = 0; i < activeCount; i++)
        {
            coloringObjects[i].SetActive(true);
        }

        // Input is blocked while the list builds, and OffBlockObject lifts the block 0.2 s later
        // through Invoke.
        BlockRayCastMgr.Instance.OnOffBlockObject(true);

        Invoke("OffBlockObject", 0.2f);

        scrollRect.verticalNormalizedPosition = ScrollVerticalNormalizedPosition[_floor];
    }

    private void OnDestroy()
    {
        // Converts the content offset into a 0..1 position. An offset of 0 gives 1, the top. An
        // offset equal to content height minus 0.658203 times the reference height gives 0. Values
        // outside that range are clamped.
        float verticalNormalized = Mathf.Clamp01(1.0f - (scrollRect.content.anchoredPosition.y / (scrollRect.content.rect.height - Utilities.ReferenceResolution.y * 0.658203f)));

        ScrollVerticalNormalizedPosition[_floor] = verticalNormalized;
    }

    private void OffBlockObject()
    {
        BlockRayCastMgr.Instance.OnOffBlockObject(false);
    }

    private void OnItemClick(PictureInformation pictureInfo)
    {
        // Completed pictures that are not replays open the Complete scene. Everything else starts
        // play with the flag set to true.
        if (pictureInfo.IsCompleted && pictureInfo.IsReplay == false)
        {
            PictureInfoMgr.Instance.StartLevel(pictureInfo, false);
            SceneMgr.Instance.LoadScene("Complete");
        }
        else
        {
            PictureInfoMgr.Instance.StartLevel(pictureInfo, true);
            SceneMgr.Instance.LoadScene("Play");
        }
    }

    private bool IsLastPictureInfo(int index)
    {
        // Compares against the count of the global PICTUREINFOS list, not this floor's list.
        return index == (PictureInfoMgr.PICTUREINFOS.Count - 1);
    }
}
