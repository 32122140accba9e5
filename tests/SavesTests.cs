/*
 * Covers the save system: PlayerManager's progress records, SaveDataManager's files in a fresh
 * persistentDataPath, and how New Game and Continue lead into the InGame scene. Managers builds
 * the menu's two managers, and Restart resets the engine over the same folder. Screen registers
 * screen prefabs with Addressables, and BuildGame, hooked to sceneLoaded, supplies the game
 * scene's loading panel and screen manager. Save files are read and seeded directly with
 * BinaryFormatter, and private PlayerManager statics are reached by reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SavesTests : TestWorld
{
    private static string SavePath => Path.Combine(Application.persistentDataPath, "SavesInfos.asf");

    private static object Player(string method, params object[] args)
    {
        // Calls a private static PlayerManager method by name with a null target and returns its
        // boxed result, e.g. -1 from GetActionCounter; a wrong name makes GetMethod return null
        // and Invoke throw.
        return typeof(PlayerManager).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
    }

    private static ActionData Action(int id)
    {
        var action = ScriptableObject.CreateInstance<ActionData>();
        action.id = id;
        return action;
    }

    private static GameObject Hidden(string name)
    {
        // Starts inactive so a test can tell whether the code under test showed it.
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The main menu's kept managers.
    private static SaveDataManager Managers(bool loadAtStart = false)
    {
        // Play first, so both managers start when activated; initialized is static, so it is
        // cleared by hand.
        Engine.Play();
        SaveDataManager.initialized = false;
        var saves = Make<SaveDataManager>();
        saves.loadSaveDataAtStart = loadAtStart;
        Activate(saves);
        Activate(Make<PlayerManager>());
        return saves;
    }

    // The game restarted over the same save folder.
    private static SaveDataManager Restart()
    {
        // Engine.Reset loses the data path, so it is put back, and userconfigData is cleared so
        // the settings must come back from disk.
        string path = Application.persistentDataPath;
        Engine.Reset();
        Application.persistentDataPath = path;
        SaveDataManager.userconfigData = null;
        return Managers();
    }

    private static GameObject Loading()
    {
        var loading = Make<LoadingScreenManager>();
        loading.loadingPanel = Hidden("Panel");
        return Activate(loading).loadingPanel;
    }

    // A screen prefab registered under its GUID, wired as in the inspector.
    private static void Screen(string guid, string id, string next)
    {
        var screen = Make<GameScreenController>(guid);
        var group = screen.gameObject.AddComponent<CanvasGroup>();
        var button = Make<Button>("Button", screen);
        // The private inspector fields are set by reflection: one CanvasGroup serves both groups
        // and one button serves both Previous and Next.
        foreach (var (field, value) in new (string, object)[] { ("screenGroup", group), ("navigationGroup", group), ("previousScreenBtn", button), ("nextScreenBtn", button) })
            typeof(GameScreenController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, value);
        screen.screenID = id;
        // An empty reference on the second screen leaves it with no next screen.
        screen.nextScreenToLoadReference = new AssetReferenceGameObject(next);
        // Registering under the GUID lets an AssetReferenceGameObject with that key resolve to
        // this prefab.
        Addressables.Register(guid, screen.gameObject);
        screen.gameObject.SetActive(true);
    }

    // The host builds "InGame": its loading panel and the screens' manager.
    private static void BuildGame(Scene scene, LoadSceneMode mode)
    {
        Loading();
        Screen("first", "s1", "second");
        Screen("second", "s2", "");
        var manager = Make<GameScreensManager>();
        // The manager opens the screen registered as first.
        manager.firstScreenReference = new AssetReferenceGameObject("first");
        Activate(manager);
    }

    private static SaveDataManager.UserSaveDatas Read()
    {
        using (var file = File.OpenRead(SavePath))
            return (SaveDataManager.UserSaveDatas)new BinaryFormatter().Deserialize(file);
    }

    private static void Write(object data)
    {
        using (var file = File.Create(SavePath))
            new BinaryFormatter().Serialize(file, data);
    }

    [Fact]
    public void PlayerProgress_RecordsActionsCountersAnswersScreensAndSurvivesSceneLoads()
    {
        Engine.Play();
        // The player starts under a parent; the test later checks that it ends up at the root.
        var player = Activate(Make<PlayerManager>("Player", new GameObject("Managers").transform));
        ActionData done = Action(1), counted = Action(2);
        var items = Make<PlayerSetItemController>();
        items.onAwake.AddListener(() => items.AddActionDone(done));
        Activate(items);
        items.AddActionDone(done);
        items.AddDailyActionDone(done);
        items.AddDailyActionDone(done);
        Assert.Equal(new[] { 1 }, player.actionsMade);
        Assert.Equal(new[] { 1 }, player.dailyActionsMade);
        Player("ClearDailyActions");
        Assert.Empty(player.dailyActionsMade);

        // An unknown counter reads -1, the first increase makes it 0, and two more make it 2.
        Assert.Equal(-1, Player("GetActionCounter", counted));
        items.IncreaseActionCounter(counted);
        Assert.Equal(0, Player("GetActionCounter", counted));
        items.IncreaseActionCounter(counted);
        items.IncreaseActionCounter(counted);
        Assert.Equal(2, Player("GetActionCounter", counted));
        items.SetIndex(7);
        // SetActionCounter writes the index set just before, 7.
        items.SetActionCounter(counted);
        Assert.Equal(7, Player("GetActionCounter", counted));

        PlayerManager.SetPlayerAnswer("quiz", 0.5f);
        // A second answer under the same key replaces the first, leaving one entry of 1.
        PlayerManager.SetPlayerAnswer("quiz", 1f);
        Assert.Equal(1f, player.playerAnswers.Single(a => a.Key == "quiz").Value);
        player.MarkScreenAsWatched("s1");
        player.MarkScreenAsWatched("s1");
        Assert.Equal(new[] { "s1" }, player.screensWatched);

        PlayerManager copy = null;
        // A PlayerManager built in the loaded scene must not survive: copy compares equal to null
        // once Unity destroys it, and the first player stays the instance.
        SceneManager.sceneLoaded += (s, m) => copy = Activate(Make<PlayerManager>());
        SceneManager.LoadScene("InGame");
        Engine.Step(0.1f);
        Assert.True(copy == null);
        Assert.Same(player, PlayerManager.instance);
        Assert.True(player != null && player.transform.parent == null);
        Assert.Equal(new[] { 1 }, player.actionsMade);
    }

    [Fact]
    public void NewGame_WritesAnEmptySaveAndOpensTheSceneOnItsFirstScreen()
    {
        var saves = Managers();
        var menuPanel = Loading();
        // An action recorded before New Game, which the new save must clear.
        Player("AddActionDone", Action(1));
        bool panelShown = false;
        // Captures the menu's loading panel at load time, to show it was up during the load.
        SceneManager.sceneLoaded += (s, m) => panelShown = menuPanel.activeSelf;
        SceneManager.sceneLoaded += BuildGame;

        Assert.True(saves.CreateSaveData("InGame"));
        Engine.Step(0.1f);

        Assert.Equal("InGame", Read().sceneName);
        Assert.Empty(PlayerManager.instance.actionsMade);
        Assert.True(panelShown && SaveDataManager.initialized);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        // GetScreenId gives the screen's reference key, first, not its screenID s1.
        Assert.Equal("first", GameScreensManager.instance.GetScreenId());
        Assert.False(LoadingScreenManager.instance.loadingPanel.activeSelf);
    }

    [Fact]
    public void Save_WritesProgressScreenAndSceneOrShowsTheErrorPanel()
    {
        Managers();
        SceneManager.sceneLoaded += BuildGame;
        SceneManager.LoadScene("InGame");
        Engine.Step(0.1f);
        var menu = Make<UIMenuManager>();
        menu.saveDone = Hidden("Done");
        menu.saveError = Hidden("Error");
        var items = Activate(Make<PlayerSetItemController>());

        // After moving on, the file holds first as the screen and s1 as watched.
        GameScreenController.currentScreen.LoadNextScreen();
        Assert.Equal("first", Read().screenID);
        Assert.Equal(new[] { "s1" }, Read().screenWatched);

        items.AddActionDone(Action(4));
        items.IncreaseActionCounter(Action(5));
        PlayerManager.SetPlayerAnswer("quiz", 0.5f);
        // The explicit save records the current screen, second, together with the progress since;
        // one increase on a new counter stores 0.
        Activate(menu).StartSaveGame();
        var save = Read();
        Assert.True(menu.saveDone.activeSelf);
        Assert.Equal("second", save.screenID);
        Assert.Equal("InGame", save.sceneName);
        Assert.Equal(new[] { 4 }, save.actionsMade);
        Assert.Equal(0, save.counters[5]);
        Assert.Equal(0.5f, save.playerAnswers["quiz"]);

        // With no screen manager the save fails, the error panel shows, and the file keeps second.
        GameScreensManager.instance = null;
        menu.StartSaveGame();
        Assert.True(menu.saveError.activeSelf);
        Assert.Equal("second", Read().screenID);
    }

    [Fact]
    public void Continue_RestoresProgressAndResumesOnTheSavedScreenOnce()
    {
        // A seeded save whose counters and answers dictionaries already exist, so Add works
        // without creating them.
        var save = new SaveDataManager.UserSaveDatas { screenID = "second", actionsMade = new[] { 3 }, dailyActionsMade = new int[0], screenWatched = new[] { "s2" }, subsEnabled = false };
        save.counters.Add(3, 2);
        save.playerAnswers.Add("quiz", 0.5f);
        Write(save);
        var saves = Managers(true);
        // The file is deleted as the scene loads, so any file read afterwards was written by the
        // game.
        SceneManager.sceneLoaded += (s, m) => File.Delete(SavePath);
        SceneManager.sceneLoaded += BuildGame;
        Steps(2);

        // The resumed screen was watched, so it autosaved itself as it enabled.
        Assert.Equal("second", Read().screenID);

        var player = PlayerManager.instance;
        Assert.Equal(new[] { 3 }, player.actionsMade);
        Assert.Equal(new[] { "s2" }, player.screensWatched);
        Assert.Equal(2, player.counters[3]);
        Assert.Equal(0.5f, player.playerAnswers["quiz"]);
        Assert.False(player.subsEnabled);
        Assert.Equal("second", GameScreensManager.instance.GetScreenId());
        // After resuming, the manager's current save info no longer holds a screen id.
        Assert.Null(saves.GetCurrentSaveInfos().screenID);
    }

    [Fact]
    public void Continue_RefusesASaveHoldingAnUnexpectedType()
    {
        // A file of another serialized type, whose languageName matches the scene name.
        Write(new TextsData.LanguageTexts { languageName = "InGame" });
        Managers(true);
        Player("AddActionDone", Action(1));
        Engine.Step(0.1f);

        // The load throws SerializationException, which is cleared so Dispose passes; the action
        // stays and no scene becomes active.
        Assert.IsType<SerializationException>(Assert.Single(Engine.Exceptions));
        Engine.Exceptions.Clear();
        Assert.Equal(new[] { 1 }, PlayerManager.instance.actionsMade);
        Assert.Equal("", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SaveFiles_AreCreatedKeptResetErasedAndTheSettingsSurviveARestart()
    {
        var saves = Managers();
        // Creates the three files of the fresh folder.
        saves.TestSaveDatasExistence();
        Assert.All(new[] { "SavesInfos.asf", "config.asf", "GlobalInfos.asf" }, f => Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, f))));
        SaveDataManager.userconfigData = new SaveDataManager.UserConfigData { musicVolume = 0.2f, voiceVolume = 0.3f, effectsVolume = 0.4f, language = 1 };
        SaveDataManager.SaveConfig();
        saves.IncreaseGlobalCounter(Action(1));
        Write(new SaveDataManager.UserSaveDatas { screenID = "second" });
        // A second check keeps the existing save, which the restart reads back as second.
        saves.TestSaveDatasExistence();

        saves = Restart();
        saves.LoadBaseSaveDatas();
        Assert.Equal("second", saves.currentSaveDatas.screenID);
        Assert.Equal(1, SaveDataManager.userconfigData.language);

        // Forcing a reset makes an empty save and clears the global counters.
        saves.forceResetOfSaveData = true;
        saves.TestSaveDatasExistence();
        saves.LoadBaseSaveDatas();
        Assert.Null(saves.currentSaveDatas.screenID);
        Assert.Empty(saves.globalSaveDatas.counters);

        // Erasing slot 0 removes only the save file; the config and global files stay.
        saves.EraseSaveData(0);
        Assert.False(File.Exists(SavePath));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "config.asf")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GlobalInfos.asf")));
    }

    [Fact]
    public void GlobalStatistics_CountAcrossRestartsAndShowZeroWhereNone()
    {
        var saves = Managers();
        ActionData first = Action(1), second = Action(2);
        saves.TestSaveDatasExistence();
        var items = Activate(Make<PlayerSetItemController>());
        items.IncreaseGlobalActionCounter(first);
        items.IncreaseGlobalActionCounter(first);
        // Action 1 is counted twice through the item controller and action 2 once directly.
        saves.IncreaseGlobalCounter(second);

        saves = Restart();
        saves.LoadBaseSaveDatas();
        var stats = Make<UpdateStats>();
        foreach (var data in new[] { first, second, Action(3) })
            stats.statsTexts.Add(new UpdateStats.StatsTexts { text = Make<Text>("Stat", stats), data = data });
        Activate(stats).UpdateStatsTexts();
        // After the restart the counts come from GlobalInfos.asf; action 3 was never counted and
        // shows 0.
        Assert.Equal(new[] { "2", "1", "0" }, stats.statsTexts.Select(s => s.text.text));
    }

    [Fact]
    public void NewGameAndContinue_WithoutPlayerOrSaveFile_LoadNothing()
    {
        var saves = Make<SaveDataManager>();
        Engine.Play();
        Activate(saves);
        // With no player instance, New Game refuses and leaves initialized false.
        PlayerManager.instance = null;
        SaveDataManager.initialized = false;
        Assert.False(saves.CreateSaveData("InGame"));
        Assert.False(SaveDataManager.initialized);

        // With no save file, loading still marks the manager initialized but opens no scene.
        File.Delete(SavePath);
        saves.LoadSaveData();
        Assert.True(SaveDataManager.initialized);
        Assert.Equal("", SceneManager.GetActiveScene().name);
    }
}
