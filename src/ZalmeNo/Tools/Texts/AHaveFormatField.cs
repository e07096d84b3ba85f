using ZalmeNo.Base;

namespace ZalmeNo.Tools.Texts
{
    /// <summary>
    /// A behaviour with a text format: a string key or a format filled from the model ({Key}).
    /// </summary>
    public abstract class AHaveFormatField : MonoBehaviourLight
    {
        public string Format;
    }
}
