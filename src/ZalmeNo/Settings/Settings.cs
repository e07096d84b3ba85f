// Files outside namespace ZalmeNo name the settings as Settings.Model with only `using ZalmeNo;`,
// which imports no namespaces: this alias lets every file of the assembly do so.
global using Settings = ZalmeNo.Settings;
using DynamicModel = ZalmeNo.Model.DynamicModel;
using SimpleModel = ZalmeNo.Model.SimpleModel;

namespace ZalmeNo.Settings
{
    /// <summary>
    /// The scene's model.
    /// </summary>
    public static class Model
    {
        /// <summary>
        /// Each member below reads Instance when it is called, so assigning a new model sends every
        /// later call, EventManager included, to that model; handlers added to the old model's
        /// EventManager stay with that manager.
        /// </summary>
        public static DynamicModel Instance { get; set; } = new SimpleModel();

        public static ZalmeNo.Model.EventManager EventManager => Instance.EventManager;
        public static void Set(string key, object value) => Instance.Set(key, value);
        public static object Get(string key, object def = null) => Instance.Get(key, def);
        /// <summary>
        /// def, default(T) if left out, is handed to the model as is, so the model decides when it
        /// is returned.
        /// </summary>
        public static T Get<T>(string key, T def = default) => Instance.Get(key, def);
        public static int GetInt(string key, int def = 0) => Instance.GetInt(key, def);
        public static long GetLong(string key, long def = 0) => Instance.GetLong(key, def);
        public static bool GetBool(string key, bool def = false) => Instance.GetBool(key, def);
        public static string GetString(string key, string def = null) => Instance.GetString(key, def);
        public static void Inc(string key, int by = 1) => Instance.Inc(key, by);
        public static void Dec(string key, int by = 1) => Instance.Dec(key, by);
    }

    /// <summary>
    /// The model that outlives scenes.
    /// </summary>
    public static class GlobalModel
    {
        /// <summary>
        /// Starts as its own SimpleModel object, separate from Model.Instance, and assigning either
        /// Instance leaves the other unchanged.
        /// </summary>
        public static DynamicModel Instance { get; set; } = new SimpleModel();

        /// <summary>
        /// Returns the EventManager of whichever model is assigned at the moment of the call, so a
        /// reference kept from it stays tied to that model.
        /// </summary>
        public static ZalmeNo.Model.EventManager EventManager => Instance.EventManager;
        public static void Set(string key, object value) => Instance.Set(key, value);
        public static void SilentSet(string key, object value) => Instance.SilentSet(key, value);
        public static void Refresh(string key) => Instance.Refresh(key);
        public static T Get<T>(string key, T def = default) => Instance.Get(key, def);
        public static int GetInt(string key, int def = 0) => Instance.GetInt(key, def);
        public static bool GetBool(string key, bool def = false) => Instance.GetBool(key, def);
        public static string GetString(string key, string def = null) => Instance.GetString(key, def);
    }

    /// <summary>
    /// The scene's state machine.
    /// </summary>
    public static class Fsm
    {
        /// <summary>
        /// Replaceable like the models: Invoke reads Instance at each call and passes the name and
        /// the args array on to that FSM.
        /// </summary>
        public static ZalmeNo.FSM.FSM Instance { get; set; } = new ZalmeNo.FSM.FSM();

        public static void Invoke(string name, params object[] args) => Instance.Invoke(name, args);
    }
}
