using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent music player that plays bgm.intro once and then bgm.loop repeatedly.
/// </summary>
public class BGMPlayerC : MonoBehaviour
{
    AudioSource _audio;

    public BGM bgm;
    public float sfxVolume = 0.5f;
    public AudioSource audiosource
    {
        get
        {
            if(_audio == null)
            {
                // Made lazily when no AudioSource was found in Awake; it ignores listener volume
                // so music keeps full volume.
                _audio = gameObject.AddComponent<AudioSource>();
                _audio.ignoreListenerVolume = true;
            }
            return _audio;
        }
    }

    static BGMPlayerC _instance = null;
    public static BGMPlayerC instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("BGMPlayerC");
                _instance = go.AddComponent<BGMPlayerC>();
                // Kept across scene loads only when created through this accessor.
                DontDestroyOnLoad(_instance);
            }

            return _instance;
        }
    }



    // Use this for initialization
    void Awake()
    {
        // A scene instance replaces any existing one without destroying it.
        _instance = this;
        _audio = GetComponent<AudioSource>();
    }

	// Use this for initialization
	void Start () {
        // Setting the listener volume lowers everything except the music, which ignores the
        // listener.
        if (AudioListener.volume > 0)
        {
            audiosource.ignoreListenerVolume = true;
            AudioListener.volume = sfxVolume;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (audiosource.clip == null) return;

        if (!audiosource.isPlaying)
        {
            // Moves to the loop only after the intro has finished on its own.
            if (audiosource.clip == bgm.intro)
            {
                Play(bgm.loop);
                audiosource.loop = true;
            }
        }
	}

    public void Play(AudioClip clip)
    {
        audiosource.clip = clip;
        // The intro plays once; only the loop repeats.
        audiosource.loop = clip == bgm.loop;
        audiosource.Play();
    }

    public void Stop()
    {
        audiosource.Stop();
        // Without a clip Update does not move on to the loop, so the music stays stopped until Play.
        audiosource.clip = null;
    }
}
