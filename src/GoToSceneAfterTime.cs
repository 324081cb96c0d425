/*
 * Loads the named scene once time has passed. Start creates and starts a ManlyTimer whose elapsed
 * event calls LoadLevel. Update ticks the timer each frame.
 */
using UnityEngine;

public class GoToSceneAfterTime : MonoBehaviour {
	public string scene = "";
	public float time = 5;
	ManlyTimer timer;
	void Start(){
		timer = new ManlyTimer(time);
		timer.onElapsed += Timer_onElapsed;
		timer.start();
	}

	void Timer_onElapsed(ManlyTimer timer){
		Application.LoadLevel(scene);
	}

	void Update(){
		timer.Update(0);
	}
}
