using UnityEngine;

public class ThrombopolisChapter3_1BoutonController : MonoBehaviour
{
    [SerializeField]
    Color selectedColor;


    [SerializeField]
    Color repColor;

    /// <summary>
    /// When up, shows `selectedColor`; otherwise opaque white.
    /// </summary>
    public void ChangeColor(bool up)
    {
        if (up)
            GetComponent<UnityEngine.UI.Image>().color = selectedColor;
        else
            GetComponent<UnityEngine.UI.Image>().color = new Color(255,255,255,255);
    }

    public void SetRepColor()
    {
        GetComponent<UnityEngine.UI.Image>().color = repColor;
    }
}
