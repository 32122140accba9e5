/*
 * Drives a drag-and-drop item that switches between a full-size dragged view and a shorter dropped
 * view. OnBeginDrag restores the dragged view, takes the item out of the drop holding it and
 * points its return parent at the original placeholder. SetDropArea may then replace the return
 * parent and current drop, and shows the dropped view when the current drop is in targetDrops.
 * OnEndDrag reparents the item to the last chosen parent, while ResetPositionToOriginal puts it
 * straight back in its original drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Chap21DnDDraggable : DnDDraggable {

	/// <summary>
	/// DisableDropped applies cellWidth by cellHeigth, while DisableDragged keeps the current width
	/// and sets only the height, so with the defaults 117 by 187 becomes 117 by 80.
	/// </summary>
	public float cellWidth = 117f;
    public float cellHeigth = 187f;
    public float droppedHeight = 80f;

	public Image dropImageSecondary;
	public GameObject droppedView;
	public GameObject draggedView;
	public List<DnDDropable> targetDrops;
	public Text draggableText;
	public GameObject textBG;


	void Start() {
        Set(text);
        Set(sprite);
        SetSecondary(sprite);
    }

    /// <summary>
    /// Also stores the sprite in the inherited sprite field; a null sprite hides the secondary
    /// image instead of clearing it.
    /// </summary>
    internal void SetSecondary(Sprite sprite) {
        this.sprite = sprite;
        if (dropImageSecondary) {
            if (sprite) {
                dropImageSecondary.sprite = sprite;
            } else {
                dropImageSecondary.gameObject.SetActive(false);
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        DisableDropped();
        base.OnBeginDrag(eventData);

        // If it has already been dropped, it has been added on the list of current drops. We shall
        // remove it from the list before new drop has occur
        if (isDragged && currentDrop != null) {
            currentDrop.RemoveCurrentDraggable(this);
        }
        // Reset only after the removal above, which has to act on the drop that actually holds the
        // item.
        currentDrop = originalDrop;

        parentToReturnTo = originalDrop.placeHolder;
    }

    public override void ResetPositionToOriginal() {
        DisableDropped();

        currentDrop = originalDrop;
        transform.SetParent(originalDrop.placeHolder, false);

        originalDrop.SetDraggable(this);
    }

    public override void SetDropArea(DropArea drop) {

        // Exact type match, so subclasses of DnDDropable are ignored; the targetDrops test below
        // still runs, then on the drop kept from OnBeginDrag.
        if (drop.GetType() == typeof(DnDDropable)) {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDDropable)drop;
        }

        if (targetDrops.Contains(currentDrop)) {
            DisableDragged();
        }
    }

    public void DisableDropped() {
        droppedView.SetActive(false);
        draggedView.SetActive(true);
        GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth);
    }
    public void DisableDragged() {
        droppedView.SetActive(true);
        draggedView.SetActive(false);
        RectTransform rT = GetComponent<RectTransform>();
        rT.sizeDelta = new Vector2(rT.sizeDelta.x, droppedHeight);        
    }


    public void DisplayText() {
        textBG.SetActive(true);
        draggableText.text = TextManager.GetValue(text);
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

        draggableText.text = null;
        textBG.SetActive(false);
    }
}
