/*
 * Enables the next screen button once four items have each been checked, with the index ranging
 * from 0 to 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ThrombopolisChapter3_1_2Manager : MonoBehaviour
{
    List<bool> reps = new List<bool>();

    void Start()
    {
        for (int a = 0; a < 4; a++)
        {
            reps.Add(false);
        }
    }

    public void Checked(int index)
    {
        reps[index] = true;
        foreach (bool rep in reps)
        {
            if(!rep)
            {
                return;
            }
        }
        // After all four are set, each further check enables the button again.
        GetComponent<GameScreenController>().EnableNextScreenButton();
    }
}
