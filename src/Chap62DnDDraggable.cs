/*
 * Drives an association drag item with fixed 90 by 120 cells, a shadow and a text label. Set fills
 * the label, sprite and secondary image from an association or a fake. OnBeginDrag hides the
 * shadow, removes the item from the drop holding it and restores the dragged view with its text.
 * SetDropArea retargets the item and shows the dropped view on drops whose controller tests true,
 * and OnEndDrag reparents it and shows the shadow when the final drop's controller tests false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Chap62DnDDraggable : DnDAssociationDraggable {

	const float cellWidth = 90f;
    const float cellHeigth = 120f;

	public Image dragImageSecondary;
    public GameObject droppedView;
	public GameObject draggedView;
	public GameObject shadow;
    public string text;
	public Text draggableText;

    internal override void Set(DnDAssociationController.Association association) {
        Set(association.dragText);
        Set(association.dragSprite);
        SetSecondary(association.dragSprite);
    }
    internal override void Set(DnDAssociationController.Fake fake) {
        Set(fake.dragText);
        Set(fake.dragSprite);
        SetSecondary(fake.dragSprite);
    }
    /// <summary>
    /// A null or empty key hides the label and leaves this.text unchanged, so DisplayText later
    /// shows whatever key this.text already held.
    /// </summary>
    internal override void Set(string text) {
        if (dragText) {
            if (!string.IsNullOrEmpty(text)) {
                dragText.text = TextManager.GetValue(text);
    			this.text = text;
            } else {
                dragText.gameObject.SetActive(false);
            }
        }
    }

	internal void SetSecondary(Sprite sprite) {
        if (dragImageSecondary) {
            if (sprite) {
                dragImageSecondary.sprite = sprite;
            } else {
                dragImageSecondary.gameObject.SetActive(false);
            }
        }
    }

    public override void SetDropArea(DropArea drop) {

        // Exact type match; any other drop type leaves the parent, the current drop and the views
        // untouched.
        if (drop.GetType() == typeof(DnDAssociationDropable)) {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDAssociationDropable)drop;
            // The view switches only when the drop's controller tests true, which is the same test
            // OnEndDrag uses to decide on the shadow.
            if (drop.GetComponent<DnDAssociationDropable>().controller) {
                DisableDragged();
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        shadow.SetActive(false);
        base.OnBeginDrag(eventData);

        // If it has already been dropped, it has been added on the list of current drops. We shall
        // remove it from the list before new drop has occur
        if (isDragged && currentDrop != null) {
            currentDrop.RemoveCurrentDraggable(this);
        }
        // Reset only after the removal above, or the removal would act on the original drop
        // instead of the one holding the item.
        currentDrop = originalDrop;

        DisableDropped();

        parentToReturnTo = originalDrop.placeHolder;
    }
    public void DisableDropped() {
        droppedView.SetActive(false);
        draggedView.SetActive(true);
        GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth);
        // The label is cleared at the end of every drag, so it is restored here whenever the
        // dragged view comes back.
        DisplayText();
    }
    public void DisableDragged() {
        droppedView.SetActive(true);
        draggedView.SetActive(false);
        // This is the same size as in DisableDropped, so switching views never changes the 90 by
        // 120 cell.
        GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth);
    }

    public void DisplayText() {
        draggableText.text = TextManager.GetValue(text);
    }
    public void DisplayNoText() {
        draggableText.text = "";
    }

    public override void OnEndDrag(PointerEventData eventData) {
        // if not dragged by the player, don't do anything
        if (!isDragged) {
            return;
        }

        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // currentDrop must carry a DnDAssociationDropable component; after OnBeginDrag it is at
        // least the original drop.
        if (!currentDrop.GetComponent<DnDAssociationDropable>().controller) {
            shadow.SetActive(true);
        }
        draggableText.text = null;
    }
}
