using SmartFormat.Core.Extensions;

namespace ZalmeNo.SmartFormat
{
    /// <summary>
    /// Formatter "tpl": {Seat:tpl(app.ui.unplugged)} writes the Text string of that key filled
    /// with the value as {0}.
    /// </summary>
    public class TemplateFormater : IFormatter
    {
        public string Name { get; set; } = "tpl";

        public bool CanAutoDetect { get; set; }

        public bool TryEvaluateFormat(IFormattingInfo formattingInfo)
        {
            if (string.IsNullOrEmpty(formattingInfo.FormatterOptions))
            {
                return false;
            }
            formattingInfo.Write(Text.Text.Get(formattingInfo.FormatterOptions, formattingInfo.CurrentValue));
            return true;
        }
    }
}
