/*
 * Plays a clip once through the AudioSource on the same object, without cutting off sounds already
 * playing on it.
 */
using UnityEngine;
	
public class PlaySoundC : MonoBehaviour {

    public void PlaySound(AudioClip sound)
    {
        this.GetComponent<AudioSource>().PlayOneShot(sound);
    }
}
