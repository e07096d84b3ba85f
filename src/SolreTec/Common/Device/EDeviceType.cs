/*
 * Lists two device kinds: mouse as 0 and joystick as 1.
 */
namespace SolreTec.Common.Device
{
    public enum EDeviceType
    {
        Mouse,
        Joystick
    }
}
