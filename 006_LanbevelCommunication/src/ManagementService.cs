using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceModel;
using Lanbevel.Communication.Configuration;
using Lanbevel.ComAdapter.Management.Contract;
using Lanbevel.Utils.Log;
using Lanbevel.ManagedService;
using log4net;
using log4net.Util;
using PropertyInfo = Lanbevel.ComAdapter.Management.Contract.PropertyInfo;

namespace Lanbevel.Communication
{
    /// <summary>
    /// One instance per client session. Reentrant lets event callbacks to the client go out while a
    /// call is in progress.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    internal class ManagementService : IManagement, IBaseService
    {
		#region Vars & Props
	    private static readonly ILog Logger = LogManager.GetLogger(typeof(ManagementService));

        #region AvailableComPorts

        /// <summary>
        /// Gets the available com ports.
        /// </summary>
        /// <value>The available com ports.</value>
        public List<string> AvailableComPorts
        {
            get { return System.IO.Ports.SerialPort.GetPortNames().ToList(); }
        }

        #endregion

        #region AvailableIpAddresses

        /// <summary>
        /// Gets the available ip addresses.
        /// </summary>
        /// <value>The available ip addresses.</value>
        public List<string> AvailableIpAddresses
        {
            // Same selection as ConfigurationService.GetAvailableIPAddresses: interfaces that are
            // Up, IPv4 unicast addresses only.
            get { return NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni.OperationalStatus == OperationalStatus.Up).SelectMany(ui => ui.GetIPProperties().UnicastAddresses).Where(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork).Select(ua => ua.Address.ToString()).ToList(); }
        }

        #endregion

        #region IManagementCallback

        /// <summary>
        /// Gets or sets the callback.
        /// </summary>
        /// <value>The callback.</value>
        private IManagementCallback Callback { get; set; }

        #endregion

        #region Channel

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        /// <value>The channel.</value>
        private IContextChannel Channel { get; set; }

        #endregion

        #region ManagementObjectId

        /// <summary>
        /// Gets the management object id.
        /// </summary>
        /// <value>The management object id.</value>
        public int ManagementObjectId
        {
            get
            {
                // The Oid of the server management object held by the singleton.
                return Management.ServerManagement.Oid;
            }
        }

        #endregion

        #region Management

        /// <summary>
        /// Gets the management.
        /// </summary>
        /// <value>The management.</value>
        private ManagementSingleton Management
        {
            get { return ManagementSingleton.Instance; }
        }

        #endregion

        #region StatusProperties

        /// <summary>
        /// Gets the status properties.
        /// </summary>
        /// <value>The status properties.</value>
        public List<PropertyInfo> StatusProperties
        {
            get
            {
                List<PropertyInfo> statusPropertyList = new List<PropertyInfo>();
                // Loads every BasePersistentConfigurationObject with no criteria or sorting,
                // excluding deleted objects and without forcing a reload. This runs on every read,
                // so the cost grows with the number of objects.
                var classInfo = Management.ManagementXpoSession.GetClassInfo<Utils.Data.Xpo.BasePersistentConfigurationObject>();
                foreach (var item in Management.ManagementXpoSession.GetObjects(classInfo, null, null, Int32.MaxValue, false, false)
                    .OfType<Utils.Data.Xpo.BasePersistentConfigurationObject>())
                {
                    // One entry per state property of each object. The value is read through
                    // GetMemberValue at the moment of the call.
                    foreach (var property in item.StateProperties)
                    {
                        statusPropertyList.Add(new PropertyInfo
                        {
                            AssemblyQualifiedTypeName = item.GetType().AssemblyQualifiedName,
                            Oid = item.Oid,
                            PropertyName = property.Name,
                            Value = item.GetMemberValue(property.Name)
                        });
                    }
                }
                return statusPropertyList;
            }
        }

        #endregion
	    #endregion

