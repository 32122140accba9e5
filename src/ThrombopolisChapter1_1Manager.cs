/*
 * Unlocks the next screen once three organs have each been checked, and can switch the organ
 * buttons' components on or off and start the boat animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThrombopolisChapter1_1Manager : MonoBehaviour
{
    [SerializeField]
    List<Button> organesGO = new List<Button>();

    List<bool> organeVue = new List<bool>();

    [SerializeField]
    Animator bateauAnimator;

    void Start()
    {
        // There are three flags regardless of how many buttons organesGO holds, so CheckOrgane
        // needs an index from 0 to 2.
        organeVue.Add(false);
        organeVue.Add(false);
        organeVue.Add(false);

    }

    public void StartBateauAnimation()
    {
        bateauAnimator.SetBool("StartTransport", true);
    }

    public void EnableButtonsOrgane(bool enable)
    {
        foreach (Button btn in organesGO)
        {
            // Sets the Button component's enabled state, not its interactable flag.
            btn.enabled = enable;
        }
    }

    public void CheckOrgane(int index)
    {
        organeVue[index] = true;
        if (AllOrganeCheck())
        {
            // Needs a GameScreenController on the same object; after all three are seen, each
            // further check calls it again.
            GetComponent<GameScreenController>().SetNextScreenButton(true);
        }
    }

    bool AllOrganeCheck()
    {
        foreach(bool btn in organeVue)
        {
            if(btn == false)
            {
                return false;
            }
        }
        return true;
    }
}
