/*
 * Plays the end voice-over once every listed symptom controller reports alreadyEnable. Separately,
 * it shows saignementDeNez after a delay and starts its voice-over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrombopolisChapter4_1Manager : MonoBehaviour {
    
    [SerializeField] List<ThrombopolisChapter2_1SymptomeController> thrombopolisChapter2_1SymptomeControllers;
    [SerializeField] StartVoiceOver endVoiceOver;
    [SerializeField] GameObject saignementDeNez;
    
    public void CheckEndScreen()
    {
        foreach (ThrombopolisChapter2_1SymptomeController _symptome in thrombopolisChapter2_1SymptomeControllers)
        {
            // The first symptom not yet enabled stops the check, and an empty list plays the
            // voice-over right away.
            if (!_symptome.alreadyEnable)
                return;
        }
        endVoiceOver.NewVoices();
    }

    public void EnableSaignementDeNez(float delay)
    {
        StartCoroutine(EnableSaignementDeNezCoroutine(delay));
    }

    IEnumerator EnableSaignementDeNezCoroutine(float delay)
    {
        // The wait uses unscaled real time, so it also runs out while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);
        saignementDeNez.SetActive(true);
        // saignementDeNez must carry a StartVoiceOver component.
        saignementDeNez.GetComponent<StartVoiceOver>().NewVoices();
    }
}
