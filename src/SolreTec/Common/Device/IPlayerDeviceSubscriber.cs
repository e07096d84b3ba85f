/*
 * Declares a single callback that receives an APlayerDevice.
 */
namespace SolreTec.Common.Device
{
    public interface IPlayerDeviceSubscriber
    {
        void PlayerDeviceUpdate(APlayerDevice device);
    }
}
