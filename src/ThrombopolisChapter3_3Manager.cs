/*
 * Tracks four items the player must check and plays the end voice-over once all four are marked;
 * each later Checked call plays it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ThrombopolisChapter3_3Manager : MonoBehaviour {

    [SerializeField] StartVoiceOver endVoiceOver;
    
    List<bool> reps = new List<bool>();

    void Start()
    {
        for (int i = 0; i < 4; i++)
        {
            reps.Add(false);
        }
    }

    public void Checked(int index)
    {
        // index must be 0..3; checking the same item twice changes nothing.
        reps[index] = true;
        foreach (bool rep in reps)
        {
            if (!rep)
                return;
        }

        endVoiceOver.NewVoices();
    }

    public void SetDefaultColor(GameObject bouton)
    {
        // ColorBlock is a struct, so it has to be copied, changed and assigned back for the button
        // to use it.
        ColorBlock cb = bouton.GetComponent<Button>().colors;
        cb.normalColor = Color.white;
        bouton.GetComponent<Button>().colors = cb;
    }

}
