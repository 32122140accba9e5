/*
 * Checks the two drag-and-drop quizzes: DnDController, which sorts cards into categories, and
 * DnDAssociationController, which matches cards to slots. It also covers
 * Chap1Screen2DnDController, which offers the cards one at a time. Sort and Match build a quiz
 * from a template card with good and bad highlights, template areas, containers, voice-over lists,
 * a try count and the Validate button. They then call Display, enter play mode and step once.
 * Drags replay the EventSystem calls and clicks go to Validate. Tests assert where each card sits,
 * its highlights, the Validate button state, the playing clip and the over counter that
 * onQuizzOver bumps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Category = DnDController.Category;
using Element = DnDController.Element;
using Association = DnDAssociationController.Association;

public class DragAndDropTests : ActivityWorld
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this count starts at 0 in every test.
    /// </summary>
    private int over;

    // A prefab: wired while inactive, made an asset, then active as it is saved.
    private static T Prefab<T>(T prefab) where T : Component
    {
        Engine.MakeAsset(prefab.gameObject);
        return Activate(prefab);
    }

    private static T Area<T>() where T : DropArea
    {
        T area = Make<T>();
        // With placeHolder being the area itself, InHolder compares a card's parent with its
        // holder's own transform.
        area.placeHolder = area.transform;
        return Prefab(area);
    }

    private static GameObject Mark(Component card, string name)
    {
        // A child Image under the card, used as its correct or bad highlight object.
        return Make<Image>(name, card).gameObject;
    }

    private static Transform Container(string name, Component parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.transform;
    }

    // The drag as the EventSystem sends it, from the card's holder to the area.
    private static void Drag(Draggable card, DropArea area)
    {
        // Unlike the ChapterCardsTests version, this one requires an area.
        var e = new PointerEventData { pointerDrag = card.gameObject, position = new Vector2(3, 4) };
        card.OnBeginDrag(e);
        card.OnDrag(e);
        area.OnPointerEnter(e);
        area.OnDrop(e);
        card.OnEndDrag(e);
    }

    private DnDController Sort(int tries)
    {
        DnDController dnd = Make<DnDController>();
        DnDDraggable card = Make<DnDDraggable>("Card");
        card.correctHighlight = Mark(card, "Good");
        card.badHighlight = Mark(card, "Bad");
        dnd.draggablePrefab = Prefab(card);
        dnd.dropablePrefab = Area<DnDDropable>();
        dnd.draggableHolderPrefab = Area<DnDDropable>();
        // Two categories of 2 and 1 elements, plus one fake, make four cards, which the first test
        // checks as four children of dragContainer.
        dnd.categories = new[] { 2, 1 }.Select(n => new Category { elements = Enumerable.Range(0, n).Select(i => new Element()).ToArray() }).ToArray();
        dnd.fakes = new[] { new Element() };
        dnd.questionVoiceOver = Lines();
        dnd.goodAnswerVoiceOver = Lines();
        dnd.retryAnswerVoiceOver = Lines();
        dnd.badAnswerVoiceOver = Lines();
        dnd.nTriesAllowed = tries;
        dnd.voiceOverController = voices;
        // Validate runs on click, and the quiz controls whether the button is interactable.
        dnd.validateAnswerBtn = Btn(dnd.Validate);
        dnd.dragContainer = Container("Drag", dnd);
        dnd.dropContainer = Container("Drop", dnd);
        dnd.onDragContainer = Container("Dragged", dnd);
        dnd.onQuizzOver.AddListener(() => over++);
        // Here the quiz is active before Display; the play step afterwards lets Display's question
        // narration start.
        Activate(dnd).Display();
        Engine.Play();
        Engine.Step(0.1f);
        return dnd;
    }

    private T Match<T>(int tries) where T : DnDAssociationController
    {
        T dnd = Make<T>();
        DnDAssociationDraggable card = Make<DnDAssociationDraggable>("Card");
        card.canvasGroup = card.GetComponent<CanvasGroup>();
        card.correctHighlight = Mark(card, "Good");
        card.badHighlight = Mark(card, "Bad");
        dnd.draggablePrefab = Prefab(card);
        dnd.dropablePrefab = Area<DnDAssociationDropable>();
        dnd.draggableHolderPrefab = Area<DnDAssociationDropable>();
        dnd.associations = new[] { 0, 1 }.Select(i => new Association
            { goodAnswerVoiceOver = Lines(), retryAnswerVoiceOver = Lines(), badAnswerVoiceOver = Lines() }).ToArray();
        dnd.fakes = new[] { new DnDAssociationController.Fake() };
        dnd.questionVoiceOver = Lines();
        dnd.goodAnswerVoiceOver = Lines();
        dnd.retryAnswerVoiceOver = Lines();
        dnd.badAnswerVoiceOver = Lines();
        dnd.nTriesAllowed = tries;
        dnd.voiceOverController = voices;
        dnd.validateAnswerBtn = Btn(dnd.Validate);
        dnd.dragContainer = Container("Drag", dnd);
        dnd.dropContainer = Container("Drop", dnd);
        dnd.onDragContainer = Container("Dragged", dnd);
        dnd.onQuizzOver.AddListener(() => over++);
        Activate(dnd).Display();
        Engine.Play();
        Engine.Step(0.1f);
        return dnd;
    }

    private static bool InHolder(DnDDraggable card)
    {
        // A sorting card is home when it is parented to its holder's placeHolder and its
        // currentDrop is still that holder.
        return card.transform.parent == card.originalDrop.placeHolder && card.currentDrop == card.originalDrop;
    }

    private static bool InHolder(DnDAssociationDraggable card)
    {
        // Matching holders keep a single currentDragable, so home means the holder names this
        // card.
        return card.transform.parent == card.originalDrop.placeHolder && card.originalDrop.currentDragable == card;
    }

    private static bool Marked(DnDDraggable card, bool good)
    {
        // Exactly one highlight must be on: the good one when good is true, the bad one otherwise.
        return card.correctHighlight.activeSelf == good && card.badHighlight.activeSelf == !good;
    }

    private static bool Marked(DnDAssociationDraggable card, bool good)
    {
        return card.correctHighlight.activeSelf == good && card.badHighlight.activeSelf == !good;
    }

    [Fact]
    public void DragAndDropSorting_ValidatesCardsInTheirCategories()
    {
        var dnd = Sort(2);
        DnDDropable a = dnd.categories[0].dropable, b = dnd.categories[1].dropable;
        DnDDraggable a0 = dnd.categories[0].elements[0].draggable, a1 = dnd.categories[0].elements[1].draggable;
        DnDDraggable b0 = dnd.categories[1].elements[0].draggable, fake = dnd.fakes[0].draggable;
        Button validate = dnd.validateAnswerBtn;
        Assert.Equal(4, dnd.dragContainer.childCount);
        Assert.True(new[] { a0, a1, b0, fake }.All(InHolder));
        Assert.Same(dnd.questionVoiceOver[0].audio, sound.voiceSource.clip);
        // Validate stays locked until a card is placed.
        Assert.False(validate.interactable);

        Drag(a0, a);
        Assert.Same(a.transform, a0.transform.parent);
        Assert.Same(a, a0.currentDrop);
        Assert.True(validate.interactable);
        Drag(a1, a);
        Drag(fake, b);
        Assert.Equal(new[] { a0, a1 }, a.currentDragables);

        // The fake goes back, marked; the right cards stay.
        Click(validate);
        Assert.True(InHolder(fake));
        Assert.True(Marked(fake, false));
        Assert.Empty(b.currentDragables);
        Assert.Equal(new[] { a0, a1 }, a.currentDragables);
        Assert.True(validate.interactable);
        Assert.Same(dnd.retryAnswerVoiceOver[0].audio, sound.voiceSource.clip);

        Drag(b0, b);
        Click(validate);
        // A fully correct answer hides Validate and plays the good voice. onQuizzOver does not
        // fire until frames pass, which StepUntil waits for.
        Assert.False(validate.gameObject.activeSelf);
        Assert.False(fake.badHighlight.activeSelf);
        Assert.Same(dnd.goodAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.Equal(0, over);
        Assert.True(StepUntil(() => over == 1));
    }

    [Fact]
    public void DragAndDropSorting_LastTryPutsEveryCardInItsCategory()
    {
        var dnd = Sort(1);
        int final = 0;
        dnd.onFinalAnswerGiven.AddListener(() => final++);
        DnDDropable a = dnd.categories[0].dropable, b = dnd.categories[1].dropable;
        DnDDraggable a0 = dnd.categories[0].elements[0].draggable, a1 = dnd.categories[0].elements[1].draggable;
        DnDDraggable b0 = dnd.categories[1].elements[0].draggable, fake = dnd.fakes[0].draggable;
        // Only a1 is in its right category; the quiz has one try.
        Drag(a1, a);
        Drag(b0, a);
        Drag(fake, a);
        Drag(a0, b);

        Click(dnd.validateAnswerBtn);
        Assert.Equal(1, final);
        // On the last try, cards are moved into their right categories: a1 stays first, a0 joins
        // after it, b0 goes to b, and the fake goes home. Only a1, which was right before, is
        // marked good.
        Assert.Equal(new[] { a1, a0 }, a.currentDragables);
        Assert.Equal(new[] { b0 }, b.currentDragables);
        Assert.Same(a.transform, a0.transform.parent);
        Assert.Same(b.transform, b0.transform.parent);
        Assert.True(InHolder(fake));
        Assert.True(Marked(a1, true));
        Assert.True(new[] { a0, b0, fake }.All(c => Marked(c, false)));
        Assert.Same(dnd.badAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(StepUntil(() => over == 1));
    }

    [Fact]
    public void DragAndDropMatching_ValidatesOnceEverySlotIsFilled()
    {
        var dnd = Match<DnDAssociationController>(2);
        DnDAssociationDropable slotX = dnd.associations[0].dropable, slotY = dnd.associations[1].dropable;
        DnDAssociationDraggable x = dnd.associations[0].draggable, y = dnd.associations[1].draggable, fake = dnd.fakes[0].draggable;
        Button validate = dnd.validateAnswerBtn;
        Assert.True(new[] { x, y, fake }.All(InHolder));
        Assert.Same(dnd.questionVoiceOver[0].audio, sound.voiceSource.clip);

        Drag(x, slotY);
        // Validate opens only when every slot holds a card, not just when any card is placed.
        Assert.False(validate.interactable);
        Drag(y, slotX);
        Assert.True(validate.interactable);
        // A filled slot takes no second card: it goes back where it came from.
        Drag(fake, slotX);
        Assert.Same(y, slotX.currentDragable);
        Assert.Same(fake.originalDrop.transform, fake.transform.parent);

        Click(validate);
        // A wrong answer with a try left sends both cards home, marks them bad, empties the slots
        // and locks Validate again.
        Assert.True(InHolder(x) && InHolder(y));
        Assert.True(Marked(x, false) && Marked(y, false));
        Assert.Null(slotX.currentDragable);
        Assert.Null(slotY.currentDragable);
        Assert.False(validate.interactable);
        Assert.Same(dnd.retryAnswerVoiceOver[0].audio, sound.voiceSource.clip);

        Drag(x, slotX);
        Drag(y, slotY);
        Assert.True(validate.interactable);
        Click(validate);
        Assert.False(x.badHighlight.activeSelf);
        Assert.Same(dnd.goodAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.Equal(0, over);
        Assert.True(StepUntil(() => over == 1));
    }

    [Fact]
    public void DragAndDropMatching_LastTryShowsEveryPair()
    {
        var dnd = Match<DnDAssociationController>(1);
        DnDAssociationDropable slotX = dnd.associations[0].dropable, slotY = dnd.associations[1].dropable;
        DnDAssociationDraggable x = dnd.associations[0].draggable, y = dnd.associations[1].draggable, fake = dnd.fakes[0].draggable;
        Drag(x, slotX);
        Drag(fake, slotY);

        Click(dnd.validateAnswerBtn);
        // On the last try the missing y is put in its slot and marked bad, x keeps its good mark,
        // the fake goes home and Validate is hidden.
        Assert.Same(x, slotX.currentDragable);
        Assert.Same(y, slotY.currentDragable);
        Assert.Same(slotY.transform, y.transform.parent);
        Assert.True(InHolder(fake));
        Assert.True(Marked(x, true));
        Assert.True(Marked(y, false));
        Assert.False(dnd.validateAnswerBtn.gameObject.activeSelf);
        Assert.True(StepUntil(() => over == 1));
    }

    [Fact]
    public void OneCardAtATime_OffersTheCardsInOrder()
    {
        var dnd = Match<Chap1Screen2DnDController>(2);
        dnd.goodSound = Clip(1);
        dnd.badSound = Clip(1);
        Association first = dnd.associations[0], second = dnd.associations[1];
        GameObject firstHolder = first.draggable.originalDrop.gameObject, secondHolder = second.draggable.originalDrop.gameObject;
        Assert.True(firstHolder.activeSelf);
        // Only the first card's holder is active, so the cards are offered one after another.
        Assert.False(secondHolder.activeSelf);
        Assert.Same(dnd.questionVoiceOver[0].audio, sound.voiceSource.clip);

        // A wrong slot plays the bad sound and the association's retry voice, sends the card home
        // and leaves the slot empty.
        Drag(first.draggable, second.dropable);
        Assert.Same(dnd.badSound, sound.effectsSource.clip);
        Assert.True(InHolder(first.draggable));
        Assert.Null(second.dropable.currentDragable);
        Assert.Same(first.retryAnswerVoiceOver[0].audio, sound.voiceSource.clip);

        DnDAssociationDraggable card = first.draggable;
        // The right slot plays the good sound and voice, parents the card to the slot, makes it
        // non-interactable and swaps the holders so the second card shows.
        Drag(card, first.dropable);
        Assert.Same(dnd.goodSound, sound.effectsSource.clip);
        Assert.Same(first.goodAnswerVoiceOver[0].audio, sound.voiceSource.clip);
        Assert.Same(first.dropable.transform, card.transform.parent);
        Assert.False(card.canvasGroup.interactable);
        Assert.False(firstHolder.activeSelf);
        Assert.True(secondHolder.activeSelf);
        Steps(2);
        // Two steps after its good drop, the first card no longer exists.
        Assert.True(first.draggable == null);

        Drag(second.draggable, second.dropable);
        // Placing the last card ends the quiz at once and plays the quiz-wide good voice, not a
        // per-association one.
        Assert.Equal(1, over);
        Assert.Same(dnd.goodAnswerVoiceOver[0].audio, sound.voiceSource.clip);
    }
}
