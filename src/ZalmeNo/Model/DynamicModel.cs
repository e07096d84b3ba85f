using System;
using System.Collections.Generic;

namespace ZalmeNo.Model
{
    /// <summary>
    /// Values by key. Setting a changed value fires "On{Key}Changed" with the new value on the
    /// model's EventManager. [Bind] methods of a subclass are bound to the model's own events.
    /// </summary>
    public abstract class DynamicModel
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public EventManager EventManager { get; } = new EventManager();

        public IDictionary<string, object> Values => _values;

        protected DynamicModel()
        {
            EventManager.Bind(this);
        }

        public void Set(string key, object value)
        {
            if (_values.TryGetValue(key, out var old) && Equals(old, value))
            {
                return;
            }
            _values[key] = value;
            Refresh(key);
        }

        /// <summary>
        /// Stores the value without firing its change event.
        /// </summary>
        public void SilentSet(string key, object value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// Fires the key's change event with its current value.
        /// </summary>
        public void Refresh(string key)
        {
            EventManager.Invoke(Constants.OnChanged(key), Get(key));
        }

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);

        public void Remove(string key) => _values.Remove(key);

        public object Get(string key, object def = null) => _values.TryGetValue(key, out var value) ? value : def;

        /// <summary>
        /// The stored value as T; a number is converted to another numeric T, any other value that
        /// is not a T gives the default.
        /// </summary>
        public T Get<T>(string key, T def = default)
        {
            return _values.TryGetValue(key, out var value) ? (T)Convert(value, typeof(T), def) : def;
        }

        public int GetInt(string key, int def = 0) => Get(key, def);
        public long GetLong(string key, long def = 0) => Get(key, def);
        public float GetFloat(string key, float def = 0) => Get(key, def);
        public bool GetBool(string key, bool def = false) => Get(key, def);
        public string GetString(string key, string def = null) => Get(key, def);
        public uint[] GetArrayOfUInt(string key, uint[] def = null) => Get(key, def);

        public void Inc(string key, int by = 1) => Set(key, GetInt(key) + by);
        public void Dec(string key, int by = 1) => Set(key, GetInt(key) - by);

        internal static object Convert(object value, Type type, object def)
        {
            if (value == null)
            {
                return type.IsValueType ? def : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if ((type.IsPrimitive || type.IsEnum) && (value.GetType().IsPrimitive || value.GetType().IsEnum))
            {
                try
                {
                    return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
                }
                catch (OverflowException)
                {
                    return def;
                }
            }
            return def;
        }
    }

    /// <summary>
    /// The plain model.
    /// </summary>
    public class SimpleModel : DynamicModel
    {
    }
}
