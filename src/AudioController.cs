/*
 * Plays one-shot sound effects and looping background music through two AudioSources it adds to
 * its own GameObject in Start. The sound and music on/off states live in PlayerPrefs under "sound"
 * and "music" and are read on every call through GetOn, so a missing key counts as off. OnOffSound
 * and OnOffMusic only write the setting and raise their event when the state actually changes;
 * music is then started or stopped to match.
 */
using UnityEngine;

public class AudioController : Singleton<AudioController>
{
    public AudioClip[] sounds = null;
    public AudioClip music = null;
    private AudioSource musicSource;
    private AudioSource soundSource;
    public float soundPower = 1f;
    public float musicPower = 0.5f;

    public event System.Action OnSounsStateChanged;
    public event System.Action OnMusicStateChanged;

    void Start()
    {
        soundSource = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        soundSource.volume = soundPower;
        musicSource.volume = musicPower;

        if (GetOn("music"))
        {
            StartMusic();
        }
    }

    public void PlaySound(SoundType sound)
    {
        PlaySound(sound, false);
    }

    public void PlaySound(SoundType sound, bool forced)
    {

        if (!GetOn("sound") && !forced)
        {
            return;
        }

        // The SoundType value is used as the array index, so the order of the sounds array must
        // follow the enum order.
        AudioClip clip = sounds[(int)sound];
        if (clip)
        {
            soundSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("HEXUS, Audio clip not found " + name);
        }
    }

    public void StartMusic()
    {
        if (!GetOn("music"))
        {
            return;
        }
        // The clip and looping are set again on every call, and Play starts the clip from the
        // beginning.
        musicSource.clip = music;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }

    public void ResumeMusic()
    {
        // Resuming is gated by the music setting in the same way as StartMusic.
        if (!GetOn("music"))
        {
            return;
        }
        musicSource.UnPause();
    }

    public void PauseMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Pause();
        }
    }

    public bool GetOn(string musicOrSound)
    {
        return PlayerPrefs.HasKey(musicOrSound) && PlayerPrefs.GetInt(musicOrSound) == 1;
    }

    public void OnOffSound(bool on)
    {
        if (GetOn("sound") != on)
        {
            PlayerPrefs.SetInt("sound", on ? 1 : 0);

            if(OnSounsStateChanged != null)
            {
                OnSounsStateChanged();
            }
        }
    }

    public void OnOffMusic(bool on)
    {
        if (GetOn("music") != on)
        {
            PlayerPrefs.SetInt("music", on ? 1 : 0);

            if(OnMusicStateChanged != null)
            {
                OnMusicStateChanged();
            }

            if (on)
            {
                StartMusic();
            }
            else
            {
                StopMusic();
            }
        }
    }
}
