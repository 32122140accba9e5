using System.Collections.Generic;
using System;
using UnityEngine;
using System.Globalization;
using System.Text;

/// <summary>
/// Scene-persistent singleton that holds the key-to-text dictionary for the current language and
/// refreshes every registered TextReplacer after each load.
/// </summary>
public class TextManager : MonoBehaviour
{
    public static TextManager INSTANCE;
    // if systeme language doesn't match available languages
    public int indexLangue;

    public int initialization;
    private List<TextReplacer> textReplacers;

    public bool debug;
    Dictionary<string, string> texts = new Dictionary<string, string>();

    public TextsData dataFile;

    void Awake()
    {
        // Only the first instance survives. A later copy destroys its whole GameObject, not just
        // this component.
        if (INSTANCE != null)
        {
            Destroy(this.gameObject);
            return;
        }
        INSTANCE = this;
        // DontDestroyOnLoad only applies to root objects, so the manager is detached from any
        // parent first.
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
        // Starts at -1 so that the first successful load brings the counter to 0. Each later load
        // increments it, and replacers compare it with their stored value to tell whether they are
        // stale.
        initialization = -1;
        textReplacers = new List<TextReplacer>();
        // The saved preference wins over the inspector default. An out-of-range saved index is
        // replaced in SetLanguage.
        SetLanguage(PlayerPrefs.GetInt("language", indexLangue));
    }

    public void TestStaticInstanceEditor()
    {
        if (INSTANCE != null)
        {
            return;
        }
        INSTANCE = this;
    }

    public void StoreNewReplacer(TextReplacer rt)
    {
        textReplacers.Add(rt);
    }

    public bool IsReplacerStored(TextReplacer rt)
    {
        return textReplacers.Contains(rt);
    }

    public void UpdateAllReplacers()
    {
        if (textReplacers != null)
        {
            textReplacers.RemoveAll(item => item == null);
            for (int i = 0; i < textReplacers.Count; i++)
            {
                textReplacers[i].UpdateText();
            }
        }
    }

    public static void SetLanguage(int index)
    {
        // The requested index is saved before it is checked, so an out-of-range value stays in
        // PlayerPrefs and is replaced again on every start.
        PlayerPrefs.SetInt("language", index);

        if (INSTANCE == null)
        {
            if (!FindInstance())
            {
                return;
            }
        }

        // An out-of-range index falls back to the language already set in indexLangue.
        if (index < 0 || index >= INSTANCE.dataFile.allTexts.languageTexts.Length)
        {
            index = INSTANCE.indexLangue;
        }

        if (INSTANCE != null)
        {
            INSTANCE._SetLanguage(index);
        }
        else
        {
            Debug.LogError("Text manager not instanciated");
        }
    }
    public void _SetLanguage(int index)
    {
        this.indexLangue = index;
        LoadDictionnary();
    }

    /// <summary>
    /// SetLanguage appeler par les UI, similaire a SetLangage, trouve l'instance et fais appel a INSTANCE._SetLanguage avec le index passé en parametre
    /// </summary>
    /// <param name="index"></param>
    public void SetLanguageFromUI(int index)
    {
        SetLanguage(index);
    }

    /// <summary>
    /// Charge le dictionnaire de texte de la langue en cours
    /// </summary>
    [ContextMenu("LoadDictionnary")]
    public bool LoadDictionnary()
    {
        // keys and languageTexts[indexLangue].values are paired by position, so values needs at
        // least as many entries as keys. Dictionary.Add throws on a duplicate key. indexLangue
        // itself is not range-checked here.
        if (dataFile != null && dataFile.allTexts != null && dataFile.allTexts.languageTexts != null && dataFile.allTexts.languageTexts.Length > 0)
        {
            // A fresh dictionary ensures no entry from the previous language lingers.
            texts = new Dictionary<string, string>();
            for (int i = 0; i < dataFile.allTexts.keys.Count; i++)
            {
                texts.Add(dataFile.allTexts.keys[i], dataFile.allTexts.languageTexts[indexLangue].values[i]);
            }
            // The counter is bumped before replacers update, so the init each replacer records
            // matches this load.
            initialization++;
            UpdateAllReplacers();
            Debug.Log("Texts Loaded, " + texts.Count + " entries loaded");
            return true;
        }
        return false;
    }

    static public int GetInit()
    {
        if (INSTANCE != null)
        {
            return INSTANCE.initialization;
        }
        else
        {
            Debug.LogError("Text manager not instanciated");
            return -1;
        }
    }
    /// <summary>
    /// Verifie si une key existe dans le dictionnaire de texte loadé.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    static public bool KeyExists(string key)
    {
        if (INSTANCE != null)
        {
            return INSTANCE._KeyExists(key);
        }
        else
        {
            if (!FindInstance())
            {
                return false;
            }
            return INSTANCE._KeyExists(key);
        }
    }

