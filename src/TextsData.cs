using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every text of the game: the keys, and per language the values paired with the keys by position.
/// </summary>
[CreateAssetMenu(fileName = "TextsData", menuName = "Audace/Texts File", order = 2)]
public class TextsData : ScriptableObject
{
    [Serializable]
    public class LanguageTexts
    {
        public string languageName;
        public List<string> values = new List<string>();
    }

    [Serializable]
    public class AllTexts
    {
        public List<string> keys = new List<string>();
        public LanguageTexts[] languageTexts = new LanguageTexts[0];
    }

    public AllTexts allTexts = new AllTexts();
}
