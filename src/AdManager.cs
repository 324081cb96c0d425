/*
 * Shows a rewarded-video button and pays for a finished video. Start shows the button only when
 * ads are enabled, a video is pending and the game runs on Android or in the editor. A video
 * becomes pending once at least five plays have passed since the last reward. ShowVideoAdd starts
 * the video, and ShowCallback handles its result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
	public Button videoButton;
	public Text coinText;
	public bool watchedAdd = false;
	public AudioClip buySound;
	public bool adsEnabled = true;
	void Start(){

		Debug.Log("playcount : " + GameSave.instance.playcount + " placount % 5 : " + GameSave.instance.playcount%5);

		// Once pending is set it stays set until a video finishes. For example, playcount 12 with
		// videoPlaycount 7 gives 5, so a video becomes pending.
		if(!GameSave.instance.videoPending)
			if(GameSave.instance.playcount - GameSave.instance.videoPlaycount >= 5)
				GameSave.instance.videoPending = true;

		if(adsEnabled && GameSave.instance.videoPending)
			if(Application.platform == RuntimePlatform.Android || Application.isEditor)
				videoButton.gameObject.SetActive(true);
			else
				videoButton.gameObject.SetActive(false);
		else
			videoButton.gameObject.SetActive(false);
	}


	public void ShowVideoAdd(){
		var options = new ShowOptions();
		options.resultCallback = ShowCallback;
		Advertisement.Show("rewardedVideo" , options);
	}

	void ShowCallback(ShowResult result){
		switch (result) {
			case ShowResult.Finished:
				GameSave.instance.coins+= 50;
				GameSave.instance.videoPending = false;
				// Recording the current playcount makes the next video wait five more plays.
				GameSave.instance.videoPlaycount = GameSave.instance.playcount;
				GameSave.instance.Save();
			Debug.Log("video showed sucesfully");
				this.videoButton.gameObject.SetActive(false);
				watchedAdd = true;
				GetComponent<AudioSource>().PlayOneShot(buySound);
				break;
			case ShowResult.Skipped:
			Debug.Log("skipped video");
				break;
			case ShowResult.Failed:
			Debug.Log("failed to show video");
				break;
			default:
			break;
		}
	}
}
