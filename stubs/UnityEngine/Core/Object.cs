// Stand-in for UnityEngine.Object (Unity is not rebuilt): names, Unity's null for destroyed
// objects, Instantiate, Destroy and DontDestroyOnLoad, all carried out by Engine.
namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed, dying;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        // A destroyed object equals null; two live objects are equal only when they are the same.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null) || b.destroyed;
            if (ReferenceEquals(b, null))
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays);
        }

        // Deferred to the end of the frame (Engine.Step).
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.keep = true;
        }
    }
}
