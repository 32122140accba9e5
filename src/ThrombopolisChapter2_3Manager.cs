/*
 * Once five buttons have each been viewed, fades the attention overlay and plays the closing
 * voice-over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThrombopolisChapter2_3Manager : MonoBehaviour
{

    [SerializeField]
    StartVoiceOver endVoiceOver;

    [SerializeField]
    Animator fadeAttentionAnimator;
    List<bool> boutonSelect = new List<bool>();

    void Start()
    {
        for (int a=0; a < 5; a++)
        {
            boutonSelect.Add(false);
        }
    }

    public void BoutonAsBeenView(int index)
    {
        // The index must be 0 to 4; after all five are set, each further call fades and plays the
        // voices again.
        boutonSelect[index] = true;
        foreach(bool select in boutonSelect)
        {
            if (select == false)
            {
                return;
            }
        }

        fadeAttentionAnimator.SetBool("Fade", true);
        endVoiceOver.NewVoices();
    }
}
