/*
 * Decides whether a device type counts as DSP; Subscriber.IsDsp depends on this list alone.
 */
namespace Lanbevel.Common.Cct
{
    internal class Helper
    {
        public static bool IsDsp(DeviceType deviceId)
        {
            switch (deviceId)
            {
                // Each listed type falls through to the single true return.
                case DeviceType.EE311:
                case DeviceType.ET311_312:
                case DeviceType.EE342:
                case DeviceType.EE311xx:
                case DeviceType.ET808:
                case DeviceType.ET861:
                case DeviceType.ET862:
                case DeviceType.ET808xx:
                case DeviceType.EE811:
                case DeviceType.EE811xx:
                case DeviceType.EE880:
                case DeviceType.ET808CP:
                case DeviceType.SISDongle:
                case DeviceType.EE380:
                case DeviceType.EE8000:
                case DeviceType.ET908:
                case DeviceType.ET901:
                case DeviceType.EF963:
                case DeviceType.ET962A:
                    return true;
            }

            // Any other value, including a number not defined in DeviceType, gives false.
            return false;
        }
    }
}
