/*
 * Loads one of several addressable screens picked by a static index shared by every instance; on
 * activation, the button is interactable only when that index falls inside this instance's
 * reference array.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using Sirenix.OdinInspector;

public class SummarySelecter : MonoBehaviour
{
    public static int summaryIndex;
    public AudioClip onClicAudioFX;
    public AssetReferenceGameObject[] screenToLoadReferences;

    public Button button;

    void OnEnable()
    {
        if(button != null)
        {
            if(summaryIndex < 0 || summaryIndex >= screenToLoadReferences.Length)
            {
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
        }
    }

    //method to call to load the screen from an asset reference
    public void LoadScreen()
    {
        if(onClicAudioFX != null)
            SoundManager.PlayEffect(onClicAudioFX);
        // The click sound plays before this check, so it still sounds when the chosen reference is
        // null and nothing loads.
        if (screenToLoadReferences[summaryIndex] != null)
        {
            SoundManager.StopVoice(false);
            GameScreensManager.instance.LoadScreen(screenToLoadReferences[summaryIndex]);
        }
    }
}
