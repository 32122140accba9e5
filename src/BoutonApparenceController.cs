/*
 * Scales the object up by 20% on x and y when up is true, and back to normal size otherwise.
 */
using UnityEngine;

public class BoutonApparenceController : MonoBehaviour
{
    public void ChangeScale(bool up)
    {
        if (up)
            transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        else
            transform.localScale = Vector3.one;
    }
}
