using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One line of narration: its clip and the TextManager key of its subtitle.
/// </summary>
[Serializable]
public class VoiceOver
{
    public AudioClip audio;
    public string subs;
    public UnityEvent onStartEvent = new UnityEvent();
    public Action onOverAction;

    /// <summary>
    /// Called by VoiceOverController once the line has played.
    /// </summary>
    public void AudioEnded()
    {
        if (onOverAction != null)
            onOverAction();
    }
}
