/*
 * Lists player colors, with None at 0 ahead of the nine named colors.
 */
namespace SolreTec.Common.Device
{
    public enum EPlayerColor
    {
        None,
        Yellow,
        Orange,
        Red,
        Green,
        Blue,
        Purple,
        Cyan,
        Black,
        White
    }
}
