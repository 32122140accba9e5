/*
 * On Awake, tests the condition once and sets this GameObject active to conditionOkState when it
 * holds, or to the opposite otherwise; later changes to the condition do not update it.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

//when a code condition is satisfied, enables a gameobject.
public class SimpleConditionalDisplayController : MonoBehaviour
{
    [Tooltip("etat du gameobject si la condition est validée")]
    public bool conditionOkState = true;

    public ConditionalDisplayController.Condition condition;

    private void Awake()
    {
        if(condition.TestCondition())
        {
            gameObject.SetActive(conditionOkState);
        }
        else
        {
            gameObject.SetActive(!conditionOkState);
        }
    }
}
