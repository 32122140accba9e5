/*
 * Keeps the object active at Start only when Application.platform is listed in displayOnType; an
 * empty list hides it everywhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceConditionalDisplay : MonoBehaviour
{
    public List<RuntimePlatform> displayOnType = new List<RuntimePlatform>();

    void Start()
    {
        if(displayOnType.Contains(Application.platform))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
