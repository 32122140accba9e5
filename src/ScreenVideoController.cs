/*
 * Wraps a VideoPlayer: the chosen clip is assigned at start or through SetClip, and Play starts
 * playback and then invokes onVideoOver once the player stops playing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using Sirenix.OdinInspector;
using UnityEngine.Events;

//manages the VideoPlayer component, if needed outside monobehaviours
public class ScreenVideoController : MonoBehaviour
{
    public VideoClip videoToPlay;
    public UnityEvent onVideoOver;

    //les infos à relier dans l'editeur
    [FoldoutGroup("Structure")]
    public VideoPlayer videoPlayer;

    void Start()
    {
        videoPlayer.clip = videoToPlay;
    }

    public void SetClip(VideoClip newClip)
    {
        videoToPlay = newClip;
        videoPlayer.clip = videoToPlay;
    }

    public void Play()
    {
        videoPlayer.Play();
        StartCoroutine(Playing());
    }

    IEnumerator Playing()
    {
        // Skips one frame before polling, so the isPlaying check does not run in the same frame as
        // the Play call.
        yield return null;
        while (videoPlayer.isPlaying)
            yield return null;
        onVideoOver.Invoke();
    }
}
