/*
 * Start dialog that offers either an immediate start from the configured stage or, after a
 * rewarded ad, a later stage derived from the saved best stage. When that later stage would not
 * pass the interval, it starts at once and hides. Otherwise it registers a close handler and polls
 * ad availability every second. Play hides the result screen, broadcasts EVENT_START_GAME and
 * destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class N5UIDialogPlay : MonoBehaviour {

	public Text textPlay;
	public Text textPlayWithAd;

	public Button buttonPlayWithAd;
	public Button buttonPlayImmediately;

	/// <summary>
	/// Static, so after the first play an immediate start shows an Admob ad before playing.
	/// </summary>
	public static bool oncePlayed = false;

	IEnumerator Start() {
		if(CalculateStartStage() <= N5Config.Static.stageIntervalPlayWithAd) {
			ON_CLICK_START_IMMEDIATELY();
			gameObject.SetActive(false);
		}
		else {
			N5SceneManager.Static.RegisterClose(ON_CLICK_CLOSE);

			StartCoroutine("CoroutineCheckAd");

			buttonPlayImmediately.interactable = true;

			yield return null;
		}
	}

	IEnumerator CoroutineCheckAd() {
		buttonPlayWithAd.interactable = false;
		textPlayWithAd.text = N5Data.Static.GetString(10033);
		yield return new WaitForSeconds(0.5f);

		bool buttonInteractable = false;
		while(true) {
			if(CalculateStartStage() > N5Config.Static.stageIntervalPlayWithAd) {
				buttonPlayWithAd.interactable = LsAdHelper.Static.IsThereAds();

				// The bounce and label update run only when the button turns interactable.
				if(buttonInteractable == false && buttonPlayWithAd.interactable == true) {
					buttonPlayWithAd.transform.localScale = Vector3.one * 1.25f;
					TweenScale rTweenScale = TweenScale.Begin(buttonPlayWithAd.gameObject, 0.25f, Vector3.one);
					rTweenScale.method = UITweener.Method.BounceIn;
					textPlayWithAd.text = string.Format(N5Data.Static.GetString(10011) + ":{0:#}", CalculateStartStage());
				}

				if(buttonPlayWithAd.interactable == false) {
					textPlayWithAd.text = N5Data.Static.GetString(10034);
				}
			}

			buttonInteractable = buttonPlayWithAd.interactable;
			yield return new WaitForSeconds(1.0f);
		}
	}

	public void CallbackAdmobClosed(bool isClosed) {
		// The close flag is ignored; play always starts from the configured start stage.
		N5SceneManager.Static.startStage = N5Config.Static.startStage;
		Play();
	}

	public void ON_CLICK_START_IMMEDIATELY() {
		if(oncePlayed)
			LsAdHelper.Static.ShowAdmob(CallbackAdmobClosed);
		else {
			N5SceneManager.Static.startStage = N5Config.Static.startStage;
			Play();
		}
	}

	public void ON_CLICK_START_WITH_AD() {
		LsAdHelper.Static.PlayAds(CallbackAdsFinished);
	}

	public void ON_CLICK_CLOSE() {
		N5SceneManager.Static.UnregisterClose(ON_CLICK_CLOSE);
		N5GameMaster.Static.startRoot.SetActive(true);
		Destroy(gameObject);
	}

	public void CallbackAdsFinished(bool isComplete) {
		// An ad that doesn't complete leaves the dialog open.
		if(isComplete) {
			N5SceneManager.Static.startStage = CalculateStartStage();
			Play();
		}
	}

	void Play() {
		N5GameMaster.Static.resultRoot.SetActive(false);
		LsEventListener.Broadcast("EVENT_START_GAME");
		N5SceneManager.Static.UnregisterClose(ON_CLICK_CLOSE);
		oncePlayed = true;
		Destroy(gameObject);
	}

	public static int CalculateStartStage() {
		// Rounds the best stage down to a multiple of the interval, then adds 1. Best stage 23
		// with interval 10 gives 21, and best stage 9 gives 1. The result is capped at
		// stageMaxJump.
		int ret = N5Application.Static.saveData.maxStage / N5Config.Static.stageIntervalPlayWithAd * N5Config.Static.stageIntervalPlayWithAd + 1;
		return ret > N5Config.Static.stageMaxJump ? N5Config.Static.stageMaxJump : ret;
	}
}
