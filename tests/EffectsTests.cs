/*
 * Drives the UI effect components through the TestWorld engine and checks what they visibly
 * produce: fades, highlight flashes, delayed buttons feeding a synchroniser, sprite whitening,
 * alpha hit thresholds, text outline meshes and soft-mask material replacer chains. Most tests
 * build components with Make and set private serialized fields by reflection through Field. They
 * then call Engine.Play, then Activate, and advance time with Engine.Step or Steps before
 * asserting. The outline tests share Outlined and Copy: Outlined returns the modified mesh as
 * six-vertex blocks, and Copy checks one block's colour and offset through its third vertex.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SoftMasking;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : TestWorld
{
    /// <summary>
    /// Opaque red, used as the highlight colour; the flash condition compares both the image colour
    /// and the button's normal colour against it.
    /// </summary>
    static readonly Color Red = new Color(1, 0, 0, 1);

    /// <summary>
    /// IMaterialReplacer with a settable order that records the last material passed in and returns
    /// its fixed result; leaving result null makes it decline, so the chain moves on to the next
    /// replacer.
    /// </summary>
    class Replacer : IMaterialReplacer
    {
        public int order { get; set; }
        public Material result, seen;

        public Material Replace(Material material)
        {
            seen = material;
            return result;
        }
    }

    /// <summary>
    /// Finds a non-public instance field by exact name on the object's runtime type; a wrong name
    /// returns null, so the following SetValue or GetValue throws NullReferenceException.
    /// </summary>
    static FieldInfo Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    // Frames of 0.1 s; counts the times the condition turns true (holding at once counts one).
    static int Flashes(Func<bool> on)
    {
        bool was = on();
        int count = was ? 1 : 0;
        // Forty steps of 0.1 s give a 4 s window; was is re-read after each check, so a frame
        // counts only when on() is true now and was false before the step, e.g. off, on, on, off,
        // on adds two.
        for (int i = 0; i < 40; i++, was = on())
        {
            Engine.Step(0.1f);
            count += on() && !was ? 1 : 0;
        }
        return count;
    }

    static DelayButton Delay(float seconds, UnityAction action)
    {
        // The delay and event are private, so they are set by reflection; the listener goes onto
        // the UnityEvent instance the component already holds, and the seconds value must match
        // the field's type for SetValue to accept it.
        var delay = Make<DelayButton>();
        Field(delay, "delayInSec").SetValue(delay, seconds);
        ((UnityEvent)Field(delay, "delayOnClick").GetValue(delay)).AddListener(action);
        return delay;
    }

    // A 10x5 quad of a Text with the outline T (black, distance 2, 4), through ModifyMesh.
    static List<UIVertex> Outlined<T>(Action<T> setup = null) where T : ModifiedShadow
    {
        // The outline sits on the Text's GameObject; setup runs before Activate, so any settings
        // it changes are already in place when the component turns on.
        var outline = Make<Text>().gameObject.AddComponent<T>();
        outline.effectColor = new Color(0, 0, 0, 1);
        outline.effectDistance = new Vector2(2, 4);
        setup?.Invoke(outline);
        Activate(outline);
        var mesh = new VertexHelper();
        // A single quad yields six stream vertices, so the result is a series of six-vertex
        // blocks, one per copy plus the text, and Copy reads the third vertex of each block as the
        // (10, 5) corner.
        mesh.AddQuad(Vector3.zero, new Vector3(10, 5, 0), Color.white);
        outline.ModifyMesh(mesh);
        var verts = new List<UIVertex>();
        mesh.GetUIVertexStream(verts);
        return verts;
    }

    // Block b is a copy of the quad moved by (x, y) in black; the last block is the white text.
    static void Copy(List<UIVertex> verts, int b, float x, float y)
    {
        // The final block, verts.Count / 6 - 1, is the white text; with 54 vertices that is block
        // 8.
        bool text = b == verts.Count / 6 - 1;
        Assert.Equal(text ? Color.white : new Color(0, 0, 0, 1), verts[b * 6 + 2].color);
        // Positions are compared to four decimals because the circle offsets are sines and cosines
        // such as 0.7071.
        Assert.Equal(x + 10, verts[b * 6 + 2].position.x, 4);
        Assert.Equal(y + 5, verts[b * 6 + 2].position.y, 4);
    }

    /// <summary>
    /// Two Steps calls bring alpha from 0 to 0.5 and two more bring it to 1; onFadeBegin fires once
    /// at enable and onFadeOver only at the end, and re-enabling restarts the fade at alpha 0 with
    /// a second begin.
    /// </summary>
    [Fact]
    public void Fade_TakesAlphaFromZeroToOneOnEnable()
    {
        var fade = Make<FadeController>();
        var group = fade.GetComponent<CanvasGroup>();
        int begun = 0, over = 0;
        fade.onFadeBegin.AddListener(() => begun++);
        fade.onFadeOver.AddListener(() => over++);
        Engine.Play();
        Activate(fade);
        Steps(2);
        // Alpha is rounded to three decimals so that float error in the halfway value cannot fail
        // the comparison.
        Assert.Equal((1, 0.5f, 0), (begun, (float)Math.Round(group.alpha, 3), over));
        Steps(2);
        Assert.Equal((1, 1f, 1), (begun, group.alpha, over));
        fade.gameObject.SetActive(false);
        Activate(fade);
        Assert.Equal((2, 0f), (begun, group.alpha));
    }

    /// <summary>
    /// With executeOnEnable off, nothing fades during three Steps and alpha stays 1; ExecuteFade
    /// with a zero duration sets alpha to 0 and raises onFadeOver inside the call, with no frame
    /// stepped.
    /// </summary>
    [Fact]
    public void Fade_OnlyOnExecuteFade_VisibleToAlpha_AtOnceWithoutDuration()
    {
        var fade = Make<FadeController>();
        fade.type = FadeController.Type.visibleToAlpha;
        fade.executeOnEnable = false;
        fade.fadeDuration = 0;
        int over = 0;
        fade.onFadeOver.AddListener(() => over++);
        Engine.Play();
        Activate(fade);
        Steps(3);
        Assert.Equal((1f, 0), (fade.GetComponent<CanvasGroup>().alpha, over));
        fade.ExecuteFade();
        Assert.Equal((0f, 1), (fade.GetComponent<CanvasGroup>().alpha, over));
    }

    [Fact]
    public void Highlights_FlashTheButtonAndImageColoursOrTheOverlayLoopTimes()
    {
        var image = Make<Image>();
        var button = image.gameObject.AddComponent<Button>();
        var highlight = image.gameObject.AddComponent<HighlightImage>();
        var other = image.gameObject.AddComponent<HighlightImageWithAnother>();
        var overlay = new GameObject("Overlay");
        // The overlay starts hidden, so each time it turns active is a rising edge for Flashes.
        overlay.SetActive(false);
        Field(highlight, "highlightColor").SetValue(highlight, Red);
        Field(other, "highlightImage").SetValue(other, overlay);
        image.color = new Color(0, 0, 1, 1);
        Engine.Play();
        Activate(image);
        // HighlightXTime(2) must give exactly two rising edges, within the 4 s window, where the
        // image colour and the button's normal colour are red together.
        highlight.HighlightXTime(2);
        Assert.Equal(2, Flashes(() => image.color.Equals(Red) && button.colors.normalColor.Equals(Red)));
        // Both get the button's normal colour back, the image's own blue is lost.
        Assert.Equal((Color.white, Color.white), (image.color, button.colors.highlightedColor));
        other.HighlightXTime(3);
        Assert.Equal(3, Flashes(() => overlay.activeSelf));
        // A loop count of zero gives no flash at all.
        other.HighlightXTime(0);
        Assert.Equal(0, Flashes(() => overlay.activeSelf));
    }

    [Fact]
    public void DelayedButtons_FireTheSynchroniserOnEveryCallFromTheNth()
    {
        // Early waits 0.3 s and is clicked once; late waits 1 s and is clicked twice, so Sync is
        // called three times in all. No onSynced comes within ten Steps, and two come with the
        // eleventh.
        var sync = Make<Synchroniser>();
        int synced = 0;
        sync.onSynced.AddListener(() => synced++);
        var early = Delay(0.3f, sync.Sync).gameObject.AddComponent<Button>();
        var late = Delay(1f, sync.Sync).gameObject.AddComponent<Button>();
        // Each Button forwards its click to its own DelayButton, which calls Sync after its delay.
        early.onClick.AddListener(early.GetComponent<DelayButton>().Click);
        late.onClick.AddListener(late.GetComponent<DelayButton>().Click);
        Engine.Play();
        Activate(sync);
        Click(Activate(early));
        Click(Activate(late));
        Click(late);
        Steps(10);
        Assert.Equal(0, synced);
        Steps(1);
        Assert.Equal(2, synced);
    }

    [Fact]
    public void SpriteWhitening_OwnMaterialCopyFollowsWhiteValueClamped()
    {
        // The Image gets its own material instance, and _Whitener follows whiteValue clamped into
        // 0..1: 2 reads as 1 and 1.5 as 1, while the shared whitenerMaterial keeps 0 throughout.
        var white = Make<SpriteWhiteAnimController>();
        var shared = new Material();
        white.whitenerMaterial = shared;
        white.whiteValue = 2;
        Engine.Play();
        Activate(white);
        Material own = white.GetComponent<Image>().material;
        Assert.NotSame(shared, own);
        Assert.Equal(1f, own.GetFloat("_Whitener"));
        white.whiteValue = 0.25f;
        // A new whiteValue shows in the material after a frame.
        Engine.Step(0.1f);
        Assert.Equal(0.25f, own.GetFloat("_Whitener"));
        white.SetMaterialWhite();
        Engine.Step(0.1f);
        Assert.Equal(1f, own.GetFloat("_Whitener"));
        // SetMaterialColored and ChangeWhite are checked straight after the call, with no step.
        white.SetMaterialColored();
        Assert.Equal(0f, own.GetFloat("_Whitener"));
        white.whiteValue = 1.5f;
        white.ChangeWhite();
        Assert.Equal((1f, 0f), (own.GetFloat("_Whitener"), shared.GetFloat("_Whitener")));
    }

    [Fact]
    public void ClickThrough_ImageAlphaThresholdSetsTheHitTestThresholdAtStart()
    {
        // The threshold is copied onto the Image's alphaHitTestMinimumThreshold once a frame has
        // run after activation.
        var threshold = Make<ImageAlphaThreshold>();
        threshold.alphaHitTestMinimumThreshold = 0.8f;
        Engine.Play();
        Activate(threshold);
        Engine.Step(0.1f);
        Assert.Equal(0.8f, threshold.GetComponent<Image>().alphaHitTestMinimumThreshold);
    }

    [Fact]
    public void TextOutlines_CopiesAroundTheText_TheTextLast()
    {
        var verts = Outlined<Outline8>();
        Assert.Equal(9 * 6, verts.Count);
        int b = 0;
        // Outline8 places eight copies at every combination of -2, 0, 2 in x and -4, 0, 4 in y
        // except the centre, ordered by x then y, and the text comes last as block 8.
        foreach (var (x, y) in new[] { (-2, -4), (-2, 0), (-2, 4), (0, -4), (0, 4), (2, -4), (2, 0), (2, 4), (0, 0) })
            Copy(verts, b++, x, y);
        // CircleOutline gives ten copies plus the text. The asserted blocks match a half-size ring
        // (1, 2) for blocks 0 and 2 at 45° and 225°, e.g. (cos 45°, 2 sin 45°) = (0.7071, 1.4142).
        // They match the full (2, 4) ring for blocks 4, 5 and 7 at 0°, 60° and 180°, e.g. (2 cos
        // 60°, 4 sin 60°) = (1, 3.4641).
        verts = Outlined<CircleOutline>();
        Assert.Equal(11 * 6, verts.Count);
        Copy(verts, 0, 0.7071f, 1.4142f);
        Copy(verts, 2, -0.7071f, -1.4142f);
        Copy(verts, 4, 2, 0);
        Copy(verts, 5, 1, 3.4641f);
        Copy(verts, 7, -2, 0);
        Copy(verts, 10, 0, 0);
    }

    [Fact]
    public void CircleOutline_ClampsItsSettings_AndDisabledOutlinesLeaveTheText()
    {
        CircleOutline circle = null;
        var verts = Outlined<CircleOutline>(c =>
        {
            circle = c;
            c.circleCount = 0;
            c.firstSample = 1;
            c.sampleIncrement = 0;
        });
        // circleCount 0, firstSample 1 and sampleIncrement 0 are raised to 1, 2 and 1, and the
        // graphic is marked dirty; one ring of two samples on the full (2, 4) ring gives copies at
        // 90° (0, 4) and 270° (0, -4), then the text.
        Assert.Equal((1, 2, 1, true), (circle.circleCount, circle.firstSample, circle.sampleIncrement, circle.graphic.verticesDirty));
        Assert.Equal(3 * 6, verts.Count);
        Copy(verts, 0, 0, 4);
        Copy(verts, 1, 0, -4);
        // A disabled outline leaves only the text's own six vertices.
        Assert.Equal(6, Outlined<Outline8>(o => o.enabled = false).Count);
        Assert.Equal(6, Outlined<CircleOutline>(o => o.enabled = false).Count);
    }

    [Fact]
    public void SoftMaskReplacers_ChainTriesByOrder_FirstReplacementWins()
    {
        Material a = new Material(), b = new Material(), m = new Material();
        var none = new Replacer { order = 1 };
        var last = new Replacer { order = 5, result = a };
        // Members are tried in ascending order whatever their array position: none (1) sees m and
        // returns null, the order-3 replacer answers b, and last (5) is never asked, so last.seen
        // stays null.
        var chain = new MaterialReplacerChain(new[] { last, none }, new Replacer { order = 3, result = b });
        Assert.Same(b, chain.Replace(m));
        // The chain's own order is 1, the lowest of its members.
        Assert.Equal((1, m, null), (chain.order, none.seen, last.seen));
        // Nested in an outer chain beside an order-2 replacer, the inner chain (order 1) is tried
        // first, so b still wins over a.
        var outer = new MaterialReplacerChain(new IMaterialReplacer[] { new Replacer { order = 2, result = a } }, chain);
        Assert.Same(b, outer.Replace(m));
        // When no member returns a material, the chain returns null.
        Assert.Null(new MaterialReplacerChain(new IMaterialReplacer[0], none).Replace(m));
        // Alpha and green each select one channel, while gray weights red, green and blue a third
        // each with no alpha.
        Assert.Equal((new Color(0, 0, 0, 1), new Color(0, 1, 0, 0)), (MaskChannel.alpha, MaskChannel.green));
        Assert.Equal(new Color(1, 1, 1, 0) / 3, MaskChannel.gray);
    }
}
