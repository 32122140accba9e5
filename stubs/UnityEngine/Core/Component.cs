// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not rebuilt; Engine
// sends the scripts their messages and runs their coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Engine.Sync(gameObject);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake was sent; live: OnEnable was sent and OnDisable not yet; started: Start was sent.
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        // Runs the method of that name (private ones included); StopCoroutine(name) stops it.
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Message(GetType(), methodName);
            if (m == null)
            {
                Engine.Log(new MissingMethodException(GetType().Name, methodName));
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }
}
