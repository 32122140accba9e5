/*
 * Draggable that moves between drop areas through the base DnDDraggable and reports its index to
 * the controller when it lands on targetDropArea, which then plays that index's voices. Helper
 * methods show or clear a localized label with its background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Chap23Screen1DnDDraggable : DnDDraggable
{
    public Text draggableText;
    public GameObject textBG;
    public DropArea targetDropArea;
    public int index;
    public Chap23Screen1Controller controller;

    void Start () {
        // The inherited text and sprite are applied to the visuals at start, and the label
        // background starts hidden.
        Set(text);
        Set(sprite);

        textBG.SetActive(false);
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        if (isDragged && currentDrop)
        {
            currentDrop.RemoveCurrentDraggable(this);
        }
        // Reset once the area holding the item has let it go.
        currentDrop = originalDrop;
        parentToReturnTo = originalDrop.placeHolder;
    }

    public override void SetDropArea(DropArea drop)
    {
        // The exact type is compared, so subclasses of DnDDropable do not update the return parent
        // or the current drop.
        if (drop.GetType() == typeof(DnDDropable))
        {
            parentToReturnTo = drop.placeHolder;
            currentDropArea = drop;
            currentDrop = (DnDDropable)drop;
        }

        // This check is separate from the type check, so a target of any drop type still triggers
        // Display.
        if (drop == targetDropArea)
        {
            Display();
        }
    }

    public void DisplayName()
    {
        controller.DisplayName(index);
    }

    public void Display()
    {
        controller.DisplayDraggableValue(index);
    }

    public void DisplayText()
    {
        textBG.SetActive(true);
        draggableText.text = TextManager.GetValue(text);
    }

    public void DisplayNoText()
    {
        textBG.SetActive(false);
        draggableText.text = "";
    }
}
