/*
 * Runs methods marked with lifecycle attributes at the matching Unity moments, finding them by
 * reflection over the class chain above MonoBehaviourExt. Awake first starts a repeating path for
 * each [OnRefresh] method, then runs the [OnAwake] ones. [OnUpdate] methods are looked up once and
 * cached. MonoBehaviourExtBind binds the object to its model's EventManager before the base Awake
 * and unbinds it after the [OnDestroy] methods.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ZalmeNo.Base
{
    [AttributeUsage(AttributeTargets.Method)]
    public class OnAwakeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class OnStartAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class OnUpdateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class OnDestroyAttribute : Attribute
    {
    }

    /// <summary>
    /// Calls the method every Period seconds from Awake on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class OnRefreshAttribute : Attribute
    {
        public float Period { get; }

        public OnRefreshAttribute(float period)
        {
            Period = period;
        }
    }

    /// <summary>
    /// Runs its [OnAwake], [OnStart], [OnUpdate], [OnDestroy] and [OnRefresh] methods at those
    /// moments.
    /// </summary>
    public class MonoBehaviourExt : MonoBehaviourLight
    {
        private MethodInfo[] _updates;

        /// <summary>
        /// Walks from the concrete type up to, but not including, MonoBehaviourExt and prepends
        /// each type's own methods, so base-class methods run first; asking each type with
        /// DeclaredOnly also finds private methods at every level.
        /// </summary>
        private MethodInfo[] Methods<T>() where T : Attribute
        {
            var methods = Enumerable.Empty<MethodInfo>();
            for (var t = GetType(); t != typeof(MonoBehaviourExt); t = t.BaseType)
            {
                methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.IsDefined(typeof(T))).Concat(methods);
            }
            return methods.ToArray();
        }

        private void Run<T>() where T : Attribute
        {
            foreach (var method in Methods<T>())
            {
                method.Invoke(this, null);
            }
        }

        protected virtual void Awake()
        {
            foreach (var method in Methods<OnRefreshAttribute>())
            {
                // Each closure holds its own method because the foreach variable is fresh per
                // iteration; the period is read from the attribute once, here.
                OnRefresh(() => method.Invoke(this, null), method.GetCustomAttribute<OnRefreshAttribute>().Period);
            }
            Run<OnAwakeAttribute>();
        }

        protected virtual void Start()
        {
            Run<OnStartAttribute>();
        }

        protected override void Update()
        {
            // Looked up on the first Update only and reused every frame after.
            _updates = _updates ?? Methods<OnUpdateAttribute>();
            foreach (var method in _updates)
            {
                method.Invoke(this, null);
            }
        }

        protected virtual void OnDestroy()
        {
            Run<OnDestroyAttribute>();
        }
    }

    /// <summary>
    /// Also binds its [Bind] methods to its model's events while it lives.
    /// </summary>
    public class MonoBehaviourExtBind : MonoBehaviourExt
    {
        private ZalmeNo.Model.DynamicModel _bound;

        protected override void Awake()
        {
            // Kept so that OnDestroy unbinds from the very model bound here, whatever Model
            // returns by then.
            _bound = Model;
            _bound.EventManager.Bind(this);
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after the [OnDestroy] methods; _bound is null if Awake never ran.
            _bound?.EventManager.Unbind(this);
        }
    }
}
