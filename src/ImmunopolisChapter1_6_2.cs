/*
 * Collects the association draggables from the DnDAssociationController on the same object, in
 * order, and resets their views from the drop each one sits in. Retry only puts items that are off
 * controller drops back to the dragged view at 144.2 by 190, while the final answer also switches
 * items on controller drops to the dropped view.
 */
using UnityEngine;

public class ImmunopolisChapter1_6_2 : MonoBehaviour {

	public DnDAssociationDraggable[] dnDAssociationDraggables;
	private void Start()
	{
		DnDAssociationController controller = this.GetComponent<DnDAssociationController>();
        int index = 0;
        // Only associations are copied; any later array slots keep their Inspector values and
        // still go through the casts below.
        foreach (DnDAssociationController.Association associationDraggable in controller.associations)
        {
            dnDAssociationDraggables[index] = associationDraggable.draggable;
            index++;
        }
	}

	public void OnRetry(){
		foreach(Chap62DnDDraggable dragg in dnDAssociationDraggables){
            // Items on a drop whose controller tests true are left untouched on retry.
            if(!dragg.currentDrop.GetComponent<DnDAssociationDropable>().controller) {
            	DisableDropped(dragg);
            }
            
		}
	}

	public void OnFinalAnswer(){
		foreach(Chap62DnDDraggable dragg in dnDAssociationDraggables){
            if(!dragg.currentDrop.GetComponent<DnDAssociationDropable>().controller) {
            	DisableDropped(dragg);
            }
            else {
				DisableDragged(dragg);
            }
		}
	}

	public void DisableDragged(Chap62DnDDraggable dnDAssociationDraggable) {
        dnDAssociationDraggable.droppedView.SetActive(true);
        dnDAssociationDraggable.draggedView.SetActive(false);
    }
    public void DisableDropped(Chap62DnDDraggable dnDAssociationDraggable) {
    		dnDAssociationDraggable.droppedView.SetActive(false);
	        dnDAssociationDraggable.draggedView.SetActive(true);
	        dnDAssociationDraggable.GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth); 
    }

    const float cellWidth = 144.2f;
    const float cellHeigth = 190f;
}
