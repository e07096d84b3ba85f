// Stands in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName = "";
        [NonSerialized] readonly int id = ++lastId;

        public virtual string name { get => objName; set => objName = value; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
            => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b) && ((object)a == null || (object)b == null));

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, true, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Instantiate(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Engine.Instantiate(original, parent, false, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the object's root from being destroyed when
        /// a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefabRoot;
        [NonSerialized] internal bool active = true;
        /// <summary>
        /// A plain field in this stub, so any string is accepted; in Unity, assigning a tag that is
        /// not defined in the project's tag list throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            objName = name;
            Engine.objects.Add(this);
            Engine.Attach(this, new Transform());
        }

        internal GameObject(string name, bool bare)
        {
            objName = name;
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                var t = transform;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return !t.gameObject.prefabRoot;
            }
        }

        internal bool Live => !destroyed && activeInHierarchy && InScene;

        public void SetActive(bool value)
        {
            if (value != active)
            {
                Engine.ChangeHierarchy(this, () => active = value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => Engine.InChildren(this, type, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Engine.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnabled;

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.Owner == this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);

        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.Owner == this && i.Method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public static void print(object message) => Debug.Log(message);
    }
}
