/*
 * Each valid index plays its voices and is recorded once, DisplayName shows a localized name, and
 * VoiceOver raises onOverEvent once every screen index has been recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Chap23Screen1Controller : MonoBehaviour
{
    [System.Serializable]
    public class Chap23Screen1
    {
        public string name;
        public VoiceOver[] voices;
    }

    public VoiceOverController voiceController;
    public Chap23Screen1[] screens;
    public UnityEvent onOverEvent;
    List<int> watchedIndexes = new List<int>();

    public GameObject nameDisplayPanel;
    public Text nameDisplay;

    public void DisplayName(int index)
    {
        if(!nameDisplayPanel.activeSelf)
        {
            nameDisplayPanel.SetActive(true);
        }
        nameDisplay.text = TextManager.GetValue(screens[index].name);
    }

    public void DisplayDraggableValue(int index)
    {
        // Out-of-range indices are ignored, so only valid indices are ever counted.
        if(index < 0 || index >= screens.Length)
        {
            return;
        }
        if (!watchedIndexes.Contains(index))
        {
            watchedIndexes.Add(index);
        }
        voiceController.SetNewVoices(screens[index].voices);
        voiceController.PlayNextVoice();
    }

    public void VoiceOver()
    {
        // Because recorded indices are distinct and in range, the counts match only when every
        // screen has been played.
        if (watchedIndexes.Count == screens.Length)
        {
            onOverEvent.Invoke();
        }
    }
}
