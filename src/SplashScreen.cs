/*
 * Plays the splash video while the Open scene loads in the background, and switches scenes only
 * when both are done; it also keeps the screen awake and full screen.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer                 = null;

    private bool isFinishedVideo                    = false;

    // Use this for initialization
    void Start ()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.fullScreen	= true;

        // loopPointReached fires when the video reaches its end, which sets the flag that
        // LoadNextScene waits for.
        videoPlayer.loopPointReached += (VideoPlayer vp) =>
        {
            isFinishedVideo = true;
        };

        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        float elapsedTime = 0f;
        AsyncOperation op = SceneManager.LoadSceneAsync("Open");
        op.allowSceneActivation = false;

        while (!op.isDone)
        {
            if (!videoPlayer.isPlaying)
            {
                elapsedTime += Time.deltaTime;
            }

            // Unity stops progress at 0.9 while activation is off, so this waits for both the load
            // and the end of the video.
            if (op.progress >= 0.9f
             && isFinishedVideo)
            {
                op.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
