// Stand-in for UnityEngine.UI's Shadow and VertexHelper: the mesh is a plain triangle list of
// UIVertex; nothing is drawn, but the mesh effects edit it as in Unity.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);

        public Graphic graphic => GetComponent<Graphic>();

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public virtual void ModifyMesh(VertexHelper vh)
        {
        }

        // Shifts the block [start, end) by (x, y) in the colour and appends an unshifted copy of it
        // to the list.
        protected void ApplyShadow(List<UIVertex> verts, Color color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex vertex = verts[i];
                verts.Add(vertex);
                vertex.position = new Vector3(vertex.position.x + x, vertex.position.y + y, vertex.position.z);
                vertex.color = color;
                verts[i] = vertex;
            }
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> triangles = new List<UIVertex>();

        public void Clear()
        {
            triangles.Clear();
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(triangles);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            triangles.AddRange(verts);
        }

        // Host-side: the two triangles of a rectangle from min to max, in one colour.
        public void AddQuad(Vector3 min, Vector3 max, Color color)
        {
            UIVertex a = new UIVertex { position = min, color = color };
            UIVertex b = new UIVertex { position = new Vector3(min.x, max.y, min.z), color = color };
            UIVertex c = new UIVertex { position = new Vector3(max.x, max.y, min.z), color = color };
            UIVertex d = new UIVertex { position = new Vector3(max.x, min.y, min.z), color = color };
            triangles.AddRange(new[] { a, b, c, c, d, a });
        }
    }
}
