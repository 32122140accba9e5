/*
 * Drop target for the matching quiz, used both as an answer spot and as a draggable's holder. It
 * holds one piece in currentDragable and refuses placeholders and drops while occupied. On a
 * successful drop it reports to its controller, if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DnDAssociationDropable : DropArea
{
    public Text dropText;
    public Image dropImage;

    public DnDAssociationDraggable currentDragable;

    public DnDAssociationController controller;
    public DnDAssociationController.Association association;

    internal void SetDraggable(DnDAssociationDraggable dnDDraggable)
    {
        currentDragable = dnDDraggable;
    }

    internal void Set(DnDAssociationController.Association association)
    {
        this.association = association;

        if (dropText)
        {
            if (!string.IsNullOrEmpty(association.dropText))
            {
                dropText.text = TextManager.GetValue(association.dropText);
            }
            else
            {
                dropText.gameObject.SetActive(false);
            }
        }
       
        if (dropImage)
        {
            if (association.dropSprite)
            {
                dropImage.sprite = association.dropSprite;
            }
            else
            {
                dropImage.gameObject.SetActive(false);
            }
        }
    }

    #region Interface methods


    public void RemoveCurrentDraggable()
    {
        currentDragable = null;
    }
    /// <summary>
    /// Clears only if the given piece is the occupant, so releasing a piece never empties a spot it
    /// has already left.
    /// </summary>
    public void RemoveCurrentDraggable(DnDAssociationDraggable draggable)
    {
        if(currentDragable==draggable)
        {
            currentDragable = null;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
        {
            return;
        }
        if (currentDragable != null)
        {
            return;
        }

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            if (placeHolder == null)
            {
                // Without a placeholder the area itself is used, and it is passed to the dragged
                // piece as its placeholder parent.
                placeHolder = transform;
            }
            d.placeHolderParent = placeHolder;
        }
    }

    public override void OnDrop(PointerEventData eventData)
    {
        if (currentDragable == null)
        {
            Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
            if (d != null)
            {
                // The piece records this area before the occupant is set here, so HasDropped
                // already sees this spot filled. Areas with no controller skip that call.
                d.SetDropArea(this);
                currentDragable = (DnDAssociationDraggable)d;
                if (controller)
                {
                    controller.HasDropped();
                }

                onDropEvent.Invoke();
            }
        }
    }
    #endregion
}
