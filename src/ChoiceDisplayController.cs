/*
 * Carries out the answer a player picks. Select ignores any index outside the answers array. For a
 * valid index, it loads that answer's screen through GameScreensManager when a reference is
 * assigned, then fires the answer's onSelect event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;

public class ChoiceDisplayController : MonoBehaviour
{
    [System.Serializable]
    public class Answer
    {
        public string answerKey;
        public UnityEvent onSelect;
        public Button button;
        public TextReplacer display;
        public AssetReferenceGameObject screenToLoadReference;
    }

    public string questionKey;
    public TextReplacer questionDisplay;
    public Answer[] answers;


    public Transform container;

    public Button prefab;

    public void Select(string name)
    {
        // String overload for UI events that pass text. A non-numeric string makes Convert.ToInt32
        // throw.
        Select(Convert.ToInt32(name));
    }
    
    public void Select(int index)
    {
        if (index >= 0 && index < answers.Length)
        {
            if (answers[index].screenToLoadReference != null)
            {
                GameScreensManager.instance.LoadScreen(answers[index].screenToLoadReference);
            }
            answers[index].onSelect.Invoke();
        }
    }
}
