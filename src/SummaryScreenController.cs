using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class SummaryScreenController : MonoBehaviour
{
    //les infos à relier dans l'editeur
    [FoldoutGroup("structure")]
    public Button button;
    [FoldoutGroup("structure")]
    public Text screenTitle;
    //les donnees du screen
    public ScreenSummaryController.Screen screen;

    /// <summary>
    /// Sets a default state. If PlayerManager does not exist yet, only alwaysEnabled screens open.
    /// The chapter's Start later overrides this through SetInteractable.
    /// </summary>
    void Awake()
    {
        screenTitle.text = TextManager.GetValue(screen.title);
        //par défaut, on désactive le lancement du screen à moins que
        //soit il ne faut pas decompter les screens à faire,
        //soit le screen a déja été effectué
        if (screen.alwaysEnabled || 
            (!screen.alwaysEnabled && PlayerManager.instance && screen.screenReference != null && PlayerManager.instance.IsScreenWatched(screen.screenReference.AssetGUID)))
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
    }

    public void SetInteractable(bool value)
    {
        button.interactable = value;
    }

    /// <summary>
    /// Keeps the given Screen object itself, not a copy.
    /// </summary>
    internal void Set(ScreenSummaryController.Screen screen)
    {
        this.screen = screen;
        Set();
    }

    [Button]
    public void Set()
    {
        screenTitle.text = TextManager.GetValue(screen.title);
    }

    //appelé par le button, charge le screen correspondant à la donnée
    public void LoadScreen()
    {
        if (screen.screenReference != null)
            GameScreensManager.instance.LoadScreen(screen.screenReference);
        else
            Debug.LogError("Error, no screen reference");
    }
}
