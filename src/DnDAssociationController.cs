/*
 * Runs a drag-and-drop matching quiz. Each Association pairs a draggable with the dropable it
 * belongs on, and Fakes add draggables with no target. Every draggable starts in a holder drop
 * area, its originalDrop. Dropables report drops through HasDropped, which enables the validate
 * button once every association dropable is filled. Validate then either ends the quiz, sends
 * wrong pieces back for a retry, or, once the tries run out, places every piece on its answer,
 * with voice-overs and UnityEvents marking each outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class DnDAssociationController : MonoBehaviour
{
    [System.Serializable]
    public class Association
    {
        public string dragText;
        public Sprite dragSprite;

        public string dropText;
        public Sprite dropSprite;

        public DnDAssociationDraggable draggable;
        public DnDAssociationDropable dropable;
        public VoiceOver[] goodAnswerVoiceOver;
        public VoiceOver[] retryAnswerVoiceOver;
        public VoiceOver[] badAnswerVoiceOver;

    }

    [System.Serializable]
    public class Fake
    {
        public string dragText;
        public Sprite dragSprite;

        public DnDAssociationDraggable draggable;
    }

    public string quizzID;

    public Association[] associations;
    public Fake[] fakes;

    public VoiceOver[] questionVoiceOver;
    public VoiceOver[] goodAnswerVoiceOver;
    public VoiceOver[] retryAnswerVoiceOver;
    public VoiceOver[] badAnswerVoiceOver;

    public UnityEvent onQuizzOver;
    public UnityEvent onValidate;
    public UnityEvent onFinalAnswerGiven;
    public UnityEvent onGoodAnswer;
    public UnityEvent onBadAnswer;
    public UnityEvent onRetry;

    [FoldoutGroup("structure")]
    public VoiceOverController voiceOverController;

    [FoldoutGroup("structure")]
    public Button validateAnswerBtn;

    [FoldoutGroup("structure")]
    public Transform dragContainer;

    [FoldoutGroup("structure")]
    public Transform dropContainer;

    [FoldoutGroup("structure")]
    public Transform onDragContainer;

    public DnDAssociationDraggable draggablePrefab;

    public DnDAssociationDropable dropablePrefab;

    public DnDAssociationDropable draggableHolderPrefab;

    /// <summary>
    /// Failed validations tolerated before the answers are revealed; 1 or less reveals them on the
    /// first failure.
    /// </summary>
    public int nTriesAllowed = 2;
    public bool showBadAnswersOnFail = true;

    private int nCorrectAnswers = 0;
    private int nTries = 0;

    /// <summary>
    /// Links each association dropable to this controller so its OnDrop can call HasDropped.
    /// Expects every association's dropable and the validate button to be assigned.
    /// </summary>
    private void Awake()
    {
        if (onDragContainer == null)
        {
            onDragContainer = transform;
        }

        validateAnswerBtn.interactable = false;
        foreach (Association asso in associations)
        {
            asso.dropable.controller = this;
        }

    }


    void Start()
    {
        // Shuffles the holders. Each holder transform, taken from every association and fake
        // draggable, is given a random sibling index in [0, Count), twice over, which reorders
        // holders that share a parent. Needs each draggable's originalDrop to be set already.
        List<Transform> parents = new List<Transform>();
        foreach (Association association in associations)
        {
            parents.Add(association.draggable.originalDrop.transform);
        }
        foreach (Fake fake in fakes)
        {
            parents.Add(fake.draggable.originalDrop.transform);
        }

        for (int i = 0; i < 2; i++)
        {
            foreach (Transform parent in parents)
            {
                parent.SetSiblingIndex(UnityEngine.Random.Range(0, parents.Count));
            }

        }

        // The next voice plays even when no question voices are given, using whatever the
        // VoiceOverController already holds.
        if (questionVoiceOver != null) { voiceOverController.SetNewVoices(questionVoiceOver); }
        voiceOverController.PlayNextVoice();
    }

    [Button]
    public void Display()
    {
        int count = 0;

        foreach (Association association in associations)
        {
            if (association.draggable == null)
            {
                association.draggable = Instantiate(draggablePrefab, dragContainer);
            }

            if (association.draggable.currentDrop == null)
            {
                // A draggable without a current drop gets a new holder in dragContainer;
                // SetOriginalDropParent makes it both originalDrop and current parent.
                association.draggable.SetOriginalDropParent(Instantiate(draggableHolderPrefab, dragContainer));
            }

            association.draggable.Set(association);
            association.draggable.onDragContainer = onDragContainer;
            association.draggable.name = "Draggable-" + count;
            association.draggable.currentDrop.name = "DraggableParent-" + count;


            if (association.dropable == null)
            {
                association.dropable = Instantiate(dropablePrefab, dropContainer);
            }
            association.dropable.Set(association);
            association.dropable.name = "Dropable-" + count;

            count++;
        }

        count = 0;
        // Fakes get only a draggable and a holder. Having no dropable, they are never the right
        // piece for any spot.
        foreach (Fake fake in fakes)
        {
            if (fake.draggable == null)
            {
                fake.draggable = Instantiate(draggablePrefab, dragContainer);
            }

            if (fake.draggable.currentDrop == null)
            {
                fake.draggable.SetOriginalDropParent(Instantiate(draggableHolderPrefab, dragContainer));
            }

            fake.draggable.Set(fake);
            fake.draggable.onDragContainer = onDragContainer;

            fake.draggable.name = "FakeDraggable-" + count;
            fake.draggable.currentDrop.name = "FakeDraggableParent-" + count;
            count++;
        }
    }

    /// <summary>
    /// The button is enabled only when every association dropable holds some draggable, whichever
    /// it is, a fake included.
    /// </summary>
    internal virtual void HasDropped()
    {
        foreach (Association association in associations)
        {
            if (association.dropable.currentDragable == null)
            {
                return;
            }
        }
        validateAnswerBtn.interactable = true;
        validateAnswerBtn.gameObject.SetActive(true);
    }

    public void Validate()
    {
        // Correct only if every association's draggable sits on its own dropable; the first
        // mismatch stops the check.
        bool good = true;
        foreach (Association association in associations)
        {
            if (association.draggable.currentDrop != association.dropable)
            {
                good = false;
                break;
            }
        }

        if (good)
        {
            nCorrectAnswers++;

            validateAnswerBtn.gameObject.SetActive(false);
            DisableHighlights();
            if (goodAnswerVoiceOver != null && goodAnswerVoiceOver.Length > 0)
            {
                // onQuizzOver is attached to the last good-answer voice, so it fires when that
                // voice finishes. With no voices it fires at once.
                goodAnswerVoiceOver[goodAnswerVoiceOver.Length - 1].onOverAction += () => { onQuizzOver.Invoke(); };
                onGoodAnswer.Invoke();
                voiceOverController.SetNewVoices(goodAnswerVoiceOver);
                voiceOverController.PlayNextVoice();
            }
            else
            {
                onQuizzOver.Invoke();
            }
        }
        else
        {
            // Example with nTriesAllowed 2: the first failure makes nTries 1, below 2, so the
            // player gets a retry; the second makes it 2 and reveals the answers.
            nTries++;
            if (nTries < nTriesAllowed)
            {
                // The button stays disabled until HasDropped sees every dropable filled again. The
                // spots emptied by HighlightPlayersBadAnswers have to be refilled first.
                validateAnswerBtn.interactable = false;
                HighlightPlayersBadAnswers();
                onValidate.Invoke();
                if (retryAnswerVoiceOver != null && retryAnswerVoiceOver.Length > 0)
                {
                    onRetry.Invoke();
                    voiceOverController.SetNewVoices(retryAnswerVoiceOver);
                    voiceOverController.PlayNextVoice();
                }
            }
            else
            {
                validateAnswerBtn.gameObject.SetActive(false);
                DisplayGoodAnswers();
                onFinalAnswerGiven.Invoke();
                if (badAnswerVoiceOver != null && badAnswerVoiceOver.Length > 0)
                {
                    badAnswerVoiceOver[badAnswerVoiceOver.Length - 1].onOverAction += () => { onQuizzOver.Invoke(); };
                    onBadAnswer.Invoke();
                    voiceOverController.SetNewVoices(badAnswerVoiceOver);
                    voiceOverController.PlayNextVoice();
                }
                else
                {
                    onQuizzOver.Invoke();
                }
            }
        }
    }

    private void DisableHighlights()
    {
        foreach (Association association in associations)
        {
            association.draggable.DisableHighlight();
        }

        foreach (Fake fake in fakes)
        {
            fake.draggable.DisableHighlight();
        }
    }

    /// <summary>
    /// Handles each association whose dropable does not hold its own draggable. That draggable is
    /// sent back to its holder if it sits elsewhere. Whatever occupies the dropable is also
    /// returned to its own holder and removed, so wrongly filled spots are empty for the retry.
    /// Moved pieces show the bad highlight when both highlight objects exist, and correctly placed
    /// pieces stay.
    /// </summary>
    private void HighlightPlayersBadAnswers()
    {
        foreach (Association association in associations)
        {
            if (association.dropable.currentDragable != association.draggable)
            {
                if (association.draggable.currentDrop != association.draggable.originalDrop)
                {
                    RemoveOriginalDropCurrentDraggable(association.draggable);
                }

                if (association.dropable.currentDragable != null)
                {
                    association.dropable.currentDragable.currentDrop = association.dropable.currentDragable.originalDrop;
                    association.dropable.currentDragable.ResetPositionToOriginal();

                    if (association.dropable.currentDragable.correctHighlight && association.dropable.currentDragable.badHighlight)
                    {
                        association.dropable.currentDragable.Highlight(false);
                    }
                    association.dropable.RemoveCurrentDraggable(association.dropable.currentDragable);
                }

            }
        }

    }

    /// <summary>
    /// Sends a draggable back to its holder. If the holder already records another piece, that
    /// piece is first sent to its own holder, recursively. The draggable is then detached from its
    /// current drop, which is cleared only if it points to this draggable. Finally it is
    /// reparented, with the bad highlight when both highlight objects exist.
    /// </summary>
    private void RemoveOriginalDropCurrentDraggable(DnDAssociationDraggable draggable)
    {
        if (draggable.originalDrop.currentDragable != null)
        {
            RemoveOriginalDropCurrentDraggable(draggable.originalDrop.currentDragable);
        }

        draggable.currentDrop.RemoveCurrentDraggable(draggable);
        draggable.currentDrop = draggable.originalDrop;

        draggable.ResetPositionToOriginal();
        if (draggable.correctHighlight && draggable.badHighlight)
        {
            draggable.Highlight(false);
        }
    }

    /// <summary>
    /// Final reveal after the last allowed failure. Correctly placed pieces get the correct
    /// highlight. For each of the others, any piece occupying the dropable is sent back to its
    /// holder, and the right draggable is moved onto the dropable with the bad highlight.
    /// DisableDragged is called on every association draggable, and fakes move only if they were
    /// evicted.
    /// </summary>
    private void DisplayGoodAnswers()
    {
        foreach (Association association in associations)
        {
            if (association.dropable.currentDragable == association.draggable)
            {
                if (association.dropable.currentDragable.correctHighlight && association.dropable.currentDragable.badHighlight)
                {
                    association.draggable.Highlight(true);
                }
            }
            else
            {

                if (association.dropable.currentDragable != null)
                {
                    association.dropable.currentDragable.ResetPositionToOriginal();
                    association.dropable.RemoveCurrentDraggable(association.dropable.currentDragable);
                }

                association.draggable.currentDrop.RemoveCurrentDraggable(association.draggable);

                association.draggable.SetDropParent(association.dropable);

                // After SetDropParent the dropable holds association.draggable, so this tests that
                // piece's highlight objects.
                if (association.dropable.currentDragable.correctHighlight && association.dropable.currentDragable.badHighlight)
                {
                    association.draggable.Highlight(false);
                }

            }

            association.draggable.DisableDragged();

        }

        // Second pass: repeats the placement for any association whose dropable still does not
        // hold its draggable after the first pass, and calls DisableDragged on all of them again.
        foreach (Association association in associations)
        {
            if (association.dropable.currentDragable != association.draggable)
            {
                association.draggable.currentDrop.RemoveCurrentDraggable(association.draggable);

                association.draggable.SetDropParent(association.dropable);

                if (association.dropable.currentDragable.correctHighlight && association.dropable.currentDragable.badHighlight)
                {
                    association.draggable.Highlight(false);
                }
            }

            association.draggable.DisableDragged();

        }
    }

}
