/*
 * Starts three animations on demand by setting a bool: "Start" on the thrombo animator and
 * "enable" on the vs and vp animators.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ThrombopolisChapter1_5Manager : MonoBehaviour
{
    [SerializeField]
    Animator thromboAnimation;
    [SerializeField]
    Animator vsAnimation;
    [SerializeField]
    Animator vpAnimation;

    public void StartThromboUnscaleAnimation()
    {
        thromboAnimation.SetBool("Start", true);
    }

    public void StartVsAnimation()
    {
        vsAnimation.SetBool("enable", true);
    }
    public void StartVpAnimation()
    {
        vpAnimation.SetBool("enable", true);
    }
}
