/*
 * Inspector-editable pairing of an audio clip with its volume and looping flag.
 */
using UnityEngine;

[System.Serializable]
public class Sound {

    public AudioClip sound;
    public float volume = 1.0f;
    public bool isLooped = true;

}
