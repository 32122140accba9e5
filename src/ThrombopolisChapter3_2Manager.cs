/*
 * Handles a single-choice question: SetRep keeps exactly one of three answers marked, and Validate
 * reports a good answer only when answer 1 is the marked one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ThrombopolisChapter3_2Manager : MonoBehaviour {

    public UnityEvent onGoodAnswer;
    public UnityEvent onBadAnswer;

    List<bool> reps = new List<bool>();

    void Start()
    {
        reps.Add(false);
        reps.Add(false);
        reps.Add(false);
    }

    public void Validate()
    {
        if (reps[1])
        {
            onGoodAnswer.Invoke();
            return;
        }
        onBadAnswer.Invoke();
    }

    public void SetRep(int rep)
    {
        // The list is rebuilt first, so an index outside 0..2 throws after the previous choice has
        // already been cleared.
        reps = new List<bool>();
        reps.Add(false);
        reps.Add(false);
        reps.Add(false);
        reps[rep] = true;
    }

}
