/*
 * Keeps one audio manager alive across scenes. It gives each configured Sound its own AudioSource,
 * restores the saved mute setting and starts the Theme. Other scripts then play, stop and retune
 * sounds by name through the static instance, so Awake must have run before they use it.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance = null;

    public Sound[] sounds;


    public bool isMuted;

    void Awake()
    {
        // When an instance already exists, this component leaves it in place and skips all setup,
        // including source creation.
        if (instance != null)
            return;

        instance = this;

        // Kept across scene loads so later scenes still reach it through instance.
        DontDestroyOnLoad(this);
        foreach(Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.outputAudioMixerGroup = s.audioMixerGroup;
            s.source.loop = s.loop;
        }
        // A missing key reads as 0, so the first run starts unmuted; either branch also writes the
        // value back to PlayerPrefs.
        if (PlayerPrefs.GetInt("is_muted", 0).Equals(0))
            Unmute();
        else
            Mute();
    }

    public void Mute()
    {
        // AudioListener.volume is global, so this silences every source in the game, not only
        // these.
        AudioListener.volume = 0;
        isMuted = true;
        PlayerPrefs.SetInt("is_muted", 1);
        PlayerPrefs.Save();
    }
    public void Unmute()
    {
        AudioListener.volume = 1;
        isMuted = false;
        PlayerPrefs.SetInt("is_muted", 0);
        PlayerPrefs.Save();
    }

    void Start()
    {
        if (!isPlaying("Theme"))
            Play("Theme");
    }

    public void SetPitch(string name, float pitch)
    {

        // The first Sound with a matching name is used; an unknown name makes the call do nothing.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return;
        s.source.pitch = pitch;
    }

    public void SetVolume(string name, float volume)
    {

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return;
        s.source.volume = volume;
    }

    public void ResetPitch(string name)
    {

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return;
        // Restores the pitch configured on the Sound, undoing any SetPitch call.
        s.source.pitch = s.pitch;
    }

    public void Play(string name)
    {

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return;

        // Clicking is not restarted while it still plays; any other sound restarts from the
        // beginning on each call.
        if (name == "Clicking")
        {
            if (!isPlaying(name)){
                try
                {
					s.source.Play ();
				
				} catch(NullReferenceException e)
                {
                    
                }
			}

        }
        else
        {
			try
			{
				s.source.Play();
			} catch (NullReferenceException e)
            {

            }
        }

    }

    public bool isPlaying(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return false;
        try
        {
			// A missing source is reported as not playing instead of throwing.
			return s.source.isPlaying;
		} catch (NullReferenceException e)
        {
            return false;
        }

        
    }

    public void Stop(string name)
    {

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
            return;
        s.source.Stop();
    }
}
