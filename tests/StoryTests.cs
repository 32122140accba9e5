/*
 * Drives the story screen controllers. ActivityWorld gives every activity test the narration chain
 * from Narrator, a builder of one-second voice lines and a button factory. Story builds a
 * ScreenStoryController or a subclass with one page object and one voice line per page and a Next
 * button calling PlayerClick. It hooks the shared voice-over controller's onDialogueOver to the
 * story's VoiceOver, so the story learns when a voice ends. The tests click and step frames,
 * checking the active page, the clip on the voice source, and when Next opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// The scene parts every activity needs: the player, the sound manager and the voice-over box.
public abstract class ActivityWorld : TestWorld
{
    /// <summary>
    /// Narrator's Sound call creates the SoundManager that this reads.
    /// </summary>
    protected static SoundManager sound => SoundManager.instance;
    protected readonly VoiceOverController voices;

    protected ActivityWorld()
    {
        // The base constructor runs first, so the narration chain is built in the freshly reset
        // world.
        voices = Narrator();
    }

    protected static VoiceOver[] Lines(int count = 1)
    {
        // Each line holds a 1 s clip (1000 samples at 1000 Hz) and subtitles line0, line1 and so
        // on; a count of 0 gives an empty array.
        return Enumerable.Range(0, count).Select(i => new VoiceOver { audio = Clip(1), subs = "line" + i }).ToArray();
    }

    protected static Button Btn(UnityAction onClick)
    {
        Button b = Activate(Make<Button>());
        // Click goes through the button's pointer handler, which calls this listener.
        b.onClick.AddListener(onClick);
        return b;
    }
}

public class StoryTests : ActivityWorld
{
    private T Story<T>(int pages, bool autoRead) where T : ScreenStoryController
    {
        T story = Make<T>();
        story.autoRead = autoRead;
        story.storyScreens = Enumerable.Range(0, pages).Select(i => new ScreenStoryController.StoryScreen
            { screen = new GameObject("Page" + i), voiceOver = Lines() }).ToArray();
        story.nextScreenBtn = Btn(story.PlayerClick);
        story.voiceOverController = voices;
        // The voice controller is shared, so a test that builds a second story must first remove
        // this listener.
        voices.onDialogueOver.AddListener(story.VoiceOver);
        Activate(story);
        Engine.Play();
        return story;
    }

    private static GameObject Page(ScreenStoryController story, int i)
    {
        return story.storyScreens[i].screen;
    }

    [Fact]
    public void StoryScreens_ShowPagesOneAtATimeWithTheirVoices()
    {
        var story = Story<ScreenStoryController>(3, false);
        Button next = story.nextScreenBtn, previous = Btn(story.PreviousBtnClick);
        int starts = 0, voicesEnd = 0, over = 0;
        story.onScreenStart.AddListener(() => starts++);
        story.onScreenVoicesEnd.AddListener(() => voicesEnd++);
        story.onDialogueOver.AddListener(() => over++);

        // Page 0 shows and its voice plays, and Next stays locked until that one-second voice
        // ends.
        story.SetNextScreen();
        Assert.True(Page(story, 0).activeSelf);
        Assert.False(Page(story, 1).activeSelf);
        Assert.Same(story.storyScreens[0].voiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(SoundManager.IsVoicePlaying());
        Assert.False(next.interactable);
        Assert.True(StepUntil(() => next.interactable));
        Assert.Equal(1, voicesEnd);

        // Leaving page 0 marks it seen, and the new page locks Next again.
        Click(next);
        Assert.True(Page(story, 1).activeSelf && !Page(story, 0).activeSelf);
        Assert.True(story.storyScreens[0].seen);
        Assert.False(next.interactable);

        // Back to the first page mid-voice: its voice plays again; being seen, one click skips it.
        Click(previous);
        Assert.True(Page(story, 0).activeSelf && !Page(story, 1).activeSelf);
        Assert.Same(story.storyScreens[0].voiceOver[0].audio, sound.voiceSource.clip);
        // Page 0 was seen, so one click skips it while its voice is still playing.
        Click(next);
        Assert.Same(story.storyScreens[1].voiceOver[0].audio, sound.voiceSource.clip);
        Assert.True(StepUntil(() => next.interactable));
        Click(next);
        Assert.True(Page(story, 2).activeSelf);
        Assert.True(StepUntil(() => over == 1));
        // Pages shown so far are 0, 1, 0, 1 and 2, so the start count is 5.
        Assert.Equal(5, starts);
        // A click at the end does not fire onDialogueOver again.
        Click(next);
        Assert.Equal(1, over);

        // Back from the end: the page before was seen, so Next opens at once and the story goes on.
        Click(previous);
        Click(next);
        Assert.True(Page(story, 2).activeSelf);
        Assert.True(StepUntil(() => over == 2));
        // Re-enabled, it starts over from hidden pages.
        story.gameObject.SetActive(false);
        Activate(story).SetNextScreen();
        Assert.False(Page(story, 2).activeSelf);
        // The click goes through without waiting for a voice, which matches page 0 still counting
        // as seen.
        Click(next);
        Assert.True(Page(story, 1).activeSelf);
    }

    [Fact]
    public void StoryScreens_AutoReadGoesOnAfterTheDelay()
    {
        // Two pages, read automatically, with skipping allowed.
        var story = Story<ScreenStoryController>(2, true);
        story.allowPlayerSkip = true;
        int over = 0, voicesEnd = 0;
        story.onDialogueOver.AddListener(() => over++);
        story.onScreenVoicesEnd.AddListener(() => voicesEnd++);

        story.SetNextScreen();
        Click(story.nextScreenBtn);
        // The click stops the voice; page 1 does not come after 0.9 s but does later, so the delay
        // is longer than that.
        Assert.False(SoundManager.IsVoicePlaying());
        Steps(9);
        Assert.False(Page(story, 1).activeSelf);
        Assert.True(StepUntil(() => Page(story, 1).activeSelf));
        Assert.True(SoundManager.IsVoicePlaying());
        Assert.True(StepUntil(() => over == 1));
        // Reading on by itself never fires onScreenVoicesEnd.
        Assert.Equal(0, voicesEnd);

        // In a story read by the player, a page marked autoReadToNextScreen goes on by itself, and
        // with skipping allowed a first click stops the voice, the second one goes on.
        voices.onDialogueOver.RemoveListener(story.VoiceOver);
        var manual = Story<ScreenStoryController>(3, false);
        manual.allowPlayerSkip = true;
        manual.storyScreens[0].autoReadToNextScreen = true;
        manual.SetNextScreen();
        Assert.True(StepUntil(() => Page(manual, 1).activeSelf));
        Click(manual.nextScreenBtn);
        Assert.False(SoundManager.IsVoicePlaying());
        Assert.False(Page(manual, 2).activeSelf);
        Click(manual.nextScreenBtn);
        Assert.True(Page(manual, 2).activeSelf);
    }

    [Fact]
    public void Chap1StoryScreens_AnimatePagesAndSkipAutomatically()
    {
        var story = Story<Chap1ScreenStoryController>(3, false);
        // Only pages 0 and 2 get Animators, which record the triggers fired on them.
        Animator first = Page(story, 0).AddComponent<Animator>(), last = Page(story, 2).AddComponent<Animator>();
        Engine.Step(0.1f);
        story.SetNextScreen();
        Assert.Equal(new[] { "10", "10" }, first.triggers);

        story.AutomaticScreenSkip();
        // Four steps (0.4 s) are not enough for the automatic skip, so it waits longer than that.
        Steps(4);
        Assert.False(Page(story, 1).activeSelf);
        Assert.True(StepUntil(() => Page(story, 1).activeSelf));
        Assert.Equal(new[] { "10", "10", "10" }, first.triggers);

        story.AutomaticScreenSkip();
        Assert.True(StepUntil(() => Page(story, 2).activeSelf));
        Assert.False(Page(story, 1).activeSelf);
        Assert.Equal(new[] { "10" }, last.triggers);

        Steps(20);
        // After the end, Previous opens page 1 with Next already interactable; a second Previous
        // returns to page 0 and replays its voice.
        story.PreviousBtnClick();
        Assert.True(Page(story, 1).activeSelf && story.nextScreenBtn.interactable);
        story.PreviousBtnClick();
        Assert.False(Page(story, 1).activeSelf);
        Assert.Equal(new[] { "10", "01" }, last.triggers);
        Assert.Equal("01", first.triggers.Last());
        Assert.Same(story.storyScreens[0].voiceOver[0].audio, sound.voiceSource.clip);
        // Back on a seen page after the end, Next goes on at once.
        Click(story.nextScreenBtn);
        Assert.True(Page(story, 1).activeSelf);
    }
}
