using SolreTec.Common.Internal.Client;
using ZalmeNo;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec
{
    public static class GameUtils
    {
        /// <summary>
        /// Updates the general device information such as the token and sets the moduleStatus of the game.
        /// </summary>
        /// <param name="stateName">The moduleStatus of the game.</param>
        public static void UpdateDeviceInfo(string stateName)
        {
            // The token is written to both the local and the global model so either scope can bind
            // it.
            Settings.Model.Set("Token", GameClient.Instance.TokenHex);
            Settings.GlobalModel.Set("Token", GameClient.Instance.TokenHex);
            Settings.Model.Set("QR", $"uuid: {GameClient.Instance.TokenHex}");
            Settings.GlobalModel.Set("QR", $"uuid: {GameClient.Instance.TokenHex}");
            SetTokenDeviceKey();

            // A null or empty state name keeps the previous Name.
            if (!string.IsNullOrEmpty(stateName))
            {
                Settings.Model.Set("Name", FirstCharToUpper(stateName));
                Settings.GlobalModel.Set("Name", FirstCharToUpper(stateName));
            }
        }

        /// <summary>
        /// Updates the language settings for the game.
        /// </summary>
        /// <param name="lang">The language code.</param>
        public static void UpdateLang(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                Log.Warn("Get Empty Lang in Device Info");
                return;
            }

            // Lowercased before comparing, so "EN" and "en" count as the same language.
            lang = lang.ToLower();

            // Only a real change sets NeedLangUpdate and persists to PlayerPrefs. "en" is assumed
            // when nothing is stored.
            if (Settings.GlobalModel.GetString("Language", "en") != lang)
            {
                Settings.Model.Set("NeedLangUpdate", true);
                Settings.GlobalModel.Set("Language", lang);
                PlayerPrefs.SetString("Lang", lang);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Converts the first character of a given string to uppercase.
        /// </summary>
        /// <param name="input">The string to convert.</param>
        /// <returns>The converted string with the first character in uppercase.</returns>
        public static string FirstCharToUpper(string input)
        {
            // An empty string is returned unchanged. A null input throws.
            if (input.Length > 0)
            {
                return input[0].ToString().ToUpper() + input.Substring(1);
            }

            return input;
        }

        /// <summary>
        /// Formats a long value based on the value format and currency in the game settings.
        /// </summary>
        /// <param name="value">The value to be formatted.</param>
        /// <param name="currency">The currency to be used for formatting (optional, default is "").</param>
        /// <returns>The formatted value as a string.</returns>
        public static string GetFormattedValueString(long value, string currency = "")
        {
            // The currency argument is not used. Currency comes from settings inside FormatValue.
            return FormatValue(value);
        }

        /// <summary>
        /// Formats a long value based on the value format and currency in the game settings.
        /// </summary>
        /// <param name="value">The value to be formatted.</param>
        /// <returns>The formatted value as a string.</returns>
        public static string FormatValue(this long value)
        {
            // Values are in minor units. Example: 12345 shows "123.45" under the default format.
            string valueFormat = Settings.Model.GetString("ValueFormat");

            // If the value format is not set, use the default format with 2 decimal places
            if (string.IsNullOrEmpty(valueFormat))
            {
                return $"{value / 100d:F2}";
            }

            // If the value format is set, format the value using the value format and currency
            string currency = Settings.Model.GetString("P1Currency");
            // The format string can use {Value} and {Cur}, as the servers' ValueFormat does. A
            // missing currency becomes an empty string, never null.
            return SmartFormat.Smart.Format(valueFormat, new { Value = value, Cur = currency ?? "" });
        }

        /// <summary>
        /// A ulong above long.MaxValue wraps to negative in this cast.
        /// </summary>
        public static string FormatValue(this ulong value)
        {
            return FormatValue((long)value);
        }
        public static string FormatValue(this int value)
        {
            return FormatValue((long)value);
        }
        public static string FormatValue(this uint value)
        {
            return FormatValue((long)value);
        }

        /// <summary>
        /// Formats the given text with the specified mspace value.
        /// </summary>
        /// <param name="text">The text to be formatted.</param>
        /// <param name="mspace">The mspace value to be applied.</param>
        /// <returns>The formatted text with the specified mspace value.</returns>
        public static string FormatMonospace(string text, int mspace)
        {
            // Determine if there are only dots in the text
            string divider = text.Contains(",") ? "," : ".";

            // Replace dot with dot + non-monospace
            string textWithoutDot = text.Replace(divider, $"</mspace>{divider}<mspace={mspace}>");

            // Set non-monospace for dot
            return $"<mspace={mspace}>{textWithoutDot}</mspace>";
        }

        /// <summary>
        /// Sets the token device key in the game settings.
        /// </summary>
        public static void SetTokenDeviceKey()
        {
            // Stored uppercase, unlike Token, which keeps the case of TokenHex.
            string tokenHex = GameClient.Instance.TokenHex.ToUpper();
            Settings.Model.Set("TokenDeviceKey", tokenHex);
            Settings.GlobalModel.Set("TokenDeviceKey", tokenHex);
        }

        /// <summary>
        /// Clamps a float value within a cyclic range.
        /// </summary>
        /// <param name="v">The value to be clamped.</param>
        /// <returns>The clamped value within the cyclic range.</returns>
        public static float CycleClamp01(float v)
        {
            return CycleClamp(v, 1f);
        }

        /// <summary>
        /// Wraps v into [0, max). Example: CycleClamp(-0.25, 1) is 0.75 and CycleClamp(2.5, 1) is
        /// 0.5. Exact negative multiples give 0.
        /// </summary>
        public static float CycleClamp(float v, float max)
        {
            if (v >= 0)
            {
                return v % max;
            }

            return (v % max + max) % max;
        }
    }
}
