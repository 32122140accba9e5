/*
 * Collects the association and fake draggables from the DnDAssociationController on the same
 * object. On retry or final answer it sets each item's view from the drop it sits in: the dragged
 * view at a fixed 144.2 by 190 size when that drop's controller tests false, and the dropped view,
 * unresized, otherwise.
 */
using UnityEngine;

public class ImmunopolisChapter1_6_1 : MonoBehaviour {

	public DnDAssociationDraggable[] dnDAssociationDraggables;
	private void Start()
	{
		DnDAssociationController controller = this.GetComponent<DnDAssociationController>();
        int index = 0;
        // Associations fill the array first, then fakes, overwriting the Inspector entries; the
        // array must be at least as long as both lists together.
        foreach (DnDAssociationController.Association associationDraggable in controller.associations)
        {
            dnDAssociationDraggables[index] = associationDraggable.draggable;
            index++;
        }
        foreach (DnDAssociationController.Fake fakeDraggable in controller.fakes)
        {
            dnDAssociationDraggables[index] = fakeDraggable.draggable;
            index++;
        }
	}

	public void OnRetry(){
		// Each element must be a Chap61DnDDraggable or the cast in this loop throws, and each must
		// have a current drop with a DnDAssociationDropable component.
		foreach(Chap61DnDDraggable dragg in dnDAssociationDraggables){
            if(!dragg.currentDrop.GetComponent<DnDAssociationDropable>().controller) {
            	DisableDropped(dragg);
            }
            else {
				DisableDragged(dragg);
            }
		}
	}

	public void OnFinalAnswer(){
		foreach(Chap61DnDDraggable dragg in dnDAssociationDraggables){
            if(!dragg.currentDrop.GetComponent<DnDAssociationDropable>().controller) {
            	DisableDropped(dragg);
            }
            else {
				DisableDragged(dragg);
            }
		}
	}

	public void DisableDragged(Chap61DnDDraggable dnDAssociationDraggable) {
        dnDAssociationDraggable.droppedView.SetActive(true);
        dnDAssociationDraggable.draggedView.SetActive(false);
    }
    public void DisableDropped(Chap61DnDDraggable dnDAssociationDraggable) {
    		dnDAssociationDraggable.droppedView.SetActive(false);
	        dnDAssociationDraggable.draggedView.SetActive(true);
	        dnDAssociationDraggable.GetComponent<RectTransform>().sizeDelta = new Vector2(cellWidth, cellHeigth); 
    }

    const float cellWidth = 144.2f;
    const float cellHeigth = 190f;
}
