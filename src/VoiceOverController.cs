using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sirenix.OdinInspector;

//gère l'affichage du dialogue décrivant le contexte.
public class VoiceOverController : MonoBehaviour
{
    //public informations
    public float delayBetweenVoices = 0.3f;
    public VoiceOver[] voiceOvers;
    [Tooltip("Play the voiceOvers one after another, or needs a player Input to play the next")]
    public bool autoRead = true;
    [Tooltip("Display the subs all at once, or play a reading animation")]
    public bool displayAllAtOnce;
    public UnityEvent onDialogueOver;

    //les infos à relier dans l'editeur
    [FoldoutGroup("structure")]
    public TextReader dialogueText;
    [FoldoutGroup("structure")]
    public Animator dialogueBoxAnimator;
    [FoldoutGroup("structure")]
    public Toggle enablingToggle;
    int playIndex;
    bool displayed;

    /// <summary>
    /// Needs PlayerManager.instance already present. The toggle mirrors the stored subtitle
    /// preference.
    /// </summary>
    void OnEnable()
    {
        playIndex = -1;
        enablingToggle.isOn = PlayerManager.instance.subsEnabled;
    }

    public void SetNewVoices(VoiceOver[] newVoiceOvers)
    {
        voiceOvers = newVoiceOvers;
        // -1 so the next PlayNextVoice plays the first line.
        playIndex = -1;
    }

    public void PlayNextVoice()
    {
        //si le controller est désactivé, on ne veut pas lire les sons
        if (!enabled || !gameObject.activeInHierarchy)
            return;

        playIndex++;
        // Past the last line, or with an empty list, the box is closed if shown and the end event
        // is raised.
        if (playIndex < 0 || playIndex >= voiceOvers.Length)
        {
            if (displayed)
                DisplayDialogueBox(false);
            onDialogueOver.Invoke();
        }
        else
        {
            //lancement du son
            SoundManager.PlayVoice(voiceOvers[playIndex].audio, true);
            //lancement des subs
            dialogueText.SetText(voiceOvers[playIndex].subs);
            //on peut executer l'action si besoin
            voiceOvers[playIndex].onStartEvent.Invoke();
            if (!displayAllAtOnce)
                dialogueText.Read();
            else
                dialogueText.ShowEverythingWithoutAnimation();

            //on regarde si il faut lancer une coroutine autoPLay qui attend la fin de la lecture du son et du subs
            //pour lancer la prochaine instruction
            if (autoRead)
            {
                StopCoroutine("AutoPlayOn");
                StartCoroutine("AutoPlayOn");
            }
        }
    }

    public void PlayerClick()
    {
        if (autoRead)
            return;
        //bouton en out que quand il sort de read et que le son est atterri
        if (!dialogueText.over || SoundManager.IsVoicePlaying())
        {
            Stop();
        }
        else
            PlayNextVoice();
    }

    // A subtitle the player skips still waits for the end of its voice before the next line.
    IEnumerator AutoPlayOn()
    {
        //on attend que le son fonctionne si besoin
        if (displayAllAtOnce)
            while (SoundManager.IsVoicePlaying())
                yield return null;
        else
            while (!dialogueText.over || SoundManager.IsVoicePlaying())
                yield return null;

        if (playIndex >= 0 && playIndex < voiceOvers.Length)
            voiceOvers[playIndex].AudioEnded();
        yield return new WaitForSeconds(delayBetweenVoices);

        PlayNextVoice();
    }

    /// <summary>
    /// Shows the last line's full subtitle and raises onDialogueOver, so listeners treat a stop
    /// like a natural end.
    /// </summary>
    public void Stop()
    {
        StopCoroutine("AutoPlayOn");
        dialogueText.Stop();
        SoundManager.StopVoice(true);
        if (playIndex >= 0 && playIndex < voiceOvers.Length)
        {
            dialogueText.SetText(voiceOvers[voiceOvers.Length - 1].subs);
            dialogueText.ShowEverythingWithoutAnimation();
        }
        if (displayed)
            DisplayDialogueBox(false);
        onDialogueOver.Invoke();
    }

    public void DisplayDialogueBox(bool display = true)
    {
        if (display)
            dialogueBoxAnimator.SetTrigger("Fade01");
        else
            dialogueBoxAnimator.SetTrigger("Fade10");
        // Tracked so the box is only faded out when it was shown.
        displayed = display;
    }

    /// <summary>
    /// The choice is stored on PlayerManager and read back into the toggle on the next enable.
    /// </summary>
    public void SwitchSubs(bool value)
    {
        DisplayDialogueBox(value);
        PlayerManager.instance.subsEnabled = value;
    }
}
