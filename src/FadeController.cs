/*
 * Fades the CanvasGroup alpha from 0 to 1 or from 1 to 0 over fadeDuration seconds. It starts
 * automatically on enable when executeOnEnable is set, with events at the start and end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class FadeController : MonoBehaviour
{
    public enum Type
    {
        alphaToVisible,
        visibleToAlpha
    }

    public Type type;
    public bool executeOnEnable = true;
    public float fadeDuration = 0.2f;
    public UnityEvent onFadeBegin;
    public UnityEvent onFadeOver;

    private CanvasGroup canvasGroup;

    void OnEnable()
    {
        if (!canvasGroup)
            canvasGroup = GetComponent<CanvasGroup>();
        if (executeOnEnable)
            ExecuteFade();
    }

    public void ExecuteFade()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        float from = type == Type.alphaToVisible ? 0 : 1, to = type == Type.alphaToVisible ? 1 : 0;
        float startTime = Time.time;

        onFadeBegin.Invoke();
        // Alpha moves linearly with elapsed time: with fadeDuration 0.2, an alphaToVisible fade is
        // at 0.5 after 0.1 s. After the loop, alpha snaps to the target, which is all that happens
        // when fadeDuration is 0 or less.
        while (Time.time - startTime < fadeDuration)
        {
            canvasGroup.alpha = Mathf.Lerp(from, to, (Time.time - startTime) / fadeDuration);
            yield return null;
        }

        canvasGroup.alpha = to;
        onFadeOver.Invoke();
    }

}
