// Stand-in for UnityEngine's UIVertex: one vertex of a UI mesh, with its position and colour.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }
}
