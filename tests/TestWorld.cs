// The host side shared by the tests: one static engine world, reset before each test, with a
// fresh save folder. Objects are built as a scene is: inactive, wired, then activated.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestWorld : IDisposable
{
    protected TestWorld()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        GameScreensManager.previousScreenLoadedReference = null;
        SaveDataManager.userconfigData = null;
    }

    // A script's exception fails the test that led to it.
    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
    }

    // An inactive object holding T, for wiring before Activate (or Engine.Play).
    protected static T Make<T>(string name = null, Component parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    // The scene's SoundManager with its music, voice and effects sources.
    protected static SoundManager Sound()
    {
        var sound = Make<SoundManager>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.voiceSource = sound.gameObject.AddComponent<AudioSource>();
        sound.effectsSource = sound.gameObject.AddComponent<AudioSource>();
        return Activate(sound);
    }

    // The narration chain: PlayerManager, SoundManager and a VoiceOverController with its subtitle
    // reader, box animator and subtitle toggle.
    protected static VoiceOverController Narrator()
    {
        Activate(Make<PlayerManager>());
        Sound();
        var voices = Make<VoiceOverController>();
        voices.dialogueText = Activate(Make<TextReader>("Subs", voices));
        voices.dialogueBoxAnimator = voices.gameObject.AddComponent<Animator>();
        voices.enablingToggle = Activate(Make<Toggle>("SubsToggle", voices));
        return Activate(voices);
    }

    protected static T Activate<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    // Steps frames of dt seconds until the condition holds; false when it never did.
    protected static bool StepUntil(Func<bool> condition, float dt = 0.1f, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
            Engine.Step(dt);
        return condition();
    }

    protected static void Steps(int frames, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(dt);
    }

    protected static AudioClip Clip(float seconds)
    {
        return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);
    }

    protected static void Click(Selectable control)
    {
        ((IPointerClickHandler)control).OnPointerClick(new PointerEventData());
    }
}
