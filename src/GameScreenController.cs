/*
 * Drives one game screen. It stays hidden and locked until Loaded, and when enabled it sets up
 * music, the control panel and the navigation buttons, and it records the screen as watched in
 * PlayerManager. Navigation methods stop the current voice and hand an addressable screen
 * reference to GameScreensManager. OnEnable publishes this as currentScreen along with its summary
 * index, and SetFadeOutToDestruction and Destroy let the screen fade out and be removed. Because
 * it also runs in edit mode, Awake, OnEnable and OnDisable do their work only while playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

[ExecuteInEditMode]
public class GameScreenController : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently enabled screen; nothing here clears it when that screen is disabled
    /// or destroyed.
    /// </summary>
    public static GameScreenController currentScreen;

    public AssetReferenceGameObject nextScreenToLoadReference;

    public AssetReferenceGameObject previousScreenToLoadReference;

    /// <summary>
    /// When its GUID is set, OnEnable shows the reload button, and LoadCurrentScreen loads this
    /// reference.
    /// </summary>
    public AssetReferenceGameObject currentScreenToLoadReference;
    /// <summary>
    /// Copied into SummarySelecter.summaryIndex each time the screen is enabled.
    /// </summary>
    public int summaryIndex;

    public AudioClip musicToPlay;

    public UnityEvent onScreenLoaded;

    public bool displayControlPanel;

    [FoldoutGroup("structure")]
    [SerializeField] private CanvasGroup screenGroup;

    [FoldoutGroup("structure")]
    [SerializeField] private CanvasGroup navigationGroup;

    [SerializeField] private Button previousScreenBtn;
    [SerializeField] private Button nextScreenBtn;
    [SerializeField] private Button reloadScreenBtn;

    [SerializeField] private GameObject navigationPanel;

    /// <summary>
    /// True only after SetFadeOutToDestruction found an Animator and triggered FadeOut.
    /// </summary>
    internal bool markedForDestruction = false;

    internal Action onDestroyEvent;

    public string screenID;

    /// <summary>
    /// Start records only when both flags are true, and recordScreenWatched also gates every
    /// RecordScreen call.
    /// </summary>
    public bool recordScreenAtStart;
    public bool recordScreenWatched = true;

    /// <summary>
    /// Makes Loaded take effect only once.
    /// </summary>
    private bool loaded = false;

    private void Awake() 
    {
        if(Application.isPlaying)
        {
            // The screen stays hidden and locked until Loaded makes it interactable again.
            screenGroup.interactable = false;
            screenGroup.alpha = 0;
        }
    }

    private void OnEnable() 
    {
        if(!Application.isPlaying)
            return;

        SummarySelecter.summaryIndex = summaryIndex;

        currentScreen = this;

        if(PlayerInGameMenu.instance != null)
        {
            PlayerInGameMenu.instance.DisplayControlPanel(displayControlPanel);
        }            

        if(musicToPlay != null)
        {
            SoundManager.PlayMusic(musicToPlay);
        }
        else if(SoundManager.GetCurrentMusic() != null)
        {
            SoundManager.StopMusic();
        }

        // The previous button is enabled when the manager remembers a previous screen or this
        // screen names one; it is not disabled here.
        if(GameScreensManager.previousScreenLoadedReference != null || !string.IsNullOrEmpty(previousScreenToLoadReference.AssetGUID))
        {            
            EnablePreviousScreenButton();
        }

        if(PlayerManager.instance && !string.IsNullOrEmpty(screenID) && !screenID.Equals("00000000000000000000000000000000"))
        {
            // The next button follows whether the screen was already watched, and enabling it
            // records the screen again through EnableNextScreenButton.
            SetNextScreenButton(PlayerManager.instance.IsScreenWatched(screenID));
        }

		if (!string.IsNullOrEmpty(currentScreenToLoadReference.AssetGUID))
		{
			reloadScreenBtn.gameObject.SetActive(true);
		}
    }

    /// <summary>
    /// Waits one second before recording; if the GameObject is deactivated or destroyed first, the
    /// coroutine stops and nothing is recorded.
    /// </summary>
    IEnumerator Start() 
    {
        if(recordScreenAtStart && recordScreenWatched)
        {
            yield return new WaitForSeconds(1f);
            RecordScreen();
        }
    }

    private void OnDisable() 
    {
        if(!Application.isPlaying)
            return;
            

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only the first call notifies GameScreensManager, invokes onScreenLoaded and unlocks the
    /// screen and its navigation; later calls return at once.
    /// </summary>
    public void Loaded()
    {
        if(loaded)
            return;

        loaded = true;

        if(GameScreensManager.instance)
        {
            GameScreensManager.instance.ScreenLoaded();
        }

        onScreenLoaded.Invoke();
        
        screenGroup.interactable = true;
        EnableNavigation();
    }

    public void SetNavigation(bool value)
    {
        if(value)
        {
            EnableNavigation();
        }
        else
        {
            DisableNavigation();
        }
    }

    public void EnableNavigation()
    {
        navigationGroup.interactable = true;
        navigationGroup.blocksRaycasts = true;
    }
    
    public void DisableNavigation()
    {
        navigationGroup.interactable = false;
        // Turning off blocksRaycasts lets clicks pass through the navigation group as well as
        // disabling it.
        navigationGroup.blocksRaycasts = false;
    }

    public void SetNextScreenButton(bool value)
    {
        if(value)
        {
            EnableNextScreenButton();
        }
        else
        {
            DisableNextScreenButton();
        }
    }

    public void EnableNextScreenButton()
    {
        // Recording happens first, so any path that unlocks the next button marks the screen as
        // watched.
        RecordScreen();

        nextScreenBtn.interactable = true;
    }

    public void DisableNextScreenButton()
    {
        nextScreenBtn.interactable = false;
    }

    public void EnablePreviousScreenButton()
    {
        previousScreenBtn.interactable = true;
    }

    public void DisablePreviousScreenButton()
    {
        previousScreenBtn.interactable = false;
    }

    public void SetNextScreen(AssetReferenceGameObject screenReference)
    {
        nextScreenToLoadReference = screenReference;
    }

    [Button]
    public void LoadNextScreen()
    {
        SoundManager.StopVoice();

        RecordScreen();

        if(nextScreenToLoadReference != null)
        {
            GameScreensManager.instance.LoadScreen(nextScreenToLoadReference);
        }
    }

    public void RecordScreen()
    {
        // This needs recording enabled, a PlayerManager and a set screenID other than the excluded
        // value; it then marks the screen as watched and autosaves. Several paths call it, so it
        // can run more than once per visit.
        if(recordScreenWatched && PlayerManager.instance  && !string.IsNullOrEmpty(screenID) && !screenID.Equals("00000000000000000000000000000000"))
        {
            PlayerManager.instance.MarkScreenAsWatched(screenID);
            GameScreensManager.instance.AutoSave();
        }
    }    

    public void LoadPreviousScreen()
    {
        SoundManager.StopVoice();

        // A previous reference set on this screen takes priority over the one the manager
        // remembers.
        if(!string.IsNullOrEmpty(previousScreenToLoadReference.AssetGUID))
        {
            GameScreensManager.instance.LoadScreen(previousScreenToLoadReference);
            return;
        }
        if(GameScreensManager.previousScreenLoadedReference != null)
        {
            GameScreensManager.instance.LoadScreen(GameScreensManager.previousScreenLoadedReference);
        }        
    }

    public void LoadCurrentScreen()
    {
        SoundManager.StopVoice();

        if(currentScreenToLoadReference != null)
        {
            GameScreensManager.instance.LoadScreen(currentScreenToLoadReference);
        }        
    }

    /// <summary>
    /// Returns false when there is no Animator, which tells the caller that no fade will run; with
    /// an Animator it triggers FadeOut and flags the screen.
    /// </summary>
    public bool SetFadeOutToDestruction()
    {
        Animator animator = gameObject.GetComponent<Animator>();

        markedForDestruction = false;
        if(animator != null)
        {
            animator.SetTrigger("FadeOut");
            markedForDestruction = true;
        }

        return markedForDestruction;
    }

    public void PlayEffect(AudioClip clip)
    {
        SoundManager.PlayEffect(clip);
    }

    /// <summary>
    /// Listeners run before the call to Object.Destroy, which removes the GameObject at the end of
    /// the frame.
    /// </summary>
    public void Destroy()
    {
        if(onDestroyEvent != null)
        {
            onDestroyEvent();
        }
        Destroy(gameObject);
    }

    public string GetScreenID()
    {
        return screenID;
    }

    public void GoToMainMenu()
    {
        GameScreensManager.instance.GoToMainMenu();
    }
}
