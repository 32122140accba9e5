/*
 * Drives chapter screens and Thrombopolis managers by calling their public methods, clicking wired
 * buttons or sending messages. It checks text, animator bools and triggers, the playing voice clip
 * and the Next button of the hosting GameScreenController. It borrows Wire, Field, Run, Lines and
 * Voice from ChapterCardsTests and adds a reflection setter, a builder for a screen whose Next
 * button is locked, and narration helpers. Several tests enter play mode before building their
 * managers and then step 0.1 seconds, so the managers' start-up code runs before the first
 * assertion. Other tests use Run, which activates, plays and steps in one call.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static ChapterCardsTests;

public class ChapterScreensTests : TestWorld
{
    /// <summary>
    /// Writes any instance field by name, private ones included. A misspelled name makes GetField
    /// return null, and the call then throws a NullReferenceException.
    /// </summary>
    static void Set(object o, string name, object value) => o.GetType().GetField(name, All).SetValue(o, value);

    /// <summary>
    /// Make, wire the UI fields, then activate, so the component is live with every Parts field
    /// filled.
    /// </summary>
    static T Made<T>() where T : Component => Activate(Wire(Make<T>()));

    // A screen whose Next button is still locked, with its manager T on it.
    static T Screen<T>() where T : Component
    {
        // The Next button is made non-interactable before the screen is activated. Any later
        // interactable == true must therefore come from the manager T added to the same object,
        // which is what NextOpen reads.
        var screen = Wire(Make<GameScreenController>());
        ((Button)Field(screen, "nextScreenBtn")).interactable = false;
        Activate(screen);
        return Wire(screen.gameObject.AddComponent<T>());
    }

    static bool NextOpen(Component manager) => ((Button)Field(manager.GetComponent<GameScreenController>(), "nextScreenBtn")).interactable;

    /// <summary>
    /// Adds StartVoiceOverOnce when once is set, and plain StartVoiceOver otherwise, to host or to
    /// a new "Voice" object. The cast requires StartVoiceOverOnce to derive from StartVoiceOver.
    /// </summary>
    static StartVoiceOver Narration(VoiceOverController narrator, GameObject host = null, bool once = false)
    {
        var start = (StartVoiceOver)(host ?? new GameObject("Voice")).AddComponent(once ? typeof(StartVoiceOverOnce) : typeof(StartVoiceOver));
        start.voiceOverController = narrator;
        start.voicesOver = Lines(Clip(1));
        return start;
    }

    static AudioClip ClipOf(StartVoiceOver s) => s.voicesOver[0].audio;

    /// <summary>
    /// Reads a bool parameter from the Animator held in the named field; the cast throws if that
    /// field holds anything else.
    /// </summary>
    static bool Bool(object o, string animator, string name) => ((Animator)Field(o, animator)).GetBool(name);

    [Fact]
    public void SubwayLine_ShowsStopsOneByOneEndsAfterTheLastAndWraps()
    {
        var line = Wire(Make<Chap1Screen4SubwayController>());
        line.subwayStops = new[] { "stop0", "stop1", "stop2" }.Select(s => new Chap1Screen4SubwayController.SubwayStop { infosToDisplay = s }).ToArray();
        line.lineNumber = 4;
        line.subwayStopPrefab.SetActive(false);
        line.nextStationBtn.interactable = false;
        line.nextStationBtn.onClick.AddListener(line.GoToNextStation);
        // Narration from the once-only starter on the line's object ends in onDialogueOver, which
        // calls EnableNext.
        Narration(Narrator(), line.gameObject, true).voiceOverController.onDialogueOver.AddListener(line.EnableNext);
        int over = 0;
        line.onOverEvent.AddListener(() => over++);
        Assert.Equal("4", Run(line).subwayLineText.text);
        var stops = line.subwayStopContainer;

        // Four rounds over three stops make the line wrap: at i = 3 stop 0 shows again, with index
        // "1" since 3 % 3 + 1 = 1.
        for (int i = 0; i < 4; i++)
        {
            // The line's animator events at each stop.
            line.DisplayNextText();
            line.DisplaySubwayStation();
            line.EnableNext();
            // At the first stop, EnableNext leaves Next locked until the narration ends through
            // onDialogueOver; at later stops it opens the button at once.
            Assert.Equal(i > 0, line.nextStationBtn.interactable);
            Assert.True(StepUntil(() => line.nextStationBtn.interactable));
            Assert.Equal("stop" + i % 3, line.subwayStopInfoDisplay.text);
            Assert.Equal((i % 3 + 1).ToString(), line.subwayStopIndexDisplay.text);
            // The current stop is scaled to 1.5 and the previous one, (i + 2) % 3, goes back to 1;
            // at i = 0 that previous stop is child 2.
            Assert.Equal(Vector3.one * 1.5f, stops.GetChild(i % 3).localScale);
            Assert.Equal(Vector3.one, stops.GetChild((i + 2) % 3).localScale);
            // onOverEvent fires once on reaching the last stop (i = 2) and not again when the line
            // wraps.
            Assert.Equal(i < 2 ? 0 : 1, over);
            Click(line.nextStationBtn);
        }
        // Every one of the four Next clicks leaves one trigger on the subway animator.
        Assert.Equal(4, line.subwayAnimator.triggers.Count);
    }

    [Fact]
    public void TopicFolders_OpenWithTheirVoicesAndAreMarkedDone()
    {
        var desk = Wire(Make<Chap22Screen3Controller>());
        desk.voiceController = Narrator();
        desk.folders = Enumerable.Range(0, 7).Select(i => new Chap22Screen3Controller.Folder { title = "title" + i, voiceOvers = Lines(Clip(1)) }).ToArray();
        var buttons = desk.folders.Select((f, i) =>
        {
            var b = Activate(Make<Button>(null, desk.buttonsPanel.transform));
            b.onClick.AddListener(() => desk.DisplayFolder(i));
            // Each folder's image, title text and IsDone animator sit on its own button, so the
            // test can read the marks per button.
            desk.Boutons.Add(new Chap22Screen3Controller.DisplayBtn { image = b.gameObject.AddComponent<Image>(), text = b.gameObject.AddComponent<Text>(), IsDone = b.gameObject.AddComponent<Animator>() });
            return b;
        }).ToArray();
        desk.closeFolderButton.AddComponent<Button>().onClick.AddListener(desk.FolderSeenAnim);
        // Start-up writes each folder title into its button's text.
        Assert.Equal("title3", Run(desk).Boutons[3].text.text);

        Click(buttons[3]);
        // While folder 3 is open, clicking folder 4 changes nothing: the voice and title stay
        // those of folder 3.
        Click(buttons[4]);
        Assert.Same(desk.folders[3].voiceOvers[0].audio, Voice);
        Assert.Equal("title3", desk.folderTitleDisplay.text);
        Assert.True(desk.consigneDossierOuvert.activeSelf && !desk.consigneGlobale.activeSelf);
        Click(desk.closeFolderButton.GetComponent<Button>());
        Assert.True(desk.buttonsPanel.activeSelf && desk.consigneGlobale.activeSelf && !desk.consigneDossierOuvert.activeSelf);
        // Closing the folder fires IsDone on that folder's animator only; across all seven buttons
        // exactly one trigger exists.
        Assert.Equal(new[] { "IsDone" }, desk.Boutons.SelectMany(b => b.IsDone.triggers));

        int allSeen = 0;
        desk.onAllScreenWatched.AddListener(() => allSeen++);
        // The listener is added after folder 3 was seen, and onAllScreenWatched fires only once
        // the seventh distinct folder is closed.
        foreach (int i in new[] { 0, 1, 2, 4, 5, 6 })
        {
            Assert.Equal(0, allSeen);
            Click(buttons[i]);
            Click(desk.closeFolderButton.GetComponent<Button>());
        }
        Assert.Equal(1, allSeen);
    }

    [Fact]
    public void OrganCarousel_WrapsNarratesTheCentreAndEndsOnceAllSeen()
    {
        var wheel = Wire(Make<ImmunopolisChapter1_3>());
        var narrator = Narrator();
        var organs = wheel.organes = Enumerable.Range(0, 13).Select(i => new ImmunopolisChapter1_3.Organe { voicesOver = Lines(Clip(1)), sprite = new Sprite(), textController = Made<Organs1_3>() }).ToList();
        // Every field of TransitionElements gets its own CanvasGroup, on an active Image, so no
        // transition circle is null.
        foreach (FieldInfo f in typeof(ImmunopolisChapter1_3.TransitionElements).GetFields())
            f.SetValue(wheel.transitionCircles, Made<Image>().gameObject.AddComponent<CanvasGroup>());
        foreach (GameObject b in new[] { wheel.leftImageButton, wheel.centerImageButton, wheel.rightImageButton })
        {
            b.AddComponent<Image>();
            // The left, centre and right image buttons each carry a StartVoiceOver whose NewVoices
            // runs on click.
            b.AddComponent<Button>().onClick.AddListener(Narration(narrator, b).NewVoices);
        }
        Button left = Made<Button>(), right = Made<Button>(), centre = wheel.centerImageButton.GetComponent<Button>();
        left.onClick.AddListener(() => wheel.ChangeImage(-1));
        right.onClick.AddListener(() => wheel.ChangeImage(1));
        int over = 0;
        wheel.onOverEvent.AddListener(() => over++);
        var face = Run(wheel).centerImageButton.GetComponent<Image>();
        Assert.Equal("13", wheel.organsLeft.text);

        // ChangeImage(-1) from the first organ wraps to organ 12, and the counter drops from 13 to
        // 12.
        Click(left);
        Assert.Same(organs[12].sprite, face.sprite);
        Assert.Equal("12", wheel.organsLeft.text);
        for (int i = 0; i < 12; i++)
        {
            // AnimationEnd is called before every move, in place of the animator event that ends
            // each transition.
            wheel.AnimationEnd();
            Assert.Equal(0, over);
            // Twelve moves right from organ 12 show organs 0 to 11 in turn. onOverEvent fires only
            // on the last of them, when the counter reads "1".
            Click(right);
            Assert.Same(organs[i].sprite, face.sprite);
        }
        Assert.Equal(1, over);
        Assert.Equal("1", wheel.organsLeft.text);
        // Only the centred organ, 11, has its text panel open.
        Assert.Equal(new[] { organs[11] }, organs.Where(o => o.textController.textPanel.activeSelf));
        wheel.AnimationEnd();
        Click(centre);
        Assert.Same(organs[11].voicesOver[0].audio, Voice);
    }

    [Fact]
    public void TimedTexts_AppearOnePerDelayThenEnd()
    {
        var show = Wire(Make<ImmunopolisChapter2_1>());
        show.texts = Enumerable.Range(0, 3).Select(i => Make<Text>()).ToList();
        int over = 0;
        show.onOverEvent.AddListener(() => over++);
        // LanceAnim sets the AnimOn trigger, and the texts then appear over time.
        Run(show).LanceAnim();
        Assert.Equal(new[] { "AnimOn" }, show.animator.triggers);
        // Select is lazy, so the one-second steps run only when ToArray enumerates it in the
        // assertion below.
        var shown = Enumerable.Range(0, 9).Select(i =>
        {
            Engine.Step(1);
            return show.texts.Count(t => t.gameObject.activeSelf) + 10 * over;
        });
        // Each value is the active text count plus 10 × over. One text appears every two seconds,
        // and the final 13 is three texts plus onOverEvent having fired once.
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3, 3, 13 }, shown.ToArray());
    }

    [Fact]
    public void ChecklistScreens_OpenNextOnceEveryItemIsChecked()
    {
        Engine.Play();
        var organs = Screen<ThrombopolisChapter1_1Manager>();
        var buttons = Enumerable.Range(0, 3).Select(i => Made<Button>()).ToList();
        // IndexOf is evaluated at click time and maps each button to its position in the list.
        buttons.ForEach(b => b.onClick.AddListener(() => organs.CheckOrgane(buttons.IndexOf(b))));
        // Private field filled by reflection, so the manager checks these three buttons.
        Set(organs, "organesGO", buttons);
        var vessels = Screen<ThrombopolisChapter1_2Manager>();
        var items = Screen<ThrombopolisChapter3_1_2Manager>();
        Engine.Step(0.1f);

        // Two of three organs, one vessel view and items 3 to 1 leave every Next button locked;
        // the last organ, the artery view and item 0 open all three.
        Click(buttons[2]);
        Click(buttons[0]);
        vessels.SetVeinesVue();
        for (int i = 3; i > 0; i--)
            items.Checked(i);
        Assert.False(NextOpen(organs) || NextOpen(vessels) || NextOpen(items));
        Click(buttons[1]);
        vessels.SetArtèreVue();
        items.Checked(0);
        Assert.True(NextOpen(organs) && NextOpen(vessels) && NextOpen(items));
    }

    // Validates unpicked, then after each pick.
    static string Answers(MonoBehaviour question, params int[] picks)
    {
        // The step lets the question's start-up run, then the log gains "+" for onGoodAnswer and
        // "-" for onBadAnswer. A log such as "-+--" means: validated with no pick (bad), then the
        // first pick (good), then two more picks (bad).
        Engine.Step(0.1f);
        string log = "";
        ((UnityEvent)Field(question, "onGoodAnswer")).AddListener(() => log += "+");
        ((UnityEvent)Field(question, "onBadAnswer")).AddListener(() => log += "-");
        var go = question.gameObject;
        go.SendMessage("Validate");
        foreach (int pick in picks)
        {
            // SetRep gets the pick as its message argument, and Validate follows each pick.
            go.SendMessage("SetRep", pick);
            go.SendMessage("Validate");
        }
        return log;
    }

    [Fact]
    public void SingleChoiceQuestions_OnlyTheRightLastPickIsGood()
    {
        Engine.Play();
        // For each manager the first pick given is the right answer, and the unpicked validation
        // counts as bad.
        Assert.Equal("-+--", Answers(Made<ThrombopolisChapter1_4Manager>(), 1, 0, 2));
        Assert.Equal("-+--", Answers(Made<ThrombopolisChapter3_1Manager>(), 0, 3, 1));
        Assert.Equal("-+--", Answers(Made<ThrombopolisChapter3_2Manager>(), 1, 2, 0));
    }

    [Fact]
    public void ReviewScreens_NarrateTheEndOnceAllWasSeenOrFound()
    {
        Engine.Play();
        var narrator = Narrator();
        var buttons = Made<ThrombopolisChapter2_3Manager>();
        var items = Made<ThrombopolisChapter3_3Manager>();
        var chapter2 = Screen<ThrombopolisChapter2_1Manager>();
        var chapter4 = Made<ThrombopolisChapter4_1Manager>();
        // Two symptoms start with their views hidden, each with its own narration on its object;
        // chapter 2 and chapter 4 share this list.
        var found = new[] { Made<ThrombopolisChapter2_1SymptomeController>(), Made<ThrombopolisChapter2_1SymptomeController>() }.ToList();
        found.ForEach(s => ((GameObject)Field(s, "view")).SetActive(false));
        var voices = found.Select(s => Narration(narrator, s.gameObject)).ToArray();
        Set(chapter2, "thrombopolisChapter2_1SymptomeControllers", found);
        Set(chapter4, "thrombopolisChapter2_1SymptomeControllers", found);
        // The buttons, items and chapter 4 managers each get their own end narration.
        var ends = new MonoBehaviour[] { buttons, items, chapter4 }.Select(m =>
        {
            var end = Narration(narrator);
            Set(m, "endVoiceOver", end);
            return end;
        }).ToArray();
        StartVoiceOver advice = Narration(narrator, (GameObject)Field(chapter2, "conseil")), nose = Narration(narrator, (GameObject)Field(chapter4, "saignementDeNez"));
        advice.gameObject.SetActive(false);
        nose.gameObject.SetActive(false);
        // Sends OnTriggerEnter2D with a fresh collider, as if something entered the symptom's
        // trigger.
        void Enter(int i) => found[i].gameObject.SendMessage("OnTriggerEnter2D", Made<Collider2D>());
        Engine.Step(0.1f);

        // Every button and item but index 0 is marked, so no end narration has started yet.
        for (int i = 4; i > 0; i--)
            buttons.BoutonAsBeenView(i);
        for (int i = 3; i > 0; i--)
            items.Checked(i);
        // A blocked symptom ignores the trigger: it is not enabled, its view stays hidden and
        // nothing plays.
        found[0].BloqueInteraction(true);
        Enter(0);
        Assert.False(found[0].alreadyEnable || Shown(found[0], "view"));
        Assert.Null(Voice);
        // The last button plays the end narration and sets Fade on the attention animator.
        buttons.BoutonAsBeenView(0);
        Assert.Same(ClipOf(ends[0]), Voice);
        Assert.True(Bool(buttons, "fadeAttentionAnimator", "Fade"));
        items.Checked(0);
        Assert.Same(ClipOf(ends[1]), Voice);

        // Unblocked, the symptom shows its view and plays its own voice.
        found[0].BloqueInteraction(false);
        Enter(0);
        Assert.True(found[0].alreadyEnable && Shown(found[0], "view"));
        // With one of two symptoms found, chapter 2 keeps Next locked and chapter 4 does not
        // interrupt the symptom's voice.
        chapter2.CheckEndScreen();
        chapter4.CheckEndScreen();
        Assert.False(NextOpen(chapter2));
        Assert.Same(ClipOf(voices[0]), Voice);
        Enter(1);
        // Entering the first symptom again does not replay it; the second symptom's voice keeps
        // playing.
        Enter(0);
        Assert.Same(ClipOf(voices[1]), Voice);
        chapter2.CheckEndScreen();
        // With both symptoms found, chapter 2 opens Next, shows the advice, hides consigne and
        // loupe, and plays the advice.
        Assert.True(NextOpen(chapter2) && advice.gameObject.activeSelf && !Shown(chapter2, "consigne") && !Shown(chapter2, "loupe"));
        Assert.Same(ClipOf(advice), Voice);
        chapter4.CheckEndScreen();
        Assert.Same(ClipOf(ends[2]), Voice);

        // The nose-bleed object appears, with its narration, between the 19th and 21st step after
        // the call.
        chapter4.EnableSaignementDeNez(2);
        Steps(19);
        Assert.False(nose.gameObject.activeSelf);
        Steps(2);
        Assert.True(nose.gameObject.activeSelf && ClipOf(nose) == Voice);
    }

    [Fact]
    public void AnimationsAndAnswerButtons_StartAndChangeTheirLooks()
    {
        Engine.Play();
        var look = Made<ThrombopolisChapter3_1BoutonController>();
        var image = look.gameObject.AddComponent<Image>();
        var size = look.gameObject.AddComponent<BoutonApparenceController>();
        Color picked = new Color(1, 0, 0, 1), right = new Color(0, 1, 0, 1);
        Set(look, "selectedColor", picked);
        Set(look, "repColor", right);
        var m15 = Made<ThrombopolisChapter1_5Manager>();
        var m16 = Made<ThrombopolisChapter1_6Manager>();
        var m21 = Made<ThrombopolisChapter2_1Manager>();
        var m22 = Made<ThrombopolisChapter2_2Manager>();
        var raphael = Narration(Narrator());
        Set(m16, "raphaelVoiceOver", raphael);
        var panel = (Button)Field(m16, "panneauBouton");
        panel.enabled = false;

        // Each start method sets a bool parameter on its animator.
        m15.StartThromboUnscaleAnimation();
        m15.StartVsAnimation();
        m15.StartVpAnimation();
        m21.StartLoupeAnimation();
        m22.StartEnvironnementAnimation();
        Assert.True(Bool(m15, "thromboAnimation", "Start") && Bool(m15, "vsAnimation", "enable") && Bool(m15, "vpAnimation", "enable")
            && Bool(m21, "loupeTransitionAnimator", "Enable") && Bool(m22, "environnementAnimator", "Enable"));
        // The first call starts Raphael's animation and voice and keeps the panel button disabled.
        m16.StartAnimation();
        Assert.True(Bool(m16, "raphaelAnimation", "Start") && ClipOf(raphael) == Voice && !panel.enabled);
        SoundManager.StopVoice();
        // Once the voice has stopped, a second call enables the panel and plays nothing.
        m16.StartAnimation();
        Assert.True(panel.enabled && !SoundManager.IsVoicePlaying());

        // The selected state gives selectedColor and a 1.2 scale, and the unselected state
        // restores the colour asserted below and a unit scale.
        look.ChangeColor(true);
        size.ChangeScale(true);
        Assert.Equal(picked, image.color);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), size.transform.localScale);
        look.ChangeColor(false);
        size.ChangeScale(false);
        Assert.Equal(new Color(255, 255, 255, 255), image.color);
        Assert.Equal(Vector3.one, size.transform.localScale);
        look.SetRepColor();
        Assert.Equal(right, image.color);
        var answer = Made<Button>();
        answer.colors = new ColorBlock { normalColor = picked };
        // SetDefaultColor sets the button's normal colour to white.
        Made<ThrombopolisChapter3_3Manager>().SetDefaultColor(answer.gameObject);
        Assert.Equal(Color.white, answer.colors.normalColor);
    }

    [Fact]
    public void VideoScreen_PlaysItsClipAndSaysWhenItEnds()
    {
        var screen = Make<ScreenVideoController>();
        screen.videoPlayer = screen.gameObject.AddComponent<VideoPlayer>();
        screen.videoToPlay = new VideoClip { length = 1 };
        int over = 0;
        screen.onVideoOver.AddListener(() => over++);
        Run(screen);
        // The clip given to SetClip replaces videoToPlay before Play runs.
        screen.SetClip(new VideoClip { length = 3 });
        screen.Play();
        Steps(25);
        Assert.Equal(0, over);
        // onVideoOver fires once, between the 25th and 35th step, bracketing the end of the clip
        // set by SetClip.
        Steps(10);
        Assert.Equal(1, over);
    }
}
