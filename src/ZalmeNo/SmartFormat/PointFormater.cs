using System;
using System.Globalization;
using SmartFormat.Core.Extensions;

namespace ZalmeNo.SmartFormat
{
    /// <summary>
    /// Formatter "pt": {Value:pt(cur,0.01)} writes a number times the factor (1 if left out) in
    /// the style: "cur" for money with two decimals, else a .NET number format such as "N0".
    /// With the factor 0.01, 12345 minor units show as "123.45".
    /// </summary>
    public class PointFormater : IFormatter
    {
        public string Name { get; set; } = "pt";

        public bool CanAutoDetect { get; set; }

        public bool TryEvaluateFormat(IFormattingInfo formattingInfo)
        {
            var value = formattingInfo.CurrentValue;
            if (!(value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal))
            {
                return false;
            }
            var options = (formattingInfo.FormatterOptions ?? "").Split(',');
            var factor = options.Length > 1 ? decimal.Parse(options[1], CultureInfo.InvariantCulture) : 1m;
            var style = options[0].Trim() == "cur" ? "F2" : options[0].Trim();
            var number = Convert.ToDecimal(value, CultureInfo.InvariantCulture) * factor;
            formattingInfo.Write(number.ToString(style, formattingInfo.FormatDetails.Provider));
            return true;
        }
    }
}
