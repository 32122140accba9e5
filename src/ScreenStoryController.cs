using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using Sirenix.OdinInspector;

//gère le déroulement des screen d'une histoire. Le textController est là pour lire et afficher les screens,
//il est accompagné de la genre de boutons à mettre à côté : next screen et next dialogue
public class ScreenStoryController : MonoBehaviour
{
    public StoryScreen[] storyScreens;
    [Tooltip("Keeps the previous screens displayed, or hide them once over")]
    public bool keepPreviousScreens;
    [Tooltip("Play the screens one after another, or needs a player Input to play the next")]
    public bool autoRead = true;
    [Tooltip("Allow the player to skip screens")]
    public bool allowPlayerSkip;
    public Button nextScreenBtn;
    public UnityEvent onDialogueOver;
    public UnityEvent onScreenVoicesEnd;
    public UnityEvent onScreenStart;
    public float delayBetweenScreens = 1f;
    [FoldoutGroup("structure")]
    //lecteur de phrases
    public VoiceOverController voiceOverController;
    //index du screen affiché
    protected int playIndex;
    //utilisé pour autoriser le player à cliquer pour passer les screens non lus
    protected bool voiceOver;
    protected bool isOver;

    /// <summary>
    /// All screens start hidden and are shown one at a time by SetNextScreen.
    /// </summary>
    private void Awake()
    {
        foreach(StoryScreen s in storyScreens)
        {
            s.screen.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // -1 so the first SetNextScreen shows index 0. Re-enabling restarts from the first screen,
        // with every screen hidden again.
        playIndex = -1;
        isOver = false;
        foreach(StoryScreen s in storyScreens)
        {
            s.screen.SetActive(false);
        }
    }

    public virtual void SetNextScreen()
    {
        //on marque le panel déja lu si besoin
        if (playIndex >= 0 && playIndex < storyScreens.Length)
        {
            // Marking the screen seen as it is left lets its Next button open at once when it is
            // shown again with skipping disallowed.
            storyScreens[playIndex].seen = true;
        }
        //on met en route l'affichage du nouveau screen
        playIndex++;
        //vérifie que c'est le dernier screen
        if (playIndex < 0 || playIndex >= storyScreens.Length)
        {
            isOver = true;
            onDialogueOver.Invoke();
        }
        //sinon on lit le screen
        else
        {
            storyScreens[playIndex].screen.SetActive(true);
            // The screen left behind is hidden unless previous screens are kept.
            if (!keepPreviousScreens && playIndex > 0)
                storyScreens[playIndex - 1].screen.SetActive(false);
            voiceOver = false;
            voiceOverController.SetNewVoices(storyScreens[playIndex].voiceOver);
            voiceOverController.PlayNextVoice();
            // When skipping is disallowed, Next opens only for screens already seen. Otherwise it
            // waits for VoiceOver.
            if(!allowPlayerSkip)
                nextScreenBtn.interactable = storyScreens[playIndex].seen;
            onScreenStart.Invoke();
        }
    }

    /// <summary>
    /// At the first screen the index stays at 0 and that screen's voices replay.
    /// </summary>
    public virtual void SetPreviousScreen()
    {
        //on reinitialise l'arret du storyreader. en fonction de l'index, on vera si il est vraiment arrété
        isOver = false;
        if (playIndex == storyScreens.Count() - 1)
            nextScreenBtn.gameObject.SetActive(true);

        // The screen being left is hidden, so the one before it shows; the first screen stays.
        if (playIndex > 0 && playIndex < storyScreens.Length)
            storyScreens[playIndex].screen.SetActive(false);
        //on met en route l'affichage du nouveau screen
        playIndex--;
        //vérifie que c'est le premier screen
        if (playIndex < 0)
            playIndex = 0;
        //sinon on lit le screen
        storyScreens[playIndex].screen.SetActive(true);
        voiceOver = false;
        voiceOverController.SetNewVoices(storyScreens[playIndex].voiceOver);
        voiceOverController.PlayNextVoice();
        // As in SetNextScreen: Next opens at once on a screen already seen.
        if(!allowPlayerSkip)
            nextScreenBtn.interactable = storyScreens[playIndex].seen;
        onScreenStart.Invoke();
    }

    /// <summary>
    /// In auto-read mode a click can only cut the voice. Advancing comes from VoiceOver.
    /// </summary>
    public void PlayerClick()
    {
        if (isOver)
            return;
        if (autoRead || storyScreens[playIndex].autoReadToNextScreen)
        {
            if (!voiceOver && allowPlayerSkip)
            {
                voiceOverController.Stop();
            }
            return;
        }

        // voiceOver is true once the current voices have ended, so the click advances.
        if (voiceOver)
        {
            SetNextScreen();
        }
        else if(allowPlayerSkip)
        {
            // With skipping allowed, the first click stops the voice and the second one advances.
            voiceOverController.Stop();
            voiceOver = true;
        }
        else
        {
            // A screen already seen is skipped in a single click.
            if(storyScreens[playIndex].seen)
            {
                voiceOverController.Stop();
                voiceOver = true;
                SetNextScreen();

            }
        }
    }

    public virtual void PreviousBtnClick()
    {
        if (autoRead || storyScreens[playIndex].autoReadToNextScreen)
        {
            if (!voiceOver && allowPlayerSkip)
            {
                voiceOverController.Stop();
            }
            return;
        }
        else if(!voiceOver)
        {
            voiceOverController.Stop();
            voiceOver = true;
        }

        SetPreviousScreen();
    }

    //event function from dialogueController
    public void VoiceOver()
    {
        if(autoRead || storyScreens[playIndex].autoReadToNextScreen)
        {
            StartCoroutine(WaitAndStartNextScreen());
            return;
        }

        voiceOver = true;
        //if this is over, disable the next Screen Button to signal the dialogue is over
        if (playIndex + 1 < 0 || playIndex + 1 >= storyScreens.Length)
        {
            isOver = true;
            onDialogueOver.Invoke();
        }
        else
        {
            nextScreenBtn.interactable = true;
            onScreenVoicesEnd.Invoke();
        }
    }

    IEnumerator WaitAndStartNextScreen()
    {
        yield return new WaitForSeconds(delayBetweenScreens);
        SetNextScreen();
    }

    [Serializable]
    public class StoryScreen
    {
        public GameObject screen;
        //contient les textes et leur vitesse afficahge ainsi que les sons de personnages
        public VoiceOver[] voiceOver;
        public bool seen;
        [Tooltip("If you want to go automatically to the next screen for some screens but not all of them.")]
        public bool autoReadToNextScreen;
    }
}
