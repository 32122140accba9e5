/*
 * Steps through the inherited storyScreens list one screen at a time, forward and back. Each move
 * activates the target screen and fires animator triggers on the screens involved: "10" going
 * forward and "01" going back. It then loads that screen's voice-overs, and when skipping is not
 * allowed, it lets the next button work only on screens already seen. Moving past the last screen
 * marks the story over and raises onDialogueOver instead; going back clears that state.
 * AutomaticScreenSkip advances after a short delay through the inherited PlayerClick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Chap1ScreenStoryController : ScreenStoryController
{
    private void Start()
    {
        // The first screen gets its trigger at start, since SetNextScreen only animates screens it
        // moves to or leaves.
        Animator anim = storyScreens[0].screen.GetComponent<Animator>();
        if (anim)
        {
            anim.SetTrigger("10");
        }
    }

    public override void SetNextScreen()
    {
        // The screen being left is marked seen, so a later return to it keeps the next button
        // usable.
        if (playIndex >= 0 && playIndex < storyScreens.Length)
        {
            storyScreens[playIndex].seen = true;
        }
        playIndex++;

        if (playIndex < 0 || playIndex >= storyScreens.Length) //this is the last page, thus end of the tutorial
        {
            // playIndex is left one past the last screen, so a following SetPreviousScreen lands
            // back on the last one.
            isOver = true;
            onDialogueOver.Invoke();
            return;
        }

        //enable new screen
        storyScreens[playIndex].screen.SetActive(true);
        if (!keepPreviousScreens && playIndex - 1 < storyScreens.Length)
        {

            //Anim new screen -->
            Animator anim = storyScreens[playIndex].screen.GetComponent<Animator>();
            if (anim)
            {
                anim.SetTrigger("10");
            }
            else
            {
                Debug.LogError("No animator for current screen");
            }
            //Anim previous screen -->
            if (!keepPreviousScreens && playIndex > 0)
            {
                    // The previous screen gets the same trigger if it has an animator, and is
                    // hidden otherwise.
                    anim = storyScreens[playIndex - 1].screen.GetComponent<Animator>();
                    if (anim)
                    {
                        anim.SetTrigger("10");
                    }
                    else
                    {
                        storyScreens[playIndex - 1].screen.SetActive(false);
                    }
            }
        }

        voiceOver = false;
        // Each screen's voices replace the current set and start playing right away.
        voiceOverController.SetNewVoices(storyScreens[playIndex].voiceOver);
        voiceOverController.PlayNextVoice();

        if (!allowPlayerSkip)//if player is not allow to skip
        {
            nextScreenBtn.interactable = storyScreens[playIndex].seen; //if he see this screen block him, else allow him to go to next screen
        }
        onScreenStart.Invoke();
    }

    public override void SetPreviousScreen()
    {
        // Going back, the story is no longer over.
        isOver = false;
        if (playIndex == storyScreens.Length - 1) //if this is the last index, allow textAnim over
        {
            nextScreenBtn.gameObject.SetActive(true);
        }

        playIndex--;

        if(playIndex < 0)//do not go lower than 0;
        {
            playIndex = 0;
        }

        //enable new screen
        storyScreens[playIndex].screen.SetActive(true);
        // Only when a screen follows the new one is that following screen given "01" or hidden.
        // From the finished state, with the index equal to the screen count, the index drops to
        // the last screen and this block is skipped.
        if (playIndex + 1 < storyScreens.Length)
        {
            
            //Anim previous screen -->
            Animator anim = storyScreens[playIndex + 1].screen.GetComponent<Animator>();
            if (anim)
            {
                anim.SetTrigger("01");
            }
            else
            {
                storyScreens[playIndex + 1].screen.SetActive(false);
            }

            //Anim new screen -->
            if(!keepPreviousScreens)
            {
                anim = storyScreens[playIndex].screen.GetComponent<Animator>();
            }
            if (anim)
            {
                anim.SetTrigger("01");
            }
            else
            {
                Debug.LogError("No animator for current screen");
            }
        }

        voiceOver = false;
        voiceOverController.SetNewVoices(storyScreens[playIndex].voiceOver);
        voiceOverController.PlayNextVoice();

        if (!allowPlayerSkip)
        {
            nextScreenBtn.interactable = storyScreens[playIndex].seen;
        }
        onScreenStart.Invoke();
    }

    /// <summary>
    /// Stops the voice before going back; in manual mode the voiceOver flag is raised only when it
    /// was down, and SetPreviousScreen then lowers it again.
    /// </summary>
    public override void PreviousBtnClick()
    {
        if (autoRead || storyScreens[playIndex].autoReadToNextScreen)
        {
            voiceOverController.Stop();
        }
        else if (!voiceOver)
        {
            voiceOverController.Stop();
            voiceOver = true;
        }

        SetPreviousScreen();
    }

    public void AutomaticScreenSkip()
    {
        StartCoroutine(AutomaticScreenSkipCoroutine());
    }

    IEnumerator AutomaticScreenSkipCoroutine()
    {
    // WaitForSeconds uses scaled time, so the half-second delay stretches or pauses with
    // Time.timeScale.
    yield return new WaitForSeconds(0.5f);
        voiceOver = true;
        PlayerClick();
    }

}
