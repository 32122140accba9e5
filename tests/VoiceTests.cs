/*
 * Tests voice-over dialogues and the sound channels in scenes built with NavigationTests helpers.
 * Line builds a VoiceOver whose start event and over action append to a shared log. Dialogue sets
 * up a VoiceOverController with a box animator, a subtitle reader and a subtitle toggle. The tests
 * step engine time and compare the log, the voice source, the subtitle text and the animator
 * triggers with the expected sequence. The last test checks that music, effects and voice play at
 * volumes from the saved user config as screens change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using N = NavigationTests;

public class VoiceTests : TestWorld
{
    /// <summary>
    /// Filled by the lines' start events and over actions and by the dialogue end, so asserts can
    /// check their order.
    /// </summary>
    readonly List<string> log = new List<string>();

    VoiceOver Line(string subs, float seconds)
    {
        var line = new VoiceOver { audio = Clip(seconds), subs = subs };
        line.onStartEvent.AddListener(() => log.Add("start " + subs));
        line.onOverAction = () => log.Add("over " + subs);
        return line;
    }

    // The dialogue box (subtitle reader, box animator, subtitle toggle) in a scene with its sound.
    VoiceOverController Dialogue(bool autoRead)
    {
        // Subtitle keys and their texts, so "hi" shows "Hello there".
        N.Texts("hi", "Hello there", "bye", "Goodbye");
        var v = Make<VoiceOverController>();
        v.autoRead = autoRead;
        v.dialogueBoxAnimator = v.gameObject.AddComponent<Animator>();
        v.dialogueText = N.Add<TextReader>(v, "Subtitle");
        v.enablingToggle = N.Add<Toggle>(v, "Toggle");
        // Clicking the toggle switches PlayerManager's subsEnabled, which the second test checks.
        v.enablingToggle.onValueChanged.AddListener(v.SwitchSubs);
        v.onDialogueOver.AddListener(() => log.Add("end"));
        N.Scene("");
        return Activate(v);
    }

    [Fact]
    public void VoiceOverDialogue_PlaysEachLineWithItsSubtitleThenEnds()
    {
        VoiceOverController v = Dialogue(true);
        var start = Make<StartVoiceOverOnce>();
        start.voiceOverController = v;
        start.voicesOver = new[] { Line("hi", 2), Line("bye", 0.5f) };
        Activate(start).NewVoices();
        AudioSource voice = SoundManager.instance.voiceSource;
        Text subtitle = v.dialogueText.display;
        // The first clip plays at once and the subtitle has typed "He".
        Assert.True(voice.isPlaying && voice.clip == start.voicesOver[0].audio);
        Assert.Equal("He", subtitle.text);
        Assert.True(StepUntil(() => subtitle.text == "Hello there"));
        Assert.True(StepUntil(() => log.Contains("over hi")));
        Assert.False(voice.isPlaying);
        // The second line does not start within the next two steps, only after a further 0.1 s.
        Steps(2);
        Assert.DoesNotContain("start bye", log);
        Engine.Step(0.1f);
        Assert.True(voice.isPlaying && voice.clip == start.voicesOver[1].audio);
        Assert.True(StepUntil(() => log.Contains("end")));
        Assert.Equal(new[] { "start hi", "over hi", "start bye", "over bye", "end" }, log);
        Assert.Equal("Goodbye", subtitle.text);
        // The box fades in once at the start and out once at the end.
        Assert.Equal(new[] { "Fade01", "Fade10" }, v.dialogueBoxAnimator.triggers);
        // A second NewVoices call adds nothing to the log.
        start.NewVoices();
        Assert.Equal(5, log.Count);
    }

    [Fact]
    public void VoiceOverDialogue_PlayerClicksSkipsAndSubtitleChoice()
    {
        // Without autoRead, the dialogue waits after each line for PlayerClick.
        VoiceOverController v = Dialogue(false);
        v.SetNewVoices(new[] { Line("hi", 0.5f), Line("hi", 0.5f), Line("bye", 0.5f) });
        v.PlayNextVoice();
        Assert.True(StepUntil(() => v.dialogueText.over && !SoundManager.IsVoicePlaying()));
        Steps(5);
        // The log checked below shows these clicks raising the second "hi" start and the dialogue
        // end, with no over actions.
        v.PlayerClick();
        v.PlayerClick();
        Assert.Equal("Goodbye", v.dialogueText.display.text);
        Assert.False(SoundManager.IsVoicePlaying());
        v.autoRead = true;
        v.SetNewVoices(new[] { Line("hi", 5), Line("bye", 5) });
        v.PlayNextVoice();
        // Stopping the subtitle typing with autoRead on leaves the voice running, and "bye" still
        // starts on its own later.
        Engine.Step(0.1f);
        v.dialogueText.Stop();
        Steps(4);
        Assert.Equal(new[] { "start hi", "start hi", "end", "start hi" }, log);
        Assert.True(StepUntil(() => log.Contains("start bye")));
        Click(v.enablingToggle);
        Assert.False(PlayerManager.instance.subsEnabled);
        PlayerManager.instance.subsEnabled = true;
        v.gameObject.SetActive(false);
        Activate(v);
        // Fade10 follows switching the subtitles off, and Fade01 follows reactivating the
        // controller with them on.
        Assert.Equal(new[] { "Fade01", "Fade10", "Fade10", "Fade01" }, v.dialogueBoxAnimator.triggers);
    }

    [Fact]
    public void MusicAndEffects_PlayPerScreenAtSavedVolumes()
    {
        AudioClip music = Clip(3), effect = Clip(0.2f);
        // Screens a, b and c are chained in that order; a and b share the same music, and c has
        // none.
        string a = new string('a', 32), b = new string('b', 32), c = new string('c', 32);
        N.Screen(a, b, s =>
        {
            s.musicToPlay = music;
            N.Add<Button>(s, "Effect").onClick.AddListener(() => s.PlayEffect(effect));
        });
        N.Screen(b, c, s => s.musicToPlay = music);
        N.Screen(c);
        N.Scene(a);
        var volumes = SaveDataManager.userconfigData;
        volumes.musicVolume = 0.2f;
        volumes.voiceVolume = 0.4f;
        volumes.effectsVolume = 0.6f;
        // Volumes set in the user config before the step are applied to the sources.
        Engine.Step(0.1f);
        SoundManager sound = SoundManager.instance;
        Assert.True(sound.musicSource.isPlaying && sound.musicSource.clip == music && sound.musicSource.volume == 0.2f);
        // The Effect button is expected as the screen's second child.
        Click(N.Current.transform.GetChild(1).GetComponent<Button>());
        Assert.True(sound.effectsSource.isPlaying && sound.effectsSource.clip == effect && sound.effectsSource.volume == 0.6f);
        SoundManager.PlayVoice(effect, true);
        Assert.True(SoundManager.IsVoicePlaying() && sound.voiceSource.volume == 0.4f);
        // Moving to the next screen stops the voice, and the music keeps playing because the clip
        // is the same.
        N.Current.LoadNextScreen();
        Assert.False(SoundManager.IsVoicePlaying());
        Assert.True(sound.musicSource.isPlaying && sound.musicSource.clip == music);
        // A screen with no music stops the music source and clears its clip.
        N.Current.LoadNextScreen();
        Assert.False(sound.musicSource.isPlaying || sound.musicSource.clip != null);
    }
}
