using UnityEngine;
using UnityEngine.Events;

//gère l'affichage du dialogue décrivant le contexte.
public class TextDisplayController : MonoBehaviour
{
    //public informations
    //l'entrée de textManager
    public string textEntry;
    public TextReader dialogueText;
    public bool displayAtOnce;
    public UnityEvent onDialogueOver;

    /// <summary>
    /// The text is reloaded from textEntry on every enable.
    /// </summary>
    void OnEnable()
    {
        dialogueText.SetText(TextManager.GetValue(textEntry));
        if (displayAtOnce)
            dialogueText.ShowEverythingWithoutAnimation();
    }

    public void StartDialogueReading()
    {
        if(!displayAtOnce)
            dialogueText.Read();
    }

    /// <summary>
    /// The first call cuts an ongoing reading. The next call, once reading is over, raises
    /// onDialogueOver.
    /// </summary>
    public void NextEntry()
    {
        if (!dialogueText.over)
        {
            dialogueText.Stop();
        }
        else
        {
            onDialogueOver.Invoke();
        }
    }

    internal void DisplayText(string text)
    {
        // The entry is set before activation so that OnEnable, if the object was inactive, loads
        // the new text; an object already active gets no OnEnable and loads it here.
        textEntry = text;
        if (gameObject.activeInHierarchy)
            OnEnable();
        gameObject.SetActive(true);
        if (displayAtOnce)
            dialogueText.ShowEverythingWithoutAnimation();
        else
            StartDialogueReading();
    }
}
