using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Loads every picture floor by floor and keeps completion ("Complete" + Index, 1 when complete)
/// and half-painted progress ("Progress" + Index, a GetStrProgress string) in PlayerPrefs.
/// </summary>
public class PictureInfoMgr : MonoSingleton<PictureInfoMgr>
{
    public class FloorInfo
    {
        private readonly List<PictureInformation> pictureInfos;

        public FloorInfo(List<PictureInformation> pictureInfos)
        {
            this.pictureInfos = pictureInfos;
        }

        public int CompleteCount()
        {
            return pictureInfos.Count(pictureInfo => pictureInfo.IsCompleted);
        }

        /// <summary>
        /// Complete pictures over all pictures of the floor; 0 for an empty floor.
        /// </summary>
        public float CompleteProgress()
        {
            return pictureInfos.Count == 0 ? 0 : (float)CompleteCount() / pictureInfos.Count;
        }
    }

    private const int FLOOR_COUNT = (int)Floors.FINAL + 1;

    /// <summary>
    /// Every picture in loading order, so a picture's Index is its position here.
    /// </summary>
    public static List<PictureInformation> PICTUREINFOS = new List<PictureInformation>();

    private static List<PictureInformation>[] floorPictureInfos
        = Enumerable.Range(0, FLOOR_COUNT).Select(floor => new List<PictureInformation>()).ToArray();

    /// <summary>
    /// The current floor, 0 to 4.
    /// </summary>
    public int Floor { get; set; }

    public PictureInformation ActivePictureInfo { get; private set; }

    private void Awake()
    {
        InstanceCheck();
    }

    public List<PictureInformation> GetFloorPictureInfos(int floor)
    {
        return floorPictureInfos[floor];
    }

    public FloorInfo GetFloorPictureInfo(int floor)
    {
        return new FloorInfo(floorPictureInfos[floor]);
    }

    public bool GetFloorCompleted(int floor)
    {
        return GetFloorPictureInfo(floor).CompleteProgress() == 1;
    }

    /// <summary>
    /// play is false when a finished picture is only shown as a result, so it leaves replay.
    /// </summary>
    public void StartLevel(PictureInformation pictureInfo, bool play)
    {
        if (ActivePictureInfo != null && ActivePictureInfo != pictureInfo)
        {
            SaveProgress();
        }

        ActivePictureInfo = pictureInfo;
        pictureInfo.ImportFile();
        if (!play)
        {
            pictureInfo.IsReplay = false;
        }
    }

    /// <summary>
    /// Resources "Pictures/Floor{1..5}/{1, 2, ...}" until the first missing number. Each picture
    /// gets its saved completion and progress before it is imported.
    /// </summary>
    public IEnumerator LoadImportFiles(LoadingProgress progress)
    {
        PICTUREINFOS.Clear();
        progress.IsDone = false;
        progress.Progress = 0;

        List<TextAsset>[] textAssets = new List<TextAsset>[FLOOR_COUNT];
        int total = 0;
        for (int floor = 0; floor < FLOOR_COUNT; floor++)
        {
            floorPictureInfos[floor].Clear();
            textAssets[floor] = new List<TextAsset>();
            TextAsset textAsset;
            while ((textAsset = Resources.Load<TextAsset>("Pictures/Floor" + (floor + 1) + "/" + (textAssets[floor].Count + 1))) != null)
            {
                textAssets[floor].Add(textAsset);
            }
            total += textAssets[floor].Count;
        }

        int loaded = 0;
        for (int floor = 0; floor < FLOOR_COUNT; floor++)
        {
            foreach (TextAsset textAsset in textAssets[floor])
            {
                PictureInformation pictureInfo = new PictureInformation(textAsset);
                pictureInfo.IsCompleted = PlayerPrefs.GetInt("Complete" + pictureInfo.Index, 0) == 1;
                pictureInfo.LoadProgress = PlayerPrefs.GetString("Progress" + pictureInfo.Index, "");
                pictureInfo.ImportFile();
                floorPictureInfos[floor].Add(pictureInfo);

                progress.Progress = (float)++loaded / total;
                yield return null;
            }
        }

        progress.Progress = 1;
        progress.IsDone = true;
    }

    public void SaveCompleteData(int index)
    {
        PICTUREINFOS[index].IsCompleted = true;
        PICTUREINFOS[index].IsReplay = false;
        PlayerPrefs.SetInt("Complete" + index, 1);
    }

    public void DeleteProgress(PictureInformation pictureInfo)
    {
        PlayerPrefs.DeleteKey("Progress" + pictureInfo.Index);
    }

    /// <summary>
    /// Keeps each unfinished or replayed picture with at least one painted cell.
    /// </summary>
    private void SaveProgress()
    {
        foreach (PictureInformation pictureInfo in PICTUREINFOS)
        {
            if (pictureInfo.IsImportedFile && (!pictureInfo.IsCompleted || pictureInfo.IsReplay) && IsPainted(pictureInfo))
            {
                PlayerPrefs.SetString("Progress" + pictureInfo.Index, pictureInfo.GetStrProgress());
            }
        }
    }

    private static bool IsPainted(PictureInformation pictureInfo)
    {
        for (int y = 0; y < pictureInfo.Height; y++)
        {
            for (int x = 0; x < pictureInfo.Width; x++)
            {
                if (pictureInfo.GetProgress(x, y) != -1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveProgress();
        }
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        SaveProgress();
    }

    /// <summary>
    /// Saves the completed pictures' indexes, comma separated.
    /// </summary>
    public void SaveCompleteDataInCloud()
    {
        string data = string.Join(",", PICTUREINFOS.Where(pictureInfo => pictureInfo.IsCompleted).Select(pictureInfo => pictureInfo.Index));
        CloudSave.Save(data, success => MonoSingleton<SettingMgr>.Instance.OnDataLoadingEnd());
    }

    /// <summary>
    /// Each saved index not yet complete here becomes complete and shows its answer.
    /// </summary>
    public void LoadCompleteDataInCloud()
    {
        CloudSave.Load((success, data) =>
        {
            if (success && !string.IsNullOrEmpty(data))
            {
                foreach (string value in data.Split(','))
                {
                    int index;
                    if (int.TryParse(value, out index) && index >= 0 && index < PICTUREINFOS.Count && !PICTUREINFOS[index].IsCompleted)
                    {
                        Complete(PICTUREINFOS[index]);
                    }
                }
            }
            MonoSingleton<SettingMgr>.Instance.OnDataLoadingEnd();
        });
    }

    private void Complete(PictureInformation pictureInfo)
    {
        pictureInfo.ImportFile();
        SaveCompleteData(pictureInfo.Index);
        DeleteProgress(pictureInfo);
        for (int y = 0; y < pictureInfo.Height; y++)
        {
            for (int x = 0; x < pictureInfo.Width; x++)
            {
                pictureInfo.SetProgress(x, y, pictureInfo.GetColorNumber(x, y));
            }
        }
        foreach (PictureInformation.ColorInfo colorInfo in pictureInfo.ColorInfos)
        {
            colorInfo.Left = 0;
        }
    }
}
