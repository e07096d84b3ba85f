using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using ZalmeNo.Model;

namespace ZalmeNo.FSM
{
    /// <summary>
    /// A state of an FSM, named by its [State]. On entering, its [Enter] methods run and its
    /// [One]/[Loop] timings start; [Exit] methods run on leaving; the FSM's events reach its [Bind]
    /// methods while it is current.
    /// </summary>
    public abstract class FSMState
    {
        protected ILog _log;

        public FSM Parent { get; internal set; }

        protected virtual DynamicModel Model => Settings.Model.Instance;

        protected internal ILog Log => _log ?? (_log = LogManager.GetLogger(GetType().Name));

        public string Name => GetType().GetCustomAttribute<State>()?.Name ?? GetType().Name;

        internal IEnumerable<MethodInfo> Methods()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var methods = GetType().GetMethods(flags).AsEnumerable();
            if (GetType().GetCustomAttribute<State>()?.IncludeInheritedPrivate == true)
            {
                for (var t = GetType().BaseType; t != null && t != typeof(object); t = t.BaseType)
                {
                    methods = methods.Concat(t.GetMethods(flags | BindingFlags.DeclaredOnly).Where(m => m.IsPrivate));
                }
            }
            return methods;
        }
    }

    public class FSM : IDisposable
    {
        /// <summary>
        /// When set, every state that any FSM enters is logged by the state's own logger.
        /// </summary>
        public static bool ShowFsmEnterState { get; set; }

        private static readonly ILog FsmLog = LogManager.GetLogger(typeof(FSM));

        private class TimingRun
        {
            public Timing Timing;
            public MethodInfo Method;
            public float Left;
        }

        private readonly Dictionary<string, FSMState> _states = new Dictionary<string, FSMState>();
        private readonly List<TimingRun> _timings = new List<TimingRun>();
        private string _pending;

        public FSMState Current { get; private set; }

        public string CurrentName => Current?.Name;

        public void Add(FSMState state)
        {
            state.Parent = this;
            _states[state.Name] = state;
        }

        public void Start(string name)
        {
            Change(name);
        }

        /// <summary>
        /// Leaves the current state and enters the named one, also when it is the current one.
        /// Not immediate: the change is made at the next Update.
        /// </summary>
        public void Change(string name, bool immediate = true)
        {
            if (!immediate)
            {
                _pending = name;
                return;
            }
            if (!_states.TryGetValue(name, out var next))
            {
                FsmLog.Error($"State {name} is not in the FSM");
                return;
            }
            _pending = null;
            if (Current != null)
            {
                var left = Current;
                Current = null;
                _timings.Clear();
                Run(left, left.Methods().Select(m => (m, m.GetCustomAttribute<Exit>()?.Priority)));
            }
            Current = next;
            if (ShowFsmEnterState)
            {
                next.Log.Info($"Enter state {name}");
            }
            var methods = next.Methods().ToList();
            foreach (var method in methods)
            {
                foreach (var timing in method.GetCustomAttributes<Timing>())
                {
                    _timings.Add(new TimingRun { Timing = timing, Method = method, Left = timing.StartTime });
                }
            }
            _timings.Sort((a, b) => a.Timing.Priority.CompareTo(b.Timing.Priority));
            Run(next, methods.Select(m => (m, m.GetCustomAttribute<Enter>()?.Priority)));
        }

        private void Run(FSMState state, IEnumerable<(MethodInfo method, int? priority)> methods)
        {
            foreach (var (method, _) in methods.Where(m => m.priority.HasValue).OrderBy(m => m.priority.Value).ToList())
            {
                Call(state, method, Array.Empty<object>());
            }
        }

        private void Call(FSMState state, MethodInfo method, object[] args)
        {
            try
            {
                EventManager.Call(EventManager.CreateDelegate(state, method), args);
            }
            catch (Exception e)
            {
                FsmLog.Error($"{state.Name}.{method.Name} failed: {(e as TargetInvocationException)?.InnerException ?? e}");
            }
        }

        /// <summary>
        /// Passes the event to the current state's [Bind] methods.
        /// </summary>
        public void Invoke(string name, params object[] args)
        {
            var state = Current;
            if (state == null)
            {
                return;
            }
            foreach (var method in state.Methods())
            {
                if (method.GetCustomAttributes<BindAttribute>().Any(b => (b.Name ?? method.Name) == name) && Current == state)
                {
                    Call(state, method, args);
                }
            }
        }

        /// <summary>
        /// Makes a pending change, then counts the current state's timings down and calls each one
        /// that runs out: a One once, a Loop again every ResetTime.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (_pending != null)
            {
                Change(_pending);
            }
            var state = Current;
            foreach (var run in _timings.ToList())
            {
                if (Current != state)
                {
                    return;
                }
                run.Left -= deltaTime;
                if (run.Left > 0)
                {
                    continue;
                }
                if (run.Timing.Loop)
                {
                    run.Left += run.Timing.ResetTime;
                }
                else
                {
                    _timings.Remove(run);
                }
                Call(state, run.Method, run.Timing.Args);
            }
        }

        public void Dispose()
        {
            _timings.Clear();
            _pending = null;
            Current = null;
        }
    }
}