    public bool _KeyExists(string key)
    {
        // A null dictionary triggers one load attempt. The check is repeated only if that load
        // succeeds.
        if (texts == null)
        {
            Debug.LogError("Dictionnary null. was it instanciated?");
            if (LoadDictionnary())
            {
                return this._KeyExists(key);
            }
            return false;
        }

        return texts.ContainsKey(key);
    }
    /// <summary>
    /// Retourne la value associé a une key du fichier de texte chargé
    /// </summary>
    /// <param name="key"></param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key ex: "[HEALTH] = uneVieInexistanteDeLaRaceEntiere"</returns>
    static public string GetValue(string key)
    {
        if (INSTANCE != null)
        {
            return INSTANCE._GetValue(key);
        }
        else
        {
            Debug.LogError("Text manager not instanciated");
            return key;
        }
    }
    /// <summary>
    /// Retourne la value associé a une key du fichier de texte chargé , in teplace les tous les args dans la key des args envoyer apres.
    /// </summary>
    /// <param name="key"></param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key ex: "[HEALTH] = uneVieInexistanteDeLaRaceEntiere"</returns>
    /// <returns>String sample : "Health = {0} /{1}" where {0} is replaced by args[0] and {1} by args[1] and so one.</returns>
    static public string GetValue(string key, params object[] args)
    {
        // A missing key comes back unchanged and is then used as the format string. Unbalanced
        // braces in either the value or the key make string.Format throw FormatException.
        return string.Format(GetValue(key), args);
    }

    /// <summary>
    /// Retourne la value associé a une key du fichier de texte chargé , in teplace les 3 args dans la key des args envoyer apres.
    /// </summary>
    /// <param name="key"></param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key ex: "[HEALTH] = uneVieInexistanteDeLaRaceEntiere"</returns>
    /// <returns>String sample : "Health = {0} /{1}" where {0} is replaced by arg0 </returns>
    static public string GetValue(string key, object arg0, object arg1, object arg2)
    {
        return string.Format(GetValue(key), arg0, arg1, arg2);
    }
    /// <summary>
    /// Retourne la value associé a une key du fichier de texte chargé , in teplace les 2 args dans la key des args envoyer apres.
    /// </summary>
    /// <param name="key"></param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key ex: "[HEALTH] = uneVieInexistanteDeLaRaceEntiere"</returns>
    /// <returns></returns>
    static public string GetValue(string key, object arg0, object arg1)
    {
        return string.Format(GetValue(key), arg0, arg1);
    }
    /// <summary>
    /// Retourne la value associé a une key du fichier de texte chargé , in teplace le premier arg dans la key par l'arg envoyer après.
    /// </summary>
    /// <param name="key"></param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key ex: "[HEALTH] = uneVieInexistanteDeLaRaceEntiere"</returns>
    /// <returns></returns>
    static public string GetValue(string key, object arg0)
    {
        string val = string.Format(GetValue(key), arg0);
        // The result equals the key when the lookup fell back to the key and the key held no
        // placeholder. That case is logged rather than thrown.
        if (string.Equals(key, val))
        {
            Debug.LogError("Key: " + key + " not compatible with arguments");
        }
        return val;
    }


    /// <summary>
    /// Verifie l'existance d'une clé dans le dictionnaire de texte chargé. retourn la value associée a cette clé
    /// Retourne la key passée si la key n'existe pas.
    /// </summary>
    /// <param name="key">La key associée au texte a recuperer</param>
    /// <returns> la value associée à une clé. Si la key n'existe pas retourne la key</returns>
    public string _GetValue(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return "";
        }
        string value = "";
        // An empty dictionary is treated as not loaded, and one load is tried before the lookup.
        if (texts == null || texts.Count == 0)
        {
            Debug.LogError("Dictionnary null. was it instanciated?");
            // A data file without keys loads an empty dictionary again, so no second try.
            if (LoadDictionnary() && texts.Count > 0)
            {
                return this._GetValue(key);
            }
            return key;
        }

        if (texts.ContainsKey(key))
        {
            try
            {
                texts.TryGetValue(key, out value);

            }
            catch
            {
                Debug.LogError("key :" + key + " has no value associated on language " + dataFile.allTexts.languageTexts[indexLangue].languageName + "\nDictionnary size: " + texts.Count);
            }
            // An empty translation falls back to the key, so a missing value shows up as its key
            // instead of blank text.
            if (string.IsNullOrEmpty(value))
            {
                return key;
            }
            return value;
        }
        return key;
    }

    /// <summary>
    /// Cherche l'instance de text manager dans la scenes. Return true si il la trouve..
    /// </summary>
    /// <returns></returns>
    public static bool FindInstance()
    {
        //on cherche un objet nommé TextManager dans la scene
        GameObject objTrouve;
        // The search matches the exact GameObject name "TextManager". A renamed manager object is
        // not found.
        objTrouve = GameObject.Find("TextManager");
        if (objTrouve != null)
        {
            //on recupere le script TextManager
            TextManager scriptTrouve = objTrouve.GetComponent<TextManager>();
            if (scriptTrouve != null)
            {
                INSTANCE = scriptTrouve;
                return true;
            }
        }
        return false;
    }

    //TOOLS
    public static string RemoveDiacritics(string text)
    {
        // FormD splits an accented letter into its base letter plus combining marks. Dropping the
        // NonSpacingMark characters keeps only the base, and FormC recomposes what remains, e.g.
        // "é" becomes "e".
        var normalizedString = text.Normalize(NormalizationForm.FormD);
        var stringBuilder = new StringBuilder();

        foreach (var c in normalizedString)
        {
            var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
            if (unicodeCategory != UnicodeCategory.NonSpacingMark)
            {
                stringBuilder.Append(c);
            }
        }

        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }
}
