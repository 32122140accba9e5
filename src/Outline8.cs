using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Add a simple outline around text elements. This is useful
/// if you use a font with a varying colour and don't want to use
/// multiple materials.
///
/// This version is accurate for Text only and uses 9x as many verts
/// as the default outline effect because it works for every vertex,
/// not just those that form a single solid shape.
/// </summary>
public class Outline8 : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // It doesn't change anything if we check if this is over List<T>.Capacity,
        // so only do it if it's smaller.
        var capacity = verts.Count * 9;
        if (verts.Capacity < capacity)
            verts.Capacity = capacity;

        var baseIndex = verts.Count;
        var startIndex = 0;
        // Eight offsets around the glyph, with the centre skipped. Each pass shifts the current
        // block and appends a copy, giving 1 + 8 = 9 blocks, as reserved above, with the unshifted
        // text drawn last.
        for (var x = -1; x <= 1; x++)
        {
            for (var y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                    continue;

                var end = startIndex + baseIndex;
                ApplyShadow(verts, effectColor, startIndex, end, effectDistance.x * x, effectDistance.y * y);
                startIndex = end;
            }
        }
    }
}
