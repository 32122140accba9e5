/*
 * Exercises screen navigation in the game scene: screen prefabs registered with Addressables under
 * 32-character keys, a GameScreensManager that loads them, and the buttons, summaries, conditional
 * displays and platform switches that decide what the player can reach. Screen builds each prefab
 * and wires its private fields by reflection, and Scene creates the lasting managers and calls
 * Engine.Play. Each test then steps frames and clicks the navigation buttons found through Nav.
 * Current reads the static GameScreenController.currentScreen, so after every load the helpers see
 * the new screen's buttons. If, AnyOf and Progress build display conditions and a PlayerManager
 * with known progress for them to test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Cond = ConditionalDisplayController.Condition;
using Ref = UnityEngine.AddressableAssets.AssetReferenceGameObject;

public class NavigationTests : TestWorld
{
    /// <summary>
    /// Each key serves as a screen's screenID, as its Addressables key and as the GUID of every Ref
    /// pointing at it.
    /// </summary>
    static readonly string A = new string('a', 32), B = new string('b', 32), C = new string('c', 32), E = new string('e', 32);

    /// <summary>
    /// Creates a named child under parent and adds T to it; SetParent appends the child last, and
    /// Screen and Nav rely on that order.
    /// </summary>
    internal static T Add<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    // A screen prefab registered under its GUID: Nav holds Previous (0, closed until the screen
    // opens it), Next (1) and Reload (2).
    internal static GameScreenController Screen(string guid, string next = "", Action<GameScreenController> wire = null)
    {
        // The screen's own ID and its Reload reference are both the key; the Next reference is
        // next, which may be empty.
        var s = Make<GameScreenController>(guid);
        s.screenID = guid;
        s.nextScreenToLoadReference = new Ref(next);
        s.currentScreenToLoadReference = new Ref(guid);
        // The list order must match names below: root CanvasGroup, the Nav group, then the
        // Previous, Next and Reload buttons.
        var fields = new List<object> { s.gameObject.AddComponent<CanvasGroup>(), Add<CanvasGroup>(s, "Nav") };
        UnityAction[] calls = { s.LoadPreviousScreen, s.LoadNextScreen, s.LoadCurrentScreen };
        foreach (var call in calls)
        {
            // fields[1] is Nav, so the three buttons become Nav's children 0, 1 and 2 in the order
            // of calls.
            fields.Add(Add<Button>((Component)fields[1], "Button"));
            ((Button)fields[fields.Count - 1]).onClick.AddListener(call);
        }
        ((Button)fields[2]).interactable = false;
        string[] names = { "screenGroup", "navigationGroup", "previousScreenBtn", "nextScreenBtn", "reloadScreenBtn" };
        // Each private field gets the list entry at the same index; a renamed field makes GetField
        // return null and SetValue throw.
        for (int i = 0; i < 5; i++)
            typeof(GameScreenController).GetField(names[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, fields[i]);
        // wire runs after Nav exists, so any children it adds come later and Nav stays child 0 for
        // Nav(i); it also runs before the object is registered.
        wire?.Invoke(s);
        Addressables.Register(guid, s.gameObject);
        s.gameObject.SetActive(true);
        return s;
    }

    // The game scene's lasting objects and the screen manager starting on `first`; Play, no frame yet.
    internal static GameScreensManager Scene(string first)
    {
        new GameObject("Player").AddComponent<PlayerManager>();
        new GameObject("Save").AddComponent<SaveDataManager>();
        Sound();
        // The loading panel is named Panel; the first test checks that GameObject.Find, which only
        // finds active objects, no longer finds it once the first screen is up.
        new GameObject("Loading").AddComponent<LoadingScreenManager>().loadingPanel = new GameObject("Panel");
        new GameObject("Menu").AddComponent<PlayerInGameMenu>().controlPanel = new GameObject("ControlPanel");
        var manager = new GameObject("Screens").AddComponent<GameScreensManager>();
        manager.firstScreenReference = new Ref(first);
        // Play only: the first screen appears after the caller's first Engine.Step, which leaves
        // tests room to add setup before it.
        Engine.Play();
        return manager;
    }

    internal static void Texts(params string[] pairs)
    {
        var data = ScriptableObject.CreateInstance<TextsData>();
        var language = new TextsData.LanguageTexts();
        // Arguments alternate key and value: keys go to the shared key list and values to the
        // single language at the same index, so the count must be even.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            data.allTexts.keys.Add(pairs[i]);
            language.values.Add(pairs[i + 1]);
        }
        data.allTexts.languageTexts = new[] { language };
        new GameObject("TextManager").AddComponent<TextManager>().dataFile = data;
    }

    /// <summary>
    /// Static, so after any load it returns the newest screen, and Nav follows it.
    /// </summary>
    internal static GameScreenController Current => GameScreenController.currentScreen;

    /// <summary>
    /// Child 0 of the current screen is Nav; i picks Previous (0), Next (1) or Reload (2).
    /// </summary>
    static Button Nav(int i) => Current.transform.GetChild(0).GetChild(i).GetComponent<Button>();

    /// <summary>
    /// Creates the object without running any constructor or field initializer, so every field
    /// starts at its default and the helpers set only what they need.
    /// </summary>
    static T New<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

    static ActionData Action(int id)
    {
        var action = ScriptableObject.CreateInstance<ActionData>();
        action.id = id;
        return action;
    }

    [Fact]
    public void ScreenFlow_LoadsNextPreviousAndCurrentScreens()
    {
        int loads = 0;
        Screen(A, B, s => s.onScreenLoaded.AddListener(() => loads++));
        Screen(B, C);
        GameScreensManager manager = Scene(A);
        // One step loads A: the loading panel is gone, A's group is interactable and
        // onScreenLoaded has fired once.
        Engine.Step(0.1f);
        GameScreenController first = Current;
        Assert.Equal(A, first.GetScreenID());
        Assert.False(GameObject.Find("Panel"));
        Assert.True(first.GetComponent<CanvasGroup>().interactable);
        Assert.Equal(1, loads);
        Assert.False(Nav(0).interactable);
        // Next starts disabled, so this click stays on A until EnableNextScreenButton opens it.
        Click(Nav(1));
        Assert.Same(first, Current);
        first.EnableNextScreenButton();
        Click(Nav(1));
        // After the step B is current, A's instance is destroyed (Unity's == null is true), and A
        // is recorded as watched and saved as the current screen.
        Engine.Step(0.1f);
        Assert.Equal(B, manager.GetScreenId());
        Assert.True(first == null);
        Assert.Contains(A, PlayerManager.instance.screensWatched);
        Assert.Equal(A, SaveDataManager.instance.currentSaveDatas.screenID);
        // Previous on B goes back to A without a step; Next on A then works without
        // EnableNextScreenButton, and Reload replaces B with a new instance of itself.
        Click(Nav(0));
        Assert.Equal(A, manager.GetScreenId());
        Click(Nav(1));
        GameScreenController second = Current;
        Click(Nav(2));
        Assert.Equal(B, manager.GetScreenId());
        Assert.NotSame(second, Current);
        // Going to the main menu switches the active scene and destroys the manager, while the
        // PlayerManager instance survives.
        Current.GoToMainMenu();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(manager == null && PlayerManager.instance != null);
    }

    [Fact]
    public void ScreenFlow_RecordingNavigationAndOwnReferences()
    {
        Screen(A, B, s => s.recordScreenAtStart = true);
        Screen(B, "", s => s.previousScreenToLoadReference = new Ref(A));
        Screen(C, A, s => s.screenID = new string('0', 32));
        GameScreensManager manager = Scene(A);
        // The start-of-screen recording of A lands between the tenth and twelfth Steps, not on the
        // first frame.
        Steps(10);
        Assert.DoesNotContain(A, PlayerManager.instance.screensWatched);
        Steps(2);
        Assert.Contains(A, PlayerManager.instance.screensWatched);
        Assert.False(Nav(1).interactable);
        Current.EnableNextScreenButton();
        // SetNavigation(false) keeps Next from loading even though it was just enabled.
        Current.SetNavigation(false);
        Click(Nav(1));
        Assert.Equal(A, manager.GetScreenId());
        Current.SetNavigation(true);
        // SetNextScreen replaces A's next reference, B, with C.
        Current.SetNextScreen(new Ref(C));
        Click(Nav(1));
        // C's screenID is all zeros, yet GetScreenId reports C, so the manager reports the
        // reference key rather than screenID.
        Assert.Equal(C, manager.GetScreenId());
        Current.EnableNextScreenButton();
        // A is listed once, although it was recorded at start and then left through Next.
        Assert.Equal(new[] { A }, PlayerManager.instance.screensWatched);
        Current.SetNextScreen(new Ref(B));
        Click(Nav(1));
        // B's own previous reference, A, wins over C, the screen it was actually reached from.
        Click(Nav(0));
        Assert.Equal(A, manager.GetScreenId());
    }

    /// <summary>
    /// Summary entry built without initializers; title is a text key, matching the "screen" key
    /// that Texts sets in the summary test.
    /// </summary>
    static ScreenSummaryController.Screen Entry(string guid, bool always = false)
    {
        var entry = New<ScreenSummaryController.Screen>();
        entry.screenReference = new Ref(guid);
        entry.title = "screen";
        entry.alwaysEnabled = always;
        return entry;
    }

    [Fact]
    public void ScreenButtons_LoadTheirScreensAndPlayTheirSounds()
    {
        AudioClip fx = Clip(0.2f);
        // A holds a plain loader to B, a first-or-second picker between B and C, and a choice list
        // whose second answer loads C.
        Screen(A, "", s =>
        {
            s.summaryIndex = 1;
            var load = Add<LoadScreenController>(s, "Load");
            load.onClicAudioFX = fx;
            load.screenToLoadReference = new Ref(B);
            var pick = Add<LoadFirstOrSecondScreenController>(s, "Pick");
            pick.firstScreenToLoad = Entry(B);
            pick.secondScreenToLoad = Entry(C);
            var choice = Add<ChoiceDisplayController>(s, "Choice");
            choice.answers = new[] { new ChoiceDisplayController.Answer(), new ChoiceDisplayController.Answer() };
            choice.answers[1].screenToLoadReference = new Ref(C);
        });
        Screen(B, "", s => s.summaryIndex = 2);
        Screen(C);
        GameScreensManager manager = Scene(A);
        var selecter = Make<SummarySelecter>();
        (selecter.button = selecter.gameObject.AddComponent<Button>()).onClick.AddListener(selecter.LoadScreen);
        selecter.screenToLoadReferences = new[] { new Ref(A), new Ref(C) };
        Engine.Step(0.1f);
        // A five-second voice is playing, so the next load can be seen to stop it.
        SoundManager.PlayVoice(Clip(5), true);
        // The loader goes to B, plays its effect clip and stops the voice.
        Current.GetComponentInChildren<LoadScreenController>().LoadScreen();
        Assert.Equal(B, manager.GetScreenId());
        Assert.Same(fx, SoundManager.instance.effectsSource.clip);
        Assert.False(SoundManager.IsVoicePlaying());
        Action choose = () => Current.GetComponentInChildren<LoadFirstOrSecondScreenController>().LoadScreen();
        Click(Nav(0));
        // From A the picker first loads C, its second entry; after C's Next button has been
        // enabled and the player is back on A, it loads B, its first entry.
        choose();
        Assert.Equal(C, manager.GetScreenId());
        Current.EnableNextScreenButton();
        Click(Nav(0));
        choose();
        Assert.Equal(B, manager.GetScreenId());
        Click(Nav(0));
        var picked = new List<string>();
        var choices = Current.GetComponentInChildren<ChoiceDisplayController>();
        choices.answers[0].onSelect.AddListener(() => picked.Add("0"));
        choices.answers[1].onSelect.AddListener(() => picked.Add(manager.GetScreenId()));
        // Indices 2 and -1 lie outside the two answers and trigger nothing; the string "0" selects
        // an answer with no screen, so A stays current.
        choices.Select(2);
        choices.Select(-1);
        choices.Select("0");
        Assert.Equal(A, manager.GetScreenId());
        // The second listener records C, so the answer's screen is already loaded when its
        // onSelect runs.
        choices.Select("1");
        Assert.Equal(new[] { "0", C }, picked);
        Click(Nav(0));
        // Clicked from A, the selecter loads C.
        Click(Activate(selecter).button);
        Assert.Equal(C, manager.GetScreenId());
        // After switching to B, reactivating the selecter leaves its button non-interactable.
        manager.LoadScreen(new Ref(B));
        selecter.gameObject.SetActive(false);
        Assert.False(Activate(selecter).button.interactable);
    }

    /// <summary>
    /// Chapter whose entries all share its alwaysEnabled flag.
    /// </summary>
    static ScreenSummaryController.Chapter Chapter(bool always, params string[] guids)
    {
        var chapter = New<ScreenSummaryController.Chapter>();
        chapter.title = "chapter";
        chapter.alwaysEnabled = always;
        chapter.screens = Array.ConvertAll(guids, g => Entry(g, always));
        return chapter;
    }

    [Fact]
    public void ChapterSummary_UnlocksAlongWatchedScreensAndLoadsThem()
    {
        Texts("chapter", "Chapter one", "screen", "The screen");
        Screen(A);
        Screen(C);
        var screenPrefab = new GameObject("ScreenButton").AddComponent<SummaryScreenController>();
        (screenPrefab.button = screenPrefab.gameObject.AddComponent<Button>()).onClick.AddListener(screenPrefab.LoadScreen);
        screenPrefab.screenTitle = screenPrefab.gameObject.AddComponent<Text>();
        var chapterPrefab = new GameObject("Chapter").AddComponent<SummaryChapterController>();
        chapterPrefab.screenPrefab = screenPrefab;
        chapterPrefab.chapterTitle = chapterPrefab.gameObject.AddComponent<Text>();
        chapterPrefab.canvasGroup = chapterPrefab.gameObject.AddComponent<CanvasGroup>();
        chapterPrefab.screensContainer = Add<CanvasGroup>(chapterPrefab, "Screens").transform;
        // Both controllers are made assets before the summary uses them as prefabs.
        Engine.MakeAsset(screenPrefab.gameObject);
        Engine.MakeAsset(chapterPrefab.gameObject);
        var summary = new GameObject("Summary").AddComponent<ScreenSummaryController>();
        summary.chaptersContainer = summary.transform;
        summary.chapterPrefab = chapterPrefab;
        summary.chapters = new[] { Chapter(false, A), Chapter(false, B, C, E), Chapter(false, E), Chapter(true, E) };
        // Set runs before the scene starts and builds the chapter and screen controllers that the
        // assertions read back through controller.
        summary.Set();
        GameScreensManager manager = Scene(A);
        // Only A and B are watched; E is never watched and has no screen.
        PlayerManager.instance.screensWatched.AddRange(new[] { A, B });
        Engine.Step(0.1f);
        var chapters = Array.ConvertAll(summary.chapters, c => c.controller);
        // Chapters 0 and 1 contain a watched screen; chapter 2, holding only E, is locked; chapter
        // 3 is open through alwaysEnabled.
        Assert.Equal(new[] { true, true, false, true }, Array.ConvertAll(chapters, c => c.canvasGroup.interactable));
        Assert.Equal("Chapter one", chapters[1].chapterTitle.text);
        var screens = Array.ConvertAll(chapters[1].chapter.screens, s => s.controller);
        // In chapter 1, B is watched and C right after it is open too, while E, after the
        // unwatched C, stays locked.
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(screens, c => c.button.interactable));
        // Titles are text keys resolved through TextManager.
        Assert.Equal("The screen", screens[1].screenTitle.text);
        Assert.True(chapters[3].chapter.screens[0].controller.button.interactable);
        Click(screens[1].button);
        Assert.Equal(C, manager.GetScreenId());
        // A second Set leaves the resolved title in place on the controller read earlier.
        summary.Set();
        Assert.Equal("The screen", chapters[1].chapter.screens[1].controller.screenTitle.text);
    }

    static Cond If(Cond.Type type, ActionData action = null, string screen = "", bool result = true)
    {
        // Both screen references come from the same key, so one helper serves screenWatched and
        // fromScreen conditions; result is the outcome the condition expects, true by default.
        return new Cond { type = type, actionToTest = action, actionResult = result, screenWatchedReference = new Ref(screen), fromScreenWatchedReference = new Ref(screen) };
    }

    static ConditionalDisplayController.ExclusiveCondition AnyOf(params Cond[][] groups)
    {
        // Each inner array becomes one AdditiveConditions group, and the outer array lists the
        // groups as exclusiveConditions; in the next test the display shows when only the second
        // group holds.
        var any = new ConditionalDisplayController.ExclusiveCondition();
        any.exclusiveConditions = Array.ConvertAll(groups, g => new ConditionalDisplayController.AdditiveConditions { additiveConditions = g });
        return any;
    }

    // A player with action 1 done, action 2 counted `count` times and screen A watched.
    static void Progress(int count)
    {
        Engine.Play();
        Activate(Make<PlayerManager>());
        PlayerManager.instance.actionsMade.Add(1);
        // Counters are keyed by action id, so action 2 has count `count`.
        PlayerManager.instance.counters[2] = count;
        PlayerManager.instance.MarkScreenAsWatched(A);
    }

    [Fact]
    public void ConditionalDisplay_ShowsWhatThePlayersProgressAllows()
    {
        Progress(3);
        ActionData done = Action(1);
        var count = If(Cond.Type.ActionCount, Action(2));
        count.actionCountType = Cond.ActionCount.ActionSuperiorTo;
        // Action 2 was counted 3 times, and 3 is not above a base of 3, so this condition fails.
        count.actionCountBaseValue = 3;
        var shown = Make<ConditionalDisplayController>();
        // The first group fails on the count; the second holds, with action 1 done and A watched,
        // so the object stays active.
        shown.conditions = AnyOf(new[] { If(0, done), count }, new[] { If(0, done), If(Cond.Type.screenWatched, screen: A) });
        var results = new List<string>();
        // conditionnalEvent passes the bool result, giving "True", and conditionnalEventTrue then
        // adds "true".
        shown.conditionnalEvent.AddListener(r => results.Add("" + r));
        shown.conditionnalEventTrue.AddListener(() => results.Add("true"));
        Assert.True(Activate(shown).gameObject.activeSelf);
        var locked = Make<ConditionalDisplayController>();
        var button = locked.gameObject.AddComponent<Button>();
        // With actOnGameObject off and actOnSelectable on, a failed condition leaves the object
        // active but makes its Button non-interactable and raises conditionnalEventFalse.
        locked.actOnGameObject = false;
        locked.actOnSelectable = true;
        locked.conditions = AnyOf(new[] { count });
        locked.conditionnalEventFalse.AddListener(() => results.Add("false"));
        Assert.True(Activate(locked).gameObject.activeSelf);
        Assert.False(button.interactable);
        Assert.Equal(new[] { "True", "true", "false" }, results);
        var selection = Make<ConditionalDisplaySelectionController>();
        selection.objects = new ConditionalDisplaySelectionController.ConditionalObject[3];
        for (int i = 0; i < 3; i++)
            selection.objects[i] = new ConditionalDisplaySelectionController.ConditionalObject { gameObject = new GameObject("Entry"), conditions = AnyOf(new[] { If(0, done, result: i < 2) }) };
        // An entry with null conditions ends inactive.
        selection.objects[0].conditions = null;
        var simple = Make<SimpleConditionalDisplayController>();
        simple.condition = count;
        Activate(selection);
        Activate(simple);
        // After a frame only entry 1 is active, and the simple display, holding the failing count,
        // hides itself.
        Engine.Step(0.1f);
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(selection.objects, o => o.gameObject.activeSelf));
        Assert.False(simple.gameObject.activeSelf);
    }

    [Fact]
    public void ConditionalDisplay_EachConditionType()
    {
        Progress(1);
        // With result false, an action condition passes only when the action is not done: 1 is
        // done, 3 is not, and a null action fails.
        Assert.False(If(0, Action(1), result: false).TestCondition());
        Assert.True(If(0, Action(3), result: false).TestCondition());
        Assert.False(If(0, null, result: false).TestCondition());
        var count = If(Cond.Type.ActionCount, Action(2));
        count.actionCountBaseValue = 1;
        Func<int, bool> compare = i => { count.actionCountType = (Cond.ActionCount)i; return count.TestCondition(); };
        // Action 2 has count 1 against a base of 1; comparison kinds 0 to 4 give true, false,
        // false, true, true.
        Assert.Equal(new[] { true, false, false, true, true }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, i => compare(i)));
        count.actionToTest = Action(3);
        count.actionCountBaseValue = 0;
        // With kind 4 still set, action 3, which has no counter, fails even against a base of 0.
        Assert.False(count.TestCondition());
        // A is watched and B is not, so with result false only B passes.
        Assert.False(If(Cond.Type.screenWatched, screen: A, result: false).TestCondition());
        Assert.True(If(Cond.Type.screenWatched, screen: B, result: false).TestCondition());
        // With no previous screen set, coming from A tests false, which matches the expected
        // false.
        Assert.True(If(Cond.Type.fromScreen, screen: A, result: false).TestCondition());
        // The static previous-screen reference is set directly; now coming from A tests true and
        // coming from B tests false.
        GameScreensManager.previousScreenLoadedReference = new Ref(A);
        Assert.False(If(Cond.Type.fromScreen, screen: A, result: false).TestCondition());
        Assert.True(If(Cond.Type.fromScreen, screen: B, result: false).TestCondition());
        Assert.False(If(Cond.Type.fromScreen, screen: B).TestCondition());
    }

    static PlatformDisEnabler.EnablerOnPlatform On(RuntimePlatform platform, bool enable)
    {
        return new PlatformDisEnabler.EnablerOnPlatform { platform = platform, enable = enable };
    }

    [Fact]
    public void PlatformDisplay_FollowsTheRunningPlatform()
    {
        // The running platform is set directly, before any component starts.
        Application.platform = RuntimePlatform.Android;
        var shown = Make<DeviceConditionalDisplay>();
        shown.displayOnType.Add(RuntimePlatform.Android);
        var hidden = Make<DeviceConditionalDisplay>();
        hidden.displayOnType.Add(RuntimePlatform.IPhonePlayer);
        var enablers = new[] { Make<PlatformDisEnabler>(), Make<PlatformDisEnabler>() };
        // Two Android entries, false then true, leave the object active; the second enabler names
        // only iPhone and leaves its object active.
        enablers[0].platforms = new[] { On(RuntimePlatform.Android, false), On(RuntimePlatform.Android, true) };
        enablers[1].platforms = new[] { On(RuntimePlatform.IPhonePlayer, false) };
        Component[] all = { shown, hidden, enablers[0], enablers[1] };
        Engine.Play();
        foreach (Component c in all)
            Activate(c);
        Engine.Step(0.1f);
        // The display meant for iPhone hides on Android.
        Assert.Equal(new[] { true, false, true, true }, Array.ConvertAll(all, c => c.gameObject.activeSelf));
    }

    [Fact]
    public void ControlPanel_ShowsPerScreenAndLocksFreeMoveArrows()
    {
        Screen(A, B);
        Screen(B, C, s =>
        {
            s.displayControlPanel = true;
            var move = Add<FreeMoveController>(s, "FreeMove");
            move.controller = s;
            move.arrowsCanvasGroup = Add<CanvasGroup>(move, "Arrows");
        });
        Screen(C);
        Scene(A);
        // A does not ask for the control panel, so the panel stays hidden.
        Engine.Step(0.1f);
        GameObject panel = PlayerInGameMenu.instance.controlPanel;
        Assert.False(panel.activeSelf);
        Current.EnableNextScreenButton();
        Click(Nav(1));
        Engine.Step(0.1f);
        // B sets displayControlPanel, so the panel shows once B is loaded, and B's free-move
        // arrows are locked while it shows.
        Assert.True(panel.activeSelf);
        CanvasGroup arrows = Current.GetComponentInChildren<FreeMoveController>().arrowsCanvasGroup;
        Assert.False(arrows.interactable);
        // Hiding the panel unlocks the arrows.
        PlayerInGameMenu.instance.DisplayControlPanel(false);
        Assert.True(arrows.interactable);
        Current.EnableNextScreenButton();
        Click(Nav(1));
        Engine.Step(0.1f);
        // After moving on to C, showing the panel again leaves the arrows read from B unlocked.
        PlayerInGameMenu.instance.DisplayControlPanel(true);
        Assert.True(arrows.interactable);
    }
}