		#region Functions
        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Must pair with Open; otherwise the singleton keeps this instance alive through its
            // handlers.
            Management.PropertyChanged -= ManagementPropertyChanged;
            Management.CollectionChanged -= ManagementCollectionChanged;
        }

        /// <summary>
        /// Gets the auto create option.
        /// </summary>
        public DevExpress.Xpo.DB.AutoCreateOption GetAutoCreateOption()
        {
            // DataStore failures are logged and rethrown, so they appear both in the server log
            // and at the client.
            try
            {
                return Management.DataStore.AutoCreateOption;
            }
            catch(Exception ex)
            {
                Logger.Error("GetAutoCreateOption failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a free com port.
        /// </summary>
        public string GetFreeComPort()
        {
            return SerialElement.GetFreeComPort();
        }
        
        /// <summary>
        /// Logs to the reporter.
        /// </summary>
        /// <param name="message">The log message.</param>
        public void LogToReporter(ILogMessage message)
        {
            Log.Write(message);
        }

        /// <summary>
        /// Modifies the given data on the database.
        /// </summary>
        /// <param name="dmlStatements">The statements.</param>
        public DevExpress.Xpo.DB.ModificationResult ModifyData(params DevExpress.Xpo.DB.ModificationStatement[] dmlStatements)
        {
            try
            {
                return Management.DataStore.ModifyData(dmlStatements);
            }
            catch(Exception ex)
            {
                Logger.Error("ModifyData failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            // Callback and Channel are set before subscribing, so the handlers never see them
            // unset. Must run inside a WCF operation.
            this.Callback = OperationContext.Current.GetCallbackChannel<IManagementCallback>();
            this.Channel = OperationContext.Current.Channel;

            Management.PropertyChanged += ManagementPropertyChanged;
            Management.CollectionChanged += ManagementCollectionChanged;
        }

        /// <summary>
        /// Rereads all values from storage.
        /// </summary>
        public void Reload()
        {
            
        }

        /// <summary>
        /// Saves the configuration of the Com Adapter.
        /// </summary>
        public void SaveConfiguration()
        {
            try
            {
                Management.SaveConfiguration();
            }
            catch (Exception ex)
            {
                Logger.Error("ManagementService.SaveConfiguration failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Selects the given data from the database.
        /// </summary>
        /// <param name="selects">The select statements.</param>
        public DevExpress.Xpo.DB.SelectedData SelectData(params DevExpress.Xpo.DB.SelectStatement[] selects)
        {
            try
            {
                return Management.DataStore.SelectData(selects);
            }
            catch (Exception ex)
            {
                Logger.Error("SelectData failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// Ensures the given tables exist on the database.
        /// </summary>
        /// <param name="dontCreateIfFirstTableNotExist">if set to <c>true</c> the database is only created when the first default configured table does not exist.</param>
        /// <param name="tables">The tables.</param>
        public DevExpress.Xpo.DB.UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DevExpress.Xpo.DB.DBTable[] tables)
        {
            try
            {
                return Management.DataStore.UpdateSchema(dontCreateIfFirstTableNotExist, tables);
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateSchema failed.", ex);
                throw;
            }
        }

		#endregion

		#region Event Handlers
        /// <summary>
        /// Handles the CollectionChanged event of the Management control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanbevel.Communication.CollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ManagementCollectionChanged(object sender, CollectionChangedEventArgs e)
        {
            try
            {
                // Forwards only while the channel is Opened. Exceptions are logged and not
                // rethrown, so a failing client does not stop the singleton's event.
                if (this.Channel.State == CommunicationState.Opened)
                {
                    Callback.CollectionChanged(e.CollectionChangedInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Callback.CollectionChanged failed.", ex);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Management control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanbevel.Communication.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ManagementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // A CommunicationException is logged as a warning with its message only; other
                // exceptions are logged as errors with full details.
                if (this.Channel.State == CommunicationState.Opened)
                {
                    Callback.PropertyChanged(e.PropertyChangedInfo);
                }
            }
            catch (CommunicationException ex)
            {
                Logger.WarnFormatExt("Callback.PropertyChanged failed: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("Callback.PropertyChanged failed.", ex);
            }
        }
		#endregion
    }
}
