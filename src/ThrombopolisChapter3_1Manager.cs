/*
 * Four-choice question whose right answer is choice 0: SetRep keeps only the chosen slot true and
 * Validate raises onGoodAnswer or onBadAnswer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ThrombopolisChapter3_1Manager : MonoBehaviour
{
    List<bool> reps = new List<bool>();

    public UnityEvent onGoodAnswer;
    public UnityEvent onBadAnswer;

    void Start()
    {
        for (int a = 0; a < 4; a++)
        {
            reps.Add(false);
        }
    }

    public void Validate()
    {
        if (reps[0])
        {
            onGoodAnswer.Invoke();
        }
        else
        {
            onBadAnswer.Invoke();
        }
    }


    public void SetRep(int rep)
    {
        for (int a = 0; a < 4; a++)
        {
            reps[a] = false;
        }
           // A rep outside 0 to 3 throws after the slots have already been cleared.
           reps[rep] = true;
    }
}
