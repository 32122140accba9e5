using UnityEngine;

/// <summary>
/// Holds the scene's loading panel, shown while a scene or a screen loads.
/// </summary>
public class LoadingScreenManager : MonoBehaviour
{
    public static LoadingScreenManager instance;

    public GameObject loadingPanel;

    void Awake()
    {
        instance = this;
    }

    public static void DisplayPanel(bool display)
    {
        if (instance != null)
            instance.loadingPanel.SetActive(display);
    }
}
