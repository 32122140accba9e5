/*
 * Reveals a Text's string step by step like a typewriter, driving the steps through
 * RichTextSubStringMaker. Awake picks the source string: the inspector value, else the Text
 * contents, overridden by any TextReplacer. Each enable runs Set to size any LayoutElement and
 * blank the display. Read starts the timed reveal. Stop either finishes a running reveal at once
 * and calls onReadingStops, or, when nothing is running, marks it over and raises
 * onEndReadingClick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Text))]
public class TextReader : MonoBehaviour
{
    public Text display;
    public string baseText;
    string currentText;
    int index;
    const char cursor = ' ';
    public float charDuration = 0.05f;
    public float blinkSpeed = 0.5f;
    public float audioLength;
    public bool over;

    public System.Action onReadingStops;
    public UnityEvent onEndReadingClick;

    void Awake()
    {
        display = GetComponent<Text>();
        if(string.IsNullOrEmpty(baseText))
        {
            baseText = display.text;
        }

        if(GetComponent<TextReplacer>() != null)
        {
            baseText = this.GetComponent<TextReplacer>().GetValue();
        }
        display.text = "";
        
    }

    bool reading = false;

    private void OnEnable()
    {
        if (!reading)
        {
            StopCoroutine("Set");
            StartCoroutine("Set");
        }
    }

    public void SetText(string name)
    {
        baseText = TextManager.GetValue(name);
        if(display == null)
        {
            display = GetComponent<Text>();
        }
        display.text = "";
    }

    /// <summary>
    /// Appends a space each time it runs, then shows the full text for one frame so the layout can
    /// report a preferred height, then clears it. With audioLength set, pacing is spread over the
    /// audio but never slower than before: for a five-letter text (six with the space) and
    /// audioLength 0.1, charDuration becomes 0.1 / 5 = 0.02.
    /// </summary>
    IEnumerator Set()
    {
        baseText = baseText + " ";
        currentText = "";
        index = -1;
        display.text = baseText;
        if(GetComponent<LayoutElement>() != null)
        {
            yield return null;
            GetComponent<LayoutElement>().preferredHeight = LayoutUtility.GetPreferredHeight(GetComponent<RectTransform>());
        }
        display.text =  currentText;
        if(audioLength > 0)
        {
            float cD = charDuration;
            charDuration = audioLength / (baseText.Length - 1);
            if(charDuration > cD)
            {
                charDuration = cD;
            }
        }
    }

    public void Read()
    {
        over = false;
        StartCoroutine("Reader");
    }
    /// <summary>
    /// Replaces the stored callback, while the parameterless Read keeps whichever one was set
    /// before.
    /// </summary>
    public void Read(System.Action onEndAction)
    {
        over = false;
        onReadingStops = onEndAction;
        StartCoroutine("Reader");
    }

    public void ShowEverythingWithoutAnimation()
    {
        StopCoroutine("Reader");
        over = true;
        reading = false;
        display.text = baseText;
    }

    public void Stop()
    {
        if (reading)
        {

            StopCoroutine("Reader");
            display.text = baseText;
            over = true;
            reading = false;
            if(onReadingStops != null)
            {
                onReadingStops();
            }
        }
        else
        {
            over = true;
            onEndReadingClick.Invoke();
        }
    }

    IEnumerator Reader()
    {
        reading = true;
       
        index = -1;
        float StartTime = Time.time;
        var maker = new RichTextSubstringHelper.RichTextSubStringMaker(baseText);
        while (maker.IsConsumable())
        {
            index++;
            maker.Consume();
            currentText = maker.GetRichText();
            display.text = currentText;

            // Waits against a fixed start time, so step n appears no earlier than n times
            // charDuration after the start, and after a slow frame the following steps catch up
            // without waiting.
            while (Time.time < StartTime + charDuration * index)
            {
                yield return null;
            }
        }
        display.text = baseText;
        reading = false;
        over = true;
        if(onReadingStops != null)
        {
            onReadingStops();
        }
    }

    /// <summary>
    /// Permet de convertir les key de localisation en text displayted. appellée en context via le clic droit sur le component
    /// </summary>
    [ContextMenu("ConvertDisplayText")]
    public void ConvertDisplayText()
    {
        if(display == null)
        {
            display = GetComponent<Text>();
        }
        display.text = TextManager.GetValue(display.text);
    }
}
