/*
 * Tests localisation and typewriter text display against a small in-memory two-language text
 * table. Manager builds the table, starts the engine and activates a TextManager. Texts are then
 * looked up through static TextManager calls, TextReplacer components and item descriptions, and
 * the tests check that switching language updates them. The typewriter tests step engine time
 * through TextReader and TextDisplayController and check typed-out prefixes, balanced rich-text
 * tags, skipping and end events.
 */
using System.Collections.Generic;
using System.Reflection;
using RichTextSubstringHelper;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextsTests : TestWorld
{
    // Language 0 is French, 1 English.
    private static TextManager Manager()
    {
        var data = ScriptableObject.CreateInstance<TextsData>();
        // Keys pair with each language's values by position, so "score" maps to "{0} sur {1}" and
        // "{0} of {1}"; "empty" has an empty value in both languages, which the fallback test
        // relies on.
        data.allTexts.keys.AddRange(new[] { "title", "empty", "score", "bold" });
        data.allTexts.languageTexts = new[]
        {
            new TextsData.LanguageTexts { languageName = "fr", values = { "Été", "", "{0} sur {1}", "<b>Bonjour</b> monde" } },
            new TextsData.LanguageTexts { languageName = "en", values = { "Summer", "", "{0} of {1}", "<b>Hello</b> world" } }
        };
        var manager = Make<TextManager>("TextManager");
        manager.dataFile = data;
        Engine.Play();
        return Activate(manager);
    }

    /// <summary>
    /// charDuration is only a starting value; test four shows the activated reader shortening it
    /// when the audio is shorter than the text at that pace.
    /// </summary>
    private static TextReader Reader(string text, float audioLength)
    {
        var reader = Make<TextReader>();
        reader.baseText = text;
        reader.charDuration = 0.1f;
        reader.audioLength = audioLength;
        return Activate(reader);
    }

    [Fact]
    public void Localisation_ShowsTranslatedTextsAndFollowsTheLanguage()
    {
        var manager = Manager();
        var replacer = Make<TextReplacer>();
        replacer.key = "title";
        replacer.prefix = "[";
        replacer.suffix = "]";
        replacer.toUpper = true;
        replacer.removeDiacritics = true;
        var text = Activate(replacer).GetComponent<Text>();
        var item = ScriptableObject.CreateInstance<BaseItemData>();
        item.description = "title";

        // "Été" becomes "ETE" after diacritic removal and upper-casing, then is wrapped in the
        // prefix and suffix.
        Assert.Equal("[ETE]", text.text);
        Assert.Equal("Été", item.Description);
        Assert.Equal("3 sur 5", TextManager.GetValue("score", 3, 5));

        // Switching from the UI refreshes the active replacer and the item description, and saves
        // the index under the "language" preference.
        manager.SetLanguageFromUI(1);
        Assert.Equal("[SUMMER]", text.text);
        Assert.Equal("Summer", item.Description);
        Assert.Equal(1, PlayerPrefs.GetInt("language"));

        // The language changes while the replacer is inactive, so the refresh on reactivation is
        // what restores "[ETE]".
        replacer.gameObject.SetActive(false);
        TextManager.SetLanguage(0);
        replacer.gameObject.SetActive(true);
        Assert.Equal("[ETE]", text.text);
        // The expected text shows toLower taking effect with toUpper still set, and UpdateText
        // leaving the placeholders unformatted.
        replacer.toLower = true;
        replacer.UpdateText("score");
        Assert.Equal("[{0} sur {1}]", text.text);
    }

    [Fact]
    public void Localisation_FallsBackOnTheKeyAndKeepsTheLanguageOnABadIndex()
    {
        // The saved preference is read at start, so the first lookup is already English.
        PlayerPrefs.SetInt("language", 1);
        var manager = Manager();
        Assert.Equal("Summer", TextManager.GetValue("title"));
        // Indices 2 and -1 are both out of range and are ignored.
        TextManager.SetLanguage(2);
        TextManager.SetLanguage(-1);
        Assert.Equal(1, manager.indexLangue);
        Assert.Equal("Summer", TextManager.GetValue("title"));

        // A missing key comes back as the key itself, even with format arguments, and so does a
        // key whose value is empty, though KeyExists still reports it.
        Assert.Equal("missing", TextManager.GetValue("missing"));
        Assert.Equal("empty", TextManager.GetValue("empty"));
        Assert.Equal("missing", TextManager.GetValue("missing", 3));
        Assert.Equal("", TextManager.GetValue(""));
        Assert.True(TextManager.KeyExists("empty"));
        Assert.False(TextManager.KeyExists("missing"));

        // With INSTANCE cleared, the static lookup finds the existing manager again and stores it
        // back.
        TextManager.INSTANCE = null;
        Assert.True(TextManager.KeyExists("title"));
        Assert.Same(manager, TextManager.INSTANCE);
        Assert.Equal("Ca etait deja", TextManager.RemoveDiacritics("Ça était déjà"));

        // Reloading from a table with no keys makes every lookup fall back to the key.
        manager.dataFile.allTexts.keys.Clear();
        manager.LoadDictionnary();
        Assert.Equal("title", TextManager.GetValue("title"));
    }

    [Fact]
    public void Typewriter_TypesTheEntryWithBalancedTagsThenEnds()
    {
        Manager();
        TextManager.SetLanguage(1);
        var controller = Make<TextDisplayController>();
        var reader = Make<TextReader>("Reader", controller);
        reader.gameObject.SetActive(true);
        controller.dialogueText = reader;
        bool over = false;
        controller.onDialogueOver.AddListener(() => over = true);

        // DisplayText is not public, so it is reached through reflection.
        MethodInfo display = typeof(TextDisplayController).GetMethod("DisplayText", BindingFlags.Instance | BindingFlags.NonPublic);
        display.Invoke(controller, new object[] { "bold" });
        var shown = new List<string>();
        // The display text is recorded every 0.02 s step until the reader reports it is over; each
        // prefix is expected to close any open tag.
        Assert.True(StepUntil(() => { shown.Add(reader.display.text); return reader.over; }, 0.02f));
        Assert.Contains("<b>Hel</b>", shown);
        Assert.Contains("<b>Hello</b> w", shown);
        Assert.Equal("<b>Hello</b> world ", reader.display.text);
        Assert.False(over);
        // onDialogueOver is raised only by NextEntry, not by the end of the typing.
        controller.NextEntry();
        Assert.True(over);
        controller.displayAtOnce = true;
        display.Invoke(controller, new object[] { "title" });
        Assert.Equal("Summer", reader.display.text);

        // Only visible characters are counted, and open tags are closed after the cut:
        // "<b>Hello</b> world" has 11 visible characters, while "a<b" has no closing '>' and
        // counts all 3.
        Assert.Equal("<b>Hel</b>", "<b>Hello</b> world".RichTextSubString(3));
        Assert.Equal("<color=#f00>a<i>b</i></color>", "<color=#f00>a<i>bc</i></color>d".RichTextSubString(2));
        Assert.Equal(11, "<b>Hello</b> world".RichTextLength());
        Assert.Equal(3, "a<b".RichTextLength());
    }

    [Fact]
    public void Typewriter_StopSkipsToTheEndThenRaisesTheEndClick()
    {
        Manager();
        var reader = Reader("abcdefghijk", 0.55f);
        // 0.55 s of audio over 11 characters gives 0.55 / 11 = 0.05 per character; for "abc" with
        // 5 s the default 0.1 stays.
        Assert.Equal(0.05f, reader.charDuration, 4);
        Assert.Equal(0.1f, Reader("abc", 5f).charDuration);
        int stops = 0, clicks = 0;
        reader.onEndReadingClick.AddListener(() => clicks++);

        reader.Read(() => stops++);
        // At 0.05 s per character, 0.1 s shows two characters.
        Engine.Step(0.1f);
        Assert.Equal("ab", reader.display.text);
        // The first Stop finishes the text, marks the reader over and runs the Read callback once.
        reader.Stop();
        Assert.Equal("abcdefghijk ", reader.display.text);
        Assert.True(reader.over);
        Assert.Equal(1, stops);
        Steps(3);
        Assert.Equal("abcdefghijk ", reader.display.text);
        // Once reading is over, Stop raises onEndReadingClick instead.
        reader.Stop();
        Assert.Equal(1, clicks);

        // The current display text is treated as a key and replaced with its value in the active
        // language.
        reader.display.text = "title";
        reader.ConvertDisplayText();
        Assert.Equal("Été", reader.display.text);
        reader.Read();
        Engine.Step(0.1f);
        // Showing everything finishes the text without running the earlier Read callback again.
        reader.ShowEverythingWithoutAnimation();
        Steps(10);
        Assert.Equal("abcdefghijk ", reader.display.text);
        Assert.Equal(1, stops);
    }
}
