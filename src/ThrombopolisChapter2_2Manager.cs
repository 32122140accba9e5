/*
 * Starts the environment animation by setting its "Enable" bool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ThrombopolisChapter2_2Manager : MonoBehaviour
{
    [SerializeField]
    Animator environnementAnimator;

    public void StartEnvironnementAnimation()
    {
        environnementAnimator.SetBool("Enable", true);
    }
}
