/*
 * Raises UsbDeviceAdded and UsbDeviceRemoved whenever WMI reports a Win32_USBControllerdevice
 * instance being created or deleted. The constructor starts two ManagementEventWatcher
 * subscriptions, and each routes its EventArrived callback to the matching protected On method.
 * Dispose stops and releases both watchers. Handlers receive this object as sender and null event
 * arguments, so they learn only that some USB change happened, not which device changed.
 */
using System;
using System.Management;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Misc {
    public class UsbDeviceWatcher : IDisposable {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UsbDeviceWatcher));

        public class UsbDeviceAddedEventArgs : EventArgs {
        }

        public class UsbDeviceRemovedEventArgs : EventArgs {
        }

        private bool isDisposed = false;

        private ManagementEventWatcher addWatcher; //detect insert of new store
        private ManagementEventWatcher removeWatcher; //needed to detect disconnect event

        /// <summary>
        /// A subscription that fails is only logged, so construction succeeds even without WMI
        /// access, and the matching event then never fires.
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
        /// Guarded by isDisposed, so repeated calls do nothing. When disposing is false, only the
        /// flag is set and the watchers are left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!isDisposed) {
                if (disposing) {
                    if (addWatcher != null) {
                        addWatcher.Stop();
                        addWatcher.Dispose();
                    }
                    addWatcher = null;

                    if (removeWatcher != null) {
                        removeWatcher.Stop();
                        removeWatcher.Dispose();
                    }
                    removeWatcher = null;
                }

                isDisposed = true;
            }
        }

        protected virtual void OnUsbDeviceAdded(UsbDeviceAddedEventArgs e) {
            // The delegate is copied first, so a handler removed on another thread between the
            // check and the call cannot cause a call on null.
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
                // WMI checks for new instances at this three-second interval, so an event can
                // arrive up to about that long after the device change.
                query.WithinInterval = new TimeSpan(0, 0, 3);
                query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                addWatcher = new ManagementEventWatcher(scope, query);
                addWatcher.EventArrived += new EventArrivedEventHandler(OnUsbAdded);
                addWatcher.Start();
            }
            catch (Exception ex) {
                // The watcher may already exist when Start fails. It is stopped here but stays
                // assigned, so Dispose still stops and releases it.
                Logger.WarnExt("USB device watcher could not be started.", ex);
                if (addWatcher != null) {
                    addWatcher.Stop();
                }
            }
        }

        private void AddUsbRemoveHandler() {
            try {
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;
                WqlEventQuery query = new WqlEventQuery();
                query.EventClassName = "__InstanceDeletionEvent";
                query.WithinInterval = new TimeSpan(0, 0, 3);
                query.Condition = "TargetInstance ISA 'Win32_USBControllerdevice'";
                removeWatcher = new ManagementEventWatcher(scope, query);
                removeWatcher.EventArrived += new EventArrivedEventHandler(OnUsbRemoved);
                removeWatcher.Start();
            }
            catch (Exception ex) {
                Logger.WarnExt("USB device watcher could not be started.", ex);
                if (removeWatcher != null) {
                    removeWatcher.Stop();
                }
            }
        }

        private void OnUsbAdded(object sender, EventArrivedEventArgs e) {
            // This is raised on the thread the watcher delivers events on, which is not the thread
            // that built this object.
            OnUsbDeviceAdded(null);
        }

        private void OnUsbRemoved(object sender, EventArrivedEventArgs e) {
            OnUsbDeviceRemoved(null);
        }
    }
}
