/*
 * Lists button modes, where None is 0 and so the default.
 */
namespace SolreTec.Common.Device
{
    public enum EButtonMode
    {
        None,
        Up,
        Down
    }
}
