/*
 * Triggers the AnimOn animation, then reveals the texts one by one, delay scaled seconds apart,
 * and invokes onOverEvent one delay after the last. With 3 texts and delay 2, the event comes 8
 * seconds after LanceAnim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImmunopolisChapter2_1 : MonoBehaviour {

    public List<Text> texts = new List<Text>();

    public Animator animator;

    public float delay = 2;

	public UnityEngine.Events.UnityEvent onOverEvent;

    public void LanceAnim(){
        animator.SetTrigger("AnimOn");
        StartCoroutine(DisplayTexts());
    }


    IEnumerator DisplayTexts(){
        foreach(Text text in texts){
            yield return new WaitForSeconds(delay);
            text.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(delay);

        onOverEvent.Invoke();
    }
}
