using System;
using UnityEngine;

/// <summary>
/// The in-game menu; each screen says whether its control panel shows.
/// </summary>
public class PlayerInGameMenu : MonoBehaviour
{
    public static PlayerInGameMenu instance;

    // Raised with true when the control panel shows, false when it hides.
    public static event Action<bool> onControlPanelSwitch;

    public GameObject controlPanel;

    void Awake()
    {
        instance = this;
    }

    public void DisplayControlPanel(bool display)
    {
        controlPanel.SetActive(display);

        if (onControlPanelSwitch != null)
            onControlPanelSwitch(display);
    }
}
