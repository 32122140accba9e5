/*
 * Closes the magnifier screen once every symptom controller reports it was found: the next button
 * is enabled, the advice object is shown with its voices, and the instruction and magnifier are
 * hidden. StartLoupeAnimation starts the transition.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrombopolisChapter2_1Manager : MonoBehaviour
{
    [SerializeField]
    Animator loupeTransitionAnimator;

    [SerializeField]
    List<ThrombopolisChapter2_1SymptomeController> thrombopolisChapter2_1SymptomeControllers;

    [SerializeField]
    GameObject consigne;

    [SerializeField]
    GameObject conseil;

    [SerializeField]
    GameObject loupe;

    public void StartLoupeAnimation()
    {
        loupeTransitionAnimator.SetBool("Enable", true);
    }

    public void CheckEndScreen()
    {
        foreach(ThrombopolisChapter2_1SymptomeController btn in thrombopolisChapter2_1SymptomeControllers)
        {
            // Returns at the first unfound symptom; an empty list passes straight through. Needs
            // GameScreenController here and StartVoiceOver on conseil.
            if(btn.alreadyEnable == false)
            {
                return;
            }
        }

        GetComponent<GameScreenController>().EnableNextScreenButton();
        conseil.SetActive(true);
        conseil.GetComponent<StartVoiceOver>().NewVoices();
        consigne.SetActive(false);
        loupe.SetActive(false);
        
    }
}
