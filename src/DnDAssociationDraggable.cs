/*
 * Draggable piece for the matching quiz. It tracks originalDrop, the holder it starts in and
 * returns to, and currentDrop, where it sits now. SetDropParent and ResetPositionToOriginal move
 * it under the target's placeHolder and record it as that target's occupant, while starting a drag
 * releases its current spot. Set fills its label and image from an association or fake entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DnDAssociationDraggable : Draggable
{
    public CanvasGroup canvasGroup;

    public Text dragText;
    public Image dragImage;

    public GameObject correctHighlight;
    public GameObject badHighlight;

    public DnDAssociationDropable currentDrop;
    public DnDAssociationDropable originalDrop;

    public DnDAssociationController.Association association;
    private RectTransform rectTransform;
    private Vector2 originalSize;

    /// <summary>
    /// Keeps the size the piece had on enable, so OnBeginDrag can restore it. Falls back to the
    /// parent's size when its own rect reports zero.
    /// </summary>
    private void OnEnable()
    {
        rectTransform = GetComponent<RectTransform>();
        originalSize = rectTransform.rect.size;
        if(originalSize==Vector2.zero)
        {
            originalSize = rectTransform.parent.GetComponent<RectTransform>().rect.size;
        }
    }

    internal void DisableHighlight()
    {
        if (correctHighlight)
        {
            correctHighlight.SetActive(false);
        }
        if (badHighlight)
        {
            badHighlight.SetActive(false);
        }
    }
    internal void Activate()
    {
        originalDrop.gameObject.SetActive(true);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    internal void Deactivate()
    {
        originalDrop.gameObject.SetActive(false);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }


    /// <summary>
    /// Needs both highlight objects; true shows the correct one and false the bad one, never both.
    /// </summary>
    public void Highlight(bool asCorrectAnswer)
    {
        correctHighlight.SetActive(asCorrectAnswer);
        badHighlight.SetActive(!asCorrectAnswer);
    }

    public override void SetDropArea(DropArea drop)
    {
        // Only areas whose exact type is DnDAssociationDropable are accepted. Subclasses and other
        // drop areas are ignored, leaving the return parent unchanged.
        if (drop.GetType() == typeof(DnDAssociationDropable))
        {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDAssociationDropable)drop;
        }
    }

    public void SetOriginalDropParent(DnDAssociationDropable original)
    {
        originalDrop = original;
        SetDropParent(originalDrop);

    }

    public virtual void ResetPositionToOriginal()
    {
        currentDrop = originalDrop;
        parentToReturnTo = originalDrop.placeHolder;

        // worldPositionStays false keeps the local position, rotation and scale relative to the
        // new parent.
        transform.SetParent(originalDrop.placeHolder,false);
        originalDrop.currentDragable = this;

    }
    public void SetDropParent(DnDAssociationDropable drop)
    {
        currentDrop = drop;

        transform.SetParent(drop.placeHolder,false);
        drop.currentDragable = this;

    }
    internal virtual void Set(DnDAssociationController.Association association)
    {
        this.association = association;
        Set(association.dragText);
        Set(association.dragSprite);
    }
    /// <summary>
    /// Unlike the association overload, this leaves the association field as it was.
    /// </summary>
    internal virtual void Set(DnDAssociationController.Fake fake)
    {
        Set(fake.dragText);
        Set(fake.dragSprite);
    }

    /// <summary>
    /// The string is a key looked up in TextManager. A null or empty key hides the text object
    /// instead of clearing it.
    /// </summary>
    internal virtual void Set(string text)
    {
        if (dragText)
        {
            if (!string.IsNullOrEmpty(text))
            {
                dragText.text = TextManager.GetValue(text);
            }
            else
            {
                dragText.gameObject.SetActive(false);
            }
        }
    }

    internal virtual void Set(Sprite sprite)
    {
        if (dragImage)
        {
            if (sprite)
            {
                dragImage.sprite = sprite;
            }
            else
            {
                dragImage.gameObject.SetActive(false);
            }
        }
    }
    
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        rectTransform.sizeDelta = originalSize;
        // Frees the current spot only when the base class has marked the drag as started. That
        // spot, a holder included, can then take another piece.
        if (isDragged)
        {
            if (currentDrop)
            {
                currentDrop.RemoveCurrentDraggable(this);
            }
        }
    }

    public virtual void DisableDropped()
    {
        
    }
    public virtual void DisableDragged()
    {
        
    }

}
