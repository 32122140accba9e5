/*
 * Runs a drag-and-drop quiz in which each Category pairs one drop area with the elements that
 * belong in it, while fakes are distractors that belong nowhere. Display builds or reuses drop
 * areas, draggables and their holders from prefabs. Awake links the category drop areas back here
 * so that a drop calls HasDropped, and Start shuffles the holders and plays the question
 * voice-over. Validate checks every drop against its category. It then ends the quiz, or clears
 * misplaced items for a retry, or on the last try moves everything into place. Good and bad voice
 * sequences end the quiz through onQuizzOver once their last voice finishes.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DnDController : MonoBehaviour
{

    public string quizzID;

    /// <summary>
    /// Validate accepts only a category's own elements in its dropable, so an element placed in
    /// another category's drop counts as wrong.
    /// </summary>
    public Category[] categories;
    /// <summary>
    /// Any fake found in a drop makes the answer wrong, and the code only ever sends fakes back to
    /// their holders.
    /// </summary>
    public Element[] fakes;
    /// <summary>
    /// Start passes these to the voice controller when not null, but it calls PlayNextVoice either
    /// way.
    /// </summary>
    public VoiceOver[] questionVoiceOver;
    /// <summary>
    /// Validate adds onQuizzOver to the last entry's onOverAction on each use, so the quiz ends
    /// when this sequence finishes. A null or empty array makes onQuizzOver fire at once.
    /// </summary>
    public VoiceOver[] goodAnswerVoiceOver;
    /// <summary>
    /// Played after a wrong answer that still leaves tries; when null or empty, neither this voice
    /// nor onRetry happens.
    /// </summary>
    public VoiceOver[] retryAnswerVoiceOver;
    /// <summary>
    /// Hooked like the good-answer voices: the last entry's end fires onQuizzOver, and a null or
    /// empty array ends the quiz immediately.
    /// </summary>
    public VoiceOver[] badAnswerVoiceOver;

    /// <summary>
    /// Counts wrong validations. With 2, the first wrong Validate gives nTries 1 &lt; 2 and a
    /// retry, and the second gives 2, which is not &lt; 2, so the solution is shown. A value of 1
    /// or less makes the first wrong answer final.
    /// </summary>
    public int nTriesAllowed = 2;
    public bool showBadAnswersOnFail = true;

    /// <summary>
    /// Invoked only on a wrong answer that still allows a retry, after the misplaced items have
    /// gone back to their holders.
    /// </summary>
    public UnityEvent onValidate;
    /// <summary>
    /// Invoked once tries run out, after DisplayGoodAnswers has moved every element into place.
    /// </summary>
    public UnityEvent onFinalAnswerGiven;
    public UnityEvent onQuizzOver;
    /// <summary>
    /// Invoked only when goodAnswerVoiceOver has entries; otherwise the good path goes straight to
    /// onQuizzOver.
    /// </summary>
    public UnityEvent onGoodAnswer;
    /// <summary>
    /// Like onGoodAnswer, this fires only when badAnswerVoiceOver has entries.
    /// </summary>
    public UnityEvent onBadAnswer;
    public UnityEvent onRetry;

    public DnDDraggable draggablePrefab;
    public DnDDropable dropablePrefab;
    /// <summary>
    /// Instantiated as a draggable's home drop area; Start shuffles these holders, and
    /// ResetPositionToOriginal puts items back into them.
    /// </summary>
    public DnDDropable draggableHolderPrefab;

    [FoldoutGroup("structure")]
    public VoiceOverController voiceOverController;

    [FoldoutGroup("structure")]
    public Button validateAnswerBtn;

    [FoldoutGroup("structure")]
    public Transform dragContainer;

    [FoldoutGroup("structure")]
    public Transform dropContainer;

    /// <summary>
    /// Handed to every draggable by Display; Awake falls back to this object's transform when it is
    /// unset.
    /// </summary>
    [FoldoutGroup("structure")]
    public Transform onDragContainer;    

    [Serializable]
    public class Category
    {
        public string dropText;
        public Sprite dropSprite;
    
        /// <summary>
        /// Display can instantiate this when it is empty, but Awake sets its controller, so it must
        /// be assigned before Awake runs.
        /// </summary>
        public DnDDropable dropable;
        public Element[] elements;
    }

    [Serializable]
    public class Element
    {
        public string dragText;
        public Sprite dragSprite;

        /// <summary>
        /// Validate compares this by reference, and its originalDrop is the holder that Start
        /// shuffles.
        /// </summary>
        public DnDDraggable draggable;
    }

    private int nCorrectAnswers;
    /// <summary>
    /// Wrong validations so far; this class never resets it, so it counts over the component's
    /// whole life.
    /// </summary>
    private int nTries;

#region Unity methods
    private void Awake() 
    {
        if(onDragContainer == null) 
        {
            onDragContainer = gameObject.transform;
        }

        // Validation stays off until the first drop into a category area reaches HasDropped.
        validateAnswerBtn.interactable = false;

        foreach(Category category in categories) 
        {
            // Gives each category drop area a way to report drops through HasDropped.
            category.dropable.controller = this;
        }
    }

    void Start()
    {
        // Start gathers the holder transforms of both real elements and fakes, so the distractors
        // mix in with the rest.
        List<Transform> allElementDropTransform = new List<Transform>();

        foreach(Category category in categories)
        {
            foreach(Element element in category.elements)
            {
                allElementDropTransform.Add(element.draggable.originalDrop.transform);
            }
        }

        foreach(Element fake in fakes)
        {
            allElementDropTransform.Add(fake.draggable.originalDrop.transform);
        }

        // Two passes each move every holder to a random sibling index, which shuffles the order in
        // which the holders are laid out. The integer Random.Range excludes its upper bound, so 5
        // holders get indexes 0 to 4.
        for(int i = 0; i < 2; i++)
        {
            foreach(Transform drop in allElementDropTransform) 
            {
                drop.SetSiblingIndex(UnityEngine.Random.Range(0,allElementDropTransform.Count));
            }
        }

        if(questionVoiceOver != null)
        {
            voiceOverController.SetNewVoices(questionVoiceOver);
        }        

        voiceOverController.PlayNextVoice();
    }

#endregion
#region Public methods

    /// <summary>
    /// Inspector button that builds the layout. It keeps any component already assigned,
    /// instantiates missing ones from the prefabs and fills each one from its data, so running it
    /// again reuses objects instead of duplicating them.
    /// </summary>
    [Button]
    public void Display()
    {
        //Displaying the drag elements
        foreach(Category category in categories)
        {
            if(category.dropable == null) 
            {
                category.dropable = Instantiate(dropablePrefab, dropContainer, false);
            }

            category.dropable.Set(category);

            foreach(Element element in category.elements)
            {
                if(element.draggable == null) 
                {
                    element.draggable = Instantiate(draggablePrefab, dragContainer, false);
                }
                // A draggable with no current drop gets a new holder, and SetOriginalDropParent
                // makes that holder both its original and its current drop.
                if(element.draggable.currentDrop == null)
                {
                    element.draggable.SetOriginalDropParent(Instantiate(draggableHolderPrefab, dragContainer, false));
                }

                element.draggable.Set(element);
                element.draggable.onDragContainer = onDragContainer;                            
            }
        }

        // Displaying the fake elements
        foreach(Element fake in fakes)
        {
            
            if(fake.draggable == null) 
            {
                fake.draggable = Instantiate(draggablePrefab, dragContainer, false);
            }
            if(fake.draggable.currentDrop == null)
            {
                fake.draggable.SetOriginalDropParent(Instantiate(draggableHolderPrefab, dragContainer, false));
            }

            fake.draggable.Set(fake);
            fake.draggable.onDragContainer = onDragContainer;
        }
    }

    /// <summary>
    /// Called by a category drop area's OnDrop, so any drop there enables validation, even a wrong
    /// one.
    /// </summary>
    internal void HasDropped()
    {
        validateAnswerBtn.interactable = true;
    }

    /// <summary>
    /// An answer is good only if no drop holds a draggable from outside its category and every
    /// element sits in its own category's drop. For example, with elements a1 and a2 in category A,
    /// having a1 in A and a2 still in its holder fails the second check.
    /// </summary>
    public void Validate()
    { 
        bool goodAnswer = true;
        
        foreach(Category category in categories)
        {
            // Any foreign draggable, fakes included, makes goodAnswer false; the break only leaves
            // the inner loop, and the flag stays false.
            foreach(DnDDraggable dragable in category.dropable.currentDragables)
            {
                bool dragableFoundInDrop = false;
                foreach(Element element in category.elements)
                {
                    if(dragable == element.draggable)
                    {
                        dragableFoundInDrop = true;
                        break;
                    }                
                }

                if(!dragableFoundInDrop) 
                {
                    goodAnswer = false;
                    break;
                }
            }

            // Catches elements that were left in their holders or dropped into a different
            // category.
            foreach(Element element in category.elements)
            {
                if(element.draggable.currentDrop != category.dropable) 
                {
                    goodAnswer = false;
                    break;
                }
            }
        }

        if(goodAnswer) 
        {
            nCorrectAnswers++;
            validateAnswerBtn.gameObject.SetActive(false);
            DisableHighlights();

            if(goodAnswerVoiceOver != null && goodAnswerVoiceOver.Length > 0)
            {
                // The handler is added before playback so onQuizzOver runs when the last voice
                // ends; each call adds another handler to that VoiceOver.
                goodAnswerVoiceOver[goodAnswerVoiceOver.Length-1].onOverAction += delegate{onQuizzOver.Invoke();};

                onGoodAnswer.Invoke();

                // Stopping first cuts off any voice that is still playing before the sequence is
                // replaced.
                voiceOverController.Stop();
                voiceOverController.SetNewVoices(goodAnswerVoiceOver);
                voiceOverController.PlayNextVoice();            
            }
            else
            {
                onQuizzOver.Invoke();
            }            

            // Returning here keeps a good answer from counting as a try.
            return;
        }

        nTries++;

        if(nTries < nTriesAllowed)
        {
            // Disabled first, then re-enabled below only if some drop still holds an item. After
            // HighlightPlayersBadAnswers has run, any such item is a correct one.
            validateAnswerBtn.interactable = false;

            HighlightPlayersBadAnswers();
            onValidate.Invoke();
            
            
            
            //Si il existe une réponse cohérente, on peut valider
            foreach(Category category in categories)
            {
                if(category.dropable.currentDragables.Count > 0)
                {
                    validateAnswerBtn.interactable = true;
                    break;
                }
            }

            if(retryAnswerVoiceOver != null && retryAnswerVoiceOver.Length > 0)
            {
                onRetry.Invoke();
                voiceOverController.Stop();
                voiceOverController.SetNewVoices(retryAnswerVoiceOver);
                voiceOverController.PlayNextVoice();
            }
            
        } else
        {
            // Last allowed try: the button is hidden for good and the correct layout is forced.
            validateAnswerBtn.gameObject.SetActive(false);
            DisplayGoodAnswers();
            
            onFinalAnswerGiven.Invoke();

            if(badAnswerVoiceOver != null && badAnswerVoiceOver.Length > 0)
            {
                badAnswerVoiceOver[badAnswerVoiceOver.Length-1].onOverAction += delegate{onQuizzOver.Invoke();};

                onBadAnswer.Invoke();

                voiceOverController.Stop();
                voiceOverController.SetNewVoices(badAnswerVoiceOver);
                voiceOverController.PlayNextVoice();                
            }
            else
            {
                onQuizzOver.Invoke();
            }            
        }
    }
#endregion
#region PrivateMethods

    /// <summary>
    /// Clears the marks on items in drops and on every fake; elements still sitting in holders are
    /// not touched.
    /// </summary>
    private void DisableHighlights()
    {
        foreach(Category category in categories)
        {
            foreach(DnDDraggable  dragable in category.dropable.currentDragables)
            {
                dragable.DisableHighlight();
            }
        }

        foreach(Element fake in fakes)
        {
            fake.draggable.DisableHighlight();
        }
    }

    /// <summary>
    /// Sends each draggable that does not belong to its drop's category back to its holder and
    /// marks it wrong. Correct items stay where they are and get no highlight.
    /// </summary>
    private void HighlightPlayersBadAnswers()
    {
        bool dragableFoundInDrop;
        //We use this to avoid modifying the drop dragable lists while looping on dragable in drops 
        Dictionary<DnDDraggable, Category> toDestroy = new Dictionary<DnDDraggable, Category>();


        foreach(Category category in categories)
        {
            foreach(DnDDraggable  dragable in category.dropable.currentDragables)
            {
                dragableFoundInDrop = false;

                foreach(Element element in category.elements)
                {
                    if(dragable == element.draggable)
                    {
                        dragableFoundInDrop = true;
                        break;
                    }                
                }

                if(!dragableFoundInDrop) 
                {
                    // This adds the draggable to its holder's list, not to the list being looped
                    // over. Removal from the category drop waits until the loops are done.
                    dragable.ResetPositionToOriginal();
                    dragable.Highlight(false);
                    
                    // Dictionary.Add throws on a repeated key, and OnDrop can list the same
                    // draggable twice in one drop.
                    if(!toDestroy.ContainsKey(dragable))
                    {
                        toDestroy.Add(dragable, category);
                    }
                }
            }
        }

        foreach(KeyValuePair<DnDDraggable, Category> keyValuePair in toDestroy)
        {
            keyValuePair.Value.dropable.RemoveCurrentDraggable(keyValuePair.Key);
        }
    }

    /// <summary>
    /// Shows the solution on the final try. Items already placed correctly are marked correct, and
    /// wrong ones go back to their holders marked wrong. Then every element not yet in its
    /// category's drop is moved there and marked wrong, which shows the player what was missed.
    /// </summary>
    private void DisplayGoodAnswers()
    {
        bool dragableFoundInDrop;
        //We use this to avoid modifying the drop dragable lists while looping on dragable in drops 
        Dictionary<DnDDraggable, Category> toDestroy = new Dictionary<DnDDraggable, Category>(); 
    
        //Ajoute sur et supprime les mauvaises réponses posées
        foreach(Category category in categories)
        {
            foreach(DnDDraggable  dragable in category.dropable.currentDragables)
            {
                dragable.DisableHighlight();
                
                dragableFoundInDrop = false;

                foreach(Element element in category.elements)
                {
                    if(dragable == element.draggable)
                    {
                        dragableFoundInDrop = true;
                        dragable.Highlight(true);
                        break;
                    }                
                }

                if(!dragableFoundInDrop) 
                {
                    dragable.ResetPositionToOriginal();
                    dragable.Highlight(false);

                    if(!toDestroy.ContainsKey(dragable))
                    {
                        toDestroy.Add(dragable, category);
                    }
                }
            }
        }

        foreach(KeyValuePair<DnDDraggable, Category> keyValuePair in toDestroy)
        {
            keyValuePair.Value.dropable.RemoveCurrentDraggable(keyValuePair.Key);
        }

        // This second pass runs after the removals, so each category list holds only correct items
        // before the missing ones are added.
        foreach(Category category in categories)
        {
            foreach(Element element in category.elements)
            {
                if(element.draggable.currentDrop != category.dropable) 
                {
                    // Removing the element from its old drop, which may be its holder, keeps that
                    // list from still naming it after the move.
                    if(element.draggable.currentDrop != null)
                    {
                        element.draggable.currentDrop.RemoveCurrentDraggable(element.draggable);
                    }
                    
                    element.draggable.SetDropParent(category.dropable);
                    element.draggable.Highlight(false);
                }
            }
        }
    }

#endregion

}
