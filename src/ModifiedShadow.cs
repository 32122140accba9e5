/*
 * Lets subclasses edit a UI graphic's vertices as a plain list. ModifyMesh copies the mesh into a
 * pooled list, hands it to the virtual ModifyVertices, then rebuilds the mesh from it. ListPool
 * reuses lists through an ObjectPool that clears each one on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///Vastly simplifies modifying meshes on graphics.
/// </summary>
public class ModifiedShadow : Shadow
{
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = ListPool<UIVertex>.Get();

        vh.GetUIVertexStream(verts);

        ModifyVertices(verts);

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
        ListPool<UIVertex>.Release(verts);
    }

    public virtual void ModifyVertices(List<UIVertex> verts)
    {
    }
}

internal static class ListPool<T>
{
    // Object pool to avoid allocations.
    private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

    public static List<T> Get()
    {
        return s_ListPool.Get();
    }

    public static void Release(List<T> toRelease)
    {
        s_ListPool.Release(toRelease);
    }
}
