using UnityEngine;

/// <summary>
/// The text panel of one organ of the ImmunopolisChapter1_3 carousel, shown while that organ is in
/// the centre.
/// </summary>
public class Organs1_3 : MonoBehaviour
{
    public GameObject textPanel;

    public void MetroOn()
    {
        textPanel.SetActive(true);
    }

    public void MetroOff()
    {
        textPanel.SetActive(false);
    }
}
