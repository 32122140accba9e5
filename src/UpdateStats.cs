/*
 * Writes each listed action's saved counter into its paired Text, using the action's id as the
 * counter key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateStats : MonoBehaviour
{
    [System.Serializable]
    public class StatsTexts{
        public Text text;
        public ActionData data;
    }
    public List<StatsTexts> statsTexts = new List<StatsTexts>();

    public void UpdateStatsTexts(){
        foreach (StatsTexts item in statsTexts)
        {
            // Defaults to "0", so an action with no counter entry shows zero instead of a stale
            // value.
            item.text.text = "0";
            if(SaveDataManager.instance.globalSaveDatas.counters.ContainsKey(item.data.id)){
                item.text.text = SaveDataManager.instance.globalSaveDatas.counters[item.data.id].ToString();
            }
        }
    }
}
