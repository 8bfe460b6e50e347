/*
 * Event arguments carrying the Type of a service, set in the constructor and read-only afterwards.
 */
using System;

namespace Lanbevel.Utils.Misc {
    public class ServiceContainerEventArgs : EventArgs {
        public ServiceContainerEventArgs(Type serviceType) {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }
    }
}
