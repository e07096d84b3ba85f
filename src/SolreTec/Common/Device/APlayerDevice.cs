namespace SolreTec.Common.Device
{
    /// <summary>
    /// A player seat and the device that drives it; PlayerIndex counts from 1.
    /// </summary>
    public abstract class APlayerDevice
    {
        public int PlayerIndex { get; set; }
        public long DeviceId { get; set; }
        public bool IsConnected { get; set; }
    }
}
