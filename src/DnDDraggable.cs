/*
 * A quiz item that remembers its current drop area and its home holder, and keeps each drop area's
 * list in step as it moves. SetDropParent and ResetPositionToOriginal reparent it under a drop's
 * placeHolder and register it there, while OnBeginDrag unregisters it from its current drop. The
 * Set overloads fill its label and image from quiz data and hide any part whose data is empty.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using System;

public class DnDDraggable : Draggable
{
    public Text dragText;
    public Image dragImage;

    public GameObject correctHighlight;
    public GameObject badHighlight;

    public DnDDropable currentDrop;
    public DnDDropable originalDrop;

    public Sprite sprite;
    public String text;

    /// <summary>
    /// Shows exactly one of the two marks; a mark object that is not assigned is skipped.
    /// </summary>
    public void Highlight(bool asCorrectAnswer)
    {
        if(correctHighlight)
        { 
            correctHighlight.SetActive(asCorrectAnswer);
        }

        if(badHighlight)
        {
            badHighlight.SetActive(!asCorrectAnswer);
        }
    }
    public void DisableHighlight()
    {
        if(correctHighlight)
        { 
            correctHighlight.SetActive(false);
        }

        if(badHighlight)
        { 
            badHighlight.SetActive(false);
        }
    }

    /// <summary>
    /// Accepts only an exact DnDDropable, not a subclass; other areas leave the drop state
    /// unchanged. Adding the item to the area's list is left to OnDrop.
    /// </summary>
    public override void SetDropArea(DropArea drop)
    {
        if(drop.GetType() == typeof(DnDDropable))
        {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDDropable) drop;
        }
    }

    public void SetOriginalDropParent(DnDDropable original)
    {
        originalDrop = original;
        SetDropParent(originalDrop);
    }

    public virtual void ResetPositionToOriginal()
    {
        currentDrop = originalDrop;
        transform.SetParent(originalDrop.placeHolder, false);

        originalDrop.SetDraggable(this);
    }

    public void SetDropParent(DnDDropable drop)
    {
        currentDrop = drop;

        transform.SetParent(drop.placeHolder, false);

        drop.SetDraggable(this);
    }

    internal virtual void Set(DnDController.Element element)
    {
        Set(element.dragText);

        Set(element.dragSprite);
    }

    internal void Set(DnDAssociationController.Fake fake)
    {
        Set(fake.dragText);

        Set(fake.dragSprite);
    }

    internal void Set(string text)
    {
        this.text = text;
        if(dragText)
        {
            if(!string.IsNullOrEmpty(text))
            {
                // The label shows what TextManager.GetValue returns for the stored string.
                dragText.text = TextManager.GetValue(text);
            }
            else
            {
                dragText.gameObject.SetActive(false);
            }
        }
    }

    internal void Set(Sprite sprite)
    {
        this.sprite = sprite;
        if(dragImage)
        {
            if(sprite)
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

        // The item leaves its current drop's list only when the base class really started a drag.
        if(isDragged)
        {
            if(currentDrop)
            { 
                currentDrop.RemoveCurrentDraggable(this);
            }
        }
    }
}
