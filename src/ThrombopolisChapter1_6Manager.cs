/*
 * The first StartAnimation call starts the animation and its voices, and every later call enables
 * the panel button's component instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrombopolisChapter1_6Manager : MonoBehaviour
{
    [SerializeField]
    Animator raphaelAnimation;
    [SerializeField]
    StartVoiceOver raphaelVoiceOver;
    [SerializeField]
    Button panneauBouton;
    private bool m_animDone = false;




    public void StartAnimation()
    {
        if (!m_animDone)
        {
            raphaelAnimation.SetBool("Start", true);
            raphaelVoiceOver.NewVoices();
            m_animDone = true;
        }
        else
        {
            // The first call does not enable the button.
            panneauBouton.enabled = true;
        }
    }
}
