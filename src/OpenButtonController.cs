/*
 * Runs the title screen. It starts PictureInfoMgr's file loading with a shared LoadingProgress,
 * shows that progress on a slider, then swaps the slider for the title animation. A background tap
 * before loading finishes is ignored; after that it opens Intro on first play or Main.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OpenButtonController : MonoBehaviour
{
    [SerializeField]
    private Slider loadingSlider                    = null;

    [SerializeField]
    private GameObject titleAnimation               = null;

    private LoadingProgress _loadingProgress        = new LoadingProgress();

    void Start()
    {
        MonoSingleton<SoundMgr>.Instance.StopEfx();

        StartCoroutine(LoadeImportFiles());
    }

    public void OnBGClicked()
    {
        if(!_loadingProgress.IsDone)
        {
            return;
        }

        string sceneName = MonoSingleton<SettingMgr>.Instance.IsFirstPlay ? "Intro" : "Main";
        MonoSingleton<SceneMgr>.Instance.LoadScene(sceneName);
    }
    
    IEnumerator LoadeImportFiles()
    {
        StartCoroutine(MonoSingleton<PictureInfoMgr>.Instance.LoadImportFiles(_loadingProgress));
        while(!_loadingProgress.IsDone)
        {
            loadingSlider.value = _loadingProgress.Progress;
            yield return null;
        }

        loadingSlider.gameObject.SetActive(false);
        titleAnimation.SetActive(true);
    }

    IEnumerator Loading(string sceneName, LoadingProgress loadingProgress)
    {
        yield return null;

        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);
        op.allowSceneActivation = false;

        loadingSlider.value = 0f;
        while(!op.isDone)
        {
            // The slider shows the average of scene and data progress, e.g. 0.9 and 0.5 give 0.7.
            loadingSlider.value = (op.progress + loadingProgress.Progress) / 2;

            // With activation off, Unity holds progress at 0.9, so the scene is let in only when
            // it is ready and the data is done.
            if (op.progress >= 0.9f
             && loadingProgress.IsDone)
            {
                loadingSlider.value = 1f;
                op.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
