/*
 * Lets UnityEvents record player actions: each method forwards its ActionData to PlayerManager or
 * SaveDataManager. onAwake lets scene setup run when the object wakes.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class PlayerSetItemController : MonoBehaviour
{
    public int index;

	public UnityEvent onAwake;

	private void Awake()
	{
		onAwake.Invoke();
	}

    /// <summary>
    /// SetActionCounter passes this stored index, so SetIndex must run before it whenever the value
    /// changes.
    /// </summary>
    public void SetIndex(int value)
    {
        index = value;
    }

    public void AddActionDone(ActionData newActionDone)
    {        
        PlayerManager.AddActionDone(newActionDone);
    }

    public void AddDailyActionDone(ActionData newActionDone)
    {
        PlayerManager.AddDailyActionDone(newActionDone);
    }

    public void IncreaseActionCounter(ActionData newActionDone)
    {
        PlayerManager.AddActionCounter(newActionDone);
    }
    public void SetActionCounter(ActionData newActionDone)
    {
        PlayerManager.SetActionCounter(newActionDone, index);
    }
    public void IncreaseGlobalActionCounter(ActionData newActionDone)
    {
         SaveDataManager.instance.IncreaseGlobalCounter(newActionDone);
    }
}
