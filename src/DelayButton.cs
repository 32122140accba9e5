/*
 * Invokes delayOnClick after delayInSec of real time, unaffected by Time.timeScale; each Click
 * starts its own wait, so repeated clicks each invoke once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DelayButton : MonoBehaviour
{
    [SerializeField]
    UnityEvent delayOnClick;

    [SerializeField]
    float delayInSec;

    public void Click()
    {
        StartCoroutine(ClicWithDelay());
    }

    IEnumerator ClicWithDelay()
    {
        yield return new WaitForSecondsRealtime(delayInSec);
        delayOnClick.Invoke();
    }
}
