// Stand-in for RavingBots MultiInput's input codes (only the mouse codes the game reads).
namespace RavingBots.MultiInput
{
    public enum InputCode
    {
        MouseLeft,
        MouseRight,
        ScrollUp,
        ScrollDown
    }

    public static class InputCodeExtensions
    {
        /// <summary>
        /// Every code of this stand-in is a mouse code.
        /// </summary>
        public static bool IsMouse(this InputCode code)
        {
            return true;
        }
    }
}
