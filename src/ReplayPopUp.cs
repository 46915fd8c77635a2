/*
 * Asks whether to replay the finished picture: Yes restarts its level with progress reset and
 * loads Play, and No closes the popup.
 */
using UnityEngine;

public class ReplayPopUp : Popup
{
	[SerializeField]
	private ButtonAnimation yesButton						= null;

	[SerializeField]
	private ButtonAnimation noButton						= null;

	private void Start()
	{
		// Each answer runs only after its button's end effect finishes.
		yesButton.OnEndEffect 								+= Yes;
		noButton.OnEndEffect 								+= No;
	}

	private void Yes()
	{
		MonoSingleton<PictureInfoMgr>.Instance.StartLevel(
			MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo, true);

		MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo.ResetProgress();

        MonoSingleton<SceneMgr>.Instance.LoadScene("Play");
	}

	private void No()
	{
		Close();

		noButton.ResetFillAmount();
	}
}
