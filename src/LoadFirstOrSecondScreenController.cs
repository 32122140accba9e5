/*
 * A button handler that plays an optional click sound, then loads the first screen when the second
 * has been watched and otherwise loads the second, through GameScreensManager.
 */
using UnityEngine;

public class LoadFirstOrSecondScreenController : MonoBehaviour
{
    
    public AudioClip onClicAudioFX;

    public ScreenSummaryController.Screen firstScreenToLoad;

    public ScreenSummaryController.Screen secondScreenToLoad;


    public void LoadScreen()
    {
        if(onClicAudioFX != null)
        {
            SoundManager.PlayEffect(onClicAudioFX);
        }

        if(firstScreenToLoad != null && secondScreenToLoad.screenReference != null && secondScreenToLoad.WasWatched())
        {
            // The voice is stopped only on a branch that actually loads a screen.
            SoundManager.StopVoice();
            GameScreensManager.instance.LoadScreen(firstScreenToLoad.screenReference);
        }
        else if(secondScreenToLoad != null)
        {
            SoundManager.StopVoice();
            GameScreensManager.instance.LoadScreen(secondScreenToLoad.screenReference);
        }
    }
}
