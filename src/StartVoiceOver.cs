using UnityEngine;

/// <summary>
/// Hands its lines to a VoiceOverController and starts the first one.
/// </summary>
public class StartVoiceOver : MonoBehaviour
{
    public VoiceOver[] voicesOver;
    public VoiceOverController voiceOverController;

    public virtual void NewVoices()
    {
        voiceOverController.SetNewVoices(voicesOver);
        voiceOverController.PlayNextVoice();
    }
}
