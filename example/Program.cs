// The start: this program plays Unity's part for a short session. It builds the scenes and the
// screen prefabs in code, clicks their buttons and steps the frames; the scripts do the rest.
// Usage: Example.exe [new|continue] [saveFolder]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.Console;

static class Example
{
    /// <summary>
    /// Addressables keys of the two screen prefabs, also used as their screenIDs, so GetScreenId
    /// and a saved screenID name a screen by this GUID.
    /// </summary>
    const string StoryGuid = "4f1c0b7e2d9a4c61b8e35a70d2c9f014";
    const string QuizGuid = "9a27e6c3b1d84f0e8c5b2a1d7e6f3c95";

    // Key|English|French.
    static readonly string[] Texts =
    {
        "lang|English|Français",
        "story.1|Welcome to the tour.|Bienvenue dans la visite.",
        "story.2|Now, a short quiz.|Maintenant, un petit quiz.",
        "q1|How many legs has a spider?|Combien de pattes a une araignée ?",
        "q1.a|Six|Six",
        "q1.b|Eight|Huit",
        "q2|Is the Sun a star?|Le Soleil est-il une étoile ?",
        "q2.a|Yes|Oui",
        "q2.b|No|Non",
        "right|Right!|Bravo !"
    };

    /// <summary>
    /// What Step printed last, so it prints a screen or a subtitle only when it changes; Main also
    /// takes the shown screen's controllers from shownScreen.
    /// </summary>
    static GameScreenController shownScreen;
    static string shownText;
    static UIMenuManager menu;
    static Button save, quit;

