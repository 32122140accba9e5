/*
 * Flashes a Button and its Image loop times. Each round puts highlightColor on the button's
 * normal, highlighted and disabled colors and on the image, and a second coroutine puts the
 * starting normal color back after highligtTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlightImage : MonoBehaviour
{
    [SerializeField]
    float highligtTime = 0.5f;

    [SerializeField]
    Color highlightColor;

    public void HighlightXTime (int loop)
    {
        StartCoroutine(HighlightXTimeCoroutine(loop));
    }

    IEnumerator HighlightXTimeCoroutine(int loop)
    {
        // Needs a Button on the same object; the Image is optional.
        ColorBlock colors = GetComponent<Button>().colors;
        // The button's starting normal color is also what the Image gets back, not the image's own
        // color.
        Color defaultColor = GetComponent<Button>().colors.normalColor;
        Image image = GetComponent<Image>();
        for (int a = 0; a < loop; a++)
        {
            colors.normalColor = highlightColor;
            colors.highlightedColor = highlightColor;
            colors.disabledColor = highlightColor;

            GetComponent<Button>().colors = colors;

            StartCoroutine(HighlightXSecondCoroutine(defaultColor));
            if (image != null)
            {
                image.color = highlightColor;
            }

            // With highligtTime 0.5 a round lasts 1.1 s of real time: 0.5 s highlighted, then 0.6
            // s restored before the next round; a loop of 0 or less does nothing.
            yield return new WaitForSecondsRealtime(highligtTime * 2 + 0.1f);
        }
    }

    IEnumerator HighlightXSecondCoroutine(Color defaultColor)
    {
        yield return new WaitForSecondsRealtime(highligtTime);
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = defaultColor;
        }
        ColorBlock colors = GetComponent<Button>().colors;
        colors.normalColor = defaultColor;
        colors.highlightedColor = defaultColor;
        colors.disabledColor = defaultColor;
        GetComponent<Button>().colors = colors;
    }
}
