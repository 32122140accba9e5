/*
 * Exercises the chapter drag-and-drop cards and the drop-to-listen screen through static helpers
 * that build components, fill their UI fields by reflection and replay pointer events in the order
 * the EventSystem sends them. Each test builds its scene with Make, Wire, Card and Area. It then
 * calls Run to activate the root, enter play mode and step one frame before it drags and clicks.
 * Assertions read the cards' view objects, their RectTransform sizes and the clip on the shared
 * voice source. Wire, Field, Shown, Run, Lines, Voice and All are internal, and
 * ChapterScreensTests imports them with a static using.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The chapter cards (the Chap21, Chap24, Chap61, Chap61_old, Chap62 and ThromboChap1_21 draggables,
// reset by ImmunopolisChapter1_6_1 and 1_6_2), Chap23Screen1's drop to listen, and the scene
// helpers of ChapterScreensTests.
public class ChapterCardsTests : TestWorld
{
    /// <summary>
    /// Reflection needs both Public and NonPublic so that Wire, Field and ChapterScreensTests' Set
    /// reach private serialized fields as well as public ones.
    /// </summary>
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// These are the only field types Wire fills; a field of any other type, such as RectTransform
    /// or a custom component, is left null.
    /// </summary>
    static readonly Type[] Parts = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(Image), typeof(Button), typeof(Animator), typeof(CanvasGroup) };

    // Gives every unset public or serialized UI field of c an active object of its own, as a scene would.
    internal static T Wire<T>(T c) where T : Component
    {
        // A field is filled only if its type is one of Parts, it is still null, and it is public
        // or marked SerializeField. Private fields without the attribute, and fields a test set
        // earlier, are left alone.
        foreach (FieldInfo f in c.GetType().GetFields(All))
            if (Parts.Contains(f.FieldType) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
            {
                // Each field gets its own GameObject named after the field, so two fields of the
                // same type never share an object.
                var go = new GameObject(f.Name);
                // A GameObject field takes the new object itself. Any other field reuses a
                // component of that type already on the object, or else adds one. The cast to
                // object lets the conditional mix GameObject and Component.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? go : (object)(go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType)));
            }
        // Returning c lets callers chain, as in Wire(Make<T>()).
        return c;
    }

    /// <summary>
    /// Looks the field up on the runtime type. A wrong name makes GetField return null, and the
    /// GetValue call then throws a NullReferenceException.
    /// </summary>
    internal static object Field(object o, string name) => o.GetType().GetField(name, All).GetValue(o);

    /// <summary>
    /// Reads activeSelf, not activeInHierarchy, so an object counts as shown even under an inactive
    /// parent; the cast throws if the field is not a GameObject.
    /// </summary>
    internal static bool Shown(object o, string name) => ((GameObject)Field(o, name)).activeSelf;

    // Activates the scene's root, enters play mode and runs the first frame.
    internal static T Run<T>(T root) where T : Component
    {
        // Activation comes first, then play mode, then one 0.1-second frame. The tests drag and
        // click only after this first frame has run.
        Activate(root);
        Engine.Play();
        Engine.Step(0.1f);
        return root;
    }

    /// <summary>
    /// A single voice-over line with the given clip and subtitle "line", enough for one narration
    /// to run.
    /// </summary>
    internal static VoiceOver[] Lines(AudioClip clip) => new[] { new VoiceOver { audio = clip, subs = "line" } };

    /// <summary>
    /// Null while nothing has been played, which DropToListen relies on when it asserts that a
    /// wrong drop gives no sound.
    /// </summary>
    internal static AudioClip Voice => SoundManager.instance.voiceSource.clip;

    /// <summary>
    /// The cast throws if the card has a plain Transform rather than a RectTransform.
    /// </summary>
    static Vector2 Size(Component c) => ((RectTransform)c.transform).sizeDelta;

    /// <summary>
    /// A card counts as dropped only when its droppedView is active and its draggedView is hidden,
    /// so a card that shows both counts as not dropped.
    /// </summary>
    static bool Dropped(Component c) => Shown(c, "droppedView") && !Shown(c, "draggedView");

    static T Card<T>() where T : Component => Wire(Make<T>("Card"));

    static T Area<T>() where T : DropArea
    {
        // Activated at once, unlike the cards. With placeHolder set to its own transform, placed
        // cards become direct children of the area, which the parent checks below depend on.
        var area = Activate(Make<T>("Area"));
        area.placeHolder = area.transform;
        return area;
    }

    // A drag as the EventSystem sends it; the area under the pointer (if any) gets enter and drop.
    static void Drag(Draggable card, DropArea area)
    {
        // pointerDrag names the card so that the area's OnDrop can tell which object arrived. With
        // a null area only begin, drag and end reach the card, as when the card is released over
        // nothing.
        var e = new PointerEventData { pointerDrag = card.gameObject };
        card.OnBeginDrag(e);
        card.OnDrag(e);
        area?.OnPointerEnter(e);
        area?.OnDrop(e);
        card.OnEndDrag(e);
    }

    // A matching quiz laid out by Display as in the editor: a slot per card, holders for all.
    static DnDAssociationController Matching(DnDAssociationDraggable[] cards, params DnDAssociationDraggable[] fakes)
    {
        // Builds a quiz with a narrator, a Validate button wired to Validate, a holder template,
        // one fresh slot per real card, fakes without slots and a retry voice, then lays it out
        // with Display.
        var quiz = Make<DnDAssociationController>();
        quiz.voiceOverController = Narrator();
        quiz.validateAnswerBtn = Activate(Make<Button>("Validate"));
        quiz.validateAnswerBtn.onClick.AddListener(quiz.Validate);
        quiz.draggableHolderPrefab = Area<DnDAssociationDropable>();
        // The holder template is made an asset before Display runs.
        Engine.MakeAsset(quiz.draggableHolderPrefab.gameObject);
        quiz.associations = cards.Select(c => new DnDAssociationController.Association { draggable = c, dropable = Area<DnDAssociationDropable>() }).ToArray();
        quiz.fakes = fakes.Select(f => new DnDAssociationController.Fake { draggable = f }).ToArray();
        quiz.retryAnswerVoiceOver = Lines(Clip(1));
        quiz.Display();
        // Cards are activated only after Display has laid them out; the quiz itself stays inactive
        // until the test calls Run.
        foreach (var card in cards.Concat(fakes))
            Activate(card);
        return quiz;
    }

    [Fact]
    public void ChapterCards_SwitchViewsOnDropAndResetOnRetryAndFinalAnswer()
    {
        Chap61DnDDraggable card = Card<Chap61DnDDraggable>(), fake = Card<Chap61DnDDraggable>();
        var quiz = Matching(new[] { card }, fake);
        var views = quiz.gameObject.AddComponent<ImmunopolisChapter1_6_1>();
        views.dnDAssociationDraggables = new DnDAssociationDraggable[2];
        quiz.onRetry.AddListener(views.OnRetry);
        quiz.onFinalAnswerGiven.AddListener(views.OnFinalAnswer);
        var slot = Run(quiz).associations[0].dropable;

        // A fake on a real slot still switches to its dropped view and hides its shadow; 142×190
        // is the dropped size the card gives itself.
        Drag(fake, slot);
        Assert.True(Dropped(fake) && !fake.shadow.activeSelf);
        Assert.Equal(new Vector2(142, 190), Size(fake));
        // Validating with the wrong card raises onRetry. ImmunopolisChapter1_6_1.OnRetry then puts
        // the fake back in its original drop with its dragged view and the 144.2×190 size.
        Click(quiz.validateAnswerBtn);
        Assert.True(fake.currentDrop == fake.originalDrop && !Dropped(fake));
        Assert.Equal(new Vector2(144.2f, 190), Size(fake));
        Drag(fake, slot);
        // The second validation gives the final answer: the real card ends on its slot in its
        // dropped view, and the fake does not.
        Click(quiz.validateAnswerBtn);
        Assert.True(card.currentDrop == slot && Dropped(card) && !Dropped(fake));
    }

    [Fact]
    public void SortingCards_ShowTheDroppedViewOnlyOnTheirTarget()
    {
        DnDDropable home = Area<DnDDropable>(), target = Area<DnDDropable>(), other = Area<DnDDropable>();
        var c21 = Card<Chap21DnDDraggable>();
        c21.targetDrops.Add(target);
        var old = Card<Chap61DnDDraggable_old>();
        old.targetDrop = target;
        c21.SetOriginalDropParent(home);
        old.SetOriginalDropParent(home);
        Activate(c21);
        Run(old);

        // Chap21 accepts only the areas in targetDrops. A drop elsewhere leaves the dragged view
        // and the 117×187 size in place, while a drop on the target switches to 117×80 and
        // reparents the card.
        Drag(c21, other);
        Assert.False(Dropped(c21));
        Assert.Equal(new Vector2(117, 187), Size(c21));
        Drag(c21, target);
        Assert.True(Dropped(c21) && c21.transform.parent == target.transform);
        Assert.Equal(new Vector2(117, 80), Size(c21));
        Drag(old, target);
        Assert.True(Dropped(old) && !old.shadow.activeSelf);
        // Released over no area, the old-style card goes back under its home holder with its
        // shadow on, and the target no longer lists it.
        Drag(old, null);
        Assert.True(!Dropped(old) && old.shadow.activeSelf && old.transform.parent == home.transform);
        Assert.DoesNotContain(old, target.currentDragables);
    }

    [Fact]
    public void MatchingCards_RetryKeepsPlacedCardsAndShadowOffTheSlots()
    {
        Chap62DnDDraggable a = Card<Chap62DnDDraggable>(), b = Card<Chap62DnDDraggable>();
        var thrombo = Card<ThromboChap1_21_DnDDraggable>();
        var c24 = Card<Chap24DnDDraggable>();
        var quiz = Matching(new[] { a, b }, thrombo, c24);
        DnDAssociationDropable slot0 = quiz.associations[0].dropable, slot1 = quiz.associations[1].dropable;
        // c24 accepts only slot1, so the drop on slot0 below leaves it undropped, while the drop
        // on slot1 switches its view.
        c24.correctTargetDrops.Add(slot1);
        var views = quiz.gameObject.AddComponent<ImmunopolisChapter1_6_2>();
        views.dnDAssociationDraggables = new DnDAssociationDraggable[2];
        quiz.onRetry.AddListener(views.OnRetry);
        Run(quiz);

        Drag(thrombo, slot0);
        Assert.True(Dropped(thrombo) && !thrombo.shadow.activeSelf);
        // Released over nothing, the Thrombo fake reverts to its dragged view and shows its shadow
        // again.
        Drag(thrombo, null);
        Assert.True(!Dropped(thrombo) && thrombo.shadow.activeSelf);
        Drag(c24, slot0);
        Assert.False(Dropped(c24));
        Drag(c24, slot1);
        Assert.True(Dropped(c24));
        Drag(a, slot0);
        // c24 sits on slot1, the slot of card b, so validation raises onRetry.
        // ImmunopolisChapter1_6_2 sends c24 home, keeps a dropped at 90×120 and leaves the
        // unplaced b at 144.2×190.
        Click(quiz.validateAnswerBtn);
        Assert.True(c24.currentDrop == c24.originalDrop && Dropped(a) && !Dropped(b));
        Assert.Equal(new Vector2(90, 120), Size(a));
        Assert.Equal(new Vector2(144.2f, 190), Size(b));
    }

    [Fact]
    public void DropToListen_PlaysACardOnItsTargetAndEndsOnceAllWereHeard()
    {
        var game = Wire(Make<Chap23Screen1Controller>());
        game.voiceController = Narrator();
        // Each finished dialogue is reported back to the game through VoiceOver.
        game.voiceController.onDialogueOver.AddListener(game.VoiceOver);
        game.screens = new[] { "heart", "lung" }.Select(n => new Chap23Screen1Controller.Chap23Screen1 { name = n, voices = Lines(Clip(1)) }).ToArray();
        int over = 0;
        game.onOverEvent.AddListener(() => over++);
        var home = Area<DnDDropable>();
        var cards = game.screens.Select((s, i) =>
        {
            var card = Card<Chap23Screen1DnDDraggable>();
            card.index = i;
            card.controller = game;
            card.targetDropArea = Area<DnDDropable>();
            // When a screen's first voice line starts, it calls its card's DisplayName; this is
            // how nameDisplay comes to show "heart" or "lung".
            s.voices[0].onStartEvent.AddListener(card.DisplayName);
            card.SetOriginalDropParent(home);
            return Activate(card);
        }).ToArray();
        Run(game);

        // A card dropped on another card's target gives no voice, and that area keeps no card, as
        // the assertion two drags later checks.
        Drag(cards[0], cards[1].targetDropArea);
        Assert.Null(Voice);
        Drag(cards[0], cards[0].targetDropArea);
        Assert.Empty(((DnDDropable)cards[1].targetDropArea).currentDragables);
        Assert.Same(game.screens[0].voices[0].audio, Voice);
        Assert.Equal("heart", game.nameDisplay.text);
        Steps(20);
        // Dropping an already heard card again does not count twice, so with one of two screens
        // heard onOverEvent has still not fired.
        Drag(cards[0], cards[0].targetDropArea);
        Steps(20);
        Assert.Equal(0, over);
        Drag(cards[1], cards[1].targetDropArea);
        Assert.Equal("lung", game.nameDisplay.text);
        // After the second card is heard and its narration runs on, onOverEvent fires exactly
        // once.
        Steps(20);
        Assert.Equal(1, over);
    }
}
