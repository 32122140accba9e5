/*
 * At start, sets this GameObject active or inactive according to the entry matching the running
 * platform; platforms with no entry leave it unchanged.
 */
using System;
using UnityEngine;
using Sirenix.Serialization;

public class PlatformDisEnabler : MonoBehaviour
{
    public EnablerOnPlatform[] platforms;

    private void Start()
    {
        // If several entries name the same platform, the last one wins.
        foreach(EnablerOnPlatform e in platforms)
        {
            if(Application.platform == e.platform)
            {
                gameObject.SetActive(e.enable);
            }
        }
    }

    [Serializable]
    public class EnablerOnPlatform
    {
        public RuntimePlatform platform;
        public bool enable;
    }
}
