namespace SolreTec.Common.Device
{
    /// <summary>
    /// One button change of one device, as a device module reports it.
    /// </summary>
    public class DeviceInputEvent
    {
        public ECustomInputCode CustomInputCode { get; set; }
        public long DeviceId { get; set; }
        public EButtonMode Mode { get; set; }
    }
}
