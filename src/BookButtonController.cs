/*
 * Routes the book screen's back action: with a story page open it closes back to the book view,
 * otherwise it loads the Main scene.
 */
using UnityEngine;

public class BookButtonController : MonoBehaviour
{
    [SerializeField]
    private BookController bookController     = null;

    private void Awake()
    {
        MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(false);

        MonoSingleton<SoundMgr>.Instance.PlayEfx("OpenTitle");
    }

    public void BackButton()
    {
        MonoSingleton<SoundMgr>.Instance.PlayEfx("BackButton");

        if (bookController.IsOpenBook)
        {
            MonoSingleton<AdMobMgr>.Instance.ShowDelayInterstitialAd();
            StartCoroutine(bookController.CloseBook());
        }
        else
        {
            MonoSingleton<SceneMgr>.Instance.LoadScene("Main");
        }
    }

    private void Update()
    {
        // Escape acts as the back button, but is ignored while BlockRayCastMgr reports that it is
        // blocking input.
        if(Input.GetKeyDown(KeyCode.Escape)
        && !MonoSingleton<BlockRayCastMgr>.Instance.IsBlocking)
        {
            BackButton();
        }
    }
}
