/*
 * Runs a wrap-around carousel of organ entries shown on a left, a center and a right button.
 * ChangeImage fills five transition circles with the neighbours around the move, advances index by
 * the increment and starts the slide animation. It then rewires the button sprites and
 * voice-overs, switches the text controllers and records the centered entry as seen. The buttons
 * stay hidden until AnimationEnd shows them and fades the circles out, and onOverEvent fires once
 * every entry has been centered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System; 

public class ImmunopolisChapter1_3 : MonoBehaviour {

	/// <summary>
	/// One carousel entry: the sprite shown on buttons and circles, the voice-overs handed to the
	/// buttons, and the text controller switched with MetroOn and MetroOff.
	/// </summary>
	[Serializable]
	public class Organe {
		public VoiceOver[] voicesOver;
		public Sprite sprite;
		public string name;
		public Organs1_3 textController;
	}

	[Serializable] 
	public class TransitionElements{
		public CanvasGroup leftLeft;
		public CanvasGroup left;
		public CanvasGroup center;
		public CanvasGroup right;
		public CanvasGroup rightRight;
	}


	public List<Organe> organes = new List<Organe>();
	/// <summary>
	/// These are the indices already centered; duplicates are never added, so Count equals the
	/// number of distinct entries seen.
	/// </summary>
	List<int> organsSeen = new List<int>();
	public TransitionElements transitionCircles;
	public GameObject leftImageButton;
	public GameObject centerImageButton;
	public GameObject rightImageButton;
	public Text organsLeft;
	/// <summary>
	/// This is the index of the centered entry, brought back into 0..organes.Count-1 at the end of
	/// every ChangeImage.
	/// </summary>
	int index;

	public Animator animator;

	public VoiceOverController voiceOverController;

	public UnityEngine.Events.UnityEvent onOverEvent;

	/// <summary>
	/// Starts on entry 0 and counts it as seen; needs at least two entries. The counter starts as
	/// the literal "13", while later updates count the entries not yet seen, so they agree only for
	/// 13 entries.
	/// </summary>
	void Start(){
		organsSeen.Add(0);
		organsLeft.text = "13";
		// The left neighbour of entry 0 wraps around to the last entry.
		leftImageButton.GetComponent<Image>().sprite = organes[organes.Count-1].sprite;
		rightImageButton.GetComponent<Image>().sprite = organes[index + 1].sprite;
		centerImageButton.GetComponent<Image>().sprite = organes[index].sprite;
		transitionCircles.left.GetComponentInChildren<Image>().sprite = organes[organes.Count-1].sprite;
		transitionCircles.center.GetComponentInChildren<Image>().sprite = organes[index].sprite;
		transitionCircles.right.GetComponentInChildren<Image>().sprite = organes[index + 1].sprite;
		centerImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[index].voicesOver;
	}

	// show the text of the organ currently under the center button
	public void Loaded () {
        organes[index].textController.MetroOn();
    }

	/// <summary>
	/// Expects increment to be 1 or -1: any value other than 1 takes the GoToRight branch, and the
	/// wrap tests below catch only Count and -1.
	/// </summary>
	public void ChangeImage(int increment){
		// The outer circles get the entries two steps away from the current index, wrapped. With
		// 13 entries, index 0 gives 11 and 2, index 12 gives 10 and 1, index 11 gives 9 and 0, and
		// index 1 gives 12 and 3. These lookups need at least four entries.
		if(index==0){
			transitionCircles.leftLeft.GetComponentInChildren<Image> ().sprite = organes [organes.Count -2].sprite;
			transitionCircles.rightRight.GetComponentInChildren<Image> ().sprite = organes [2].sprite;
		}
		else if(index==organes.Count-1){
			transitionCircles.leftLeft.GetComponentInChildren<Image> ().sprite = organes [organes.Count-3].sprite;
			transitionCircles.rightRight.GetComponentInChildren<Image> ().sprite = organes [1].sprite;
		}
		else if(index==organes.Count-2){
			transitionCircles.leftLeft.GetComponentInChildren<Image> ().sprite = organes [organes.Count-4].sprite;
			transitionCircles.rightRight.GetComponentInChildren<Image> ().sprite = organes [0].sprite;
		}
		else if(index==1){
			transitionCircles.leftLeft.GetComponentInChildren<Image> ().sprite = organes [organes.Count -1].sprite;
			transitionCircles.rightRight.GetComponentInChildren<Image> ().sprite = organes [3].sprite;
		}
		else{
			transitionCircles.leftLeft.GetComponentInChildren<Image> ().sprite = organes [index-2].sprite;
			transitionCircles.rightRight.GetComponentInChildren<Image> ().sprite = organes [index+2].sprite;
		}

		// The inner circles copy what the buttons show before index changes, so the slide starts
		// from the current picture.
		transitionCircles.center.GetComponentInChildren<Image> ().sprite = centerImageButton.GetComponent<Image> ().sprite;
		transitionCircles.left.GetComponentInChildren<Image> ().sprite = leftImageButton.GetComponent<Image> ().sprite;
		transitionCircles.right.GetComponentInChildren<Image> ().sprite = rightImageButton.GetComponent<Image> ().sprite;
		index+=increment;
	
		// The button on the moving side gets the voice-overs of the entry becoming centered; index
		// is not wrapped yet, so Count is read as 0 and -1 as Count-1.
		if(increment==1){
			animator.SetTrigger("GoToLeft");
			if(index==organes.Count){
				rightImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[0].voicesOver;
			}
			else{
				rightImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[index].voicesOver;
			}
		}
		else{
			animator.SetTrigger("GoToRight");
			if(index==-1){
				leftImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[organes.Count-1].voicesOver;
			}
			else{
				leftImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[index].voicesOver;
			}
		}

		// Wraps index and switches off the text of the entry just left. With 13 entries, index 12
		// plus 1 becomes 0, the left button shows 12, the right button shows 1, and entry 12 goes
		// off. An unwrapped 0 or Count-1 can only come from 1 or Count-2, which is why those
		// entries are switched off.
		if(index==organes.Count){
			index = 0;
			leftImageButton.GetComponent<Image>().sprite = organes[organes.Count-1].sprite;
			rightImageButton.GetComponent<Image>().sprite = organes[index + 1].sprite;
			organes[organes.Count-1].textController.MetroOff();
		}
		else if(index==-1){
			index = organes.Count-1;
			leftImageButton.GetComponent<Image>().sprite = organes[index-1].sprite;
			rightImageButton.GetComponent<Image>().sprite = organes[0].sprite;
			organes[0].textController.MetroOff();
		}
		else if(index==0){
			leftImageButton.GetComponent<Image>().sprite = organes[organes.Count-1].sprite;
			rightImageButton.GetComponent<Image>().sprite = organes[index + 1].sprite;
			organes[1].textController.MetroOff();
		}
		else if(index==organes.Count-1){
			leftImageButton.GetComponent<Image>().sprite = organes[index-1].sprite;
			rightImageButton.GetComponent<Image>().sprite = organes[0].sprite;
			organes[organes.Count-2].textController.MetroOff();
		}
		else{
			leftImageButton.GetComponent<Image>().sprite = organes[index - 1].sprite;
			rightImageButton.GetComponent<Image>().sprite = organes[index + 1].sprite;
			organes[index - increment].textController.MetroOff();
		}

		centerImageButton.GetComponent<Image>().sprite = organes[index].sprite;

		// The buttons stay hidden during the slide, and AnimationEnd shows them again.
		centerImageButton.SetActive(false);
		leftImageButton.SetActive(false);
		rightImageButton.SetActive(false);

		centerImageButton.GetComponent<StartVoiceOver>().voicesOver = organes[index].voicesOver;

		organes[index].textController.MetroOn();
		// Entries still unseen before this one is marked seen: 13 entries with 3 seen show 10.
		organsLeft.text = (organes.Count - organsSeen.Count).ToString();

		if(!organsSeen.Contains(index)){
			organsSeen.Add(index);
		}

		// This stays true once it is reached, so onOverEvent fires again on every later move.
		if(organsSeen.Count>=organes.Count){
			onOverEvent.Invoke();
		}
	}

	/// <summary>
	/// The circles are hidden by zero alpha and left active, so the next ChangeImage only has to
	/// set their sprites.
	/// </summary>
	public void AnimationEnd(){
		rightImageButton.SetActive(true);
		centerImageButton.SetActive(true);
		leftImageButton.SetActive(true);
		transitionCircles.rightRight.alpha = 0;
		transitionCircles.right.alpha = 0;
		transitionCircles.center.alpha = 0;
		transitionCircles.left.alpha = 0;
		transitionCircles.leftLeft.alpha = 0;
	}

}
