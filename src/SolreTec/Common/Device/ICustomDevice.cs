/*
 * Declares a device with a numeric id, a name, a location and a kind, plus a settable link to an
 * APlayerDevice.
 */
namespace SolreTec.Common.Device
{
    public interface ICustomDevice
    {
        long Id { get; }
        string Name { get; }
        string Location { get; }
        EDeviceType DeviceType { get; }

        APlayerDevice PlayerDevice { get; set; }
    }
}
