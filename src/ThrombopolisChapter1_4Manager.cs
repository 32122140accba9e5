/*
 * Three-choice question whose right answer is choice 1: SetRep records the selection and Validate
 * raises onGoodAnswer or onBadAnswer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ThrombopolisChapter1_4Manager : MonoBehaviour
{
    List<bool> reps = new List<bool>();

    public UnityEvent onGoodAnswer;
    public UnityEvent onBadAnswer;

    void Start()
    {
        reps.Add(false);
        reps.Add(false);
        reps.Add(false);
    }

    public void Validate()
    {
        // Before any SetRep every slot is false, so Validate counts as wrong.
        if (reps[1])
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
        reps = new List<bool>();
        reps.Add(false);
        reps.Add(false);
        reps.Add(false);
        // Only one slot is true at a time; a rep outside 0 to 2 throws.
        reps[rep] = true;
    }
}