    /// <summary>
    /// Every wait in Main goes through Until, so a stalled script ends the run with a
    /// TimeoutException instead of hanging.
    /// </summary>
    static int Main(string[] args)
    {
        // "continue" anywhere in the arguments resumes the game and, at the language step, also
        // picks French.
        bool resume = args.Contains("continue");
        // The folder is the first argument that is neither keyword, so the arguments continue and
        // saves give "saves"; with no such argument it is ExampleSaves in the temp folder.
        Application.persistentDataPath = args.FirstOrDefault(a => a != "new" && a != "continue") ?? Path.Combine(Path.GetTempPath(), "ExampleSaves");
        WriteLine("Save folder: " + Application.persistentDataPath);
        // Subscribed before the first LoadScene, so every scene that loads, MainMenu and the game
        // scene alike, gets its objects from Build.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        Engine.Play();
        BuildPrefabs();

        SceneManager.LoadScene("MainMenu");
        Step();
        SaveDataManager data = SaveDataManager.instance;
        data.TestSaveDatasExistence();
        data.LoadBaseSaveDatas();
        Print("Save file", data);
        // Index into the languages Build made from Texts: 0 is the English column and 1 the
        // French, so the lang key then reads English or Français.
        TextManager.INSTANCE.SetLanguageFromUI(resume ? 1 : 0);
        WriteLine("Language: " + TextManager.GetValue("lang"));
        string saved = data.currentSaveDatas.screenID;
        // Continue with no saved screen falls through to a new game.
        if (resume && !string.IsNullOrEmpty(saved))
        {
            WriteLine("Menu: Continue");
            data.LoadSaveData();
            WriteLine("PlayerManager loaded: " + string.Join(", ", PlayerManager.instance.playerAnswers));
            Step();
            // True means the screen GameScreensManager loaded has the GUID stored in the save.
            WriteLine("Resumed on the saved screen: " + (GameScreensManager.instance.GetScreenId() == saved));
        }
        else
        {
            WriteLine("Menu: New game");
            data.CreateSaveData("InGame");
            // With no saved screen, GameScreensManager.Start loads firstScreenReference, which is
            // the story.
            Step();
        }

        if (shownScreen.GetComponent<ScreenStoryController>() != null)
        {
            // The Next button built by Screen; BuildPrefabs wires the story's onDialogueOver to
            // EnableNextScreenButton.
            Button next = GameObject.Find("Next").GetComponent<Button>();
            Until(() => next.interactable);
            WriteLine("Story over: Next");
            // Next calls LoadNextScreen, and the story's nextScreenToLoadReference is the quiz
            // GUID.
            Click(next);
            Step();
        }

        ScreenQCMController quiz = shownScreen.GetComponent<ScreenQCMController>();
        for (int i = 0; i < quiz.questions.Length; i++)
        {
            // Answers only once the question's subtitle is fully typed and its voice has stopped.
            Until(() => quiz.voiceOverController.dialogueText.over && !SoundManager.IsVoicePlaying());
            // Right, then wrong.
            QCMAnswerController pick = quiz.questions[i].answers[i == 0 ? 0 : 1].controller;
            WriteLine("Pick " + pick.answerText.text + ", Validate");
            Click(pick.toggle);
            Click(quiz.validateAnswerBtn);
            Until(() => quiz.nextQuestionBtn.interactable);
            WriteLine("Next question");
            Click(quiz.nextQuestionBtn);
            Step();
        }
        // playerAnswers is read under the quiz's quizzID, "quiz".
        WriteLine("Score stored on PlayerManager: " + quiz.quizzID + " = " + PlayerManager.instance.playerAnswers[quiz.quizzID]);

        // Save calls menu.StartSaveGame, as wired by Build, and Print reads the save data with no
        // frame stepped in between.
        Click(save);
        Print("Save, done panel shown: " + menu.saveDone.activeSelf + "; saved", data);
        WriteLine("Quit");
        // Quit calls menu.Quit; the save is then loaded and printed again, to compare with the
        // print after Save.
        Click(quit);
        Step();
        data.LoadBaseSaveDatas();
        Print("Save file", data);

        // Any exception in Engine.Exceptions is printed and makes the exit code 1.
        Engine.Exceptions.ForEach(e => WriteLine("Script exception: " + e));
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    // One frame of 0.1 s, then what changed: the screen shown, the subtitle as typed so far.
    static void Step()
    {
        Engine.Step(0.1f);
        GameScreenController screen = GameScreenController.currentScreen;
        if (screen == null)
            return;
        if (screen != shownScreen)
            WriteLine("Screen shown: " + (shownScreen = screen).name + " (" + screen.screenID + ")");
        // GetComponentInChildren finds the TextReader that Subtitles put on the screen. An empty
        // display prints nothing, and each change prints with the game time, so 2.5 s shows as "
        // 2.5s".
        string text = screen.GetComponentInChildren<TextReader>().display.text;
        if (text != "" && text != shownText)
            WriteLine($"{Time.time,5:0.0}s  subtitle | {shownText = text}");
    }

    static void Until(Func<bool> done)
    {
        // At most 600 frames of 0.1 s, which is 60 s of game time.
        for (int i = 0; i < 600 && !done(); i++)
            Step();
        // A condition that becomes true on the last frame still counts, because it is tested again
        // here.
        if (!done())
            throw new TimeoutException();
    }

    /// <summary>
    /// Calls the control's click handler directly, with no raycast or EventSystem. Button and
    /// Toggle both implement IPointerClickHandler; a Selectable that does not makes the cast throw.
    /// </summary>
    static void Click(Selectable control)
    {
        ((IPointerClickHandler)control).OnPointerClick(new PointerEventData());
    }

    static void Print(string what, SaveDataManager data)
    {
        WriteLine(what + ": scene " + data.currentSaveDatas.sceneName + ", screen " + data.currentSaveDatas.screenID);
    }

    // A root starts inactive; a child is active under its parent unless told otherwise.
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // Inactive roots let a caller add components and set fields before SetActive(true) runs
        // their Awake and OnEnable.
        var go = new GameObject(name);
        if (parent == null || !active)
            go.SetActive(false);
        // False keeps the local transform, so the child is not moved to hold its old world
        // position; a null parent leaves it a root.
        go.transform.SetParent(parent?.transform, false);
        return go;
    }

