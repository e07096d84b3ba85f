/*
 * Plain data for one device. PlayerDevice stays null until a seat is assigned to it.
 */
namespace SolreTec.Common.Device
{
    public class CustomDevice : ICustomDevice
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public EDeviceType DeviceType { get; set; }
        public APlayerDevice PlayerDevice { get; set; }
    }
}
