/*
 * Lists custom input codes, with None kept away from the codes counted up from zero.
 */
namespace SolreTec.Common.Device
{
    public enum ECustomInputCode
    {
        None = -100,
        
        /// <summary>
        /// The codes that follow take 1 through 5, so inserting a member shifts every later number.
        /// </summary>
        FirstButton = 0,
        SecondButton,
        DoubleButton,
        
        ScrollMoveDown,
        ScrollMoveUp,
        QrCodeScanner
    }
}
