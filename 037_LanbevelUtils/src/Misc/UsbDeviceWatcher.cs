using System;
using System.Management;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Misc {
    /// <summary>
    /// Raises events when a USB controller device instance is created or deleted. WMI polls every 3
    /// seconds, so events can arrive late.
    /// </summary>
    public class UsbDeviceWatcher : IDisposable {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UsbDeviceWatcher));

        public class UsbDeviceAddedEventArgs : EventArgs {
        }

        public class UsbDeviceRemovedEventArgs : EventArgs {
        }

        private bool isDisposed = false;

        private ManagementEventWatcher watcher1; //detect insert of new store
        private ManagementEventWatcher watcher2; //needed to detect disconnect event

        /// <summary>
        /// If a watcher fails to start, the error is logged and the constructor still returns
        /// normally. That event is then never raised.
        /// </summary>
        public UsbDeviceWatcher() {
            AddUsbAddHandler();
            AddUsbRemoveHandler();
        }

        public event EventHandler<UsbDeviceAddedEventArgs> UsbDeviceAdded;
        public event EventHandler<UsbDeviceRemovedEventArgs> UsbDeviceRemoved;

        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// Safe to call more than once; only the first call stops and releases the watchers.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!isDisposed) {
                if (disposing) {
                    if (watcher1 != null) {
                        watcher1.Stop();
                        watcher1.Dispose();
                    }
                    watcher1 = null;

                    if (watcher2 != null) {
                        watcher2.Stop();
                        watcher2.Dispose();
                    }
                    watcher2 = null;
                }

                isDisposed = true;
            }
        }

        /// <summary>
        /// Handlers are called on the WMI event thread, not on the thread that created the watcher.
        /// </summary>
        protected virtual void OnUsbDeviceAdded(UsbDeviceAddedEventArgs e) {
            var handler = UsbDeviceAdded;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnUsbDeviceRemoved(UsbDeviceRemovedEventArgs e) {
            var handler = UsbDeviceRemoved;
            if (handler != null) handler(this, e);
        }

        private void AddUsbAddHandler() {
            try {
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;
                WqlEventQuery query = new WqlEventQuery();
                query.EventClassName = "__InstanceCreationEvent";
                query.WithinInterval = new TimeSpan(0, 0, 3);
                query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                watcher1 = new ManagementEventWatcher(scope, query);
                watcher1.EventArrived += new EventArrivedEventHandler(OnUsbAdded);
                watcher1.Start();
            }
            catch (Exception ex) {
                Logger.WarnExt("USB device watcher could not be started.", ex);
                if (watcher1 != null) {
                    watcher1.Stop();
                }
            }
        }

        private void AddUsbRemoveHandler() {
            try {
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;
                WqlEventQuery query2 = new WqlEventQuery();
                query2.EventClassName = "__InstanceDeletionEvent";
                query2.WithinInterval = new TimeSpan(0, 0, 3);
                query2.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                watcher2 = new ManagementEventWatcher(scope, query2);
                watcher2.EventArrived += new EventArrivedEventHandler(OnUsbRemoved);
                watcher2.Start();
            }
            catch (Exception ex) {
                Logger.WarnExt("USB device watcher could not be started.", ex);
                if (watcher2 != null) {
                    watcher2.Stop();
                }
            }
        }

        private void OnUsbAdded(object sender, EventArrivedEventArgs e) {
            // Event data is always null, so handlers get no device details.
            OnUsbDeviceAdded(null);
        }

        private void OnUsbRemoved(object sender, EventArrivedEventArgs e) {
            OnUsbDeviceRemoved(null);
        }
    }
}
