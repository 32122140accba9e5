/*
 * One answer row of a multiple-choice screen. Its toggle gives the selection, Set fills the text
 * through TextManager and the icon while hiding any part with empty data, and Highlight shows
 * either the correct or the wrong mark.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using UnityEngine.Events;

public class QCMAnswerController : MonoBehaviour
{
	public Toggle toggle;
	
	public Text answerText;
	public Image answerImage;

    public GameObject correctHighlight;
    public GameObject badHighlight;

	public bool Selected()
	{
		return toggle.isOn;
	}

	internal void Set(ScreenQCMController.Answer answer)
	{
		if(answerText)
		{
			if(!string.IsNullOrEmpty(answer.text))
			{
				answerText.text = TextManager.GetValue(answer.text);
			}
			else
			{
				answerText.gameObject.SetActive(false);
			}
		}
		if(answerImage)
		{
			if(answer.icon)
			{
				answerImage.sprite = answer.icon;
			}
			else
			{
				answerImage.gameObject.SetActive(false);
			}
		}
	}

	public void Highlight(bool asCorrectAnswer)
	{
		// Unlike DnDDraggable.Highlight, this has no null checks, so both mark objects must be
		// assigned.
		correctHighlight.SetActive(asCorrectAnswer);
		badHighlight.SetActive(!asCorrectAnswer);
	}

	internal void ResetSelected()
	{
		toggle.isOn = false;
	}
}
