using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Chap61DnDDraggable_old : DnDDraggable {

	/// <summary>
	/// Example: dragged at 144.2 by 188.8, then kept at that width and 80 high once on the target.
	/// </summary>
	const float cellWidth = 144.2f;
    const float cellHeigth = 188.8f;
    const float droppedHeight = 80f;

	public Image dragImageSecondary;
    public GameObject droppedView;
	public GameObject draggedView;
	public GameObject shadow;
    /// <summary>
    /// Single correct drop; only this one switches to the dropped view.
    /// </summary>
    public DnDDropable targetDrop;
	public Text draggableText;

    internal override void Set(DnDController.Element element) {
        Set(element.dragText);
        Set(element.dragSprite);
        SetSecondary(element.dragSprite);
    }

	internal void SetSecondary(Sprite sprite) {
        this.sprite = sprite;
        if (dragImageSecondary) {
            if (sprite) {
                dragImageSecondary.sprite = sprite;
            } else {
                dragImageSecondary.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// As in the newer classes, currentDrop is reset after the removal below, which acts on the
    /// drop actually holding the item.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData) {
        shadow.SetActive(false);
        DisableDropped();
        base.OnBeginDrag(eventData);

        // If it has already been dropped, it has been added on the list of current drops. We shall
        // remove it from the list before new drop has occur
        if (isDragged && currentDrop != null) {
            currentDrop.RemoveCurrentDraggable(this);
        }
        currentDrop = originalDrop;

        parentToReturnTo = originalDrop.placeHolder;
    }
    /// <summary>
    /// Returns the item to its start place holder without world position kept, and registers it
    /// there again.
    /// </summary>
    public override void ResetPositionToOriginal() {
        DisableDropped();

        currentDrop = originalDrop;
        transform.SetParent(originalDrop.placeHolder, false);

        originalDrop.SetDraggable(this);
    }
    public override void SetDropArea(DropArea drop) {

        if (drop.GetType() == typeof(DnDDropable)) {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDDropable)drop;
        }
        if (drop == targetDrop) {
            DisableDragged();
        }
    }
    public void DisableDropped() {
        droppedView.SetActive(false);
        draggedView.SetActive(true);
        GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth);
        DisplayText();
    }
    public void DisableDragged() {
        droppedView.SetActive(true);
        draggedView.SetActive(false);
        RectTransform rT = GetComponent<RectTransform>();
        rT.sizeDelta = new Vector2(rT.sizeDelta.x, droppedHeight);        
    }
    public void DisplayText() {
        draggableText.text = TextManager.GetValue(text);
    }
    public override void OnEndDrag(PointerEventData eventData) {
        // if not dragged by the player, don't do anything
        if (!isDragged) {
            return;
        }

        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Shadow shows again only when the item ends back on its starting drop.
        if (currentDrop == originalDrop) {
            shadow.SetActive(true);
        }
        draggableText.text = null;
    }

    public void ShadowOn(){
        shadow.SetActive(true);
    }
}
