// Stand-in for Unity's player loop and serializer (Unity is not rebuilt). Host-side: the host
// calls Play, Step, Reset and MakeAsset and reads Exceptions; the scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // What a message or coroutine threw; Unity logs it and the frame goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Every live GameObject (assets too) in creation order.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pending = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<(Type, bool), FieldInfo[]> fields = new Dictionary<(Type, bool), FieldInfo[]>();
        private static int frame;

        // Awake and OnEnable to every active scene object in creation order ([ExecuteInEditMode]
        // ones again).
        public static void Play()
        {
            if (Application.isPlaying)
                return;
            Application.isPlaying = true;
            coroutines.Clear();
            foreach (MonoBehaviour b in Behaviours())
                b.awoken = b.live = b.started = false;
            objects.ToList().ForEach(Sync);
        }

        // One frame: pending Starts, Update, coroutines, deferred destroys, then the clock moves.
        // A wait ends once the clock reaches it (the margin absorbs float steps).
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds;
            foreach (MonoBehaviour b in Behaviours())
                if (b.live && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            // Only Start and Update reach the scripts. Unity also sends FixedUpdate and
            // LateUpdate, so scripts that rely on those get no calls here.
            foreach (MonoBehaviour b in Behaviours())
                if (b.live && b.started)
                    Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.frame < frame && (c.routine.Current is Coroutine inner ? inner.done : Time.clock + 1e-6 >= c.until))
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
            for (; pending.Count > 0; pending.RemoveAt(0))
                DestroyNow(pending[0]);
            Time.clock += seconds;
        }

        // Destroys everything (with messages), zeroes the clock, forgets the scene, its sceneLoaded
        // subscribers and the Addressables catalogue, and returns to edit mode.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null)
                    DestroyNow(go);
            objects.Clear();
            pending.Clear();
            coroutines.Clear();
            Exceptions.Clear();
            Time.clock = 0;
            Time.deltaTime = 0;
            frame = 0;
            Application.isPlaying = false;
            SceneManager.Clear();
            Addressables.Clear();
        }

        // Makes a hierarchy a prefab: no messages, not found, kept on scene loads.
        public static void MakeAsset(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                go.asset = true;
        }

        internal static void Log(Exception e)
        {
            Console.Error.WriteLine(e);
            Exceptions.Add(e);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.asset).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        private static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children)
                list.AddRange(Tree(child.gameObject));
            return list;
        }

        // The most derived parameterless method of that name, private and inherited ones included.
        internal static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                messages[(type, name)] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        private static object Send(MonoBehaviour b, string name)
        {
            MethodInfo m = Message(b.GetType(), name);
            return m == null ? null : Call(b, m, null);
        }

        internal static void SyncTree(GameObject root)
        {
            Tree(root).ForEach(Sync);
        }

        // Awake once a script may run, then OnEnable or OnDisable as it becomes live or not; the
        // state is read again after each message, which may change it.
        internal static void Sync(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken && MayRun(b))
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool due = MayRun(b) && b.isEnabled;
                if (due && !b.live)
                {
                    b.live = true;
                    Send(b, "OnEnable");
                }
                else if (!due && b.live)
                {
                    b.live = false;
                    if (b.dying || go.dying || !go.activeInHierarchy)
                        StopCoroutines(b, null);
                    Send(b, "OnDisable");
                }
            }
        }

        private static bool MayRun(MonoBehaviour b)
        {
            GameObject go = b.gameObject;
            return !b.dying && !go.dying && !go.asset && go.activeInHierarchy
                && (Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Log(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // name null: all of the owner's coroutines.
        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (name == null || c.name == name))
                    c.done = true;
        }

        // Anything yielded but a wait or a Coroutine (null too) waits one frame.
        private static void Advance(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Log(e);
            }
            object y = c.routine.Current;
            c.frame = frame;
            // WaitForSecondsRealtime is counted on the same game clock as WaitForSeconds, not on
            // real time as in Unity. A yielded IEnumerator is never run as a nested routine, as
            // Unity would run it to its end first; it only holds the outer routine for that one
            // frame.
            c.until = Time.clock + (y is WaitForSeconds w ? w.seconds : y is WaitForSecondsRealtime r ? r.seconds : 0);
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null && !pending.Contains(o))
                pending.Add(o);
        }

        // OnDisable to live scripts, OnDestroy to awoken ones, then the objects become null.
        internal static void DestroyNow(Object o)
        {
            if (o == null)
                return;
            var root = o as GameObject;
            var component = o as Component;
            List<GameObject> gos = root != null ? Tree(root) : new List<GameObject>();
            if (component != null)
                gos.Add(component.gameObject);
            List<Component> scripts = component != null ? new List<Component> { component } : gos.SelectMany(g => g.components).ToList();
            o.dying = true;
            foreach (GameObject go in gos)
                go.dying |= root != null;
            gos.ForEach(Sync);
            foreach (MonoBehaviour b in scripts.OfType<MonoBehaviour>())
                if (b.awoken)
                    Send(b, "OnDestroy");
            scripts.ForEach(c => c.destroyed = true);
            component?.gameObject.components.Remove(component);
            if (root != null)
            {
                foreach (GameObject go in gos)
                {
                    go.destroyed = true;
                    objects.Remove(go);
                }
                root.transform.parentTransform?.children.Remove(root.transform);
            }
            o.destroyed = true;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.asset && !go.keep && go.transform.parentTransform == null)
                    DestroyNow(go);
        }

        // Instantiate: clones the hierarchy and its serialized fields, then sends the messages.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original as GameObject ?? ((Component)original).gameObject, map);
            map[original].name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (!(pair.Key is GameObject || pair.Key is Transform))
                {
                    foreach (FieldInfo f in Fields(pair.Key.GetType(), false))
                        f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map, 0));
                    Defaults(pair.Value, 0);
                }
            clone.transform.SetParent(parent, worldPositionStays);
            SyncTree(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { active = original.active };
            var from = (RectTransform)original.transform;
            var to = (RectTransform)go.transform;
            map[original] = go;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b)
                    ((Behaviour)copy).isEnabled = b.isEnabled;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children)
            {
                Transform t = CloneTree(child.gameObject, map).transform;
                t.parentTransform = to;
                to.children.Add(t);
            }
            return go;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A [Serializable] class of the project or of the stand-ins (UnityEvent), not of System.
        private static bool IsCustom(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        private static bool IsSerializable(Type t)
        {
            // Nested containers, such as a list of lists or an array of arrays, pass this test and
            // are copied by Instantiate, though Unity's serializer skips such fields. Any struct
            // also counts here, while Unity needs [Serializable] on a custom struct.
            if (t.IsArray || IsList(t))
                return IsSerializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsCustom(t);
        }

        // Public or [SerializeField] fields of a serializable type, or with all every instance field.
        private static FieldInfo[] Fields(Type type, bool all)
        {
            if (!fields.TryGetValue((type, all), out FieldInfo[] result))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetFields(Declared).Where(f => all || (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType)));
                fields[(type, all)] = result = list.ToArray();
            }
            return result;
        }

        // Null serialized fields get "", empty arrays and lists, new [Serializable] instances
        // (recursively, to a depth); Objects stay null.
        internal static void Defaults(object o, int depth)
        {
            foreach (FieldInfo f in depth > 7 ? new FieldInfo[0] : Fields(o.GetType(), false))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string))
                        v = "";
                    else if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t))
                        v = Activator.CreateInstance(t);
                    else if (IsCustom(t) && !t.IsAbstract)
                        v = t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
                    f.SetValue(o, v);
                }
                foreach (object item in v as IList ?? new[] { v })
                    if (item != null && IsCustom(item.GetType()))
                        Defaults(item, depth + 1);
            }
        }

        // Objects of the cloned hierarchy become their clones, delegates aimed at them are bound to
        // the clones; arrays, lists and [Serializable] instances (all fields) are copied.
        private static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o)
                return map.TryGetValue(o, out Object clone) ? clone : o;
            // Unity's Instantiate copies only the persistent listeners of a UnityEvent. Here the
            // listeners added in code carry over to the clone, and each one whose target was in
            // the cloned hierarchy is bound to that target's clone.
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(p => p.Target is Object target && map.TryGetValue(target, out Object t)
                    ? Delegate.CreateDelegate(p.GetType(), t, p.Method) : p).ToArray());
            if (v == null || v is string || depth > 10)
                return v;
            Type type = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                    copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (!IsCustom(type))
                return v;
            object n = FormatterServices.GetUninitializedObject(type);
            // Every instance field of a [Serializable] instance is copied, including private,
            // readonly and [NonSerialized] ones. Unity's serializer carries over only the fields
            // it serializes.
            foreach (FieldInfo f in Fields(type, true))
                f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }
    }
}
