/*
 * Keeps a single music player alive across scene loads. The first instance to wake registers
 * itself and survives loads, later copies destroy themselves, and GetInstance creates one with an
 * AudioSource if none exists. Play and stop act on the AudioSource attached to the same object.
 */
using UnityEngine;

public class SoundSingleton : MonoBehaviour
{
    private static SoundSingleton _instance;

    void Awake()
    {
        //Check if instance already exists
        if (_instance == null)
        {
            _instance = this;
            // Surviving scene loads lets the music carry over from the menu into the race.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A copy placed in a reloaded scene removes itself so only one player remains.
            Destroy(gameObject);
        }
    }

	// Use this for initialization
	void Start ()
    {
        PlayMusic();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public static SoundSingleton GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("SoundSingleton").AddComponent<SoundSingleton>();
            _instance.gameObject.AddComponent<AudioSource>();
        }
        return _instance;
    }

    public void PlayMusic()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }

    public void StopMusic()
    {
        gameObject.GetComponent<AudioSource>().Stop();
    }
}
