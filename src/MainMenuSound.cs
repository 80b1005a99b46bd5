/*
 * Forwards play, mute and unmute requests to the AudioManager singleton, which it fetches in
 * Start.
 */
using UnityEngine;

public class MainMenuSound : MonoBehaviour
{
    private AudioManager audioManager;
    
    private void Start()
    {
        audioManager = AudioManager.instance;
    }
    
    public void Play(string name)
    {
        audioManager.Play(name);
    }

    public void Mute() {
        audioManager.Mute();
    }

    public void Unmute() {
        audioManager.Unmute();
    }
}
