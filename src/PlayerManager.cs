/*
 * Holds the player's progress in one object that survives scene loads: action ids done overall and
 * today, per-action counters, answers keyed by questionnaire id, watched screen ids and a
 * subtitles flag. The static helpers reach this state through the shared instance and do nothing,
 * or return false or -1, when no instance exists. Load replaces all of it from a deserialized
 * save, and SaveDataManager.StartSaveData reads the same fields back out to write them.
 */
using System.Collections.Generic;
using System;
using System.Timers;
using Sirenix.OdinInspector;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so every static helper works on
    /// this one object.
    /// </summary>
    public static PlayerManager instance;
    
    public List<int> actionsMade = new List<int>();
    public Dictionary<int, int> counters = new Dictionary<int, int>();
    public Dictionary<string, float> playerAnswers = new Dictionary<string, float>();
    public List<int> dailyActionsMade = new List<int>();
    public List<string> screensWatched = new List<string>();
    public bool subsEnabled = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            
            // Detaching from any parent is needed because DontDestroyOnLoad only applies to root
            // objects.
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Builds new collections rather than keeping the save's arrays, so later edits here do not
    /// change the save object; the arrays must be non-null, since the List constructor throws on
    /// null.
    /// </summary>
    public void Load(SaveDataManager.UserSaveDatas saveData)
    {
        actionsMade = new List<int>(saveData.actionsMade);
        dailyActionsMade = new List<int>(saveData.dailyActionsMade);
        screensWatched = new List<string>(saveData.screenWatched);
        subsEnabled = saveData.subsEnabled;

        playerAnswers = new Dictionary<string, float>();

        foreach(KeyValuePair<string, float> q in saveData.playerAnswers)
        {
            playerAnswers.Add(q.Key, q.Value);
        }

        counters = new Dictionary<int, int>();
        
        foreach(KeyValuePair<int, int> q in saveData.counters)
        {
            counters.Add(q.Key, q.Value);
        }
    }

    

    internal static bool IsActionDone(ActionData actionToHave)
    {
        if (instance && actionToHave)
            return instance.actionsMade.Contains(actionToHave.id);
        else return false;
    }
    
    internal static void AddActionDone(ActionData actionToAdd)
    {
        // The Contains check keeps each id at most once, so the list behaves as a set.
        if (instance && actionToAdd && IsActionDone(actionToAdd) == false)
            instance.actionsMade.Add(actionToAdd.id);
    }
    
    internal static bool IsDailyActionDone(ActionData actionToHave)
    {
        if (instance && actionToHave)
            return instance.dailyActionsMade.Contains(actionToHave.id);
        else return false;
    }
    
    internal static void AddDailyActionDone(ActionData actionToAdd)
    {
        if (instance && actionToAdd != null && IsDailyActionDone(actionToAdd) == false)
            instance.dailyActionsMade.Add(actionToAdd.id);
    }
    
    /// <summary>
    /// Empties only the daily list; actionsMade and the counters stay.
    /// </summary>
    internal static void ClearDailyActions()
    {
        if (instance)
            instance.dailyActionsMade.Clear();
    }
    
    internal static void AddActionCounter(ActionData actionToAdd)
    {
        if (instance && actionToAdd)
        {
            // A first call stores 0 and each later call adds 1, so three calls leave the counter
            // at 2.
            if (instance.counters.ContainsKey(actionToAdd.id) == false)
                instance.counters.Add(actionToAdd.id, 0);
            else
                instance.counters[actionToAdd.id]++;
        }
    }
    
    internal static void SetActionCounter(ActionData actionToAdd, int value)
    {
        if (instance && actionToAdd)
        {
            if (instance.counters.ContainsKey(actionToAdd.id) == false)
                instance.counters.Add(actionToAdd.id, value);
            else
                instance.counters[actionToAdd.id] = value;
        }
    }
    
    /// <summary>
    /// Returns -1 when there is no instance, no action or no counter yet, which callers can tell
    /// apart from a stored 0.
    /// </summary>
    internal static int GetActionCounter(ActionData actionToAdd)
    {
        if (instance && actionToAdd && instance.counters.ContainsKey(actionToAdd.id))
            return instance.counters[actionToAdd.id];
        else
            return -1;
    }

    /// <summary>
    /// Overwrites any earlier answer for the same id, so only the latest result is kept.
    /// </summary>
    public static void SetPlayerAnswer(string questionnaryID, float result)
    {
        if (instance)
        {
            if (instance.playerAnswers.ContainsKey(questionnaryID))
                instance.playerAnswers[questionnaryID] = result;
            else
                instance.playerAnswers.Add(questionnaryID, result);
        }
    }
    
    #region Screens

    /// <summary>
    /// Instance method, unlike the helpers above, so callers need PlayerManager.instance
    /// themselves.
    /// </summary>
    public void MarkScreenAsWatched(string screenID)
    {
        if(!screensWatched.Contains(screenID))
            screensWatched.Add(screenID);
    }
    
    public bool IsScreenWatched(string screenID)
    {
        return screensWatched.Contains(screenID);
    }

    #endregion

}
