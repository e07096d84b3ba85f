using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ZalmeNo.Model
{
    public delegate void DEventMethod();
    public delegate void DEventMethod<in T>(T arg);
    public delegate void DEventMethod<in T1, in T2>(T1 arg1, T2 arg2);
    public delegate void DEventMethod<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Binds a method to an event: [Bind] to the method's own name, [Bind("X")] to event X.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class BindAttribute : Attribute
    {
        public string Name { get; }

        public BindAttribute(string name = null)
        {
            Name = name;
        }

        /// <summary>
        /// The (event name, method) pairs of every [Bind] method of the type, own and inherited.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, MethodInfo>> Find(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    foreach (var bind in m.GetCustomAttributes<BindAttribute>())
                    {
                        yield return new KeyValuePair<string, MethodInfo>(bind.Name ?? m.Name, m);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Named events with any number of handlers. A handler that takes fewer parameters than the
    /// event carries gets the leading arguments; missing ones get the parameter's default.
    /// </summary>
    public class EventManager
    {
        private readonly Dictionary<string, List<Delegate>> _actions = new Dictionary<string, List<Delegate>>();

        public void AddAction(string name, DEventMethod action) => Add(name, action);
        public void AddAction<T>(string name, DEventMethod<T> action) => Add(name, action);
        public void AddAction<T1, T2>(string name, DEventMethod<T1, T2> action) => Add(name, action);
        public void AddAction<T1, T2, T3>(string name, DEventMethod<T1, T2, T3> action) => Add(name, action);

        public void RemoveAction(string name, DEventMethod action) => Remove(name, action);
        public void RemoveAction<T>(string name, DEventMethod<T> action) => Remove(name, action);
        public void RemoveAction<T1, T2>(string name, DEventMethod<T1, T2> action) => Remove(name, action);
        public void RemoveAction<T1, T2, T3>(string name, DEventMethod<T1, T2, T3> action) => Remove(name, action);

        public void Add(string name, Delegate action)
        {
            if (!_actions.TryGetValue(name, out var list))
            {
                _actions[name] = list = new List<Delegate>();
            }
            list.Add(action);
        }

        public void Remove(string name, Delegate action)
        {
            if (_actions.TryGetValue(name, out var list))
            {
                list.Remove(action);
            }
        }

        /// <summary>
        /// Binds every [Bind] method of the target to this manager's events.
        /// </summary>
        public void Bind(object target)
        {
            foreach (var pair in BindAttribute.Find(target.GetType()))
            {
                Add(pair.Key, CreateDelegate(target, pair.Value));
            }
        }

        public void Unbind(object target)
        {
            foreach (var list in _actions.Values)
            {
                list.RemoveAll(d => ReferenceEquals(d.Target, target));
            }
        }

        public bool HasAction(string name) => _actions.TryGetValue(name, out var list) && list.Count > 0;

        /// <summary>
        /// Calls every handler of the event in the order they were added; a handler that throws is
        /// logged and the others still run.
        /// </summary>
        public void Invoke(string name, params object[] args)
        {
            if (!_actions.TryGetValue(name, out var list) || list.Count == 0)
            {
                return;
            }
            foreach (var action in list.ToArray())
            {
                try
                {
                    Call(action, args);
                }
                catch (Exception e)
                {
                    Log.Error($"Event {name} handler {action.Method.DeclaringType?.Name}.{action.Method.Name} failed: {(e as TargetInvocationException)?.InnerException ?? e}");
                }
            }
        }

        public static Delegate CreateDelegate(object target, MethodInfo method)
        {
            var types = method.GetParameters().Select(p => p.ParameterType).Append(method.ReturnType).ToArray();
            return method.CreateDelegate(Expression.GetDelegateType(types), target);
        }

        /// <summary>
        /// Invokes with the arguments fitted to the method: cut to its parameter count, filled with
        /// defaults, and numbers converted to the parameter's numeric type.
        /// </summary>
        public static object Call(Delegate action, object[] args)
        {
            var parameters = action.Method.GetParameters();
            var fitted = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                if (i >= args.Length)
                {
                    fitted[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
                }
                else
                {
                    fitted[i] = DynamicModel.Convert(args[i], type, args[i]);
                }
            }
            return action.DynamicInvoke(fitted);
        }
    }
}
