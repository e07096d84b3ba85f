using UnityEngine;

namespace ZalmeNo.Utils
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour with its alpha replaced.
        /// </summary>
        public static Color SetA(this Color color, float a)
        {
            color.a = a;
            return color;
        }
    }
}
