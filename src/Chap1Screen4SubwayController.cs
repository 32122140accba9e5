/*
 * Drives a subway-line screen: Awake fills the line header and creates one stop icon for each
 * entry in subwayStops, and an index walks through those stops. DisplayNextText advances the index
 * and shows that stop's text. DisplaySubwayStation then enlarges the current icon and shrinks the
 * previous one. GoToNextStation fires the animator's "Next" trigger and wraps the index back to -1
 * after the last stop. EnableNext first plays any pending one-time voice-over, and otherwise
 * re-enables the next button, raising onOverEvent when no stop is left.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Chap1Screen4SubwayController : MonoBehaviour
{
    [System.Serializable]
    public class SubwayStop
    {
        public string infosToDisplay;

        /// <summary>
        /// Filled in Awake with the icon created for this stop; it is not serialized.
        /// </summary>
        internal Transform stopIcon;
    }

    
    public SubwayStop[] subwayStops;
    public string lineName;
    public Color lineColor;
    public int lineNumber;
    public Sprite lineIcon;
    public Sprite rarity;
    public string frequency;
    public string rarityText;

    public UnityEvent onOverEvent;




    [FoldoutGroup("Structure")]
    public Button nextStationBtn;
    [FoldoutGroup("Structure")]
    public Animator subwayAnimator;
    [FoldoutGroup("Structure")]
    public Text subwayStopInfoDisplay;

    [FoldoutGroup("Structure")]
    public GameObject subwayStopPrefab;
    [FoldoutGroup("Structure")]
    public Transform subwayStopContainer;

    [FoldoutGroup("Structure")]
    public Text subwayStopIndexDisplay;

    [FoldoutGroup("Structure")]
    public Image subwayLineImage;
    [FoldoutGroup("Structure")]
    public Text subwayLineText;
    
    [FoldoutGroup("Structure")]
    public Text subwayLineNameDisplay;
    [FoldoutGroup("Structure")]
    public Image subwayLineIconDisplay;
    [FoldoutGroup("Structure")]
    public Image rarityDisplay;
    [FoldoutGroup("Structure")]
    public Text rarityTextDisplay;
    [FoldoutGroup("Structure")]
    public Text frequencyTextDisplay;

    /// <summary>
    /// Position of the stop being shown; -1 means none yet, so the first DisplayNextText lands on
    /// 0.
    /// </summary>
    private int index;


    void Awake()
    {
        index = -1;


        subwayLineImage.color = lineColor;
        subwayLineText.text = lineNumber.ToString();

        subwayLineNameDisplay.text = TextManager.GetValue(lineName);
        subwayLineIconDisplay.sprite = lineIcon;

        frequencyTextDisplay.text = TextManager.GetValue(frequency);
        rarityTextDisplay.text = TextManager.GetValue(rarityText);
        rarityDisplay.sprite = rarity;

        // Icons are created in the same order as subwayStops, so icon order in the container
        // matches stop order.
        for (int a = 0; a < subwayStops.Length; a++)
        {
            GameObject stopIcon = Instantiate(subwayStopPrefab, subwayStopContainer, false);
            stopIcon.SetActive(true);

            subwayStops[a].stopIcon = stopIcon.transform;
        }
    }

    public void DisplayNextText()
    {
        // The index moves before the range check, so calls past the last stop still advance it but
        // leave the text unchanged.
        index++;

        if (index >= 0 && index < subwayStops.Length)
        {
            subwayStopInfoDisplay.text = TextManager.GetValue(subwayStops[index].infosToDisplay);
        }
    }


    /// <summary>
    /// Relies on DisplayNextText having already advanced the index for the new stop.
    /// </summary>
    public void DisplaySubwayStation()
    {
        // Restores the previous stop's icon to normal size; when the index is 0 after a wrap, the
        // previous stop is the last one, so its icon is reset instead.
        if (index - 1 >= 0 && index - 1 < subwayStops.Length)
        {
            subwayStops[index - 1].stopIcon.localScale = Vector3.one;
        }
        else if (index == 0)
        {
            subwayStops[subwayStops.Length - 1].stopIcon.localScale = Vector3.one;
        }

        if (index >= 0 && index < subwayStops.Length)
        {
            // The shown number is 1-based, e.g. index 2 displays "3".
            subwayStopIndexDisplay.text = (index + 1).ToString();
            subwayStops[index].stopIcon.localScale = Vector3.one * 1.5f;
        }
    }

    public void GoToNextStation()
    {
        // With 3 stops at index 1, the next index 2 is valid, so only the trigger fires; at index
        // 2 the next index 3 is out of range, so the index goes back to -1 and the trigger still
        // fires, restarting from the first stop.
        if (index + 1 >= 0 && index + 1 < subwayStops.Length)
        {
            subwayAnimator.SetTrigger("Next");
        }
        if(index + 1 >= subwayStops.Length)
        {
            index = -1;
            subwayAnimator.SetTrigger("Next");
        }
    }

    public void EnableNext()
    {
        // A StartVoiceOverOnce that has not played yet takes priority: its voices play and the
        // button is left as it is.
        StartVoiceOverOnce vo = GetComponent<StartVoiceOverOnce>();
        if (vo != null && !vo.hasBeenPlayed)
        {
            vo.NewVoices();
        }
        else
        {
            if (index + 1 >= 0 && index + 1 < subwayStops.Length)
            {
                nextStationBtn.interactable = true;
            }
            else
            {
                // On the last stop the button is still enabled, and onOverEvent signals that the
                // line is finished.
                nextStationBtn.interactable = true;
                onOverEvent.Invoke();
            }
        }
    }
}
