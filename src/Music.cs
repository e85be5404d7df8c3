using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps one music source alive across scene loads and switches its clip and volume for the menu,
/// platform and trip contexts, while a mute flag blocks those switches.
/// </summary>
public class Music : MonoBehaviour 
{
    public AudioClip platformMusic;
    public AudioClip tripMusic;

    bool isMuted = false;

    GameManager gm;

    void Awake()
    {
        // Keeps this object alive across scene loads, so the clip that is playing carries on
        // between scenes.
        DontDestroyOnLoad(gameObject);
    }

	void Start () 
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        if(!gm.GetSound())
        {
            // Mute runs before PlayForMenu, so with sound off the flag makes PlayForMenu return
            // without starting playback.
            Mute();
        }

        PlayForMenu();
	}
	
	void Update () 
    {
		
	}

    public void Mute()
    {
        audio.Stop();
        isMuted = true;
    }

    public void Play()
    {
        audio.Play();
        isMuted = false;
    }

    public void PlayForPlatform()
    {
        if(isMuted) { return; }

        audio.volume = 0.75f;

        // The clip is replaced and restarted only when it differs, so calling this again keeps the
        // current track playing. The menu uses the same clip at volume 0.3.
        if(audio.clip != platformMusic)
        {
            audio.clip = platformMusic;
            audio.Play();
        }
    }

    public void PlayForTrip()
    {
        if (isMuted) { return; }

        audio.volume = 0.75f;

        if (audio.clip != tripMusic)
        {
            audio.clip = tripMusic;
            audio.Play();
        }

        // Overrides the 0.75 set above with a fade-in from silence.
        StartCoroutine(SetVolume(50));
    }

    /// <summary>
    /// Raises volume by 1/time per step, one step about every 0.01 s, until it reaches 0.75. With
    /// 50 the step is 0.02, so about 38 steps end near 0.76.
    /// </summary>
    public IEnumerator SetVolume(float time)
    {
        float step = 1 / time;
        float vol = 0;

        while(vol < 0.75f)
        {
            vol += step;
            audio.volume = vol;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void PlayForMenu()
    {
        if(isMuted) { return; }

        audio.volume = 0.3f;

        if (audio.clip != platformMusic)
        {
            audio.clip = platformMusic;
            audio.Play();
        }
    }
}
