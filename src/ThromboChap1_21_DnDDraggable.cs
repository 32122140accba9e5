/*
 * Association draggable with two views: draggedView from the start of a drag, and droppedView once
 * it lands on a drop area that has a controller. A shadow is hidden when a drag starts and shown
 * again when the item ends on an area without a controller. Setup fills the text, main image and a
 * secondary image from the same association or fake entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ThromboChap1_21_DnDDraggable : DnDAssociationDraggable
{
    public Image dragImageSecondary;
    public GameObject droppedView;
    public GameObject draggedView;
    public GameObject shadow;
    /// <summary>
    /// Localization key of the label, stored only when a non-empty key was set.
    /// </summary>
    public string text;

    internal override void Set(DnDAssociationController.Association association)
    {
        Set(association.dragText);
        Set(association.dragSprite);
        // The secondary image shows the same sprite as the main one.
        SetSecondary(association.dragSprite);
    }

    internal override void Set(DnDAssociationController.Fake fake)
    {
        Set(fake.dragText);
        Set(fake.dragSprite);
        SetSecondary(fake.dragSprite);
    }

    internal override void Set(string text)
    {
        if (dragText)
        {
            // A null or empty key hides the label and leaves the stored key unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                dragText.text = TextManager.GetValue(text);
                this.text = text;
            }
            else
            {
                dragText.gameObject.SetActive(false);
            }
        }
    }

    internal void SetSecondary(Sprite sprite)
    {
         if (dragImageSecondary)
        {
            if (sprite)
            {
                dragImageSecondary.sprite = sprite;
            }
            else
            {
                dragImageSecondary.gameObject.SetActive(false);
            }
        }
    }

    public override void SetDropArea(DropArea drop)
    {
        // Exact type match only; subclasses of DnDAssociationDropable are ignored.
        if (drop.GetType() == typeof(DnDAssociationDropable))
        {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDAssociationDropable)drop;

            // Only areas with a controller switch views, and DisableDragged is the call that shows
            // droppedView.
            if (drop.GetComponent<DnDAssociationDropable>().controller)
            {
                DisableDragged();
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        shadow.SetActive(false);
        
        base.OnBeginDrag(eventData);
        if (isDragged && currentDrop)
        {
            currentDrop.RemoveCurrentDraggable(this);
        }
        currentDrop = originalDrop;
        DisableDropped();
        
        parentToReturnTo = originalDrop.placeHolder;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // The base OnEndDrag is not called; this method reparents the item and restores raycasts
        // itself, which requires a CanvasGroup.
        if (!isDragged)
        {
            return;
        }
        
        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // currentDrop is the origin unless SetDropArea set another area during the drag, so the
        // shadow returns when the item ends on an area without a controller.
        if (!currentDrop.GetComponent<DnDAssociationDropable>().controller)
        {
            shadow.SetActive(true);
        }

    }

    public override void DisableDropped()
    {
        droppedView.SetActive(false);
        draggedView.SetActive(true);
    }

    public override void DisableDragged()
    {
        droppedView.SetActive(true);
        draggedView.SetActive(false);
    }

    
    
}
