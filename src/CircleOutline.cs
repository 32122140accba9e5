using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Adds a circular outline around the text. The closer the circleCount is
/// to 0 the more it looks like a single flat outline across it.
///
/// The default settings are for a small, single circle around the text.
/// </summary>
public class CircleOutline : ModifiedShadow {

	/// <summary>
	/// Number of concentric circles around the text.
	/// </summary>
	public int circleCount
    {
        get { return m_circleCount; }
        set
        {
            m_circleCount = Mathf.Max(value, 1);
            // set dirty
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

	/// <summary>
	/// The first circle has this many samples around it. Successive circles
	/// will have sampleIncrement more samples than the previous circle.
	/// </summary>
	public int firstSample
    {
        get { return m_firstSample; }
        set
        {
            m_firstSample = Mathf.Max(value, 2);
            // set dirty
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

	/// <summary>
	/// For successive circles in circleCount there are this many additional
	/// samples to create a smoother circle. Increasing circleCount will reduce
	/// the visibility of this setting.
	/// </summary>
	public int sampleIncrement
    {
        get { return m_sampleIncrement; }
        set
        {
            m_sampleIncrement = Mathf.Max(value, 1);
            // set dirty
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Inspector edits write these fields directly, so the Max clamps in the properties apply only
    /// to assignments made in code.
    /// </summary>
    [SerializeField]
    private int m_circleCount = 2;
    [SerializeField]
    private int m_firstSample = 4;
    [SerializeField]
    private int m_sampleIncrement = 2;


    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Total vertex scaling: Sample_1 * Circle_1 + (Sample_1 + Increment) * Circle_2 + ...
        // = (Sample_1 * 2 + Increment * DecrementingCircle) * Circle / 2;
        var vertScale = (m_firstSample * 2 + m_sampleIncrement * (m_circleCount - 1)) * m_circleCount / 2;

        // It doesn't change anything if we check if this is over List<T>.Capacity,
        // so only do it if it's smaller.
        var capacity = verts.Count * (vertScale + 1);
        // One extra block per sample, plus the original. Defaults: 4 samples on circle 1 and 6 on
        // circle 2 gives 10 copies, matching (4*2 + 2*1) * 2 / 2 = 10, so capacity is Count * 11.
        if (verts.Capacity < capacity)
            verts.Capacity = capacity;

        var v1Index = 0;
        var v2Index = verts.Count;
        var currentSampleCount = m_firstSample;
        // Circle n sits at n / circleCount of effectDistance, so the outermost circle reaches the
        // full distance.
        var distStep = effectDistance / circleCount;

        for (int circle = 1; circle <= m_circleCount; circle++)
        {
            var distance = distStep * circle;

            var step = Mathf.PI * 2 / currentSampleCount;
            // Odd circles start half a step round, so their samples fall between those of the
            // neighbouring circle.
            var radians = (circle % 2) * step * 0.5f;

            for (int sample = 0; sample < currentSampleCount; sample++)
            {
                // Each ApplyShadow shifts the block [v1Index, i) by the offset and appends an
                // unshifted copy after it. The unshifted text therefore ends up last and is drawn
                // on top of every outline copy.
                var i = v1Index + v2Index;

                // X and Y are scaled separately, so an unequal effectDistance gives an ellipse.
                var vecX = distance.x * Mathf.Cos(radians);
                var vecY = distance.y * Mathf.Sin(radians);
                ApplyShadow(verts, effectColor, v1Index, i, vecX, vecY);

                v1Index = i;
                radians += step;
            }

            currentSampleCount += m_sampleIncrement;
        }
    }
}
