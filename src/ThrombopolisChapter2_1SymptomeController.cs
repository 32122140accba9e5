/*
 * Marks a symptom as found when a 2D or 3D collider enters its trigger: the first entry shows view
 * and plays its voices, unless BloqueInteraction has blocked it. alreadyEnable is the flag the
 * manager reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrombopolisChapter2_1SymptomeController : MonoBehaviour
{
    [SerializeField]
    GameObject view;

    StartVoiceOver startVoiceOver;


    /// <summary>
    /// When true, reveals are blocked; it is set through BloqueInteraction.
    /// </summary>
    bool voiceEnable;

    public bool alreadyEnable;

    void Start ()
    {
        Debug.Log("start");
                startVoiceOver = GetComponent<StartVoiceOver>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("enter");
        if (!voiceEnable && !alreadyEnable)
        {
            view.SetActive(true);
            startVoiceOver.NewVoices();
            // Set after the first reveal, so later entries do nothing.
            alreadyEnable = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("enter");
        if (!voiceEnable && !alreadyEnable)
        {
            view.SetActive(true);
            startVoiceOver.NewVoices();
            alreadyEnable = true;
        }
    }

    public void BloqueInteraction(bool enable)
    {
        voiceEnable = enable;
        
    }
}
