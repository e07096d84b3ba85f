/*
 * Lists the kinds of input manager, from Mouse at 0 to Multi at 4.
 */
namespace SolreTec.Common.Device
{
    public enum EInputManagerType
    {
        Mouse,
        Keyboard,
        RewiredJs,
        Fake,
        Multi
    }
}
