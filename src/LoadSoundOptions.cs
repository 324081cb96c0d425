using UnityEngine;

public class LoadSoundOptions : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Muting is done through the global listener volume, so it covers every sound in the
		// scene.
		if(!GameSave.instance.soundEnabled)
			AudioListener.volume = 0;

	}
	

}
