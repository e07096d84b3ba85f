// Stands in for UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.SceneManagement (the loaded scene's name only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] readonly List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => listeners.Add(call);

        public void RemoveListener(TAction call) => listeners.Remove(call);

        protected void Raise(Action<TAction> call)
        {
            foreach (var l in listeners.ToArray())
            {
                call(l);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => Raise(l => l());
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) => Raise(l => l(arg0, arg1));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>
        /// Only records the name and loads no objects. Unity swaps the scene's objects and the
        /// active scene only in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => active = sceneName;

        internal static void Reset() => active = "";
    }
}
