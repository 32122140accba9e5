/*
 * Shows, hides or disables an object depending on player progress. Single Condition checks read
 * PlayerManager or GameScreensManager state, and they are grouped in two levels. An
 * AdditiveConditions group passes only when every check in it passes, and the ExclusiveCondition
 * passes when any group passes, so groups [[A, B], [C]] mean (A and B) or C. The result is
 * computed in Awake and again on each call to TestCondition, which applies it as configured and
 * then raises the events.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using Sirenix.OdinInspector;

public class ConditionalDisplayController : MonoBehaviour
{
    [System.Serializable]
    public class Condition
    {
        public enum ActionCount
        {
            Equals,
            ActionInferiorTo,
            ActionSuperiorTo,
            ActionInferiorOrEqualTo,
            ActionSuperiorOrEqualTo
        }

        public enum Type
        {
            ActionDone,
            ActionCount,
            screenWatched,
            fromScreen
        }

        public Type type;
        public int id;
        // Action Done
        [ShowIf("type", Type.ActionDone, true)]
        public ActionData actionToTest;
        /// <summary>
        /// Expected outcome, shared by the ActionDone, screenWatched and fromScreen checks;
        /// ActionCount ignores it.
        /// </summary>
        public bool actionResult = true;
        // Action count
        [ShowIf("type", Type.ActionCount, true)]
        public ActionCount actionCountType;
        [ShowIf("type", Type.ActionCount, true)]
        public int actionCountBaseValue;
        // screenWatched
        [ShowIf("type", Type.screenWatched, true)]
        public AssetReferenceGameObject screenWatchedReference;
        // fromScreen
        [ShowIf("type", Type.fromScreen, true)]
        public AssetReferenceGameObject fromScreenWatchedReference;

        /// <summary>
        /// Several missing-data cases pass. A screenWatched check without a reference or
        /// PlayerManager instance logs an error and returns true. A fromScreen check passes when no
        /// previous screen is recorded. An ActionCount type not matched by the inner switch breaks
        /// out to the final true.
        /// </summary>
        public bool TestCondition()
        {
            switch (type)
            {
                case Type.ActionDone:
                    if (actionToTest != null)
                    {
                        return PlayerManager.IsActionDone(actionToTest) == actionResult;
                    }
                    else
                    {
                        // With no action assigned, the check returns actionResult itself, so with
                        // the default true it passes.
                        return actionResult;
                    }
                case Type.ActionCount:
                   {
                        // Example with actionCountBaseValue 3 and ActionSuperiorOrEqualTo: a count
                        // of 3 passes, a count of 2 fails.
                        int count = PlayerManager.GetActionCounter(actionToTest);
                        switch (actionCountType)
                        {
                            case ActionCount.Equals:
                                return count == actionCountBaseValue;
                            case ActionCount.ActionInferiorTo:
                                return count < actionCountBaseValue;
                            case ActionCount.ActionSuperiorTo:
                                return count > actionCountBaseValue;
                            case ActionCount.ActionInferiorOrEqualTo:
                                return count <= actionCountBaseValue;
                            case ActionCount.ActionSuperiorOrEqualTo:
                                return count >= actionCountBaseValue;
                        }
                        break;
                    }
                case Type.screenWatched:
                    if (PlayerManager.instance && screenWatchedReference != null)
                    {
                        return PlayerManager.instance.IsScreenWatched(screenWatchedReference.AssetGUID) == actionResult;
                    }
                    else
                    {
                        Debug.LogError("condition screen watched don't have a reference.");
                        return true;
                    }

                case Type.fromScreen:
                    if (GameScreensManager.previousScreenLoadedReference == null)
                    {
                        return true;
                    }
                    else if (GameScreensManager.previousScreenLoadedReference.AssetGUID.Equals(fromScreenWatchedReference.AssetGUID))
                    {
                        return actionResult;
                    }
                    return !actionResult;

            }
            return true;
        }
    }


    [System.Serializable]
    public class AdditiveConditions
    {
        [Tooltip("toutes les conditions doivent etre remplie pour etre activé")]
        public Condition[] additiveConditions;

        /// <summary>
        /// AND of the group, stopping at the first failing condition; a null or empty group counts
        /// as passed.
        /// </summary>
        public bool TestConditions()
        {
            if (additiveConditions != null && additiveConditions.Length > 0)
            {
                foreach (Condition condition in additiveConditions)
                {
                    if (!condition.TestCondition())
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }

    }

    [System.Serializable]
    public class ExclusiveCondition
    {
        public AdditiveConditions[] exclusiveConditions;

        /// <summary>
        /// OR of the groups, stopping at the first group that passes. A null or empty list passes,
        /// and so does any list holding an empty group.
        /// </summary>
        public bool TestCondition()
        {
            if (exclusiveConditions != null && exclusiveConditions.Length > 0)
            {

                foreach (AdditiveConditions condition in exclusiveConditions)
                {
                    if (condition.TestConditions())
                    {
                        return true;
                    }
                }
                return false;
            }
            return true; 
        }

    }


    [Tooltip("Au moins UNE des listes de conditions doit etre remplie pour etre activé")]
    public ExclusiveCondition conditions;

    public BoolEvent conditionnalEvent;
    public UnityEngine.Events.UnityEvent conditionnalEventTrue;
    public UnityEngine.Events.UnityEvent conditionnalEventFalse;
    public bool actOnGameObject = true;
    public bool actOnSelectable = false;

    private void Awake()
    {
        TestCondition();
    }

    /// <summary>
    /// Applies the result in this order: GameObject activation, Selectable interactability,
    /// conditionnalEvent with the result, then the true or false event. actOnSelectable expects a
    /// Selectable on this same GameObject. The events are still invoked after the object has been
    /// deactivated.
    /// </summary>
    public void TestCondition()
    {
        bool result = conditions.TestCondition();

        if (this.actOnGameObject)
        {
            gameObject.SetActive(result);
        }
        if (this.actOnSelectable)
        {
            gameObject.GetComponent<UnityEngine.UI.Selectable>().interactable=result;
        }

        conditionnalEvent.Invoke(result);

        if (result)
        {
            conditionnalEventTrue.Invoke();
        }
        else
        {
            conditionnalEventFalse.Invoke();
        }
    }

}
