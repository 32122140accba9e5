/*
 * Recolors the Image on the same object: selectedColor when up, a fixed color otherwise, and
 * repColor through SetRepColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrombopolisChapter3_1BoutonController : MonoBehaviour
{
    [SerializeField]
    Color selectedColor;


    [SerializeField]
    Color repColor;

    public void ChangeColor(bool up)
    {
        if (up)
            GetComponent<Image>().color = selectedColor;
        else
            GetComponent<Image>().color = new Color(255,255,255,255);
    }

    public void SetRepColor()
    {
        GetComponent<Image>().color = repColor;
    }
}
