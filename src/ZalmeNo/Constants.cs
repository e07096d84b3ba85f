namespace ZalmeNo
{
    public static class Constants
    {
        /// <summary>
        /// The event a model fires when the key's value changes, e.g. "OnBalanceValueChanged".
        /// </summary>
        public static string OnChanged(string key) => $"On{key}Changed";
    }
}
