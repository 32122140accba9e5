/*
 * Runs a drag-and-drop quiz that offers one association's draggable at a time. A drop on its own
 * dropable moves on to the next association, and any other drop sends the draggable back. Awake
 * hides every draggable and links the dropables to this controller. OnEnable restarts from the
 * first association, and Start shuffles real and fake draggables and plays the question
 * voice-over. HasDropped judges the drop and drives the index that DisplayNextDraggable advances.
 * Past the last association, the good-answer voice-over plays and onQuizzOver fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chap1Screen2DnDController : DnDAssociationController
{
    public AudioClip goodSound;
    public AudioClip badSound;

    #region Mono

    /// <summary>
    /// Position in associations of the draggable now on offer: -1 before the first one, and equal
    /// to associations.Length once the quiz is over.
    /// </summary>
    private int index;

    void Awake()
    {
        if (onDragContainer == null)
        {
            onDragContainer = this.transform;
        }

        foreach (var association in associations)
        {
            association.dropable.controller = this;
            association.draggable.originalDrop.gameObject.SetActive(false);
        }

    }

    void OnEnable()
    {
        // start everything
        index = -1;
        DisplayNextDraggable();
    }

    private void DisplayNextDraggable()
    {
        if (index >= 0 && index < associations.Length)
        {
            associations[index].draggable.Deactivate();
        }
        ++index;

        // Example with three associations: after index 2 is answered, index becomes 3, so the
        // ending voice-over plays and the quiz-over event fires instead of showing a fourth
        // draggable.
        if (index < 0 || index >= associations.Length)
        {
            voiceOverController.SetNewVoices(goodAnswerVoiceOver);
            voiceOverController.PlayNextVoice();
            onQuizzOver.Invoke();
            return;
        }


        associations[index].draggable.originalDrop.gameObject.SetActive(true);
    }

    void Start()
    {
        List<Transform> siblings = new List<Transform>();
        // set the start dnd blocks randomly
        foreach (var association in associations)
        {
            siblings.Add(association.draggable.originalDrop.transform);
        }
        foreach (var fake in fakes)
        {
            siblings.Add(fake.draggable.originalDrop.transform);
        }

        // Two passes each move every transform to a random sibling index from 0 to Count-1, mixing
        // real and fake draggables in display order.
        for (int i = 0; i < 2; i++)
        {
            foreach (var trans in siblings)
            {
                trans.SetSiblingIndex(Random.Range(0, siblings.Count));
            }
        }
       

        
        
        voiceOverController.SetNewVoices(questionVoiceOver);
        voiceOverController.PlayNextVoice();
    }

    #endregion

    internal override void HasDropped()
    {
        associations[index].draggable.gameObject.SetActive(true);
        if (associations[index].draggable.currentDrop == associations[index].dropable)
        {
            if (goodSound != null)
            {
                SoundManager.PlayEffect(goodSound);
            }
            if (associations[index].goodAnswerVoiceOver != null && associations[index].goodAnswerVoiceOver.Length > 0)
            {
                voiceOverController.SetNewVoices(associations[index].goodAnswerVoiceOver);
                voiceOverController.PlayNextVoice();
            }
            associations[index].draggable.Deactivate();

            DisplayNextDraggable();
            // DisplayNextDraggable has already advanced index, so index - 1 is the association
            // just answered, and its draggable component is destroyed after the short delay in
            // InASec.
            StartCoroutine(InASec(() => {
                Destroy(associations[index - 1].draggable);
            }));
            
        }
        else
        {
            if (badSound != null)
            {
                SoundManager.PlayEffect(badSound);
            }
            associations[index].draggable.currentDrop.RemoveCurrentDraggable();
            associations[index].draggable.ResetPositionToOriginal();
            if (associations[index].retryAnswerVoiceOver != null && associations[index].retryAnswerVoiceOver.Length > 0)
            {
                voiceOverController.SetNewVoices(associations[index].retryAnswerVoiceOver);
                voiceOverController.PlayNextVoice();
            }
        }
    }

    IEnumerator InASec(System.Action action)
    {
        yield return new WaitForSeconds(0.1f);
        if (action != null)
        {
            action();
        }
    }
}
