/*
 * Base class for screen scripts that finds the owning GameScreenController on this object or its
 * parents when none is assigned; subclasses that override Awake should call base.Awake.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public abstract class ScreenController : MonoBehaviour
{

    [FoldoutGroup("Structure")]
    public GameScreenController screenController;

    protected virtual void Awake()
    {
        if(screenController == null)
        {
            screenController = GetComponentInParent<GameScreenController>();
        }
    }
}
