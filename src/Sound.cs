/*
 * Serializable settings for one named sound: clip, volume, pitch, looping, mixer group, and an
 * AudioSource field hidden from the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;

    [Range(.1f, 3f)]
    public float pitch;

    [HideInInspector]
    public AudioSource source;

    public bool loop = false;
    public AudioMixerGroup audioMixerGroup;
}
