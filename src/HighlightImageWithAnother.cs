/*
 * Blinks a separate highlightImage object loop times, showing it for highligtTime and then hiding
 * it until the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlightImageWithAnother : MonoBehaviour
{
    [SerializeField]
    float highligtTime = 0.5f;

    [SerializeField]
    GameObject highlightImage;

    public void HighlightXTime (int loop)
    {
        StartCoroutine(HighlightXTimeCoroutine(loop));
    }

    IEnumerator HighlightXTimeCoroutine(int loop)
    {

        for (int a = 0; a < loop; a++)
        {
            highlightImage.SetActive(true);

            StartCoroutine(HighlightXSecondCoroutine());
             // A round lasts twice highligtTime plus 0.1 s of real time, e.g. 0.5 gives 0.5 s
             // shown and 0.6 s hidden.
             yield return new WaitForSecondsRealtime(highligtTime * 2 + 0.1f);
        }
    }

    IEnumerator HighlightXSecondCoroutine()
    {
        yield return new WaitForSecondsRealtime(highligtTime);
        highlightImage.SetActive(false);
    }
}
