/*
 * Fills a Text with the localized string for key from TextManager, wrapped in prefix and suffix
 * and optionally upper-cased, lower-cased or stripped of diacritics. Awake fills the text and
 * registers with TextManager.INSTANCE, which must already exist, so later language loads can
 * refresh it. init stores the TextManager load counter seen at the last update, and OnEnable
 * refreshes only when that counter has changed since.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextReplacer : MonoBehaviour
{
    private Text uGuiText;
    public string key;
    public string value;

    public string displayText;
    public string prefix;
    public string suffix;
    public bool toUpper;
    public bool toLower;
    public bool removeDiacritics;
    
    public bool replace = true;
    public int textAssetIndex;
    int init;


    private void OnEnable()
    {
        if(replace)
        {
            if (TextManager.GetInit() != this.init)
            {
                UpdateText();
            }
        }
    }

    private void Awake()
    {

        
        if (uGuiText == null)
        {
            uGuiText = this.gameObject.GetComponent<Text>();
        }
        if (replace)
        {

            UpdateText();

            TextManager.INSTANCE.StoreNewReplacer(this);
        }

    }

    public void UpdateText(string newKey)
    {
        key = newKey;
        UpdateText();
    }


    public void UpdateText()
    {
        if (uGuiText == null)
        {
            uGuiText = this.gameObject.GetComponent<Text>();
        }     

        if (uGuiText != null)
        {
            // An empty key blanks the text rather than showing the key.
            if(key == "")
            {
                uGuiText.text = "";
            }
            else
            {
                uGuiText.text = GetValue();
            }            
        }
        else
        {

            Debug.LogError("No Text Component Found", this.gameObject);
            return;
        }
        init = TextManager.GetInit();
     
    }

    /// <summary>
    /// Retourne la value appelée by key depuis le dictionnaire de traductin chargé, en prenant prend means: prefix + traduction affiché (modifié en caps, type...) + suffix
    /// </summary>
    /// <returns></returns>
    public  string GetValue()
    {
        string traductionAffiche = TextManager.GetValue(key);
        // Upper-casing runs before lower-casing, so with both flags set the result is lower case.
        // Diacritics are removed after casing, and prefix and suffix are left untouched.
        if (toUpper)
        {
            traductionAffiche = traductionAffiche.ToUpper(); 
        }
        if (toLower)
        {
            traductionAffiche = traductionAffiche.ToLower(); 
        }
        if (removeDiacritics)
        {
            traductionAffiche = TextManager.RemoveDiacritics(traductionAffiche);
        }

        return prefix+ traductionAffiche +suffix;
    }
    /// <summary>
    /// Permet de modifier la key utilisée par la traduction
    /// </summary>
    /// <param name="value"></param>
    public void SetKey(string value)
    {
        // Only stores the key, so the displayed text changes on the next UpdateText, unlike
        // UpdateText(string newKey).
        key = value;
    }



}
