using System.Collections.Generic;
using System.Text.Json;
using SmartFormat;
using ZalmeNo.Model;

namespace ZalmeNo.Text
{
    /// <summary>
    /// The UI strings by key in the current language, read from strings.json in the assembly.
    /// </summary>
    public static class Text
    {
        private static readonly Dictionary<string, Dictionary<string, string>> languages = Load();
        private static Dictionary<string, string> current = languages["en"];

        /// <summary>
        /// Switches to the language ("en", "ru"); an unknown one falls back to English.
        /// </summary>
        public static void Init(string lang)
        {
            current = languages.TryGetValue(lang ?? "", out var strings) ? strings : languages["en"];
        }

        /// <summary>
        /// The string for key formatted with args ({0}, {1}...), or the key itself if missing.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            return current.TryGetValue(key, out var s) ? Smart.Format(s, args) : key;
        }

        /// <summary>
        /// The string for format, or format itself if it is no key, filled from the model's values
        /// ({Key}).
        /// </summary>
        public static string Get(string format, DynamicModel model)
        {
            return Smart.Format(current.TryGetValue(format, out var s) ? s : format, model.Values);
        }

        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            using var stream = typeof(Text).Assembly.GetManifestResourceStream("ZalmeNo.Text.strings.json");
            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream);
        }
    }
}
