using log4net;
using log4net.Util;
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceProcess;

namespace Lanbevel.Utils.Misc {
    public static class WindowsServicesHelper {
        public const string MSMQServiceName = "MSMQ";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(WindowsServicesHelper));

       /*
        * Waits until the specified windows service is in the specified state. Returns true if or when the service
        * is in the specified state, false if it is not in that state after the time out or the status is invalid,
        * and null if the service cannot be found.
        */
        public static bool? WaitForWindowsServiceState(string serviceName, ServiceControllerStatus status, TimeSpan timeOut) {
            // Undefined enum values are rejected here, so WaitForStatus can't throw
            // InvalidEnumArgumentException.
            if(!Enum.IsDefined(typeof(ServiceControllerStatus), status)) {
                Logger.ErrorFormat("Invalid status value {0}.", status);
                return false;
            }

            // Matches the service name ignoring case, as Windows service names are case-insensitive.
            ServiceController sc = ServiceController.GetServices().FirstOrDefault(x => string.Equals(x.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            Logger.DebugFormatExt("Service {0} {1}found.", serviceName, sc != null ? string.Empty : "not ");

            if (sc != null) {
                try {
                    // On a timeout the exception is swallowed and the status is checked anyway.
                    sc.WaitForStatus(status, timeOut);
                } catch (InvalidEnumArgumentException) {
                    // should never get this because we check the status param above
                } catch (System.ServiceProcess.TimeoutException) {
                }

                Logger.DebugFormatExt("Service {0} current status: {1}; expected status: {2}", serviceName, sc.Status, status);
                return sc.Status == status;
            }

            return null;
        }
    }
}
