// Stands in for UnityEngine's assets and built-in components (Sprite, Material, AnimationCurve, Camera, Canvas, Animator, ParticleSystem, ...), Input, PlayerPrefs and Screen: they keep what the code sets and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        // Hermite between the keys around t, clamped to the first and last key.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (var i = 1; i < keys.Length; i++)
            {
                var a = keys[i - 1];
                var b = keys[i];
                if (time <= b.time)
                {
                    var dt = b.time - a.time;
                    var s = dt > 0f ? (time - a.time) / dt : 1f;
                    var s2 = s * s;
                    var s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                        + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                var all = Engine.FindAll(typeof(Camera)).Cast<Camera>().ToList();
                // When no camera is tagged MainCamera, this falls back to the first camera found,
                // where Unity returns null.
                return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public int scaledPixelWidth => pixelWidth;
        public int scaledPixelHeight => pixelHeight;

        // Orthographic projection centred on the camera's position.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var k = pixelHeight / (2f * orthographicSize);
            return new Vector3(p.x * k + pixelWidth * 0.5f, p.y * k + pixelHeight * 0.5f, p.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string state;

        /// <summary>
        /// The state changes at once. Unity applies Play at the Animator's next update, so its
        /// state info reads the old state until then.
        /// </summary>
        public void Play(string stateName) => state = stateName;

        /// <summary>
        /// layerIndex is ignored and every layer shares the one state, where Unity keeps a current
        /// state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        // Triggers are kept as bools, so GetBool reads a trigger that is set and not yet reset.
        public void SetTrigger(string name) => parameters[name] = true;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;

        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public void Play() => playing = true;

        public void Clear()
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    // Headless: no keyboard; a key is down only in the frame after PressKey (the stand-in's own call).
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

        public static void PressKey(KeyCode key) => pressed[key] = Time.frameCount + 1;

        public static bool GetKeyDown(KeyCode key) => pressed.TryGetValue(key, out var frame) && frame == Time.frameCount;

        internal static void Reset() => pressed.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields, fixed at 1920 by 1080 unless code assigns them. Unity's Screen.width and
        /// height are read-only and follow the window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    // In memory only.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) => values[key] = value;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void Save()
        {
        }
    }
}
