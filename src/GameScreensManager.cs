using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows one game screen at a time under this transform, each instantiated from its addressable
/// reference, and starts on the saved screen or on firstScreenReference.
/// </summary>
public class GameScreensManager : MonoBehaviour
{
    public static GameScreensManager instance;

    // The screen shown before the current one; null while the first screen is shown.
    public static AssetReferenceGameObject previousScreenLoadedReference;

    public AssetReferenceGameObject firstScreenReference;

    AssetReferenceGameObject currentScreenReference;
    GameScreenController currentScreen;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A save is handed out only once by GetCurrentSaveInfos; a new game's save has no screen yet.
    /// </summary>
    void Start()
    {
        string savedScreenID = SaveDataManager.instance != null ? SaveDataManager.instance.GetCurrentSaveInfos().screenID : null;

        if (string.IsNullOrEmpty(savedScreenID))
            LoadScreen(firstScreenReference);
        else
            LoadScreen(new AssetReferenceGameObject(savedScreenID));
    }

    /// <summary>
    /// An unset reference (empty GUID, as the inspector leaves it) loads nothing. The loading panel
    /// stays until the new screen calls ScreenLoaded from Loaded.
    /// </summary>
    public void LoadScreen(AssetReferenceGameObject reference)
    {
        if (reference == null || string.IsNullOrEmpty(reference.AssetGUID))
            return;

        LoadingScreenManager.DisplayPanel(true);

        // Set before the new screen exists, as its OnEnable and conditions read it.
        previousScreenLoadedReference = currentScreenReference;
        currentScreenReference = reference;

        GameObject screen = reference.InstantiateAsync(transform).WaitForCompletion();

        if (currentScreen != null && !currentScreen.SetFadeOutToDestruction())
        {
            currentScreen.Destroy();
        }

        currentScreen = screen.GetComponent<GameScreenController>();
        currentScreen.Loaded();
    }

    public void ScreenLoaded()
    {
        LoadingScreenManager.DisplayPanel(false);
    }

    public void AutoSave()
    {
        SaveDataManager.instance.StartSaveData();
    }

    public string GetScreenId()
    {
        return currentScreenReference.AssetGUID;
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
