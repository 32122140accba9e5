/*
 * A button handler that plays an optional click sound, stops the current voice and asks
 * GameScreensManager to load one addressable screen.
 */
using UnityEngine;

public class LoadScreenController : MonoBehaviour
{
    
    public AudioClip onClicAudioFX;
    public UnityEngine.AddressableAssets.AssetReferenceGameObject screenToLoadReference;

    public void LoadScreen()
    {
        if(onClicAudioFX != null)
        {
            SoundManager.PlayEffect(onClicAudioFX);
        }

        if(screenToLoadReference != null)
        {
            SoundManager.StopVoice();
            GameScreensManager.instance.LoadScreen(screenToLoadReference);
        }
    }
}
