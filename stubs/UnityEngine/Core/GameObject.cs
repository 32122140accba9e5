// Stand-in for UnityEngine's GameObject (Unity is not rebuilt; this runs the scripts' lifecycle
// through Engine and draws nothing). Every object's transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.SyncTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        // Searches this object and its descendants that are active, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Defaults(c, 0);
            Engine.Sync(this);
            return c;
        }

        // Only the active scene objects are searched, as in Unity.
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(g => !g.asset && !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        // Calls the method on every script of this object that has one, with the value if it takes
        // a parameter (the host uses it for physics messages such as OnTriggerEnter2D).
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = null;
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(Engine.Declared).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m != null)
                    Engine.Call(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }
}
