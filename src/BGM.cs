using UnityEngine;

/// <summary>
/// A piece of music: the intro plays once, then the loop repeats.
/// </summary>
[System.Serializable]
public class BGM {
	public AudioClip intro;
	public AudioClip loop;
}
