// Stand-in for UnityEngine's Transform and RectTransform (Unity is not rebuilt): the hierarchy,
// sibling order and plain position, scale and size values; nothing is laid out or drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // The object goes last among its new siblings; activation messages follow if
        // activeInHierarchy changes.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform))
                return;
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
                position = world;
            Engine.SyncTree(gameObject);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
                return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Enumerates a copy, so children may be destroyed or moved while looping.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        // Centred on the pivot, as with the default pivot (0.5, 0.5).
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
