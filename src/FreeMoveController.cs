/*
 * Makes the arrow controls non-interactive while the player's control panel is shown, following
 * PlayerInGameMenu's switch event from Start until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FreeMoveController : MonoBehaviour
{

    public GameScreenController controller;

    public CanvasGroup arrowsCanvasGroup;

    public GameObject arrowPrefab;
    public Transform arrowContainer;
    public TextDisplayController displayController;
    
    private void Start() 
    {
        PlayerInGameMenu.onControlPanelSwitch += SwitchArrows;
        // The screen's OnEnable has already shown or hidden the panel.
        if (PlayerInGameMenu.instance != null)
            SwitchArrows(PlayerInGameMenu.instance.controlPanel.activeSelf);
    }
    
    private void OnDestroy() 
    {
        // Unsubscribing keeps the static event from calling into a destroyed object.
        PlayerInGameMenu.onControlPanelSwitch -= SwitchArrows;
    }
    
    /// <summary>
    /// A value of true means the panel is shown, so the arrows stop taking input.
    /// </summary>
    private void SwitchArrows(bool value)
    {
        arrowsCanvasGroup.interactable = !value;
    }    
}
