/*
 * Enables the next screen button once both the vein and artery views have been marked, in either
 * order.
 */
using UnityEngine;

public class ThrombopolisChapter1_2Manager : MonoBehaviour
{
    public bool checkVeines;
    public bool checkArtere;

    bool AllButtonCheck()
    {
        return checkVeines && checkArtere;
    }

    void EnableNextScreen()
    {    
        // After both are set, each further call enables the button again.
        if (AllButtonCheck() == true)
		{
            GetComponent<GameScreenController>().SetNextScreenButton(true);
		}
    }

    public void SetVeinesVue()
    {
        checkVeines = true;
        EnableNextScreen();

    }


    public void SetArtèreVue()
    {
        checkArtere = true;
        EnableNextScreen();
    }
}
