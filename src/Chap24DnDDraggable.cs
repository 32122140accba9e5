/*
 * Drives an association drag item that switches between a dragged view and a dropped view without
 * resizing. OnBeginDrag restores the dragged view and aims the return parent at the original
 * placeholder. SetDropArea may retarget it and shows the dropped view for drops in
 * correctTargetDrops. OnEndDrag then reparents the item to the last chosen parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Chap24DnDDraggable : DnDAssociationDraggable {
	
	public Image droppedImage;
	public GameObject droppedView;
	public GameObject draggedView;
	public List<DnDAssociationDropable> correctTargetDrops;
	public Text draggableText;
	public GameObject textBG;
	
	void Start() {
        // Text and secondary image come from the association held by the base class, so that
        // association must be assigned before Start runs.
        Set(association.dragText);
        SetSecondary(association.dragSprite);
    }

    internal void SetSecondary(Sprite sprite) {
        if (droppedImage) {
            if (sprite) {
                droppedImage.sprite = sprite;
            } else {
                droppedImage.gameObject.SetActive(false);
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);
        DisableDropped();

        currentDrop = originalDrop;
        parentToReturnTo = originalDrop.placeHolder;
    }

    public override void ResetPositionToOriginal() {
        // The views are reset before the base class moves the item back.
        DisableDropped();

        base.ResetPositionToOriginal();
    }

    public override void SetDropArea(DropArea drop) {

        // Exact type match only; for any other drop type currentDrop keeps its earlier value, and
        // the correctTargetDrops test below runs on that.
        if (drop.GetType() == typeof(DnDAssociationDropable)) {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDAssociationDropable)drop;
        }

        if (correctTargetDrops.Contains(currentDrop)) {
            DisableDragged();
        }
    }

    public override void DisableDropped() {
        droppedView.SetActive(false);
        draggedView.SetActive(true);
    }

    public override void DisableDragged() {
        droppedView.SetActive(true);
        draggedView.SetActive(false);
    }

    public void DisplayText() {
        textBG.SetActive(true);
        draggableText.text = TextManager.GetValue(association.dragText);
    }
    public void DisplayNoText() {
        textBG.SetActive(false);
        draggableText.text = "";
    }

    public override void OnEndDrag(PointerEventData eventData) {
        // if not dragged by the player, don't do anything
        if (!isDragged) {
            return;
        }

        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        draggableText.text = "";
        textBG.SetActive(false);
    }
}