    static Button Btn(string name, GameObject parent, UnityAction onClick)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // A private [SerializeField], as the inspector sets it.
    static void Set(object target, string field, object value)
    {
        // A private field declared in a base class is not found, so GetField gives null and the
        // SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static VoiceOver[] Voice(string key)
    {
        // The clip is 2000 samples on one channel at 1000 Hz, so it lasts 2 s, or 20 Steps of
        // voice.
        return new[] { new VoiceOver { subs = key, audio = AudioClip.Create(key, 2000, 1, 1000, false) } };
    }

    // The scene as Unity loads it: its roots built inactive, wired, then activated.
    static void Build(string scene)
    {
        WriteLine("== Scene " + scene + " ==");
        GameObject sound = Obj("SoundManager");
        SoundManager sm = sound.AddComponent<SoundManager>();
        sm.musicSource = sound.AddComponent<AudioSource>();
        sm.voiceSource = sound.AddComponent<AudioSource>();
        sm.effectsSource = sound.AddComponent<AudioSource>();
        GameObject loading = Obj("LoadingScreen");
        loading.AddComponent<LoadingScreenManager>().loadingPanel = Obj("LoadingPanel", loading, false);
        GameObject a = Obj(scene == "MainMenu" ? "TextManager" : "InGameMenu"), b = Obj("Managers");
        if (scene == "MainMenu")
        {
            var texts = ScriptableObject.CreateInstance<TextsData>();
            string[][] rows = Texts.Select(t => t.Split('|')).ToArray();
            texts.allTexts.keys = rows.Select(r => r[0]).ToList();
            // Columns 1 and 2 become languages 0 and 1; the lang row gives each language its name,
            // English and Français, and that name is also its value under the lang key.
            texts.allTexts.languageTexts = new[] { 1, 2 }
                .Select(i => new TextsData.LanguageTexts { languageName = rows[0][i], values = rows.Select(r => r[i]).ToList() }).ToArray();
            a.AddComponent<TextManager>().dataFile = texts;
            // Both detach themselves to survive the scene loads.
            Obj("PlayerManager", b).AddComponent<PlayerManager>();
            Obj("SaveDataManager", b).AddComponent<SaveDataManager>();
        }
        else
        {
            menu = a.AddComponent<UIMenuManager>();
            // The control panel is an active child that holds Save and Quit; saveDone and
            // saveError start hidden.
            GameObject panel = a.AddComponent<PlayerInGameMenu>().controlPanel = Obj("ControlPanel", a);
            save = Btn("Save", panel, menu.StartSaveGame);
            quit = Btn("Quit", panel, menu.Quit);
            menu.saveDone = Obj("SaveDone", a, false);
            menu.saveError = Obj("SaveError", a, false);
            // LoadScreen instantiates the screens under this Managers root, the story first unless
            // the save names another screen.
            b.AddComponent<GameScreensManager>().firstScreenReference = new AssetReferenceGameObject(StoryGuid);
        }
        foreach (GameObject go in new[] { sound, loading, a, b })
            go.SetActive(true);
    }

    // The two screen prefabs, registered in the Addressables catalogue under their GUIDs. A prefab
    // is an asset (it gets no messages); its root is active so that its copies are.
    static void BuildPrefabs()
    {
        GameObject story = Screen("Story", StoryGuid, out GameScreenController storyScreen);
        storyScreen.nextScreenToLoadReference = new AssetReferenceGameObject(QuizGuid);
        var pages = story.AddComponent<ScreenStoryController>();
        pages.voiceOverController = Subtitles(story);
        pages.nextScreenBtn = Btn("Page", story, pages.PlayerClick);
        pages.storyScreens = new[] { "story.1", "story.2" }
            .Select(key => new ScreenStoryController.StoryScreen { screen = Obj(key, story), voiceOver = Voice(key) }).ToArray();
        // The subtitle's dialogue end calls pages.VoiceOver, the pages' onDialogueOver enables the
        // screen's Next, and loading the screen calls SetNextScreen.
        pages.voiceOverController.onDialogueOver.AddListener(pages.VoiceOver);
        pages.onDialogueOver.AddListener(storyScreen.EnableNextScreenButton);
        storyScreen.onScreenLoaded.AddListener(pages.SetNextScreen);
        Addressables.Register(StoryGuid, story);
        story.SetActive(true);

        GameObject quiz = Screen("Quiz", QuizGuid, out GameScreenController quizScreen);
        var qcm = quiz.AddComponent<ScreenQCMController>();
        qcm.quizzID = "quiz";
        qcm.voiceOverController = Subtitles(quiz);
        qcm.validateAnswerBtn = Btn("Validate", quiz, qcm.Validate);
        qcm.nextQuestionBtn = Btn("Next question", quiz, qcm.GotoNextQuestion);
        qcm.questionPanel = Obj("Question", quiz);
        qcm.questionDisplay = qcm.questionPanel.AddComponent<Text>();
        GameObject answers = Obj("Answers", quiz);
        qcm.answersPanelCanvasGroup = answers.AddComponent<CanvasGroup>();
        qcm.answerToggleGroup = answers.AddComponent<ToggleGroup>();
        qcm.answerContainer = answers.transform;
        qcm.answerPrefab = AnswerPrefab();
        // Each right answer is listed first: Eight for the spider and Yes for the Sun.
        qcm.questions = new[] { Question("q1", "q1.b", "q1.a"), Question("q2", "q2.a", "q2.b") };
        // Loading the quiz reads its first question, and the end of the questions enables the
        // screen's Next.
        quizScreen.onScreenLoaded.AddListener(qcm.ReadFirstQuestion);
        qcm.onQuestionsOver.AddListener(quizScreen.EnableNextScreenButton);
        Addressables.Register(QuizGuid, quiz);
        quiz.SetActive(true);
    }

    static GameObject Screen(string name, string guid, out GameScreenController screen)
    {
        GameObject root = Obj(name);
        screen = root.AddComponent<GameScreenController>();
        screen.screenID = guid;
        screen.displayControlPanel = true;
        // screenGroup goes on the root, and navigationGroup goes on a Navigation child that holds
        // Previous and Next.
        Set(screen, "screenGroup", root.AddComponent<CanvasGroup>());
        GameObject navigation = Obj("Navigation", root);
        Set(screen, "navigationGroup", navigation.AddComponent<CanvasGroup>());
        Set(screen, "previousScreenBtn", Btn("Previous", navigation, screen.LoadPreviousScreen));
        Set(screen, "nextScreenBtn", Btn("Next", navigation, screen.LoadNextScreen));
        return root;
    }

    static VoiceOverController Subtitles(GameObject screen)
    {
        GameObject box = Obj("Subtitles", screen);
        var voices = box.AddComponent<VoiceOverController>();
        voices.dialogueText = Obj("Text", box).AddComponent<TextReader>();
        voices.enablingToggle = box.AddComponent<Toggle>();
        return voices;
    }

    // The first answer is the right one; one try, then the bad-answer voice says it.
    static ScreenQCMController.Question Question(string key, params string[] answers)
    {
        return new ScreenQCMController.Question
        {
            type = ScreenQCMController.QuestionType.SingleAnswer,
            question = key,
            nTriesAllowed = 1,
            questionVoiceOver = Voice(key),
            goodAnswerVoiceOver = Voice("right"),
            badAnswerVoiceOver = Voice(answers[0]),
            answers = answers.Select((a, i) => new ScreenQCMController.Answer { text = a, isCorrect = i == 0 }).ToArray()
        };
    }

    static QCMAnswerController AnswerPrefab()
    {
        // A template with a toggle, a label child and two highlight children, Right and Wrong,
        // which start hidden; it is activated only after MakeAsset.
        GameObject root = Obj("Answer");
        var answer = root.AddComponent<QCMAnswerController>();
        answer.toggle = root.AddComponent<Toggle>();
        answer.answerText = Obj("Label", root).AddComponent<Text>();
        answer.correctHighlight = Obj("Right", root, false);
        answer.badHighlight = Obj("Wrong", root, false);
        Engine.MakeAsset(root);
        root.SetActive(true);
        return answer;
    }
}
