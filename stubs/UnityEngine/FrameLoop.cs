// Stands in for the Unity player loop: FrameLoop (the stand-in's own API), Time, coroutines, and the engine's lifecycle, message and clone internals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public static event Action BeforeUpdate;

        public static void Post(Action action)
        {
            lock (Engine.posted)
            {
                Engine.posted.Add(action);
            }
        }

        /// <summary>
        /// Sends no FixedUpdate and runs no physics step, where Unity calls FixedUpdate at fixed
        /// intervals before Update.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            Engine.Guard(() => BeforeUpdate?.Invoke());
            List<Action> actions;
            lock (Engine.posted)
            {
                actions = Engine.posted.ToList();
                Engine.posted.Clear();
            }
            foreach (var a in actions)
            {
                Engine.Guard(a);
            }
            foreach (var b in Engine.behaviours.ToArray())
            {
                if (b.onEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Engine.Send(b, "Start") is IEnumerator e)
                    {
                        b.StartCoroutine(e);
                    }
                }
            }
            Engine.RunInvokes();
            // Coroutines resume here, before Update, where Unity resumes yield null and
            // WaitForSeconds after Update and before LateUpdate.
            foreach (var c in Engine.coroutines.ToArray())
            {
                c.Step();
            }
            foreach (var b in Engine.behaviours.ToArray())
            {
                if (b.onEnabled && b.started && !b.destroyed)
                {
                    Engine.Send(b, "Update");
                }
            }
            foreach (var b in Engine.behaviours.ToArray())
            {
                if (b.onEnabled && b.started && !b.destroyed)
                {
                    Engine.Send(b, "LateUpdate");
                }
            }
            Engine.RunDestroys();
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (var t = 0f; t < seconds - step * 0.001f; t += step)
            {
                Tick(step);
            }
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { prefabRoot = true };

        // Prefabs made before stay usable; the loop just forgets them.
        public static void Reset()
        {
            foreach (var g in Engine.objects.ToArray())
            {
                if (g.transform.parentT == null && g.InScene)
                {
                    Engine.DestroyNow(g);
                }
            }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.invokes.Clear();
            Engine.coroutines.Clear();
            Engine.destroys.Clear();
            lock (Engine.posted)
            {
                Engine.posted.Clear();
            }
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // deltaTime is not capped, so Tick(1f) gives 1 here, where Unity holds it to
            // Time.maximumDeltaTime, 1/3 s by default.
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        object wait;
        int waitFrame = -1;
        float waitUntil;

        internal void Stop()
        {
            Done = true;
            Engine.coroutines.Remove(this);
        }

        bool Waiting => wait switch
        {
            null => Time.frameCount <= waitFrame,
            WaitForSeconds _ => Time.time < waitUntil,
            Coroutine c => !c.Done,
            _ => Time.frameCount <= waitFrame,
        };

        internal void Step()
        {
            if (Done || Waiting)
            {
                return;
            }
            bool more;
            try
            {
                more = Routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            wait = Routine.Current;
            waitFrame = Time.frameCount;
            if (wait is WaitForSeconds w)
            {
                waitUntil = Time.time + w.seconds;
            }
            else if (wait is IEnumerator inner)
            {
                wait = Engine.StartCoroutine(Owner, inner);
            }
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner;
        public string Method;
        public float At;
        public float Repeat;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly stubAssembly = typeof(Object).Assembly;

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        // The most-derived parameterless method of that name, any visibility, or null.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m))
            {
                return m;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethod);
            }
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message by name; an exception is logged and the loop goes on.
        internal static object Send(MonoBehaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return null;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed)
            {
                // Unity throws MissingReferenceException here instead.
                throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(r.m_Type0) == null)
                {
                    AddComponent(go, r.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform))
                {
                    var old = go.transform;
                    var rt = new RectTransform { go = go, parentT = old.parentT, children = old.children };
                    rt.localPosition = old.m_LocalPosition;
                    rt.localRotation = old.localRotation;
                    rt.localScale = old.localScale;
                    if (old.parentT != null)
                    {
                        old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
                    }
                    old.children.ForEach(c => c.parentT = rt);
                    go.components[0] = rt;
                    old.destroyed = true;
                }
                return go.transform;
            }
            var comp = (Component)Activator.CreateInstance(type, true);
            Attach(go, comp);
            if (comp is MonoBehaviour mb && go.Live)
            {
                Wake(mb);
            }
            return comp;
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.Live)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (c is MonoBehaviour b && b.awoken && !b.destroyed && b.gameObject.Live)
            {
                if (b.enabled)
                {
                    Wake(b);
                }
                else
                {
                    Sleep(b);
                }
            }
        }

        // Applies a change to go's place or active flag, then sends the activation messages it causes.
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            var was = go.Live;
            change();
            var now = go.Live;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.Live)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed && go.Live)
                {
                    Wake(b);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Sleep(b);
                    StopCoroutines(b);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = b, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.At)
                {
                    continue;
                }
                if (i.Owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.Repeat > 0f)
                {
                    i.At += i.Repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (FindMethod(i.Owner.GetType(), i.Method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                    continue;
                }
                Send(i.Owner, i.Method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            var c = new Coroutine { Owner = b, Routine = routine };
            if (!b.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                c.Done = true;
                return c;
            }
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines.Where(c => c.Owner == b).ToArray())
            {
                c.Stop();
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.Alive(obj))
            {
                destroys.Add((obj, Time.time + delay));
            }
        }

        internal static void RunDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.time).ToList();
            destroys.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                Deactivate(go);
                go.transform.parentT?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Sleep(b);
                    StopCoroutines(b);
                    c.destroyed = true;
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => i.Owner == c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (var c in go.components.ToArray())
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    invokes.RemoveAll(i => i.Owner == b);
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                yield break;
            }
            foreach (var c in go.components.ToArray())
            {
                if (type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                foreach (var c in InChildren(child.gameObject, type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.Live)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                    {
                        yield return c;
                    }
                }
            }
        }

        // Clones the original's GameObject hierarchy (or a plain Object) the way Instantiate does.
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(srcGo, map, pairs);
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
            }
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            var src = srcGo.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (worldSpace)
            {
                t.position = src.position;
                t.rotation = src.rotation;
            }
            Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true) { active = src.active, tag = src.tag };
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return EngineType(f.DeclaringType) || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags))
                {
                    if (Serialized(f) && TryCopy(f.GetValue(from), f.FieldType, map, depth, out var v))
                    {
                        f.SetValue(to, v);
                    }
                }
            }
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The engine's own types (this folder, TMPro, the line renderer): all their fields not marked [NonSerialized] are copied.
        static bool EngineType(Type t)
            => t.Assembly == stubAssembly && (t.Namespace ?? "").Split('.')[0] is "UnityEngine" or "TMPro" or "Coffee";

        static bool PlainType(Type t)
            => EngineType(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));

        // A serialized value as Unity would copy it: Object references pointed at the clone's counterparts.
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && map.TryGetValue(o, out var m))
                {
                    result = m;
                }
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (depth > 10 || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            var isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                var elem = isList ? type.GetGenericArguments()[0] : type.GetElementType();
                if (type.IsArray && type.GetArrayRank() != 1)
                {
                    return false;
                }
                var items = new List<object>();
                foreach (var item in (IEnumerable)value ?? new object[0])
                {
                    // A list or array of lists or arrays is copied too, where Unity does not
                    // serialize such nested collections.
                    if (!TryCopy(item, elem, map, depth + 1, out var copy))
                    {
                        return false;
                    }
                    items.Add(copy);
                }
                if (isList)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    items.ForEach(i => list.Add(i));
                    result = list;
                }
                else
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (var i = 0; i < items.Count; i++)
                    {
                        arr.SetValue(items[i], i);
                    }
                    result = arr;
                }
                return true;
            }
            if (!PlainType(type) || type.IsAbstract || type.IsInterface)
            {
                return false;
            }
            if (type.IsValueType && EngineType(type))
            {
                return true;
            }
            // Like Unity, a serializable class field is never left null.
            var target = New(type);
            CopyFields(value ?? New(type), target, map, depth + 1);
            result = target;
            return true;
        }
    }
}
