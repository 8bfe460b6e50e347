/*
 * Sets up a COM-visible communication component and then serves as a thin accessor layer over
 * shared data. InitCommunication(applicationSubPath, versionCCT) derives the version, loads the
 * settings and configures logging on the calling thread, then starts a connect thread, a warm-up
 * form thread and an Init thread. Init builds the message layer, wires every worker object to it
 * and to this instance, creates the proxy helper, loads two XML definition files and finally
 * signals the initialized event, whether or not it succeeded. Public properties block in
 * IsInitialized, pumping Windows messages, until that signal arrives. A connect is handed to the
 * connect thread through AutoResetEvents and awaited with a polling loop, with a waiting dialog
 * and error messages around it. The rest of the class reads and writes the JSON-backed SIS data
 * held by ManageJsonData.Instance, and creates, extends and extracts .cctx zip archives through
 * SharpCompress.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Net;

using log4net;

using Lanbevel.MultiLanguage;
using Lanbevel.Communication;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Logic;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Common.DataTypes;

using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Licensing;
using Lanbevel.Utils.UI;
using Lanbevel.Utils.UI.Forms;

using System.IO;

using SharpCompress.Archives;
using SharpCompress.Writers;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Exposes the class to COM under a fixed GUID, with ICommunicationCCTEvents describing its
    /// outgoing events. Registered COM clients find the class by that GUID, so the value has to
    /// stay the same for them to keep working.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("443799A2-AC40-48e6-A231-771298146A74")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(ICommunicationCCTEvents))]
    public class CommunicationCCT : ICommunicationCCT,
        IConnect, ISettingsCCT, Lanbevel.Communication.ProxyCCT.IProxyCCT
    {
        /// <summary>
        /// Shared log4net logger named "Communication". Its appenders come from the configuration
        /// that InitCommunication(string, string) loads and then adjusts, so how messages logged
        /// before that call are handled depends on whatever log4net configuration is active at that
        /// time.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger( "Communication" );

        private const string TCP_ADAPTER = "TCP connection";
        private const string SERIAL_ADAPTER = "Serial connection";
        private const string V24_PROTOCOL = "V24 Protocol";

        /// <summary>
        /// Created the first time MHFDonglePresent is read, with its periodic check switched on,
        /// and reused on every later read.
        /// </summary>
        DongleIO dongle = null;

        /// <summary>
        /// Message layer shared by every worker object. InitCommunication() creates it on the Init
        /// thread, so it is null until Init has run. ConfigClient is read from it, the connect
        /// thread drives it, and Dispose(bool) disposes it.
        /// </summary>
        Lanbevel.Communication.MessageLayer.IMessageLayerEx communication = null;
        /// <summary>
        /// Signalled by Init when it ends, on success and on failure alike. IsInitialized and
        /// Dispose(bool) wait on it. It is only created in InitCommunication(string, string).
        /// </summary>
        System.Threading.ManualResetEvent initialized;
        /// <summary>
        /// Persisted connection settings: the active connection name, the exclusive flag, the
        /// network interface and the SFTP settings. Loaded in InitCommunication(string, string),
        /// reloaded by ConfigComAdapter, saved after connection changes and again in the finalizer.
        /// </summary>
        ComCCTSettings settings;
        /// <summary>
        /// Worker objects filled in by InitWorkerObjects. Each is held through its Details
        /// interface, so it can be wired to the message layer and to this instance, and is handed
        /// out through a narrower public interface by the matching property. Any of them is null
        /// when WorkerObjects could not supply an instance.
        /// </summary>
        IISInitializeDetails isInit;
        IISPasswordDetails isPassword;
        IISReceiveDetails isReceive;
        IISRestartDetails isRestart;
        IISSendDetails isSend;
        IISFirmwareDLDetails isFirmwareDL;
        IISLicenseAdminDetails isLicenseAdmin;
        IISWanDetails isWan;
        /// <summary>
        /// Created together with this object rather than in Init, so GetLegacyLangItem works before
        /// initialization has finished.
        /// </summary>
        Lanbevel.Communication.LegacyTranslation.ILegacyTranslation legacyTranslation = new LegacyTranslation.LegacyTranslation();
        ISisAssignmentDetails sisAssignment;
        IISPreAudioClientDetails audioClient;
        ICellSensingDetails isCellSensing;
        IStationTestDetails isStationTest;
        IControlDeskInitDetails controlDeskInit;
        IHandsetInitDetails handsetInit;
        IAudioConfigDetails audioConfig;
        IMonitorFunctionDetails monitorFunction;
        IDSPEqualizerDetails dspEqualizer;
        IQuickConnectDetails quickConnectDetails;
        IUserManagementDetails userManagementDetails;
        /// <summary>
        /// Every worker in creation order, including null entries for workers that failed to load.
        /// GetTypeOfInterface searches it, and Dispose(bool) clears it.
        /// </summary>
        List<Object> communicationInterfaces;
        ISimpleMessagesDetails simpleMessages;
        /// <summary>
        /// Handshake with ConnectThread. StartConnect sets connectStart to wake the thread, and the
        /// thread answers with connectedEvent on success or disconnectedEvent on any error. All
        /// three are auto-reset, so each signal releases exactly one wait and is consumed by it.
        /// </summary>
        AutoResetEvent connectStart = new AutoResetEvent(false);
        AutoResetEvent connectedEvent = new AutoResetEvent(false);
        AutoResetEvent disconnectedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Runs ConnectThread for the whole life of the object. It mostly sits blocked on
        /// connectStart and is aborted in Dispose(bool).
        /// </summary>
        Thread connectThread;
        /// <summary>
        /// Outcome of the last connect attempt. ConnectThread writes it before signalling, and the
        /// caller's thread reads it after StartConnect has returned.
        /// CheckPossibilityOfOfflineDownload may rewrite it before DoWorkOnConnectingFailed reads
        /// it.
        /// </summary>
        ConnectError connectError;
        /// <summary>
        /// Starts signalled. Connect resets it while an attempt runs, and DoFinalizationWork sets
        /// it again. A second Connect that arrives in between, from another thread or re-entered on
        /// the same thread through DoEvents, returns the current IsConnected instead of starting
        /// another attempt.
        /// </summary>
        ManualResetEvent isNotConnecting = new ManualResetEvent(true);
        /// <summary>
        /// Re-entry guard for Disconnect(bool): a nested call made while one is running returns at
        /// once.
        /// </summary>
        bool disconnecting = false;
        /// <summary>
        /// Set at the end of Dispose(bool), so a second call skips the teardown.
        /// </summary>
        bool disposed;
        /// <summary>
        /// True only after Init has completed every step. IsRunning reads it without waiting;
        /// IsInitialized reads it after waiting.
        /// </summary>
        bool isInitialized = false;

        /// <summary>
        /// ConfigClient of the message layer, taken in Init. It is null before that, and the
        /// quick-connect and connection-selection methods check for that.
        /// </summary>
        ComAdapterConfigClient _configClient;
        /// <summary>
        /// Whether the running Connect shows its waiting dialog. IsInitialized also reads it to
        /// decide whether to show a wheel dialog while it waits for Init.
        /// </summary>
        bool _doShowWaitingDialog;
        /// <summary>
        /// The single waiting dialog that is currently open, if any. The proxy check, the
        /// IsInitialized wait and Connect all use this one field, and CloseWaitingDialog clears it.
        /// A new dialog assigned here replaces the reference to any earlier one.
        /// </summary>
        WaitingDialog waitingDialog;
        /// <summary>
        /// The most recently started proxy-check thread. Each new check overwrites the reference
        /// without waiting for the previous thread.
        /// </summary>
        Thread _threadProxyConnectivity;

        /// <summary>
        /// Turns on DevExpress form skins and registers the assembly that holds the custom skin
        /// before any form is created. Everything else is initialized later, by
        /// InitCommunication(string, string).
        /// </summary>
        public CommunicationCCT()
        {
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
            communicationInterfaces = new List<Object>();
        }

        /// <summary>
        /// Raised with the result of a proxy check started without an explicit callback. The
        /// handler runs on whatever thread the proxy check reports on, not necessarily the UI
        /// thread.
        /// </summary>
        public event ProxyConnectionCheckedHandler ProxyConnectionChecked;

        /// <summary>
        /// False until Init has created the proxy helper; after that the proxy helper decides.
        /// </summary>
        public bool ProxyIsEnabled()
        {
            return proxy != null && proxy.ProxyIsEnabled();
        }

        /// <summary>
        /// Returns the proxy helper's WebProxy, or null while the helper does not exist. That is
        /// the case before Init reaches the proxy step, or when Init failed before it.
        /// </summary>
        public WebProxy GetProxyCCT()
        {
            if (proxy != null)
                return proxy.GetProxyCCT();

            return null;
        }

        /// <summary>
        /// Proxy helper created in Init from the major and minor parts of CCTVersion; null until
        /// then.
        /// </summary>
        private Lanbevel.Communication.ProxyCCT.Proxy proxy = null;

        /// <summary>
        /// Thread body for the normal proxy check. While the proxy helper is null it does nothing,
        /// so the callback is never invoked and a dialog opened by ProxyCheckConnectivity stays
        /// open.
        /// </summary>
        private void ProxyConnectivityThread(Lanbevel.Communication.ProxyCCT.ConnectionCheckedHandler callback)
        {
            if (proxy != null)
                proxy.ProxyCheckConnectivity(callback);
        }

        /// <summary>
        /// Thread body for the fall-back proxy check. As in ProxyConnectivityThread, a null proxy
        /// helper means no check and no callback.
        /// </summary>
        private void ProxyConnectivityFallBackThread(Lanbevel.Communication.ProxyCCT.ConnectionCheckedHandler callback)
        {
            if (proxy != null)
                proxy.ProxyCheckConnectivityFallBackMode(callback);
        }

        /// <summary>
        /// Runs the normal proxy check on a new thread without a dialog and reports through the
        /// ProxyConnectionChecked event.
        /// </summary>
        public void ProxyCheckConnectivityWithoutWaitingDialog()
        {
            ProxyCheckConnectivityWithoutWaitingDialog(ProxyConnectionCheckedCallback);
        }

        /// <summary>
        /// Starts the check on a new foreground thread and returns immediately. The result goes
        /// only to the given callback.
        /// </summary>
        public void ProxyCheckConnectivityWithoutWaitingDialog(Lanbevel.Communication.ProxyCCT.ConnectionCheckedHandler callback)
        {
            _threadProxyConnectivity = new Thread(delegate()
            {
                ProxyConnectivityThread(callback);
            });
            _threadProxyConnectivity.Start();
        }

        /// <summary>
        /// Shows a marquee waiting dialog and runs the check. The result arrives through
        /// ProxyConnectionCheckedCallback, which closes the dialog.
        /// </summary>
        public void ProxyCheckConnectivity()
        {
            ProxyCheckConnectivity(ProxyConnectionCheckedCallback);
        }

        /// <summary>
        /// Call this on a UI thread, because the dialog is created and shown on the calling thread;
        /// only the check runs on the new thread. The dialog is closed only through
        /// ProxyConnectionCheckedCallback, so with a different callback the dialog remains open
        /// until something else closes it.
        /// </summary>
        public void ProxyCheckConnectivity(Lanbevel.Communication.ProxyCCT.ConnectionCheckedHandler callback)
        {
            waitingDialog = new WaitingDialog(WaitingMode.Marquee);
            waitingDialog.FormBorderStyle = FormBorderStyle.FixedSingle;
            waitingDialog.Show();

            _threadProxyConnectivity = new Thread(delegate()
            {
                ProxyConnectivityThread(callback);
            });
            _threadProxyConnectivity.Start();
        }

        /// <summary>
        /// Default callback for proxy checks started without one. It runs on the thread the proxy
        /// check reports on, which is why the dialog close below goes through CloseWaitingDialog.
        /// </summary>
        private void ProxyConnectionCheckedCallback(bool succeeded)
        {
            if (ProxyConnectionChecked != null)
            {
                // The dialog is closed only when a handler is attached. Without subscribers it
                // stays open. It is closed before the handler hears the result: a host that opens a
                // modal dialog once it knows disables the waiting dialog, and Mono does not close a
                // disabled form.
                CloseWaitingDialog();
                ProxyConnectionChecked(this, succeeded);
            }
        }

        /// <summary>
        /// Closes the shared waiting dialog and forgets it, from any thread. Off the dialog's UI
        /// thread it marshals the close through Invoke, which blocks until that thread has run it.
        /// Nothing happens when no dialog is open.
        /// </summary>
        private void CloseWaitingDialog()
        {
            if (waitingDialog == null)
                return;

            if (waitingDialog.InvokeRequired)
            {
                // The field is cleared inside the marshalled call, on the same thread that closes
                // the form, so no other caller sees a closed dialog that is still referenced.
                waitingDialog.Invoke(new MethodInvoker(() =>
                {
                    waitingDialog.Close();
                    waitingDialog = null;
                }));
            }
            else
            {
                waitingDialog.Close();
                waitingDialog = null;
            }
        }

        /// <summary>
        /// Fall-back variant of the check with no dialog, reporting through ProxyConnectionChecked.
        /// </summary>
        public void ProxyCheckConnectivityFallBackMode()
        {
            ProxyCheckConnectivityFallBackMode(ProxyConnectionCheckedCallback);
        }

        /// <summary>
        /// Same threading as ProxyCheckConnectivityWithoutWaitingDialog, but calls the proxy
        /// helper's fall-back check.
        /// </summary>
        public void ProxyCheckConnectivityFallBackMode(Lanbevel.Communication.ProxyCCT.ConnectionCheckedHandler callback)
        {
            _threadProxyConnectivity = new Thread(delegate()
            {
                ProxyConnectivityFallBackThread(callback);
            });
            _threadProxyConnectivity.Start();
        }

        /// <summary>
        /// Finalizer. It saves the settings with true as the second argument (the other call sites
        /// pass false) and swallows any save error, so the teardown below still runs.
        /// </summary>
        ~CommunicationCCT()
        {
            try
            {
                if (settings != null)
                {
                    ComCCTSettings.Save(settings, true);
                }
            }
            catch (Exception)
            {
            }
            // Runs the same teardown as Dispose(), including its wait on the initialized event.
            Dispose(true);
        }

        /// <summary>
        /// Shows an XtraFormDXFastLoad on its own thread, started from InitCommunication(string,
        /// string) alongside the Init thread. An exception is logged and has no effect on
        /// initialization.
        /// </summary>
        private void DXFastLoad()
        {
            try
            {
                XtraFormDXFastLoad dxFastLoad = new XtraFormDXFastLoad();
                dxFastLoad.Show();
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in CommunicationCCT.DXFastLoad.", ex);
            }
        }

        /// <summary>
        /// Thread body started by InitCommunication(string, string), and the order of its steps
        /// matters. The message layer must exist before InitWorkerObjects wires it into each
        /// worker. Its ConfigClient is read only after that, and the proxy and the definition files
        /// come last. Any exception leaves isInitialized false, and from then on every worker
        /// property returns null.
        /// </summary>
        private void Init()
        {
            try
            {
                InitCommunication();
                InitWorkerObjects();

                _configClient = communication.ConfigClient;

                // The proxy helper receives the major and minor parts of CCTVersion.
                // InitCommunication(string, string) set CCTVersion before starting this thread.
                proxy = new Lanbevel.Communication.ProxyCCT.Proxy(CCTVersion.Major, CCTVersion.Minor);

                // Each definition file is first looked for relative to the working directory and
                // then next to this assembly, so loading also works when the host process starts
                // in another folder.
                var assemblyPath = Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(this.GetType()).Location);
                var exStationTypesFile = GetExistingFile("CfgExStationTypes.xml", assemblyPath);
                var nvVersionsDefinitionFile = GetExistingFile("CfgNVObjectVersions.xml", assemblyPath);

                // Both definitions are loaded after the workers exist but before isInitialized is
                // set. An exception from either load leaves the component uninitialized.
                Lanbevel.Communication.Common.Cct.ExStationTypes.Load(exStationTypesFile);
                Lanbevel.Communication.Common.Cct.NVObjectVersions.Load(nvVersionsDefinitionFile);

                isInitialized = true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in CommunicationCCT.Init.", ex);
            }
            // Signalled on success and failure alike, so IsInitialized and Dispose(bool) never
            // wait forever on a failed Init.
            initialized.Set();
        }

        /// <summary>
        /// Tries to resolve the given file against the given directory.
        /// Provides the untouched file itself in case neither the given directory nor the current working directory will contain an appropriate file.
        /// </summary>
        /// <param name="fileName">A relative or absolute path to the file.</param>
        /// <param name="alternateDirectory">The directory to be checked for a relative file. Will be ignored if the file is an absolute file path.</param>
        /// <returns>The file as it would get accessible to the CurrentWorkingDirectory or as it was provided.</returns>
        private string GetExistingFile(string fileName, string alternateDirectory)
        {
            // Example: "CfgNVObjectVersions.xml" is absent from the working directory but present
            // in directory D, so the result is D combined with the name. If the file is in neither
            // place, the bare name comes back and the caller receives a path that does not exist.
            // An empty alternate directory means the name is returned exactly as given.
            if (File.Exists(fileName) || String.IsNullOrEmpty(alternateDirectory))
                return fileName;
            else
            {
                // Path.Combine returns fileName unchanged when it is rooted, so an absolute path
                // that does not exist ends up returned as it was passed in.
                var nativeFile = Path.Combine(alternateDirectory, fileName);
                if (File.Exists(nativeFile))
                    return nativeFile;
                else
                    return fileName;
            }
        }

        /// <summary>
        /// Blocking gate used by many public members. After a successful Init it returns at once.
        /// Otherwise it waits on the initialized event in 10 ms slices and calls
        /// Application.DoEvents between slices so the UI keeps painting, then reports whether Init
        /// succeeded. Because it pumps messages, other event handlers, including further calls into
        /// this class, can run while a caller is inside this getter.
        /// </summary>
        private bool IsInitialized
        {
            get
            {
                if (isInitialized)
                    return true;

                // show waiting dialog
                if (_doShowWaitingDialog)
                {
                    waitingDialog = new WaitingDialog(WaitingMode.LittleWheel);
                    waitingDialog.OnCancelWaitingDialog += OnCancelWaitingDialogEventHandler;
                    waitingDialog.Show();
                }
                Cursor.Current = Cursors.WaitCursor;

                Application.DoEvents();
                while (true)
                {
                    // WaitOne(10, false) returns true once Init has set the event. The second
                    // argument is the exit-context flag of the older WaitOne overload.
                    if (initialized.WaitOne( 10, false ))
                        break;
                    Application.DoEvents();
                } // while

                // close waiting dialog
                if (_doShowWaitingDialog && waitingDialog != null)
                {
                    waitingDialog.Close();

                    waitingDialog.OnCancelWaitingDialog -= OnCancelWaitingDialogEventHandler;
                    waitingDialog = null;
                }
                Cursor.Current = Cursors.Default;

                // Reports a failed Init as false rather than throwing; callers treat that as not
                // initialized.
                return isInitialized;
            }
        }

        /// <summary>
        /// Write-only. The value is ignored until Init has succeeded. An unknown culture name makes
        /// the CultureInfo constructor throw into the caller.
        /// </summary>
        public string CultureName
        {
            set
            {
                if (IsInitialized)
                    MultiLang.Culture = new System.Globalization.CultureInfo( value );
            }
        }

        /// <summary>
        /// Non-blocking read of the flag that IsInitialized waits for. It is false both while Init
        /// is still running and after Init failed.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return isInitialized;
            }
        }

        /// <summary>
        /// This and the following worker properties share one pattern: wait through IsInitialized,
        /// then return the worker, or null when Init failed. The worker itself can also be null
        /// when WorkerObjects did not supply it, and that case is only logged during Init.
        /// </summary>
        public IISInitialize ISInitialize
        {
            get
            {
                IISInitialize ISInit = null;
                if (IsInitialized)
                    ISInit = isInit;
                return ISInit;
            }
        }

        /// <summary>
        /// Returns the send worker. InitWorkerObjects also gave it the restart worker, the message
        /// layer and this object as IConnect and ISettingsCCT.
        /// </summary>
        public IISSend IsSend
        {
            get
            {
                IISSend isCommandSerializer = null;
                if (IsInitialized)
                    isCommandSerializer = isSend;
                return isCommandSerializer;
            }
        }

        /// <summary>
        /// Returns the receive worker, which was wired with this object as both IConnect and
        /// ISettingsCCT.
        /// </summary>
        public IISReceive ISReceive
        {
            get
            {
                IISReceive isString = null;
                if (IsInitialized)
                    isString = isReceive;
                return isString;
            }
        }

        /// <summary>
        /// Unlike the other worker properties, this one does not wait for Init. Before
        /// InitWorkerObjects has run, or when loading failed, it logs a warning and returns null.
        /// </summary>
        public IUserManagement UserManagement
        {
            get
            {
                IUserManagement userManagement = userManagementDetails;
                if (userManagement == null)
                    Logger.Warn("\"userManagement\" is null!!!");
                return userManagement;
            }
        }

        /// <summary>
        /// Returns the restart worker. The same instance was handed to the send, firmware and
        /// license workers.
        /// </summary>
        public IISRestart ISRestart
        {
            get
            {
                IISRestart rst = null;
                if (IsInitialized)
                    rst = isRestart;
                return rst;
            }
        }

        /// <summary>
        /// Returns the password worker, wired with this object as IConnect and ISettingsCCT.
        /// </summary>
        public IISPassword ISPassword
        {
            get
            {
                IISPassword pswd = null;
                if (IsInitialized)
                    pswd = isPassword;
                return pswd;
            }
        }

        /// <summary>
        /// Returns the firmware-download worker, which also received the shared restart worker.
        /// </summary>
        public IISFirmwareDL ISFirmwareDL
        {
            get
            {
                IISFirmwareDL dl = null;
                if (IsInitialized)
                    dl = isFirmwareDL;
                return dl;
            }
        }
                
        /// <summary>
        /// Returns the cell-sensing worker once Init has finished.
        /// </summary>
        public ICellSensing CellSensing
        {
            get
            {
                ICellSensing cs = null;
                if (IsInitialized)
                    cs = isCellSensing;
                return cs;
            }
        }

        /// <summary>
        /// Returns the station-test worker, wired with this object as IConnect and ISettingsCCT.
        /// </summary>
        public IStationTest StationTest
        {
            get
            {
                IStationTest st = null;
                if (IsInitialized)
                    st = isStationTest;
                return st;
            }
        }

        /// <summary>
        /// Returns the license worker. It also holds this object as IProxyCCT, so proxy questions
        /// it asks end up in ProxyIsEnabled and GetProxyCCT.
        /// </summary>
        public IISLicenseAdmin ISLicenseAdmin
        {
            get
            {
                IISLicenseAdmin la = null;
                if (IsInitialized)
                    la = isLicenseAdmin;
                return la;
            }
        }

        /// <summary>
        /// Returns the WAN worker, which received only the message layer and IConnect.
        /// </summary>
        public IISWan ISWan
        {
            get
            {
                IISWan w = null;
                if (IsInitialized)
                    w = isWan;
                return w;
            }
        }

        /// <summary>
        /// Returns the SIS assignment worker once Init has finished.
        /// </summary>
        public ISisAssignment SisAssignment
        {
            get
            {
                ISisAssignment sa = null;
                if (IsInitialized)
                    sa = sisAssignment;
                return sa;
            }
        }

        /// <summary>
        /// Written with early returns instead of a local, but it behaves like the other worker
        /// properties.
        /// </summary>
        public IISPreAudioClient AudioClient
        {
            get
            {
                if (IsInitialized)
                    return audioClient;
                return null;
            }
        }

        /// <summary>
        /// Returns the control desk worker once Init has finished.
        /// </summary>
        public IControlDeskInit ControlDeskInit
        {
            get
            {
                IControlDeskInit cdi = null;
                if (IsInitialized)
                    cdi = controlDeskInit;
                return cdi;
            }
        }

        /// <summary>
        /// The local variable shadows the field, which is why the field is read as
        /// this.handsetInit.
        /// </summary>
        public IHandsetInit HandsetInit
        {
            get
            {
                IHandsetInit handsetInit = null;
                if (IsInitialized)
                    handsetInit = this.handsetInit;
                return handsetInit;
            }
        }

        /// <summary>
        /// Returns the quick-connect worker. Its DataList is rebuilt by
        /// LoadCurrentConnectionsForQuickConnections.
        /// </summary>
        public IQuickConnect QuickConnect
        {
            get
            {
                IQuickConnect qcd = null;
                if (IsInitialized)
                    qcd = quickConnectDetails;
                return qcd;
            }
        }

        /// <summary>
        /// Returns the audio configuration worker once Init has finished.
        /// </summary>
        public IAudioConfig AudioConfig
        {
            get
            {
                IAudioConfig ac = null;
                if (IsInitialized)
                    ac = audioConfig;
                return ac;
            }
        }

        /// <summary>
        /// Returns the monitor-function worker once Init has finished.
        /// </summary>
        public IMonitorFunction MonitorFunction
        {
            get
            {
                IMonitorFunction mf = null;
                if (IsInitialized)
                    mf = monitorFunction;
                return mf;
            }
        }

        /// <summary>
        /// Returns the DSP equalizer worker once Init has finished.
        /// </summary>
        public IDSPEqualizer DSPEqualizer
        {
            get
            {
                IDSPEqualizer eq = null;
                if (IsInitialized)
                    eq = dspEqualizer;
                return eq;
            }
        }

        /// <summary>
        /// Returns the simple-messages worker once Init has finished.
        /// </summary>
        public ISimpleMessages SimpleMessages
        {
            get
            {
                ISimpleMessages sm = null;
                if (IsInitialized)
                    sm = simpleMessages;
                return sm;
            }
        }

        /// <summary>
        /// Set in InitCommunication(string, string) from the caller's version text and also
        /// published to CCTLogic.Instance. Init reads it for the proxy helper, and
        /// InitWorkerObjects reads it for user management.
        /// </summary>
        public Lanbevel.Communication.Common.DataTypes.IVersionInfo CCTVersion { get; private set; }

        /// <summary>
        /// Taken from the settings loaded in InitCommunication(string, string). It is not
        /// reassigned when ConfigComAdapter reloads the settings.
        /// </summary>
        public ISftpSettings SftpSettings { get; private set; }

        /// <summary>
        /// The path comes straight from ApplicationEnvironment; no wait for Init is involved.
        /// </summary>
        public string GetCommonAppDataFolder()
        {
            return ApplicationEnvironment.ApplicationCommonAppDataPath;
        }

        /// <summary>
        /// InitCommunication(string, string) puts the log file into this same folder.
        /// </summary>
        public string GetLocalAppDataFolder()
        {
            return ApplicationEnvironment.ApplicationLocalAppDataPath;
        }

        /// <summary>
        /// True only when all three conditions hold: the dongle reports Present, ReadDongle returns
        /// 0, and the feature dictionary it fills has an entry keyed "DS10". Every read checks the
        /// dongle again and reloads the license definition; the answer is not cached.
        /// </summary>
        public bool MHFDonglePresent
        {
            get
            {
                if (dongle == null)
                {
                    dongle = new DongleIO();
                    dongle.PeriodicalCheckEnabled = true;
                }

                if (dongle.DongleStatus == DongleStatus.Present)
                {
                    Dictionary<string, int> BasicFeaturesDictionary = new Dictionary<string, int>();
                    LicenseDefinition licDef = LicenseDefinition.Load();
                    // ReadDongle fills the dictionary and passes the key id back through ref; this
                    // property ignores the id.
                    int usb_key_id = 0;
                    if (dongle.ReadDongle(BasicFeaturesDictionary, licDef, ref usb_key_id) == 0)
                    {
                        if (BasicFeaturesDictionary.Count > 0)
                        {
                            if (BasicFeaturesDictionary.ContainsKey("DS10"))  /* only split lanbeveler dongle */
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Delegates to the legacy translation object created with this instance, so it does not
        /// wait for Init.
        /// </summary>
        public string GetLegacyLangItem(string key)
        {
            return legacyTranslation.GetLangItem(key);
        }

        /// <summary>
        /// Starts the component. It derives CCTVersion, sets up the application paths, settings and
        /// logging on the calling thread, then starts three threads (the connect loop, the warm-up
        /// form and Init) and returns without waiting. The worker properties and most other members
        /// block until Init has finished.
        /// </summary>
        public void InitCommunication(string applicationSubPath, string versionCCT)
        {            
            // Only the first three characters are used, and the input must have at least three.
            // For example, "5.12" becomes "02.05.1"; without a dot there is no version and Init fails.
            CCTVersion = ISVersion.GetISSoftwareVersionFromText("02.0" + versionCCT.Substring(0, 3));
            // CCTLogic.Instance is shared, so the version becomes visible to other code in the
            // process.
            CCTLogic.Instance.Version = CCTVersion;
            // Only a sub-path with exactly two backslash-separated parts, such as "A\B",
            // initializes the application helper. Any other shape leaves the helper untouched.
            var parts = applicationSubPath.Split('\\');
            if (parts.Length == 2)
                CCTApplicationHelper.Initialize(parts[0], parts[1]);

            // Loaded on the calling thread, so settings and SftpSettings are ready before any of
            // the threads below start.
            settings = ComCCTSettings.Load();

            SftpSettings = settings.SftpSettings;

            // configure log4net (its configuration names the log file in the local data folder)
            log4net.GlobalContext.Properties["ApplicationLocalAppDataPath"] = ApplicationEnvironment.ApplicationLocalAppDataPath;
            // The configuration file is read from the folder of the assembly that called this
            // method, which need not be this assembly, and is watched, so later edits to it take
            // effect while the process runs.
            log4net.Config.XmlConfigurator.ConfigureAndWatch( new FileInfo( Path.Combine( System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetCallingAssembly().Location ), "log4netCommunicationCCT.config" ) ) );

            // change log file path of RollingFileAppender
            var repository = log4net.LogManager.GetRepository() as log4net.Repository.Hierarchy.Hierarchy;
            if (repository != null)
            {
                var appender = (log4net.Appender.RollingFileAppender)repository.Root.GetAppender("RollingFileAppender");
                if (appender != null)
                {
                    appender.File = System.IO.Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, "log-file-Communication.txt");
                    appender.ActivateOptions();
                }
            }

            // The connect thread starts first but blocks on connectStart. StartConnect is only
            // reached after IsInitialized has succeeded, so the thread never touches the message
            // layer before Init has built it.
            connectThread = new Thread(ConnectThread);
            connectThread.Name = "CommunicationCCT connect thread";
            connectThread.Start();

            // Created before the Init thread starts, because Init signals it when it ends.
            initialized = new ManualResetEvent(false);

            // The warm-up form runs on its own thread, in parallel with Init.
            Thread dXFastLoadThread = new Thread(DXFastLoad);
            dXFastLoadThread.Start();

            // Init runs in the background and this method returns immediately; callers synchronize
            // through the blocking properties.
            Thread initThread = new Thread(Init);
            initThread.Start();
        }

        /// <summary>
        /// Requires a successful Init. Disconnects, rereads the saved settings so changes written
        /// elsewhere take effect, then connects with the default options: waiting dialog shown,
        /// error box on failure, no configuration dialog.
        /// </summary>
        public bool ConfigComAdapter(bool useInternalCA, string usedHost)
        {
            if (!IsInitialized)
                return false;

            Disconnect();

            settings = ComCCTSettings.Load();

            // connect to new ComAdapter
            return Connect();
        }

        /// <summary>
        /// Public teardown. It blocks until Init has finished, then releases the connection, the
        /// message layer and the connect thread.
        /// </summary>
        public void Dispose()
        {
            //  CleanUp managed / unmanaged resources
            Dispose( true );
        }

        /// <summary>
        /// Waits for Init so teardown never races a half-built message layer. Inside the try the
        /// steps run in order: forget the workers, close the connection, dispose the message layer,
        /// abort the connect thread parked in connectStart.WaitOne. An exception silently skips the
        /// remaining steps, and disposed is set either way.
        /// </summary>
        private void Dispose( bool disposing )
        {
            initialized.WaitOne();
            if ( !this.disposed )
            {
                if ( disposing )
                {
                    try
                    {
                        communicationInterfaces.Clear();
                        CloseConnection();
                        ((IDisposable)communication).Dispose();
                        connectThread.Abort();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // indicate that the instance has been disposed.
            this.disposed = true;
        }

        /// <summary>
        /// Waits for Init. Returns false when Init failed; otherwise returns the message layer's
        /// own connection state.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return IsInitialized && communication.ConnectMessages.IsConnected;
            }
        }

        /// <summary>
        /// Name of the active connection in the loaded settings, or an empty string if
        /// InitCommunication(string, string) has not loaded them yet.
        /// </summary>
        public string CurrentActiveConnection()
        {
			if (settings == null)
				return string.Empty;
			return settings.Connection;
		}

        /// <summary>
        /// Rebuilds quickConnectDetails.DataList from the connection names in the adapter
        /// configuration. Names that start with "ICX_IP_" and carry name;ip;port become quick
        /// connects with an endpoint; all other names become plain entries. Returns quietly before
        /// Init has set _configClient. An exception, for example from an unparsable address or
        /// port, is logged and leaves the list cleared or only partly filled.
        /// </summary>
        public void LoadCurrentConnectionsForQuickConnections()
        {
            try
            {
                if (_configClient == null)
                    return;

                IList<string> connections = _configClient.ComAdapterConfig.GetConnectionNames();

                // create temporary list of the QuickConnectData
                List<IQuickConnectData> tmpQuickConnectDataList = new List<IQuickConnectData>();

                // clear list of quick connect data
                quickConnectDetails.DataList.Clear();

                // iterate through connections and add them to the QuickConnectData list
                foreach (string connection in connections)
                {
                    // is it an quick-connect? (ICX_IP_&&&&;IP;Port)
                    bool isQuickConnect = connection.Length >= 7 && (string.Compare((connection.Substring(0, 7)), "ICX_IP_", StringComparison.Ordinal) == 0);
                    IQuickConnectData qcd = null;

                    if (isQuickConnect == false)
                    {
                        // set the values for parsing COM::TCP entries
                        qcd = quickConnectDetails.DataList.NewDataObject(connection, false, null);
                    }
                    else
                    {
                        // split the results by ";"
                        var stringValues = connection.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        // at least 3 elements must be there;name;ip;port
                        if (stringValues.Length < 3)
                            continue;
                        // IPAddress.Parse and Convert.ToInt32 throw on malformed text, and the
                        // catch below then ends the whole rebuild. The entry's display name is the
                        // first part.
                        IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(stringValues[1]), Convert.ToInt32(stringValues[2]));
                        qcd = quickConnectDetails.DataList.NewDataObject(stringValues[0], true, ipEndPoint);
                    }

                    // Ordering rule: each quick connect goes to the front, so later quick connects
                    // come first, and each plain entry goes just before the current last element.
                    // Trace for A (plain), Q (quick), B (plain): [A], then [Q, A], then [Q, B, A].
                    if (isQuickConnect)
                        tmpQuickConnectDataList.Insert(0, qcd);
                    else
                    {
                        if (tmpQuickConnectDataList.Count > 0)
                            tmpQuickConnectDataList.Insert(tmpQuickConnectDataList.Count - 1, qcd);
                        else
                            tmpQuickConnectDataList.Insert(0, qcd);
                    }
                }

                // iterate through the list of QuickConnectData and add it to the view list
                foreach (IQuickConnectData dataElement in tmpQuickConnectDataList)
                    quickConnectDetails.DataList.Add(dataElement);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"LoadCurrentConnectionsForQuickConnections\": ", e);
            }                          
        }

        /// <summary>
        /// Adds a connection string to the adapter configuration through AddNewTcpConnection with
        /// false as its flag; SetNewActiveConnection passes true. Returns false before Init or when
        /// there is no ComAdapterConfig.
        /// </summary>
        public bool SaveQuickConnectionUserInputPersistent(string connection)
        {
            if (_configClient == null || _configClient.ComAdapterConfig == null)
                return false;

            return _configClient.ComAdapterConfig.AddNewTcpConnection(connection, false);
        }

        /// <summary>
        /// Makes the given connection the active one in the settings, copies its timeout and
        /// retries into the message layer and saves the settings. It then disconnects, so the next
        /// Connect uses the new choice. Returns false, after disconnecting, when no matching
        /// element exists or none could be created, and false on any exception.
        /// </summary>
        public bool SetNewActiveConnection(string connection)
        {
            try
            {
                if (_configClient == null || _configClient.ComAdapterConfig == null)
                    return false;

                // Text that contains a dot or "ICX_IP" is treated as a TCP connection; anything
                // else is looked up as a serial connection name.
                if ( connection.IndexOf('.') > -1 || connection.IndexOf("ICX_IP") > -1 ) 
                {
                    string shortName = string.Empty;
                    string ip = string.Empty;
                    string port = string.Empty;
                    string targetConnection = string.Empty;
                    Lanbevel.Communication.Configuration.TcpConnectionElement connectionElement = null;

                    // could be name;ip;port
                    var connectionOrShortName = connection.Split(new char[] { ';' });
                    if (connectionOrShortName.Length == 3)
                    {
                        shortName = connectionOrShortName[0];
                        ip = connectionOrShortName[1];
                        port = connectionOrShortName[2];
                        targetConnection = ip + ":" + port;
                        connectionElement = _configClient.ComAdapterConfig.GetTcpConnectionElement(shortName);
                    }
                    else
                    {
                        targetConnection = connection;
                        connectionElement = _configClient.ComAdapterConfig.GetTcpConnectionElement(connection);
                    }
                    
                    // Unknown TCP target: it is added with true as the second argument and then
                    // looked up again under the name derived below. If either step fails, the
                    // method disconnects and returns false.
                    if (connectionElement == null)
                    {
                        if (_configClient.ComAdapterConfig.AddNewTcpConnection(targetConnection, true) == false)
                        {
                            Disconnect();
                            return false;
                        }

                        // new element is saved as "connection":"192.168.2.102:54320" -> "connection":"ICX_IP_192_168_2_102"
                        var tcpParts = targetConnection.Split(new char[] { ':' });
                        var name = tcpParts[0];
                        name = "ICX_IP_" + name.Replace('.', '_') + "_TEMP";

                        connectionElement = _configClient.ComAdapterConfig.GetTcpConnectionElement(name);
                        if (connectionElement == null)
                        {
                            Disconnect();
                            return false;
                        }
                    }

                    if (connectionElement != null)
                    {
                        // The stored name is the element's own Name. For an auto-created quick
                        // connect that is the derived name, not the text passed in.
                        settings.Connection = connectionElement.Name;
                        communication.Settings.CommandTimeout = connectionElement.Timeout;
                        communication.Settings.Retries = connectionElement.Retries;

                        // Saved with false as the second argument, as at every call site except
                        // the finalizer.
                        ComCCTSettings.Save( settings, false );                        
                    }
                }
                else
                {
                    // Serial path: only an element that already exists is accepted; nothing is
                    // created.
                    Lanbevel.Communication.Configuration.SerialConnectionElement connectionElement = _configClient.ComAdapterConfig.GetSerialConnectionElement(connection);
                    if (connectionElement == null)
                    {
                        Disconnect();
                        return false;
                    }

                    settings.Connection = connectionElement.Name;
                    communication.Settings.CommandTimeout = connectionElement.Timeout;
                    communication.Settings.Retries = connectionElement.Retries;

                    ComCCTSettings.Save( settings, false );
                }

                // Set after the save, so the save does not include it. ConnectThread passes this
                // flag to UseConnection, so the next connect in this session is not exclusive.
                settings.Exclusive = false;

                // Drops any existing link, so the next Connect opens the newly selected
                // connection.
                Disconnect();

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception during SetNewActiveConnection", e);
                return false;
            }
        }
   

        /// <summary>
        /// Fills the adapter's configuration dialog from the current settings and the message
        /// layer's timing, shows it, and on OK copies the values back. It then tries a connect with
        /// them, saves the settings whatever the result, and disconnects again. Cancel leaves
        /// everything unchanged, and nothing happens before Init has succeeded.
        /// </summary>
        public void Configure()
        {
            if ( !IsInitialized )
                return;

            _configClient.ConfigDialogSettings.Connection = settings.Connection;
            _configClient.ConfigDialogSettings.Exclusive = settings.Exclusive;
            _configClient.ConfigDialogSettings.CurrentNetworkInterface = settings.CurrentNetworkInterface;
            _configClient.ConfigDialogSettings.CommandTimeout = communication.Settings.CommandTimeout;
            _configClient.ConfigDialogSettings.Retries = communication.Settings.Retries;

            // ShowConfigDialog returning false (cancel) ends here, before any value is copied
            // back, so settings and message layer stay as they were.
            if ( !_configClient.ShowConfigDialog() )
                return;

            settings.Connection = _configClient.ConfigDialogSettings.Connection;
            settings.Exclusive = _configClient.ConfigDialogSettings.Exclusive;
            settings.CurrentNetworkInterface = _configClient.ConfigDialogSettings.CurrentNetworkInterface;
            communication.Settings.CommandTimeout = _configClient.ConfigDialogSettings.CommandTimeout;
            communication.Settings.Retries = _configClient.ConfigDialogSettings.Retries;

            // reconnect!
            Disconnect();
            // Test connect with the new values. When Configure itself was called from a failed
            // Connect, that outer attempt still holds isNotConnecting, so this call returns the
            // current IsConnected at once. Connect() never opens the configuration dialog, so this
            // cannot recurse.
            Connect();

            // The save comes after the test connect, so values are kept even when that connect
            // failed.
            ComCCTSettings.Save( settings, false );    
            Disconnect();
        }

        /// <summary>
        /// Opens the adapter's query form for the active connection once Init has succeeded.
        /// Exceptions are logged rather than thrown.
        /// </summary>
        public void ShowISQueryForm()
        {
            try
            {
                if (IsInitialized)
                    _configClient.ShowISQueryForm(settings.Connection);
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception while opening ISQueryForm", ex);
            }
        }

        /// <summary>
        /// Describes the server the adapter currently tunnels to. With a description the text is
        /// "number (description)"; without one it is "number (type number)". Number 12, type T and
        /// no description give "12 (T 12)". Returns an empty string when there is no tunnel or on
        /// any error, including a call made before Init set _configClient.
        /// </summary>
        public string GetIPTunnel()
        {
            try
            {
                Lanbevel.Common.Contracts.IPServerDetail ipServer = _configClient.GetTunneledServer();

                if (ipServer != null)
                {
                    string description = ipServer.Description;
                    string number = ipServer.ISNrString;
                    string type = ipServer.TypeText;

                    if (String.IsNullOrEmpty(description))
                        return string.Format("{0} ({1} {0})", number, type);
                    else
                        return string.Format("{0} ({1})", number, description);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception while getting ip tunnel.", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks up the tunneled server and asks the adapter to discard it. Waits for Init first
        /// and logs any error instead of throwing.
        /// </summary>
        public void CloseIPTunnel()
        {
            try
            {
                if (IsInitialized)
                {
                    Lanbevel.Common.Contracts.IPServerDetail ipServer = _configClient.GetTunneledServer();
                    _configClient.DiscardIPTunnel(ipServer);
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception while closing ip tunnel.", ex);
            }
        }

        /// <summary>
        /// Returns the code page of Encoding.Default after clearing the current thread culture's
        /// cached data, so the culture information is read fresh before the encoding is queried.
        /// Returns 0 on any error.
        /// </summary>
        public int GetCurrentEncoding()
        {
            try
            {
                Thread.CurrentThread.CurrentCulture.ClearCachedData();
                System.Text.Encoding encoding = System.Text.Encoding.Default;

                return encoding != null ? encoding.CodePage : 0;
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in method \"GetCurrentEncoding()\":", ex);
            }

            return 0;
        }

        /// <summary>
        /// Shows the localized text for a connect error in a DevExpress message box styled with the
        /// given look-and-feel, normally taken from the waiting dialog. NoError shows nothing.
        /// </summary>
        private void ShowConnectErrorMsg(ConnectError connectError, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
        {
            if (connectError == ConnectError.NoError)
                return;

            string caption = MultiLang.Text("CommunicationCCT.ConnectionError");
            string text = new MultiLangEnumeration<ConnectError>(connectError).ToString();

            DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        // Check connection
        private bool CurrentConnectionExists()
        {
            // Waits for Init. True only when the message layer lists the settings' connection name
            // among its connections.
            return (IsInitialized && communication.Connections.Contains(settings.Connection));
        }

        // Configure connection with Message
        private void CheckAndConfigureCurrentConnection()
        {
            // When Init succeeded but the message layer does not know the saved connection, tells
            // the user and opens the configuration dialog.
            if (IsInitialized && CurrentConnectionExists() == false)
            {
                // warn user if connection is not exist
                string caption = MultiLang.Text("CCT.Connection");
                string txt = MultiLang.Text("CCT.CurrentConnectionNotExists");
                // The translated text is expected to contain {0} for the connection name. A
                // malformed format string throws FormatException, and the unformatted text is then
                // shown instead.
                try
                {
                    txt = string.Format(txt, settings.Connection);
                }
                catch (Exception)
                {
                }

                DevExpress.XtraEditors.XtraMessageBox.Show(txt, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Configure();
            }
        }

        /// <summary>
        /// Iterates over known CCT-Interfaces, if any of those interfaces reveals itself as an instance of the given interface type it is returned.
        /// Use with caution since any forwarding in-between would harm the reference.
        /// </summary>
        /// <param name="interfaceType">The wanted interface type.</param>
        /// <returns>An implementation of the wanted interface or null in case no implementation is present.</returns>
        public object GetTypeOfInterface(Type interfaceType)
        {
            // Searches in the creation order of InitWorkerObjects, so when two workers implement
            // the interface the earlier one is returned.
            foreach (var communicationInterface in communicationInterfaces)
            {
                if (communicationInterface.GetType().GetInterface(interfaceType.FullName) != null) // valid for COM- and .NET-interfaces
                    return communicationInterface;
            }
            return null;
        }

        /// <summary>
        /// Loop of the dedicated connect thread. Each connectStart signal triggers one attempt with
        /// the current settings, and the outcome is reported through connectedEvent or, with
        /// connectError set, through disconnectedEvent. An exception is logged and ends the thread.
        /// </summary>
        private void ConnectThread()
        {
            try
            {
                while (true)
                {
                    connectStart.WaitOne(); // wait for signal that we connect

                    // Cleared before every attempt so a failure from the previous attempt does not
                    // carry over.
                    connectError = ConnectError.NoError;

                    // Error classification. If UseConnection fails: UseConnection when the adapter
                    // link is up, ComAdapterService when it is not. If ConnectMessages is missing:
                    // ComAdapterService. If Connect fails: InOfflineDownload when the failure
                    // detail says so, otherwise Connect.
                    if (communication.UseConnection(settings.Connection, settings.Exclusive))
                    {
                        if (communication.ConnectMessages == null)
                            connectError = ConnectError.ComAdapterService;
                        else if (communication.ConnectMessages.Connect())
                            connectedEvent.Set(); //Success
                        else if (communication.ConnectMessages.ConnectionFailedDetail == ConnectionFailedDetail.InOfflineDownload)
                            connectError = ConnectError.InOfflineDownload;
                        else
                            connectError = ConnectError.Connect;         
                    }
                    else if (communication.IsConnectedToComAdapter)
                        connectError = ConnectError.UseConnection;
                    else
                        connectError = ConnectError.ComAdapterService;

                    // Each attempt sets exactly one event: success sets only connectedEvent, and
                    // every error path sets only disconnectedEvent.
                    if (connectError != ConnectError.NoError)
                        disconnectedEvent.Set();
                }
            }
            catch (Exception e)
            {
                Logger.Fatal("Exception during connecting to CCA-Service", e);
            }
        }

        /// <summary>
        /// Wakes the connect thread and waits for its answer on the calling thread. It polls every
        /// 10 ms and pumps Windows messages between polls, so the waiting dialog stays responsive
        /// and its cancel button can be clicked. Returns true for connectedEvent and false for
        /// disconnectedEvent; there is no overall timeout.
        /// </summary>
        private bool StartConnect()
        {
            bool retValue = false;
            bool exit = false;
            connectStart.Set();

            WaitHandle[] waitHandles = {connectedEvent, disconnectedEvent};

            do
            {
                // WaitAny returns the index of the signalled handle (0 or 1 here), or
                // WaitHandle.WaitTimeout after 10 ms, which falls into default.
                switch (WaitHandle.WaitAny(waitHandles, 10, false))
                {
                    case 0:
                        retValue = true;            //connect event was set
                        exit = true;
                        break;
                    case 1:
                        retValue = false;           //disconnect event was set
                        exit = true;
                        break;
                    default:                        //timeout
                        Application.DoEvents();     // helps shutting down the waiting dialog
                        break;
                }
            } while (exit == false);


            return retValue;
        }

        /// <summary>
        /// Connect to CCA
        /// </summary>
        /// <param name="checkOfflineDownload">Connect if offline download could be done, show offline download info (only used by Download-method)</param>
        /// <param name="noConnectionShowInterfaceForm">throw an user dialog to configure a new connection</param>
        /// <returns>Connection was successful</returns>
        private bool Connect(bool checkOfflineDownload, bool noConnectionShowInterfaceForm, out bool inOfflineDownload, bool doShowWaitingForm, bool silentConnect)
        {
            // Only one attempt runs at a time. If isNotConnecting is not signalled within 1 ms,
            // another attempt is in progress (possibly an outer one on this thread, re-entered
            // through DoEvents or the configuration dialog), and the current IsConnected is
            // returned.
            if (false == isNotConnecting.WaitOne(1))  // only one connect can take place
            {
                inOfflineDownload = false;
                return this.IsConnected;
            }

            // From here isNotConnecting stays reset until DoFinalizationWork sets it again in the
            // finally block.
            isNotConnecting.Reset();
            inOfflineDownload = false;
            // Kept in a field because IsInitialized, called just below, reads it to decide whether
            // to show its own wait dialog.
            _doShowWaitingDialog = doShowWaitingForm;

            if (!IsInitialized)
                return false;

            // Clears any cancel flag left over from an earlier attempt. The try guards against
            // ConnectMessages being null.
            try {communication.ConnectMessages.CancelConnectingByUser = false;} catch (Exception e) {Logger.Error("Exception 1 in method \"Connect\"!", e);}

            // the waiting dialog of CommunicationCCT as an owner
            waitingDialog = new WaitingDialog(WaitingMode.Marquee);
            waitingDialog.OnCancelWaitingDialog += OnCancelWaitingDialogEventHandler;

            if (_doShowWaitingDialog)
                waitingDialog.Show();
            // Lets the dialog paint before the blocking wait starts.
            Application.DoEvents();

            bool retValue = false;
            try
            {
                // Order of steps: wait for the connect thread, settle the offline-download case
                // (which may rewrite connectError), then handle a failure with messages or the
                // configuration dialog. The finally block always closes the dialog and releases
                // the one-attempt guard.
                retValue = StartConnect();

                CheckPossibilityOfOfflineDownload(checkOfflineDownload, retValue, out inOfflineDownload);

                DoWorkOnConnectingFailed(retValue, silentConnect, noConnectionShowInterfaceForm);
            }
            catch (Exception e) {Logger.Error("Exception 2 in method \"Connect\"!", e);}
            finally
            {
                DoFinalizationWork();
            }

            return retValue;
        }

        /// <summary>
        /// Acts only when the attempt failed with InOfflineDownload. If the caller asked for the
        /// check, inOfflineDownload becomes true and the error stays. Otherwise the error is
        /// downgraded to Connect, so the generic connect message is shown and the configuration
        /// dialog may open.
        /// </summary>
        private void CheckPossibilityOfOfflineDownload(bool checkOfflineDownload, bool connected, out bool inOfflineDownload)
        {
            try
            {
                inOfflineDownload = false;
                if (connected == false && connectError == ConnectError.InOfflineDownload)
                {
                    if (checkOfflineDownload)
                        inOfflineDownload = true;
                    else
                        connectError = ConnectError.Connect;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"CheckConnectionResult\"!", e);
                inOfflineDownload = false;
            }
        }

        /// <summary>
        /// Runs only for a failed, non-silent attempt. The look-and-feel is read before
        /// CloseWaitingDialog, which nulls the field. The error box is skipped when the user
        /// cancelled, and the configuration dialog opens only for ConnectError.Connect when the
        /// caller allowed it.
        /// </summary>
        private void DoWorkOnConnectingFailed(bool connected, bool silentConnect, bool noConnectionShowInterfaceForm)
        {
            try
            {
                if (connected == false && silentConnect == false)
                {
                    DevExpress.LookAndFeel.Helpers.FormUserLookAndFeel lookAndFeel = waitingDialog.LookAndFeel;
                    waitingDialog.OnCancelWaitingDialog -= OnCancelWaitingDialogEventHandler;
                    CloseWaitingDialog();
                    // show message box
                    if (communication.ConnectMessages.CancelConnectingByUser == false)
                    {
                        ShowConnectErrorMsg(connectError, lookAndFeel); 
                    }

                    // open configuration dialog
                    if (connectError == ConnectError.Connect & noConnectionShowInterfaceForm)
                        Configure();
                }
            }
            catch (Exception e) {Logger.Error("Exception in method \"DoWorkOnConnectingFailed\"!", e);}
        }

        /// <summary>
        /// Cleanup that every Connect reaching its try runs. It unsubscribes the cancel handler,
        /// closes the dialog if it is still open, and signals isNotConnecting so the next attempt
        /// can start. After a failed, non-silent attempt the dialog is already gone and the close
        /// does nothing.
        /// </summary>
        private void DoFinalizationWork()
        {
            try
            {
                if (waitingDialog != null)
                {
                    waitingDialog.OnCancelWaitingDialog -= OnCancelWaitingDialogEventHandler;

                }
                CloseWaitingDialog();
                isNotConnecting.Set();
            }
            catch (Exception e) {Logger.Error("Exception in method \"DoFinalizationWork\"!", e);}
        }

        /// <summary>
        /// A cancel from a waiting dialog only raises the message layer's cancel flag. The running
        /// attempt has to notice the flag; afterwards DoWorkOnConnectingFailed skips the error box.
        /// </summary>
        private void OnCancelWaitingDialogEventHandler(object sender, EventArgs e)
        {
            try {communication.ConnectMessages.CancelConnectingByUser = true;} catch (Exception ex) {Logger.Error("Exception in method \"OnCancelWaitingDialogEventHandler\"!", ex);}
        }

        /// <summary>
        /// Connect variant used by Reconnect: shows the waiting dialog, shows an error box on
        /// failure, and opens the configuration dialog after a plain connect failure.
        /// </summary>
        private bool ConnectShowInterfaceForm()
        {
            bool inOfflineDownload = false;
            // throw an user and/or error message to configure a new connection
            return Connect(false, true, out inOfflineDownload, true, false);
        }

        /// <summary>
        /// Default connect: waiting dialog shown, error box on failure, no configuration dialog,
        /// and an offline download reported as an ordinary connect error.
        /// </summary>
        public bool Connect()
        {
            bool inOfflineDownload = false;
            return Connect(false /*checkOfflineDownload = false*/, false /*noConnectionShowInterfaceForm = false*/, out inOfflineDownload, true, false);
        }
        /// <summary>
        /// Same as Connect(), except the caller decides whether the waiting dialog appears; errors
        /// are still shown.
        /// </summary>
        public bool Connect(bool doShowWaitingForm)
        {
            bool inOfflineDownload = false;
            return Connect(false /*checkOfflineDownload = false*/, false /*noConnectionShowInterfaceForm = false*/, out inOfflineDownload, 
                            doShowWaitingForm, false /*silentDownload = false*/);
        }

        /// <summary>
        /// The only overload that checks for an offline download. Such a failure returns false with
        /// inOfflineDownload true and shows the InOfflineDownload message instead of the generic
        /// one.
        /// </summary>
        public bool Connect(out bool inOfflineDownload)
        {
            return this.Connect(true /*checkOfflineDownload = true*/, false /*noConnectionShowInterfaceForm = false*/, out inOfflineDownload, 
                                true /*doShowWaitingForm*/, false /*silentDownload = false*/);
        }

        /// <summary>
        /// No waiting dialog and no message boxes; the return value is the only result.
        /// </summary>
        public bool SilentConnect()
        {
            bool inOfflineDownload = false;
            return Connect(false /*checkOfflineDownload = false*/, false /*noConnectionShowInterfaceForm = false*/, out inOfflineDownload, 
                            false /*doShowWaitingForm*/, true /*silentDownload = true*/);
        }

        /// <summary>
        /// Drops the current link, reconnects (with the configuration dialog on failure) and makes
        /// sure the given station is the target. Returns NoConnection when the reconnect fails, and
        /// Connected when the link is already on that number or ConnectTo succeeds. Otherwise the
        /// modal wait form decides the result.
        /// </summary>
        public ReconnectResponse Reconnect(IISNr isNr)
        {
            CloseConnection();

            if (ConnectShowInterfaceForm() == false)
                return ReconnectResponse.NoConnection;

            // connectMessage and IISNr to connect are matching?!?
            if (communication.ConnectedISNumber.CompareTo(isNr) == 0)
                return ReconnectResponse.Connected;

            if (communication.ConnectMessages.ConnectTo(isNr) == false)
            {
                // ConnectTo failed straight away. The modal form keeps waiting with the connect
                // messages and reports through Connected whether the target was reached.
                XtraFormISWaitTillConnect frmISWaitTillConnect = new XtraFormISWaitTillConnect(isNr, communication.ConnectMessages);
                frmISWaitTillConnect.ShowDialog();

                if (frmISWaitTillConnect.Connected)
                    return ReconnectResponse.Connected;
                else
                    return ReconnectResponse.NoConnectionToTarget;
            }
                 
            return ReconnectResponse.Connected;
        }

        /// <summary>
        /// Identical to Disconnect().
        /// </summary>
        public void CloseConnection()
        {
            Disconnect(false);
        }

        public void Disconnect()
        {
            Disconnect(false);
        }

        /// <summary>
        /// Closes the current link, then asks the message layer to use an empty connection name.
        /// With checkCloseMode true, or when Init failed, only the re-entry flag is toggled and
        /// nothing is closed. Exceptions are logged at debug level and never reach the caller.
        /// </summary>
        public void Disconnect(bool checkCloseMode)
        {
            try
            {
                // A nested call during a running disconnect returns at once. The flag is cleared
                // in finally, so an exception cannot leave it set.
                if (disconnecting)
                {
                    return;
                }

                disconnecting = true;

                if (IsInitialized && !checkCloseMode && communication != null && communication.ConnectMessages != null)
                {
                    if (communication.ConnectMessages != null)
                        communication.ConnectMessages.Disconnect();

                    communication.UseConnection( string.Empty );
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("CommunicationCCT.Disconnect throws an exception", ex);
            }
            finally
            {
                disconnecting = false;
            }
        }

        /// <summary>
        /// Creates the message layer for a local adapter connection; runs on the Init thread.
        /// </summary>
        void InitCommunication()
        {
            communication = new Lanbevel.Communication.MessageLayer.MessageLayer( ComAdapterConnection.Local );
        }

        /// <summary>
        /// Gets each worker from WorkerObjects by its public interface type and casts it to its
        /// Details interface. Every worker except user management receives the message layer and
        /// this object as IConnect, and some also receive it as ISettingsCCT. A null instance is
        /// logged as fatal and still added to communicationInterfaces. isRestart is created before
        /// the send, firmware and license workers because they are given it.
        /// </summary>
        void InitWorkerObjects()
        {
            WorkerObjects wrkObjs = WorkerObjects.Load();

            // inizialize a ISInitializeDetails interface
            isInit = (IISInitializeDetails)wrkObjs.GetInstance(typeof(IISInitialize));
            if (isInit != null)
            {
                isInit.MessageLayer = communication;
                isInit.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"isInit\"!!! The object is null!");
            communicationInterfaces.Add(isInit);

            // inizialize the ISReceiveDetails interface
            isReceive = (IISReceiveDetails)wrkObjs.GetInstance(typeof(IISReceive));
            if (isReceive != null)
            {
                isReceive.MessageLayer       = communication;
                isReceive.Connect            = this;
                isReceive.SettingsCCT        = this;
            }
            else
                Logger.Fatal("Couldn't load \"isReceive\"!!! The object is null!");
            communicationInterfaces.Add(isReceive);

            // inizialize an ISPasswordDetails interface
            isPassword = (IISPasswordDetails)wrkObjs.GetInstance(typeof(IISPassword));
            if (isPassword != null)
            {
                isPassword.MessageLayer = communication;
                isPassword.Connect = this;
                isPassword.SettingsCCT = this;
            }
            else
                Logger.Fatal("Couldn't load \"isPassword\"!!! The object is null!");
            communicationInterfaces.Add(isPassword);

            // inizialize an IISRestartDetails interface
            isRestart = (IISRestartDetails)wrkObjs.GetInstance(typeof(IISRestart));
            if (isRestart != null)
            {
                isRestart.MessageLayer = communication;
                isRestart.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"isRestart\"!!! The object is null!");
            communicationInterfaces.Add(isRestart);

            // inizialize an IISSendDetails interface
            isSend = (IISSendDetails)wrkObjs.GetInstance(typeof(IISSend));
            if (isSend != null)
            {
                isSend.MessageLayer         = communication;
                // Shares the restart worker instance held in isRestart.
                isSend.ISRestartDetails     = isRestart;
                isSend.Connect              = this;
                isSend.SettingsCCT          = this;
            }
            else
                Logger.Fatal("Couldn't load \"isSend\"!!! The object is null!");
            communicationInterfaces.Add(isSend);

            // inizialize an IISFirmwareDLDetails interface
            isFirmwareDL = (IISFirmwareDLDetails)wrkObjs.GetInstance(typeof(IISFirmwareDL));
            if (isFirmwareDL != null)
            {
                isFirmwareDL.MessageLayer       = communication;
                // The firmware worker shares the same restart worker as the send worker.
                isFirmwareDL.ISRestartDetails   = isRestart;
                isFirmwareDL.Connect            = this;
                isFirmwareDL.SettingsCCT        = this;
            }
            else
                Logger.Fatal("Couldn't load \"isFirmwareDL\"!!! The object is null!");
            communicationInterfaces.Add(isFirmwareDL);

            // initialize an ICellSensingDetails interface
            isCellSensing = (ICellSensingDetails)wrkObjs.GetInstance(typeof(ICellSensing));
            if (isCellSensing != null)
            {
                isCellSensing.MessageLayer = communication;
                isCellSensing.Connect = this;
                isCellSensing.SettingsCCT = this;
            }
            else
                Logger.Fatal("Couldn't load \"isCellSensing\"!!! The object is null!");
            communicationInterfaces.Add(isCellSensing);

            // initialize an IStationTestDetails interface
            isStationTest = (IStationTestDetails)wrkObjs.GetInstance(typeof(IStationTest));
            if (isStationTest != null)
            {
                isStationTest.MessageLayer = communication;
                isStationTest.Connect = this;
                isStationTest.SettingsCCT = this;
            }
            else
                Logger.Fatal("Couldn't load \"isStationTest\"!!! The object is null!");
            communicationInterfaces.Add(isStationTest);

            // inizialize an IISLicenseAdminDetails interface
            isLicenseAdmin = (IISLicenseAdminDetails)wrkObjs.GetInstance(typeof(IISLicenseAdmin));
            if (isLicenseAdmin != null)
            {
                // The license worker also gets this object as IProxyCCT. The proxy helper is
                // created in Init after this method returns, so proxy queries answer false or null
                // until then.
                isLicenseAdmin.ISRestatDetails      = isRestart;
                isLicenseAdmin.MessageLayer         = communication;
                isLicenseAdmin.Connect              = this;
                isLicenseAdmin.SettingsCCT          = this;
                isLicenseAdmin.ProxyCCT             = this;
            }
            else
                Logger.Fatal("Couldn't load \"isLicenseAdmin\"!!! The object is null!");
            communicationInterfaces.Add(isLicenseAdmin);

            // inizialize an IISWanDetails interface
            isWan = (IISWanDetails)wrkObjs.GetInstance(typeof(IISWan));
            if (isWan != null)
            {
                isWan.MessageLayer = communication;
                isWan.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"isWan\"!!! The object is null!");
            communicationInterfaces.Add(isWan);

            // initialize an ISisAssignmentDetails interface
            sisAssignment = (ISisAssignmentDetails)wrkObjs.GetInstance(typeof(ISisAssignment));
            if (sisAssignment != null)
            {
                sisAssignment.MessageLayer = communication;
                sisAssignment.Connect = this;
                sisAssignment.SettingsCCT = this;
            }
            else
                Logger.Fatal("Couldn't load \"sisAssignment\"!!! The object is null!");
            communicationInterfaces.Add(sisAssignment);

            // initialize an AudioClient interface
            audioClient = (IISPreAudioClientDetails)wrkObjs.GetInstance(typeof(IISPreAudioClient));
            if (audioClient != null)
            {
                audioClient.MessageLayer = communication;
                audioClient.Connect = this;
                audioClient.SettingsCCT = this;
            }
            else
                Logger.Fatal("Couldn't load \"audioClient\"!!! The object is null!");
            communicationInterfaces.Add(audioClient);

            // initialize a ControlDeskInitDetails interface
            controlDeskInit = (IControlDeskInitDetails)wrkObjs.GetInstance(typeof(IControlDeskInit));
            if (controlDeskInit != null)
            {
                controlDeskInit.MessageLayer = communication;
                controlDeskInit.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"controlDeskInit\"!!! The object is null!");
            communicationInterfaces.Add(controlDeskInit);

            // initialize a HandsetInitDetails interface
            handsetInit = (IHandsetInitDetails)wrkObjs.GetInstance(typeof(IHandsetInit));
            if (handsetInit != null)
            {
                handsetInit.MessageLayer = communication;
                handsetInit.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"handsetInit\"!!! The object is null!");
            communicationInterfaces.Add(handsetInit);

            // initialize the QuickConnectDetails interface
            quickConnectDetails = (IQuickConnectDetails)wrkObjs.GetInstance(typeof(IQuickConnect));
            if (quickConnectDetails != null)
            {
                quickConnectDetails.MessageLayer = communication;
                quickConnectDetails.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"quickConnectDetails\"!!! The object is null!");
            communicationInterfaces.Add(quickConnectDetails);

            // initialize an AudioConfigDetails interface
            audioConfig = (IAudioConfigDetails)wrkObjs.GetInstance(typeof(IAudioConfig));
            if (audioConfig != null)
            {
                audioConfig.MessageLayer = communication;
                audioConfig.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"audioConfig\"!!! The object is null!");
            communicationInterfaces.Add(audioConfig);

            // initialize a MonitorFunctionDetails interface
            monitorFunction = (IMonitorFunctionDetails)wrkObjs.GetInstance(typeof(IMonitorFunction));
            if (monitorFunction != null)
            {
                monitorFunction.MessageLayer = communication;
                monitorFunction.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"monitorFunction\"!!! The object is null!");
            communicationInterfaces.Add(monitorFunction);

            // initialize a DSPEqualizerDetails interface
            dspEqualizer = (IDSPEqualizerDetails)wrkObjs.GetInstance(typeof(IDSPEqualizer));
            if (dspEqualizer != null)
            {
                dspEqualizer.MessageLayer = communication;
                dspEqualizer.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"dspEqualizer\"!!! The object is null!");
            communicationInterfaces.Add(dspEqualizer);

            // initialize an ISimpleMessagesDetails interface
            simpleMessages = (ISimpleMessagesDetails)wrkObjs.GetInstance(typeof(ISimpleMessages));
            if (simpleMessages != null)
            {
                simpleMessages.MessageLayer = communication;
                simpleMessages.Connect = this;
            }
            else
                Logger.Fatal("Couldn't load \"simpleMessages\"!!! The object is null!");
            communicationInterfaces.Add(simpleMessages);

            // initialize an IUserManagementDetails interface
            Logger.Info("Loading object \"userManagement\"...");
            userManagementDetails = (IUserManagementDetails)wrkObjs.GetInstance(typeof(IUserManagement));
            if (userManagementDetails != null)
            {
                // User management is not linked to the message layer here; it only receives the
                // CCTVersion set in InitCommunication(string, string).
                userManagementDetails.CCTVersion = CCTVersion;
                Logger.Info("Object \"userManagement\" loaded.");
            }
            else
                Logger.Fatal("Couldn't load \"userManagement\"!!! The object is null!");
            communicationInterfaces.Add(userManagementDetails);
        }


        /// <summary>
        /// Loads SIS data from a JSON file into ManageJsonData.Instance. Returns false when no
        /// instance exists or on any error.
        /// </summary>
        public bool DeserializeSisData(string path)
        {
            try
            {
                if (ManageJsonData.Instance != null)
                    return ManageJsonData.Instance.DeserializeFromJsonToObjects(path);
            }
            catch (Exception e) {Logger.Error("Exception in method \"DeserializeSisData()\":", e);}

            return false;
        }

        /// <summary>
        /// Writes the SIS data held by ManageJsonData.Instance to a JSON file. Returns false when
        /// no instance exists or on any error.
        /// </summary>
        public bool SerializeSisData(string path)
        {
            try
            {
                if (ManageJsonData.Instance != null)
                    return ManageJsonData.Instance.SerializeFromObjectsToJson(path);
             
            }
            catch (Exception e) {Logger.Error("Exception in method \"SerializeSisData()\":", e);}

            return false;
        }

        #region private SisVersionData - Helper methods && public SisVersionData - methods

        /// <summary>
        /// Guard for the version-data accessors: true only when the JSON manager and its version
        /// data both exist. Each failure is logged at debug level.
        /// </summary>
        private bool DoVariousChecksForSisVersionDataObjects()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisVersionDataObjects()\": ManageJsonData.Instance == null!");
                return false;
            }
            else if (ManageJsonData.Instance.GetVersionData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisVersionDataObjects()\": ManageJsonData.Instance.GetVersionData() == null!");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns 0 when the version data is missing, which cannot be told apart from a stored 0.
        /// </summary>
        public int GetSisVersionData_Version()
        {
            if (DoVariousChecksForSisVersionDataObjects() == false)
                return 0;

            return ManageJsonData.Instance.GetVersionData().Version; 
        }
        
        /// <summary>
        /// Silently does nothing when the version data is missing.
        /// </summary>
        public void SetSisVersionData_Version(int version)
        {
            if (this.DoVariousChecksForSisVersionDataObjects() == false)
                return;

            ManageJsonData.Instance.GetVersionData().Version = version;
        }

        #endregion

        #region private SisHostData - Helper methods && public SisHostData - methods

        /// <summary>
        /// Guard for every host-data accessor below. When it fails, the getters return 0, -1 or an
        /// empty string instead of throwing.
        /// </summary>
        private bool DoVariousChecksForSisHostDataObjects()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisHostDataObjects()\": ManageJsonData.Instance == null!");
                return false;
            }
            else if (ManageJsonData.Instance.GetHostData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisHostDataObjects()\": ManageJsonData.Instance.GetHostData() == null!");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// The host version falls back to 0, like the version data.
        /// </summary>
        public int GetSisHostData_Version()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Version()\": DoVariousChecksForSisHostDataObjects() failed!");
                return 0;
            }
            // The value is returned as stored.
            return ManageJsonData.Instance.GetHostData().Version;
        }

        public void SetSisHostData_Version(int version)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Version(int version)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Version = version;
        }
        
        /// <summary>
        /// Empty string when host data is missing; otherwise the stored name, which may itself be
        /// null.
        /// </summary>
        public string GetSisHostData_HostName()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_HostName()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Hostname;
        }

        /// <summary>
        /// The name is stored without validation.
        /// </summary>
        public void SetSisHostData_HostName(string name)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_HostName(string name)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Hostname = name;
        }

        /// <summary>
        /// Returns -1 when host data is missing.
        /// </summary>
        public int GetSisHostData_SshPort()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_SshPort()\": DoVariousChecksForSisHostDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetHostData().SshPort;
        }

        /// <summary>
        /// Stored without a range check; the setter accepts any int.
        /// </summary>
        public void SetSisHostData_SshPort(int sshPort)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_SshPort(int sshPort)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().SshPort = sshPort;
        }

        /// <summary>
        /// Returns -1 when host data or its name-server list is missing, otherwise the list length.
        /// 0 means the list exists but is empty.
        /// </summary>
        public int GetSisHostData_NameServersCount()
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisHostData_NameServersCount()\": DoVariousChecksForSisHostDataObjects() failed!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetHostData().NameServers == null)
                {
                    Logger.Debug("Method \"GetSisHostData_NameServersCount()\": ManageJsonData.Instance.GetHostData().NameServers == null!");
                    return -1;
                }
                return ManageJsonData.Instance.GetHostData().NameServers.Count;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisHostData_NameServersCount()\":", e);}
            return -1;
        }

        /// <summary>
        /// Clears the list but keeps it. A missing list stays missing, so the count stays -1 rather
        /// than becoming 0.
        /// </summary>
        public void SisHostData_NameServerRemoveAll()
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SisHostData_NameServerRemoveAll()\": DoVariousChecksForSisHostDataObjects() failed!");
                    return;
                }
                if (ManageJsonData.Instance.GetHostData().NameServers == null)
                {
                    Logger.Debug("Method \"GetSisHostData_NameServersCount()\": ManageJsonData.Instance.GetHostData().NameServers == null!");
                    return;
                }
                ManageJsonData.Instance.GetHostData().NameServers.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisHostData_NameServerRemoveAll()\":", e);}
        }

        /// <summary>
        /// The range check goes through GetSisHostData_NameServersCount, which repeats the null
        /// checks. The index must lie between 0 and count-1, otherwise an empty string is returned.
        /// </summary>
        public string GetSisHostData_NameServer(int index)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisHostData_NameServer(int index)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return String.Empty;
                }
                if (ManageJsonData.Instance.GetHostData().NameServers == null)
                {
                    Logger.Debug("Method \"GetSisHostData_NameServer(int index)\": ManageJsonData.Instance.GetHostData().NameServers == null!");
                    return String.Empty;
                }
                if (index < 0 || index >= GetSisHostData_NameServersCount())
                {
                    Logger.Error("Method \"GetSisHostData_NameServer(int index)\": index < 0 || index >= NameServers.Count! Value of index: " + index);
                    return String.Empty;
                }

                return ManageJsonData.Instance.GetHostData().NameServers[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisHostData_NameServer(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Creates the list on the first add, so on fresh data the first add makes the count 1.
        /// Duplicates are allowed and order is kept.
        /// </summary>
        public bool SetSisHostData_NameServerAdd(string nameServer)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SetSisHostData_NameServerAdd(string nameServer)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return false;
                }
                if (ManageJsonData.Instance.GetHostData().NameServers == null)
                    ManageJsonData.Instance.GetHostData().NameServers = new List<string>();
               
                ManageJsonData.Instance.GetHostData().NameServers.Add(nameServer);

                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisHostData_NameServerAdd(string nameServer)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Domain()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Domain()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Domain;
        }

        /// <summary>
        /// Stored as given; an empty domain is kept as empty.
        /// </summary>
        public void SetSisHostData_Domain(string domain)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Domain(string domain)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Domain = domain;
        }

        /// <summary>
        /// Same -1 rule as the name-server count, but without the exception guard.
        /// </summary>
        public int GetSisHostData_DnsSearchCount()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_DnsSearchCount()\": DoVariousChecksForSisHostDataObjects() failed!");
                return -1;
            }
            if (ManageJsonData.Instance.GetHostData().DnsSearch == null)
            {
                Logger.Debug("Method \"GetSisHostData_DnsSearchCount()\": ManageJsonData.Instance.GetHostData().DnsSearch == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetHostData().DnsSearch.Count;
        }

        /// <summary>
        /// Clears the DNS search list but keeps it; a missing list stays missing.
        /// </summary>
        public void SisHostData_DnsSearchRemoveAll()
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SisHostData_DnsSearchRemoveAll()\": DoVariousChecksForSisHostDataObjects() failed!");
                    return;
                }
                if (ManageJsonData.Instance.GetHostData().DnsSearch == null)
                {
                    Logger.Debug("Method \"GetSisHostData_DnsSearchCount()\": ManageJsonData.Instance.GetHostData().DnsSearch == null!");
                    return;
                }
                ManageJsonData.Instance.GetHostData().DnsSearch.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisHostData_DnsSearchRemoveAll()\":", e);}
        }

        /// <summary>
        /// Index must lie between 0 and count-1, checked through GetSisHostData_DnsSearchCount.
        /// Failures return an empty string.
        /// </summary>
        public string GetSisHostData_DnsSearch(int index)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisHostData_DnsSearch(int index)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return String.Empty;
                }
                if (ManageJsonData.Instance.GetHostData().DnsSearch == null)
                {
                    Logger.Debug("Method \"GetSisHostData_DnsSearch(int index)\": ManageJsonData.Instance.GetHostData().DnsSearch == null!");
                    return String.Empty;
                }
                if (index < 0 || index >= GetSisHostData_DnsSearchCount())
                {
                    Logger.Error("Method \"GetSisHostData_DnsSearch(int index)\": index < 0 || index >= this.GetSisHostData_DnsSearchCount()! -> Value of index: " + index);
                    return String.Empty;
                }

                return ManageJsonData.Instance.GetHostData().DnsSearch[index];
            }
            catch (Exception e){Logger.Error("Exception in method \"GetSisHostData_DnsSearch(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Creates the DNS search list on the first add; duplicates are allowed.
        /// </summary>
        public bool SetSisHostData_DnsSearchAdd(string dnsSearch)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SetSisHostData_DnsSearchAdd(string dnsSearch)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return false;
                }
                if (ManageJsonData.Instance.GetHostData().DnsSearch == null)
                    ManageJsonData.Instance.GetHostData().DnsSearch = new List<string>();

                ManageJsonData.Instance.GetHostData().DnsSearch.Add(dnsSearch);
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisHostData_DnsSearchAdd(string dnsSearch)\":", e);}
            return false;
        }

        /// <summary>
        /// The IPv4 and IPv6 accessors below are plain pass-throughs. Strings fall back to empty
        /// and prefixes to -1 when host data is missing, and values are stored without validation.
        /// </summary>
        public string GetSisHostData_Ipv4Type()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv4Type()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv4Type;
        }

        /// <summary>
        /// Stores the type text as given; nothing here checks it against the static address fields.
        /// </summary>
        public void SetSisHostData_Ipv4Type(string ipv4Type)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv4Type(string ipv4Type)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv4Type = ipv4Type;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Ipv4StaticIp()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv4StaticIp()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv4StaticIp;
        }

        /// <summary>
        /// The address text is stored unparsed.
        /// </summary>
        public void SetSisHostData_Ipv4StaticIp(string ipv4StaticIp)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv4StaticIp(string ipv4StaticIp)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv4StaticIp = ipv4StaticIp;
        }

        /// <summary>
        /// Returns -1 when host data is missing; a stored 0 comes back as 0.
        /// </summary>
        public int GetSisHostData_Ipv4StaticPrefix()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv4StaticPrefix()\": DoVariousChecksForSisHostDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetHostData().Ipv4StaticPrefix;
        }

        /// <summary>
        /// No range check; any int is stored as the prefix.
        /// </summary>
        public void SetSisHostData_Ipv4StaticPrefix(int ipv4StaticPrefix)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv4StaticPrefix(int ipv4StaticPrefix)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv4StaticPrefix = ipv4StaticPrefix;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Ipv4StaticGateway()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv4StaticGateway()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv4StaticGateway;
        }

        /// <summary>
        /// The gateway text is stored unparsed.
        /// </summary>
        public void SetSisHostData_Ipv4StaticGateway(string ipv4StaticGateway)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv4StaticGateway(string ipv4StaticGateway)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv4StaticGateway = ipv4StaticGateway;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Ipv6Type()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv6Type()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv6Type;
        }

        /// <summary>
        /// Stores the IPv6 type text as given.
        /// </summary>
        public void SetSisHostData_Ipv6Type(string ipv6Type)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv6Type(string ipv6Type)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv6Type = ipv6Type;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Ipv6StaticIp()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv6StaticIp()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv6StaticIp;
        }

        /// <summary>
        /// The address text is stored unparsed.
        /// </summary>
        public void SetSisHostData_Ipv6StaticIp(string ipv6StaticIp)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv6StaticIp(string ipv6StaticIp)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv6StaticIp = ipv6StaticIp;
        }

        /// <summary>
        /// Returns -1 when host data is missing.
        /// </summary>
        public int GetSisHostData_Ipv6StaticPrefix()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv6StaticPrefix()\": DoVariousChecksForSisHostDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetHostData().Ipv6StaticPrefix;
        }

        /// <summary>
        /// No range check; any int is stored as the prefix.
        /// </summary>
        public void SetSisHostData_Ipv6StaticPrefix(int ipv6StaticPrefix)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv6StaticPrefix(int ipv6StaticPrefix)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv6StaticPrefix = ipv6StaticPrefix;
        }

        /// <summary>
        /// Empty string when host data is missing.
        /// </summary>
        public string GetSisHostData_Ipv6StaticGateway()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_Ipv6StaticGateway()\": DoVariousChecksForSisHostDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetHostData().Ipv6StaticGateway;
        }

        /// <summary>
        /// The gateway text is stored unparsed.
        /// </summary>
        public void SetSisHostData_Ipv6StaticGateway(string ipv6StaticGateway)
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisHostData_Ipv6StaticGateway(string ipv6StaticGateway)\": DoVariousChecksForSisHostDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetHostData().Ipv6StaticGateway = ipv6StaticGateway;
        }

        /// <summary>
        /// Returns -1 when host data or its NTP list is missing; 0 means the list is empty.
        /// </summary>
        public int GetSisHostData_NtpServersCount()
        {
            if (DoVariousChecksForSisHostDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisHostData_NtpServersCount()\": DoVariousChecksForSisHostDataObjects() failed!");
                return -1;
            }
            if (ManageJsonData.Instance.GetHostData().NtpServers == null)
            {
                Logger.Debug("Method \"GetSisHostData_NtpServersCount()\": ManageJsonData.Instance.GetHostData().NtpServers == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetHostData().NtpServers.Count;
        }

        /// <summary>
        /// Clears the NTP list but keeps it; a missing list stays missing.
        /// </summary>
        public void SisHostData_NtpServersRemoveAll()
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SisHostData_NtpServersRemoveAll()\": DoVariousChecksForSisHostDataObjects() failed!");
                    return;
                }
                if (ManageJsonData.Instance.GetHostData().NtpServers == null)
                {
                    Logger.Debug("Method \"SisHostData_NtpServersRemoveAll()\": ManageJsonData.Instance.GetHostData().NtpServers == null!");
                    return;
                }
                ManageJsonData.Instance.GetHostData().NtpServers.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisHostData_NtpServersRemoveAll()\":", e);}
        }

        /// <summary>
        /// Logs a missing list as a warning, unlike the other list getters, and returns an empty
        /// string for any failure.
        /// </summary>
        public string GetSisHostData_NtpServer(int index)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisHostData_NtpServer(int index)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return String.Empty;
                }
                if (ManageJsonData.Instance.GetHostData().NtpServers == null)
                {
                    Logger.Warn("Method \"GetSisHostData_NtpServer(int index)\": ManageJsonData.Instance.GetHostData().NtpServers == null!");
                    return String.Empty;
                }
                if (index < 0 || index >= GetSisHostData_NtpServersCount())
                {
                    Logger.Error("Method \"GetSisHostData_NtpServer(int index)\": index < 0 || index >= this.GetSisHostData_NtpServersCount()! -> Value of index: " + index);
                    return String.Empty;
                }

                return ManageJsonData.Instance.GetHostData().NtpServers[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisHostData_NtpServer(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Creates the NTP list on the first add; duplicates are allowed.
        /// </summary>
        public bool SetSisHostData_NtpServersAdd(string ntpServer)
        {
            try
            {
                if (DoVariousChecksForSisHostDataObjects() == false)
                {
                    Logger.Debug("Method \"SetSisHostData_NtpServersAdd(string ntpServer)\": DoVariousChecksForSisHostDataObjects() failed!");
                    return false;
                }
                if (ManageJsonData.Instance.GetHostData().NtpServers == null)
                    ManageJsonData.Instance.GetHostData().NtpServers = new List<string>();

                ManageJsonData.Instance.GetHostData().NtpServers.Add(ntpServer);
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisHostData_NtpServersAdd(string ntpServer)\":", e);}
            return false;
        }

        #endregion

        #region private SisMasterData - Helper methods && public SisMasterData - methods
        /// <summary>
        /// Guard for the master-data accessors: the JSON manager and its master data must exist.
        /// </summary>
        private bool DoVariousChecksForSisMasterDataObjects()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisMasterDataObjects()\": ManageJsonData.Instance == null!");
                return false;
            }
            else if (ManageJsonData.Instance.GetMasterData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisMasterDataObjects()\": ManageJsonData.Instance.GetMasterData() == null!");
                return false;
            }
            else
                return true;
        }   

        /// <summary>
        /// Returns 0 when master data is missing.
        /// </summary>
        public int GetSisMasterData_Version()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_Version()\": An error has occurred!");
                return 0;
            }
            return ManageJsonData.Instance.GetMasterData().Version;
        }
        
        /// <summary>
        /// Silently does nothing when master data is missing; only a debug line is logged.
        /// </summary>
        public void SetSisMasterData_Version(int version)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_Version(int version)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().Version = version;
        }

        /// <summary>
        /// Empty string when master data is missing.
        /// </summary>
        public string GetSisMasterData_TextEncoding()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_TextEncoding()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMasterData().TextEncoding;
        }
        
        /// <summary>
        /// The encoding name is stored as text; it is not checked against known encodings.
        /// </summary>
        public void SetSisMasterData_TextEncoding(string textEncoding)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_TextEncoding(string textEncoding)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().TextEncoding = textEncoding;
        }

        /// <summary>
        /// Returns -1 when master data is missing. The minimum and maximum RTP ports are stored
        /// independently, and nothing here keeps the minimum below the maximum.
        /// </summary>
        public int GetSisMasterData_RtpMinPort()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_RtpMinPort()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().RtpMinPort;
        }
        
        /// <summary>
        /// Stored without checking it against RtpMaxPort.
        /// </summary>
        public void SetSisMasterData_RtpMinPort(int rtpMinPort)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_RtpMinPort(int rtpMinPort)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().RtpMinPort = rtpMinPort;
        }

        /// <summary>
        /// Returns -1 when master data is missing.
        /// </summary>
        public int GetSisMasterData_RtpMaxPort()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_RtpMaxPort()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().RtpMaxPort;
        }
        
        /// <summary>
        /// Stored without checking it against RtpMinPort.
        /// </summary>
        public void SetSisMasterData_RtpMaxPort(int rtpMaxPort)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_RtpMaxPort(int rtpMaxPort)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().RtpMaxPort = rtpMaxPort;
        }

        /// <summary>
        /// Default, minimum and maximum registration expiry are separate fields. Nothing here keeps
        /// the default between the other two.
        /// </summary>
        public int GetSisMasterData_SipRegistrationExpiryDefault()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipRegistrationExpiryDefault()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryDefault;
        }
        
        /// <summary>
        /// Stored without comparing it to the minimum or maximum.
        /// </summary>
        public void SetSisMasterData_SipRegistrationExpiryDefault(int sipRegistrationExpiryDefault)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipRegistrationExpiryDefault(int sipRegistrationExpiryDefault)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryDefault = sipRegistrationExpiryDefault;
        }

        /// <summary>
        /// Returns -1 when master data is missing.
        /// </summary>
        public int GetSisMasterData_SipRegistrationExpiryMin()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipRegistrationExpiryMin()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryMin;
        }
        
        /// <summary>
        /// Stored without comparing it to the maximum.
        /// </summary>
        public void SetSisMasterData_SipRegistrationExpiryMin(int sipRegistrationExpiryMin)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipRegistrationExpiryMin(int sipRegistrationExpiryMin)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryMin = sipRegistrationExpiryMin;
        }

        /// <summary>
        /// Returns -1 when master data is missing.
        /// </summary>
        public int GetSisMasterData_SipRegistrationExpiryMax()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipRegistrationExpiryMax()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryMax;
        }
        
        /// <summary>
        /// Stored without comparing it to the minimum.
        /// </summary>
        public void SetSisMasterData_SipRegistrationExpiryMax(int sipRegistrationExpiryMax)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipRegistrationExpiryMax(int sipRegistrationExpiryMax)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipRegistrationExpiryMax = sipRegistrationExpiryMax;
        }

        /// <summary>
        /// Returns false both when master data is missing and when the stored flag is false.
        /// </summary>
        public bool GetSisMasterData_NetArpLeaking()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_NetArpLeaking()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return false;
            }
            return ManageJsonData.Instance.GetMasterData().NetArpLeaking;
        }
        
        /// <summary>
        /// Silently does nothing when master data is missing.
        /// </summary>
        public void SetSisMasterData_NetArpLeaking(bool netArpLeaking)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_NetArpLeaking(bool netArpLeaking)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().NetArpLeaking = netArpLeaking;
        }

        /// <summary>
        /// Returns -1 when master data is missing.
        /// </summary>
        public int GetSisMasterData_SipBindport()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipBindport()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().SipBindport;
        }
        
        /// <summary>
        /// No port range check is made.
        /// </summary>
        public void SetSisMasterData_SipBindport(int sipBindport)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipBindport(int sipBindport)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipBindport = sipBindport;
        }

        /// <summary>
        /// Returns false when master data is missing.
        /// </summary>
        public bool GetSisMasterData_SipEnableSrvLookup()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipEnableSrvLookup()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return false;
            }
            return ManageJsonData.Instance.GetMasterData().SipEnableSrvLookup;
        }
        
        /// <summary>
        /// Silently does nothing when master data is missing.
        /// </summary>
        public void SetSisMasterData_SipEnableSrvLookup(bool sipEnableSrvLookup)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipEnableSrvLookup(bool sipEnableSrvLookup)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipEnableSrvLookup = sipEnableSrvLookup;
        }

        /// <summary>
        /// Empty string when master data is missing.
        /// </summary>
        public string GetSisMasterData_SipLocalNet()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipLocalNet()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMasterData().SipLocalNet;
        }
        
        /// <summary>
        /// The network text is stored unparsed.
        /// </summary>
        public void SetSisMasterData_SipLocalNet(string sipLocalNet)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipLocalNet(string sipLocalNet)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipLocalNet = sipLocalNet;
        }

        /// <summary>
        /// Empty string when master data is missing.
        /// </summary>
        public string GetSisMasterData_SipExternalIp()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_SipExternalIp()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMasterData().SipExternalIp;
        }
        
        /// <summary>
        /// The address text is stored unparsed.
        /// </summary>
        public void SetSisMasterData_SipExternalIp(string sipExternalIp)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_SipExternalIp(string sipExternalIp)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().SipExternalIp = sipExternalIp;
        }

        /// <summary>
        /// Returns the certificate text as stored, or an empty string when master data is missing.
        /// </summary>
        public string GetSisMasterData_HostCertificate()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMasterData_HostCertificate()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMasterData().HostCertificate;
        }
        
        /// <summary>
        /// The certificate text is stored as given; it is not parsed here.
        /// </summary>
        public void SetSisMasterData_HostCertificate(string hostCertificate)
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SetSisMasterData_HostCertificate(string hostCertificate)\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().HostCertificate = hostCertificate;
        }

        /// <summary>
        /// Returns -1 when master data or the CA list is missing; 0 means an empty list.
        /// </summary>
        public int SisMasterData_ConfiguredCaCertificatesCount()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SisMasterData_ConfiguredCaCertificatesCount()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null)
            {
                Logger.Debug("Method \"SisMasterData_ConfiguredCaCertificatesCount()\": ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates.Count;
        }

        /// <summary>
        /// Clears the CA list but keeps it. This method has no exception guard.
        /// </summary>
        public void SisMasterData_ConfiguredCaCertificatesRemoveAll()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SisMasterData_ConfiguredCaCertificatesRemoveAll()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return;
            }
            if (ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null)
            {
                Logger.Debug("Method \"SisMasterData_ConfiguredCaCertificatesRemoveAll()\": ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null!");
                return;
            }
            ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates.Clear();
        }

        /// <summary>
        /// Index must lie between 0 and count-1. Any failure returns an empty string.
        /// </summary>
        public string GetSisMasterData_ConfiguredCaCertificate(int index)
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisMasterData_ConfiguredCaCertificate(int index)\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return String.Empty;
                }
                if (ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null)
                {
                    Logger.Debug("Method \"GetSisMasterData_ConfiguredCaCertificate(int index)\": ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null!");
                    return String.Empty;
                }
                if (index < 0 || index >= this.SisMasterData_ConfiguredCaCertificatesCount())
                {
                    Logger.Error("Method \"GetSisMasterData_ConfiguredCaCertificate(int index)\": index < 0 || index >= this.SisMasterData_ConfiguredCaCertificatesCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                return ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_ConfiguredCaCertificate(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Creates the CA list on the first add and appends; duplicates are allowed.
        /// </summary>
        public bool SisMasterData_ConfiguredCaCertificateAdd(string configuredCaCertificate)
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"SisMasterData_ConfiguredCaCertificateAdd(string configuredCaCertificate)\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return false;
                }
                if (ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates == null)
                    ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates = new List<string>();

                ManageJsonData.Instance.GetMasterData().ConfiguredCaCertificates.Add(configuredCaCertificate);
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_ConfiguredCaCertificateAdd(string configuredCaCertificate)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns -1 when master data or the client list is missing.
        /// </summary>
        public int SisMasterData_SipClientsCount()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SisMasterData_SipClientsCount()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMasterData().Clients == null)
            {
                Logger.Debug("Method \"SisMasterData_SipClientsCount()\": ManageJsonData.Instance.GetMasterData().Clients == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().Clients.Count;
        }

        /// <summary>
        /// Empties the client list; a missing list stays missing.
        /// </summary>
        public void SisMasterData_SipClientsRemoveAll()
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"SisMasterData_SipClientsRemoveAll()\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return;
                }
                if (ManageJsonData.Instance.GetMasterData().Clients == null)
                {
                    Logger.Debug("Method \"SisMasterData_SipClientsRemoveAll()\": ManageJsonData.Instance.GetMasterData().Clients == null!");
                    return;
                }
                ManageJsonData.Instance.GetMasterData().Clients.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_SipClientsRemoveAll()\":", e);}
        }

        /// <summary>
        /// Appends a default SisCli and returns its index, which is the new count minus one, so on
        /// an empty or missing list the result is 0. Returns -1 when master data is missing or on
        /// an error.
        /// </summary>
        public int SisMasterData_SipClientAdd()
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"SisMasterData_SipClientAdd()\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMasterData().Clients == null)
                {
                    ManageJsonData.Instance.GetMasterData().Clients = new List<SisCli>();
                }

                ManageJsonData.Instance.GetMasterData().Clients.Add(new SisCli());
                return this.SisMasterData_SipClientsCount() - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_SipClientAdd()\":", e);}
            return -1;
        }

        private SisCli GetSisMasterData_SipClient(int index)
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisMasterData_SipClient(int index)\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMasterData().Clients == null)
                {
                    Logger.Debug("Method \"GetSisMasterData_SipClient(int index)\": ManageJsonData.Instance.GetMasterData().Clients == null!");
                    return null;
                }
                if (index < 0 || index >= this.SisMasterData_SipClientsCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipClient(int index)\": index < 0 || index >= this.SisMasterData_SipClientsCount()! -> Value of index: " + index);
                    return null;
                }
                return ManageJsonData.Instance.GetMasterData().Clients[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipClient(int index)\":", e);}
            return null;
        }

        /// <summary>
        /// Returns -1 when master data or the trunk list is missing.
        /// </summary>
        public int SisMasterData_SipTrunksCount()
        {
            if (DoVariousChecksForSisMasterDataObjects() == false)
            {
                Logger.Debug("Method \"SisMasterData_SipTrunksCount()\": DoVariousChecksForSisMasterDataObjects() failed!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMasterData().Trunks == null)
            {
                Logger.Debug("Method \"SisMasterData_SipTrunksCount()\": ManageJsonData.Instance.GetMasterData().Trunks == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMasterData().Trunks.Count;
        }

        /// <summary>
        /// Empties the trunk list; a missing list stays missing.
        /// </summary>
        public void SisMasterData_SipTrunksRemoveAll()
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"SisMasterData_SipTrunksRemoveAll()\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return;
                }
                if (ManageJsonData.Instance.GetMasterData().Trunks == null)
                {
                    Logger.Debug("Method \"SisMasterData_SipTrunksRemoveAll()\": ManageJsonData.Instance.GetMasterData().Trunks == null!");
                    return;
                }
                ManageJsonData.Instance.GetMasterData().Trunks.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_SipTrunksRemoveAll()\":", e);}
        }

        /// <summary>
        /// Appends a default SisTru and returns its index (count minus one). The first trunk gets
        /// index 0.
        /// </summary>
        public int SisMasterData_SipTrunkAdd()
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"SisMasterData_SipTrunkAdd()\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMasterData().Trunks == null)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks = new List<SisTru>();
                }

                ManageJsonData.Instance.GetMasterData().Trunks.Add(new SisTru());
                return this.SisMasterData_SipTrunksCount() - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_SipTrunkAdd()\":", e);}
            return -1;
        }

        private SisTru GetSisMasterData_SipTrunk(int index)
        {
            try
            {
                if (DoVariousChecksForSisMasterDataObjects() == false)
                {
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk()\": DoVariousChecksForSisMasterDataObjects() failed!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMasterData().Trunks == null)
                {
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk()\": ManageJsonData.Instance.GetMasterData().Trunks == null!");
                    return null;
                }
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return null;
                }
                return ManageJsonData.Instance.GetMasterData().Trunks[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk(int index)\":", e);}
            return null;
        }

        /// <summary>
        /// sipType selects the collection: the SipClient value picks clients, and any other byte
        /// picks trunks. The count is -1 when that list or master data is missing, so every index
        /// check below then rejects every index.
        /// </summary>
        private int CountOfItems(byte sipType = (byte)SipType.SipClient)
        {
            return sipType == (byte)SipType.SipClient ? this.SisMasterData_SipClientsCount() : this.SisMasterData_SipTrunksCount();
        }

        /// <summary>
        /// Resolves index and sipType to the shared base object of a client or a trunk, so the
        /// base-data accessors work on either. Returns null, after logging, when the index is out
        /// of range or data is missing.
        /// </summary>
        private SisSipBase GetSipTypeObject(int index, byte sipType = (byte)SipType.SipClient)
        {
            try
            {
                if (index < 0 || index >= this.CountOfItems(sipType))
                {
                    Logger.Error("Method \"GetSipTypeObject(int index, byte sipType = (byte) SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                    return null;
                }
                if (ManageJsonData.Instance != null)
                {
                    if (sipType == (byte)SipType.SipClient) 
                    {
                        if (ManageJsonData.Instance.GetMasterData().Clients == null)
                        {
                            Logger.Debug("Method \"GetSipTypeObject(int index, byte sipType = (byte) SipType.SipClient)\": ManageJsonData.Instance.GetMasterData().Clients == null!");
                            return null;
                        }
                    }
                    else
                    {
                        if (ManageJsonData.Instance.GetMasterData().Trunks == null)
                        {
                            Logger.Debug("Method \"GetSipTypeObject(int index, byte sipType = (byte) SipType.SipClient)\": ManageJsonData.Instance.GetMasterData().Trunks == null!");
                            return null;
                        }
                    } 

                    // Clients and trunks share SisSipBase. The cast on the client side gives both
                    // branches of the conditional a single type.
                    return sipType != (byte)SipType.SipClient ? ManageJsonData.Instance.GetMasterData().Trunks[index]
                                                                         : (SisSipBase)ManageJsonData.Instance.GetMasterData().Clients[index];
                }
                else
                    Logger.Error("Method \"GetSipTypeObject(int index, byte sipType = (byte) SipType.SipClient)\": ManageJsonData.Instance == null!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSipTypeObject(int index, byte sipType = (byte) SipType.SipClient)\":", e);}
            return null;
        }

        /// <summary>
        /// Generic reader for one base-data field, boxed as object; the typed wrappers below unbox
        /// it. An out-of-range index, missing data or an item not handled by the switch gives null,
        /// and the last two cases pass through the error log below.
        /// </summary>
        public object GetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, byte sipType = (byte)SipType.SipClient)
        {
            try
            {
                if (index < 0 || index >= CountOfItems(sipType))
                {
                    Logger.Error("Method \"GetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, byte sipType = (byte)SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                    return null;
                }

                if (ManageJsonData.Instance != null)
                {
                    SisSipBase sip = this.GetSipTypeObject(index, sipType);
                    if (sip == null)
                    {
                        Logger.Debug("Method \"GetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + index + " is null!");
                        return null;
                    }
                    switch (sipBaseData)
                    {
                        case SisMasterData_Sip_BaseData.IntercomServerNr:
                            return sip.IntercomServerNr;
                        case SisMasterData_Sip_BaseData.Name:
                            return sip.Name;
                        case SisMasterData_Sip_BaseData.NetworkProtocol:
                            return sip.NetworkProtocol;
                        case SisMasterData_Sip_BaseData.Port:
                            return sip.Port;
                        case SisMasterData_Sip_BaseData.Nat:
                            return sip.Nat;
                        case SisMasterData_Sip_BaseData.Srtp:
                            return sip.Srtp;
                        case SisMasterData_Sip_BaseData.PollingActive:
                            return sip.PollingActive;
                        case SisMasterData_Sip_BaseData.PollingTime:
                            return sip.PollingTime;
                        case SisMasterData_Sip_BaseData.DtmfMode:
                            return sip.DtmfMode;
                        case SisMasterData_Sip_BaseData.VolumeAdjustOutgoing:
                            return sip.VolumeAdjustOutgoing;
                        case SisMasterData_Sip_BaseData.VolumeAdjustIncoming:
                            return sip.VolumeAdjustIncoming;
                        case SisMasterData_Sip_BaseData.EarlyMedia:
                            return sip.EarlyMedia;
                        case SisMasterData_Sip_BaseData.InsecurePort:
                            return sip.InsecurePort;
                        case SisMasterData_Sip_BaseData.InsecureInvite:
                            return sip.InsecureInvite;
                        case SisMasterData_Sip_BaseData.DialplanOutgoing:
                            return sip.DialplanOutgoing;
                        case SisMasterData_Sip_BaseData.DialplanIncoming:
                            return sip.DialplanIncoming;
                        case SisMasterData_Sip_BaseData.Password:
                            return sip.Password;
                    }
                }
                Logger.Error("Method \"GetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, byte sipType = (byte)SipType.SipClient)\":", e);}
            return null;
        }

        /// <summary>
        /// Generic writer. The value must be boxed as exactly the field's type: byte for
        /// IntercomServerNr and PollingTime, short for the two volume fields, int for Port, and
        /// bool or string for the rest. A boxed int passed for a byte field throws
        /// InvalidCastException, which the catch turns into false.
        /// </summary>
        public bool SetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, object value, byte sipType = (byte)SipType.SipClient)
        {
            try
            {
                if (index < 0 || index >= this.CountOfItems(sipType))
                {
                    Logger.Error("Method \"SetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, object value, byte sipType = (byte)SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null)
                {
                    SisSipBase sip = this.GetSipTypeObject(index, sipType);
                    if (sip == null)
                    {
                        Logger.Debug("Method \"SetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, object value, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + index + " is null!");
                        return false;
                    }
                    switch (sipBaseData)
                    {
                        case SisMasterData_Sip_BaseData.IntercomServerNr:
                            sip.IntercomServerNr = (byte)value;
                            break;
                        case SisMasterData_Sip_BaseData.Name:
                            sip.Name = (string)value;
                            break;
                        case SisMasterData_Sip_BaseData.NetworkProtocol:
                            sip.NetworkProtocol = (string)value;
                            break;
                        case SisMasterData_Sip_BaseData.Port:
                            sip.Port = (int)value;
                            break;
                        case SisMasterData_Sip_BaseData.Nat:
                            var nat = (string)value;
                            // if string is empty/null -> set to no
                            if (string.IsNullOrEmpty(nat))
                                nat = "no";
                            sip.Nat = nat;
                            break;
                        case SisMasterData_Sip_BaseData.Srtp:
                            sip.Srtp = (bool)value;
                            break;
                        case SisMasterData_Sip_BaseData.PollingActive:
                            sip.PollingActive = (bool)value;
                            break;
                        case SisMasterData_Sip_BaseData.PollingTime:
                            sip.PollingTime = (byte)value;
                            break;
                        case SisMasterData_Sip_BaseData.DtmfMode:
                            sip.DtmfMode = (string)value;
                            break;
                        case SisMasterData_Sip_BaseData.VolumeAdjustOutgoing:
                            sip.VolumeAdjustOutgoing = (short)value;
                            break;
                        case SisMasterData_Sip_BaseData.VolumeAdjustIncoming:
                            sip.VolumeAdjustIncoming = (short)value;
                            break;
                        case SisMasterData_Sip_BaseData.EarlyMedia:
                            sip.EarlyMedia = (bool)value;
                            break;
                        case SisMasterData_Sip_BaseData.InsecurePort:
                            sip.InsecurePort = (bool)value;
                            break;
                        case SisMasterData_Sip_BaseData.InsecureInvite:
                            sip.InsecureInvite = (bool)value;
                            break;
                        case SisMasterData_Sip_BaseData.DialplanOutgoing:
                            sip.DialplanOutgoing = (string)value;
                            break;
                        case SisMasterData_Sip_BaseData.DialplanIncoming:
                            sip.DialplanIncoming = (string)value;
                            break;
                        case SisMasterData_Sip_BaseData.Password:
                            sip.Password = (string)value;
                            break;
                        default:
                            return false;
                    }
                    return true;
                }
                else
                    Logger.Error("Method \"SetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, object value, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_Sip_BaseData(int index, SisMasterData_Sip_BaseData sipBaseData, object value, byte sipType = (byte)SipType.SipClient)\":", e);}
            return false;
        }

        /// <summary>
        /// The typed wrappers turn the generic reader's null into a default: 0 for numbers, empty
        /// for strings, false for flags. A returned 0 can therefore mean either a stored 0 or a
        /// failed read.
        /// </summary>
        public byte GetSisMasterData_Sip_IntercomServerNr(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.IntercomServerNr, sipType);
            if (val == null) return 0;
            return (byte)val;
        }

        /// <summary>
        /// The byte parameter is boxed as byte, which is the exact type the generic setter unboxes.
        /// </summary>
        public bool SetSisMasterData_Sip_IntercomServerNr(int index, byte intercomServerNr, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.IntercomServerNr, intercomServerNr, sipType);
        }

        /// <summary>
        /// Empty string for a failed read; otherwise the stored name.
        /// </summary>
        public string GetSisMasterData_Sip_Name(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Name, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// Boxed as string; null is accepted and stored.
        /// </summary>
        public bool SetSisMasterData_Sip_Name(int index, string name, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Name, name, sipType);
        }

        /// <summary>
        /// Empty string for a failed read.
        /// </summary>
        public string GetSisMasterData_Sip_NetworkProtocol(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.NetworkProtocol, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// The protocol text is stored as given.
        /// </summary>
        public bool SetSisMasterData_Sip_NetworkProtocol(int index, string networkProtocol, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.NetworkProtocol, networkProtocol, sipType);
        }

        /// <summary>
        /// Returns 0 for a failed read.
        /// </summary>
        public int GetSisMasterData_Sip_Port(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Port, sipType);
            if (val == null) return 0;
            return (int)val;
        }

        /// <summary>
        /// Boxed as int, as the Port case of the generic setter requires.
        /// </summary>
        public bool SetSisMasterData_Sip_Port(int index, int port, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Port, port, sipType);
        }

        /// <summary>
        /// Also maps a stored null or empty NAT value to "no", the same value the setter stores in
        /// that case.
        /// </summary>
        public string GetSisMasterData_Sip_Nat(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Nat, sipType);
            if (val == null) return String.Empty;

            var ret = (string)val;
            if (string.IsNullOrEmpty(ret))
                ret = "no";

            return ret;
        }

        /// <summary>
        /// An empty or null value reaches the generic setter, which stores "no" instead.
        /// </summary>
        public bool SetSisMasterData_Sip_Nat(int index, string nat, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Nat, nat, sipType);
        }

        /// <summary>
        /// Returns false for a failed read.
        /// </summary>
        public bool GetSisMasterData_Sip_Srtp(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Srtp, sipType);
            if (val == null) return false;
            return (bool)val;
        }

        /// <summary>
        /// Boxed as bool for the generic setter.
        /// </summary>
        public bool SetSisMasterData_Sip_Srtp(int index, bool srtp, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Srtp, srtp, sipType);
        }

        /// <summary>
        /// Returns -1 when the SIP entry or its codec list is missing. This method has no exception
        /// guard.
        /// </summary>
        public int SisMasterData_Sip_AudioCodecsCount(int index, byte sipType = (byte)SipType.SipClient)
        {
            if (index < 0 || index >= CountOfItems(sipType))
            {
                Logger.Error("Method \"SisMasterData_Sip_AudioCodecsCount(int index, byte sipType = (byte)SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                return -1;
            }
            if (ManageJsonData.Instance != null)
            {
                SisSipBase sip = this.GetSipTypeObject(index, sipType);
                if (sip == null)
                {
                    Logger.Debug("Method \"SisMasterData_Sip_AudioCodecsCount(int index, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + index + " is null!");
                    return -1;
                }
                if (sip.AudioCodecs == null)
                    return -1;
                return sip.AudioCodecs.Count;
            }
            else
                Logger.Error("Method \"SisMasterData_Sip_AudioCodecsCount(int index, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
            return -1;
        }

        /// <summary>
        /// Empties the codec list but keeps it; a missing list is left missing.
        /// </summary>
        public void SisMasterData_Sip_AudioCodecsRemoveAll(int index, byte sipType = (byte)SipType.SipClient)
        {
            if (index < 0 || index >= CountOfItems(sipType))
            {
                Logger.Error("Method \"SisMasterData_Sip_AudioCodecsRemoveAll(int index, byte sipType = (byte)SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                return;
            }
            if (ManageJsonData.Instance != null)
            {
                SisSipBase sip = this.GetSipTypeObject(index, sipType);
                if (sip == null)
                {
                    Logger.Debug("Method \"SisMasterData_Sip_AudioCodecsRemoveAll(int index, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + index + " is null!");
                    return;
                }
                if (sip.AudioCodecs == null)
                {
                    Logger.Debug("Method \"SisMasterData_Sip_AudioCodecsRemoveAll(int index, byte sipType = (byte)SipType.SipClient)\": obj.AudioCodecs == null!");
                    return;
                }
                sip.AudioCodecs.Clear();
            }
            else
                Logger.Error("Method \"SisMasterData_Sip_AudioCodecsRemoveAll(int index, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
        }

        /// <summary>
        /// indexSip selects the client or trunk, and indexAudioCodec selects the codec. Only the
        /// upper bound of the codec index is checked here; a negative value ends in the catch and
        /// returns an empty string.
        /// </summary>
        public string GetSisMasterData_Sip_AudioCodec(int indexSip, int indexAudioCodec, byte sipType = (byte)SipType.SipClient)
        {
            try
            {
                if (indexSip < 0 || indexSip >= CountOfItems(sipType))
                {
                    Logger.Error("Method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\": indexSip < 0 || indexSip >= this.CountOfItems(sipType)! -> Value of indexSip: " + indexSip);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null)
                {
                    SisSipBase sip = this.GetSipTypeObject(indexSip, sipType);
                    if (sip == null)
                    {
                        Logger.Debug("Method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + indexSip + " is null!");
                        return String.Empty;
                    }
                    if (sip.AudioCodecs == null)
                    {
                        Logger.Debug("Method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\": obj.AudioCodecs == null!");
                        return String.Empty;
                    }
                    if (indexAudioCodec >= sip.AudioCodecs.Count)
                    {
                        Logger.Error("Method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\": indexAudioCodec >= Current count of items in collection!");
                        return String.Empty;
                    }
                    return sip.AudioCodecs[indexAudioCodec];
                }
                else
                    Logger.Error("Method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_Sip_AudioCodec(int index, byte sipType = (byte)SipType.SipClient)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Creates the codec list on the first add. Codecs keep their insertion order, and
        /// duplicates are allowed.
        /// </summary>
        public bool SisMasterData_Sip_AudioCodecAdd(int index, string audioCodec, byte sipType = (byte)SipType.SipClient)
        {
            try
            {
                if (index < 0 || index >= this.CountOfItems(sipType))
                {
                    Logger.Error("Method \"SisMasterData_Sip_AudioCodecAdd(int index, string audioCodec, byte sipType = (byte)SipType.SipClient)\": index < 0 || index >= this.CountOfItems(sipType)! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null)
                {
                    SisSipBase sip = this.GetSipTypeObject(index, sipType);
                    if (sip == null)
                    {
                        Logger.Debug("Method \"SisMasterData_Sip_AudioCodecAdd(int index, string audioCodec, byte sipType = (byte)SipType.SipClient)\": SipType with index: " + index + " is null!");
                        return false;
                    }
                    if (sip.AudioCodecs == null)
                        sip.AudioCodecs = new List<string>();

                    sip.AudioCodecs.Add(audioCodec);
                    return true;
                }
                else
                    Logger.Error("Method \"SisMasterData_Sip_AudioCodecAdd(int index, string audioCodec, byte sipType = (byte)SipType.SipClient)\": ManageJsonData.Instance == null!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMasterData_Sip_AudioCodecAdd(int index, string audioCodec, byte sipType = (byte)SipType.SipClient)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns false for a failed read.
        /// </summary>
        public bool GetSisMasterData_Sip_PollingActive(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.PollingActive, sipType);
            if (val == null) return false;
            return (bool)val;
        }

        /// <summary>
        /// Boxed as bool for the generic setter.
        /// </summary>
        public bool SetSisMasterData_Sip_PollingActive(int index, bool pollingActive, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.PollingActive, pollingActive, sipType);
        }

        /// <summary>
        /// Returns 0 for a failed read.
        /// </summary>
        public byte GetSisMasterData_Sip_PollingTime(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.PollingTime, sipType);
            if (val == null) return 0;
            return (byte)val;
        }

        /// <summary>
        /// The byte parameter keeps the boxed type the PollingTime case unboxes.
        /// </summary>
        public bool SetSisMasterData_Sip_PollingTime(int index, byte pollingTime, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.PollingTime, pollingTime, sipType);
        }

        /// <summary>
        /// Empty string for a failed read.
        /// </summary>
        public string GetSisMasterData_Sip_DtmfMode(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DtmfMode, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// The DTMF mode text is stored as given.
        /// </summary>
        public bool SetSisMasterData_Sip_DtmfMode(int index, string dtmfMode, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DtmfMode, dtmfMode, sipType);
        }

        /// <summary>
        /// Unboxed as Int16, matching the short the setter stores; 0 for a failed read.
        /// </summary>
        public Int16 GetSisMasterData_Sip_VolumeAdjustOutgoing(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.VolumeAdjustOutgoing, sipType);
            if (val == null) return 0;
            return (Int16)val;
        }

        /// <summary>
        /// The Int16 parameter boxes as short, as the generic setter requires.
        /// </summary>
        public bool SetSisMasterData_Sip_VolumeAdjustOutgoing(int index, Int16 volumeAdjustOutgoing, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.VolumeAdjustOutgoing, volumeAdjustOutgoing, sipType);
        }
        
        /// <summary>
        /// Unboxed as Int16; 0 for a failed read.
        /// </summary>
        public Int16 GetSisMasterData_Sip_VolumeAdjustIncoming(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.VolumeAdjustIncoming, sipType);
            if (val == null) return 0;
            return (Int16)val;
        }

        /// <summary>
        /// The Int16 parameter boxes as short.
        /// </summary>
        public bool SetSisMasterData_Sip_VolumeAdjustIncoming(int index, Int16 volumeAdjustIncoming, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.VolumeAdjustIncoming, volumeAdjustIncoming, sipType);
        }

        /// <summary>
        /// Returns false for a failed read.
        /// </summary>
        public bool GetSisMasterData_Sip_EarlyMedia(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.EarlyMedia, sipType);
            if (val == null) return false;
            return (bool)val;
        }

        /// <summary>
        /// Boxed as bool for the generic setter.
        /// </summary>
        public bool SetSisMasterData_Sip_EarlyMedia(int index, bool earlyMedia, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.EarlyMedia, earlyMedia, sipType);
        }

        /// <summary>
        /// Returns false for a failed read.
        /// </summary>
        public bool GetSisMasterData_Sip_InsecurePort(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.InsecurePort, sipType);
            if (val == null) return false;
            return (bool)val;
        }

        /// <summary>
        /// Boxed as bool.
        /// </summary>
        public bool SetSisMasterData_Sip_InsecurePort(int index, bool insecurePort, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.InsecurePort, insecurePort, sipType);
        }

        /// <summary>
        /// Returns false for a failed read.
        /// </summary>
        public bool GetSisMasterData_Sip_InsecureInvite(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.InsecureInvite, sipType);
            if (val == null) return false;
            return (bool)val;
        }

        /// <summary>
        /// Boxed as bool.
        /// </summary>
        public bool SetSisMasterData_Sip_InsecureInvite(int index, bool insecureInvite, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.InsecureInvite, insecureInvite, sipType);
        }

        /// <summary>
        /// Empty string for a failed read.
        /// </summary>
        public string GetSisMasterData_Sip_DialplanOutgoing(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DialplanOutgoing, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// The dial plan text is stored unparsed.
        /// </summary>
        public bool SetSisMasterData_Sip_DialplanOutgoing(int index, string dialplanOutgoing, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DialplanOutgoing, dialplanOutgoing, sipType);
        }

        /// <summary>
        /// Empty string for a failed read.
        /// </summary>
        public string GetSisMasterData_Sip_DialplanIncoming(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DialplanIncoming, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// The dial plan text is stored unparsed.
        /// </summary>
        public bool SetSisMasterData_Sip_DialplanIncoming(int index, string dialplanIncoming, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.DialplanIncoming, dialplanIncoming, sipType);
        }

        /// <summary>
        /// Returns the password text exactly as stored, or empty for a failed read.
        /// </summary>
        public string GetSisMasterData_Sip_Password(int index, byte sipType = (byte)SipType.SipClient)
        {
            var val = this.GetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Password, sipType);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// Stored exactly as given.
        /// </summary>
        public bool SetSisMasterData_Sip_Password(int index, string password, byte sipType = (byte)SipType.SipClient)
        {
            return this.SetSisMasterData_Sip_BaseData(index, SisMasterData_Sip_BaseData.Password, password, sipType);
        }

        /// <summary>
        /// Client-only field, so the index is checked against the client count. The condition then
        /// repeats the null and range checks before reading.
        /// </summary>
        public string GetSisMasterData_SipClient_SubscriberNumber(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipClientsCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipClient_SubscriberNumber(int index)\": index < 0 || index >= this.SisMasterData_SipClientsCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Clients != null &&
                    ManageJsonData.Instance.GetMasterData().Clients.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Clients[index].SubscriberNumber;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipClient_SubscriberNumber(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipClient_SubscriberNumber(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the subscriber number of one client. Returns false when the index is out of range
        /// or the data is missing.
        /// </summary>
        public bool SetSisMasterData_SipClient_SubscriberNumber(int index, string subscriberNumber)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipClientsCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipClient_SubscriberNumber(int index, string subscriberNumber)\": index < 0 || index >= this.SisMasterData_SipClientsCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Clients != null &&
                    ManageJsonData.Instance.GetMasterData().Clients.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Clients[index].SubscriberNumber = subscriberNumber;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipClient_SubscriberNumber(int index, string subscriberNumber)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipClient_SubscriberNumber(int index, string subscriberNumber)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns 0 both for a failed lookup and for a stored address 0.
        /// </summary>
        public byte GetSisMasterData_SipClient_Address(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipClientsCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipClient_Address(int index)\": index < 0 || index >= this.SisMasterData_SipClientsCount()! -> Value of index: " + index);
                    return 0;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Clients != null &&
                    ManageJsonData.Instance.GetMasterData().Clients.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Clients[index].Address;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipClient_Address(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipClient_Address(int index)\":", e);}
            return 0;
        }

        /// <summary>
        /// Writes the byte address of one client; false on an invalid index or missing data.
        /// </summary>
        public bool SetSisMasterData_SipClient_Address(int index, byte address)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipClientsCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipClient_Address()\": index < 0 || index >= this.SisMasterData_SipClientsCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Clients != null &&
                    ManageJsonData.Instance.GetMasterData().Clients.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Clients[index].Address = address;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipClient_Address()\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipClient_Address()\":", e);}
            return false;
        }

        /// <summary>
        /// Trunk-only field, checked against the trunk count. Returns 0 for a failed lookup.
        /// </summary>
        public byte GetSisMasterData_SipTrunk_Id(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_Id(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return 0;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].Id;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_Id(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_Id(int index)\":", e);}
            return 0;
        }

        /// <summary>
        /// Writes the trunk id; false on an invalid index or missing data.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_Id(int index, byte id)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_Id(int index, byte id)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].Id = id;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_Id(int index, byte id)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_Id(int index, byte id)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_Host(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_Host(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].Host;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_Host(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_Host(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// The host text is stored unparsed.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_Host(int index, string host)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_Host(int index, string host)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].Host = host;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_Host(int index, string host)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_Host(int index, string host)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_HostSecondary(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_HostSecondary(int index)\": index >= Sip Trunk collection! -> index < 0 || index >= this.SisMasterData_SipTrunksCount(): " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].HostSecondary;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_HostSecondary(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_HostSecondary(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// The secondary host is stored independently of the primary host.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_HostSecondary(int index, string hostSecondary)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_HostSecondary(int index, string hostSecondary)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].HostSecondary = hostSecondary;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_HostSecondary(int index, string hostSecondary)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_HostSecondary(int index, string hostSecondary)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns false both for a failed lookup and for a stored false.
        /// </summary>
        public bool GetSisMasterData_SipTrunk_RegistrationRequired(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_RegistrationRequired(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].RegistrationRequired;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_RegistrationRequired(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_RegistrationRequired(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Writes the registration flag; false on an invalid index or missing data.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_RegistrationRequired(int index, bool registrationRequired)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_RegistrationRequired(int index, string registrationUri)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].RegistrationRequired = registrationRequired;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_RegistrationUri(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_RegistrationUri(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount(): " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].RegistrationUri;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_RegistrationUri(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_RegistrationUri(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// The URI text is stored unparsed.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].RegistrationUri = registrationUri;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_RegistrationUri(int index, string registrationUri)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_Username(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_Username(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].Username;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_Username(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_Username(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the trunk user name; false on an invalid index or missing data.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_Username(int index, string username)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_Username(int index, string username)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].Username = username;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_Username(int index, string username)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_Username(int index, string username)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_FromUser(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_FromUser(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].FromUser;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_FromUser(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_FromUser(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the trunk's FromUser text as given.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_FromUser(int index, string fromUser)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_FromUser(int index, string fromUser)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].FromUser = fromUser;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_FromUser(int index, string fromUser)\":Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_FromUser(int index, string fromUser)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for an invalid index or missing data.
        /// </summary>
        public string GetSisMasterData_SipTrunk_FromDomain(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_FromDomain(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return String.Empty;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].FromDomain;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_FromDomain(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_FromDomain(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the trunk's FromDomain text as given.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_FromDomain(int index, string fromDomain)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_FromDomain(int index, string fromDomain)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].FromDomain = fromDomain;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_FromDomain(int index, string fromDomain)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_FromDomain(int index, string fromDomain)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns false for a failed lookup.
        /// </summary>
        public bool GetSisMasterData_SipTrunk_ForceRinging(int index)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"GetSisMasterData_SipTrunk_ForceRinging(int index)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    return ManageJsonData.Instance.GetMasterData().Trunks[index].ForceRinging;
                }
                else
                    Logger.Debug("Method \"GetSisMasterData_SipTrunk_ForceRinging(int index)\": Object == null or index >= number of objects!");
            }
            catch (Exception e) { Logger.Error("Exception in method \"GetSisMasterData_SipTrunk_ForceRinging(int index)\":", e); }
            return false;
        }

        /// <summary>
        /// Writes the ForceRinging flag; false on an invalid index or missing data.
        /// </summary>
        public bool SetSisMasterData_SipTrunk_ForceRinging(int index, bool forceRinging)
        {
            try
            {
                if (index < 0 || index >= this.SisMasterData_SipTrunksCount())
                {
                    Logger.Error("Method \"SetSisMasterData_SipTrunk_ForceRinging(int index, bool forceRinging)\": index < 0 || index >= this.SisMasterData_SipTrunksCount()! -> Value of index: " + index);
                    return false;
                }
                if (ManageJsonData.Instance != null &&
                    ManageJsonData.Instance.GetMasterData() != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks != null &&
                    ManageJsonData.Instance.GetMasterData().Trunks.Count > index)
                {
                    ManageJsonData.Instance.GetMasterData().Trunks[index].ForceRinging = forceRinging;
                    return true;
                }
                else
                    Logger.Debug("Method \"SetSisMasterData_SipTrunk_ForceRinging(int index, bool forceRinging)\":  Object == null or index >= number of objects!");
            }
            catch (Exception e) { Logger.Error("Exception in method \"SetSisMasterData_SipTrunk_ForceRinging(int index, bool forceRinging)\":", e); }
            return false;
        }

        #endregion

        #region private SisMetaData - Helper methods && public SisMetaData - methods
        /// <summary>
        /// Guard for the meta-data accessors: the JSON manager and its meta data must exist.
        /// </summary>
        private bool DoVariousChecksForSisMetaDataObjects()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisMetaDataObjects()\": ManageJsonData.Instance == null!");
                return false;
            }
            else if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisMetaDataObjects()\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns 0 when meta data is missing.
        /// </summary>
        public int GetSisMetaData_Version()
        {
            if (DoVariousChecksForSisMetaDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMetaData_Version()\": DoVariousChecksForSisMetaDataObjects() failed!");
                return 0;
            }
            return ManageJsonData.Instance.GetMetaData().Version;
        }
        
        /// <summary>
        /// Unlike the other version setters, this one reports success as a bool.
        /// </summary>
        public bool SetSisMetaData_Version(int version)
        {
            if (DoVariousChecksForSisMetaDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMetaData_Version()\": DoVariousChecksForSisMetaDataObjects() failed!");
                return false;
            }
            ManageJsonData.Instance.GetMetaData().Version = version;
            return true;
        }

        #endregion
        #region private SisMetaData.SisData.CctData - Helper methods && public SisMetaData.SisData.CctData - methods
        /// <summary>
        /// Guard for the CCT part of the meta data: the JSON manager, its meta data and DataOfCct
        /// must all exist. DataOfCct is never created on demand here.
        /// </summary>
        private bool DoVariousChecksForSisMetaData_SisDataObject()
        {
            if (DoVariousChecksForSisMetaDataObjects() == false)
            {
                Logger.Debug("Method \"GetSisMetaData_Version()\": DoVariousChecksForSisMetaData_SisDataObject() failed!");
                return false;
            }
            else if (ManageJsonData.Instance.GetMetaData().DataOfCct == null)
            {
                Logger.Debug("Method \"DoVariousChecksForSisMetaData_SisDataObject()\": ManageJsonData.Instance.GetMetaData().DataOfCct == null!");
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Generic reader boxed as object; null for missing data or an item the switch does not
        /// handle.
        /// </summary>
        public object GetSisMetaData_CctData(SisMetaData_CctData itemCctData)
        {
            if (DoVariousChecksForSisMetaData_SisDataObject() == false)
            {
                Logger.Debug("Method \"GetSisMetaData_CctData(SisMetaData_CctData itemCctData)\": DoVariousChecksForSisMetaData_SisDataObject() failed!");
                return null;
            }

            switch (itemCctData)
            {
                case SisMetaData_CctData.CctVersion:
                    return ManageJsonData.Instance.GetMetaData().DataOfCct.CctVersion;
                case SisMetaData_CctData.OperatingSystem:
                    return ManageJsonData.Instance.GetMetaData().DataOfCct.OperatingSystem;
                case SisMetaData_CctData.Timestamp:
                    return ManageJsonData.Instance.GetMetaData().DataOfCct.Timestamp;
                case SisMetaData_CctData.Locale:
                    return ManageJsonData.Instance.GetMetaData().DataOfCct.Locale;
                default:
                    return null;
            }  
        }

        /// <summary>
        /// Generic writer. Timestamp must be boxed as UInt32 and the other items as string. This
        /// method has no catch, so a wrong boxed type throws InvalidCastException into the caller.
        /// </summary>
        public bool SetSisMetaData_CctData(SisMetaData_CctData itemCctData, object value)
        {
            if (DoVariousChecksForSisMetaData_SisDataObject() == false)
            {
                Logger.Debug("Method \"SetSisMetaData_CctData(SisMetaData_CctData itemCctData, object value)\": DoVariousChecksForSisMetaData_SisDataObject() failed!");
                return false;
            }

            switch (itemCctData)
            {
                case SisMetaData_CctData.CctVersion:
                    ManageJsonData.Instance.GetMetaData().DataOfCct.CctVersion = (string)value;
                    break;
                case SisMetaData_CctData.OperatingSystem:
                    ManageJsonData.Instance.GetMetaData().DataOfCct.OperatingSystem = (string)value;
                    break;
                case SisMetaData_CctData.Timestamp:
                    ManageJsonData.Instance.GetMetaData().DataOfCct.Timestamp = (UInt32)value;
                    break;
                case SisMetaData_CctData.Locale:
                    ManageJsonData.Instance.GetMetaData().DataOfCct.Locale = (string)value;
                    break;
                default:
                    return false;
            } 
            return true;
        }

        /// <summary>
        /// Empty string when the CCT data is missing.
        /// </summary>
        public string GetSisMetaData_CctData_CctVersion()
        {
            object val = this.GetSisMetaData_CctData(SisMetaData_CctData.CctVersion);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// Boxed as string for the generic writer.
        /// </summary>
        public bool SetSisMetaData_CctData_CctVersion(string version)
        {
            return this.SetSisMetaData_CctData(SisMetaData_CctData.CctVersion, version);
        }

        /// <summary>
        /// Empty string when the CCT data is missing.
        /// </summary>
        public string GetSisMetaData_CctData_OperatingSystem()
        {
            object val = this.GetSisMetaData_CctData(SisMetaData_CctData.OperatingSystem);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// Boxed as string for the generic writer.
        /// </summary>
        public bool SetSisMetaData_CctData_OperatingSystem(string operatingSystem)
        {
            return this.SetSisMetaData_CctData(SisMetaData_CctData.OperatingSystem, operatingSystem);
        }

        /// <summary>
        /// Returns 0 both when the data is missing and when the stored timestamp is 0.
        /// </summary>
        public UInt32 GetSisMetaData_CctData_Timestamp()
        {
            object val = this.GetSisMetaData_CctData(SisMetaData_CctData.Timestamp);
            if (val == null) return 0;
            return (UInt32)val;
        }

        /// <summary>
        /// The UInt32 parameter keeps the boxed type that SetSisMetaData_CctData casts to.
        /// </summary>
        public bool SetSisMetaData_CctData_Timestamp(UInt32 timestamp)
        {
            return this.SetSisMetaData_CctData(SisMetaData_CctData.Timestamp, timestamp);
        }

        /// <summary>
        /// Empty string when the CCT data is missing.
        /// </summary>
        public string GetSisMetaData_CctData_Locale()
        {
            object val = this.GetSisMetaData_CctData(SisMetaData_CctData.Locale);
            if (val == null) return String.Empty;
            return (string)val;
        }

        /// <summary>
        /// Boxed as string for the generic writer.
        /// </summary>
        public bool SetSisMetaData_CctData_Locale(string locale)
        {
            return this.SetSisMetaData_CctData(SisMetaData_CctData.Locale, locale);
        }


        #endregion
        #region private SisMetaData.SisData - Helper methods && public SisMetaData.SisData - methods
        /// <summary>
        /// Returns 0 when meta data or DataOfSis is missing.
        /// </summary>
        public UInt32 GetSisMetaData_SisData_SerialNumber()
        {
            if (ManageJsonData.Instance != null && ManageJsonData.Instance.GetMetaData() != null && ManageJsonData.Instance.GetMetaData().DataOfSis != null)
                return ManageJsonData.Instance.GetMetaData().DataOfSis.SerialNumber;
            else
                Logger.Debug("Method \"GetSisMetaData_SisData_SerialNumber()\": ManageJsonData.Instance == null!");
            return 0;
        }

        /// <summary>
        /// Does not create DataOfSis, so a missing object makes this a logged no-op. The Platform
        /// and SisVersion setters create the object instead.
        /// </summary>
        public void SetSisMetaData_SisData_SerialNumber(UInt32 serialNumber)
        {
            if (ManageJsonData.Instance != null && ManageJsonData.Instance.GetMetaData() != null && ManageJsonData.Instance.GetMetaData().DataOfSis != null)
                ManageJsonData.Instance.GetMetaData().DataOfSis.SerialNumber = serialNumber;
            else
                Logger.Error("Method \"SetSisMetaData_SisData_SerialNumber(uint serialNumber)\": ManageJsonData.Instance == null!");
        }

        /// <summary>
        /// Empty string when any level down to DataOfSis is missing.
        /// </summary>
        public string GetSisMetaData_SisData_Platform()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"GetSisMetaData_SisData_Platform()\": ManageJsonData.Instance == null!");
                return String.Empty;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"GetSisMetaData_SisData_Platform()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return String.Empty;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"GetSisMetaData_SisData_Platform()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.Platform;
        }

        /// <summary>
        /// Creates DataOfSis on demand, so this can be the first write into an empty SIS section.
        /// </summary>
        public bool SetSisMetaData_SisData_Platform(string platform)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SetSisMetaData_SisData_Platform(string platform)\": ManageJsonData.Instance == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SetSisMetaData_SisData_Platform(string platform)\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                ManageJsonData.Instance.GetMetaData().DataOfSis = new SisData();

            ManageJsonData.Instance.GetMetaData().DataOfSis.Platform = platform;
            return true;
        }

        /// <summary>
        /// Empty string when any level down to DataOfSis is missing.
        /// </summary>
        public string GetSisMetaData_SisData_SisVersion()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"GetSisMetaData_SisData_SisVersion()\": ManageJsonData.Instance == null!");
                return String.Empty;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"GetSisMetaData_SisData_SisVersion()\": ManageJsonData.Instance.GetMetaData() == null!");
                return String.Empty;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"GetSisMetaData_SisData_SisVersion()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return String.Empty;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.SisVersion;
        }

        /// <summary>
        /// Creates DataOfSis on demand, like the Platform setter.
        /// </summary>
        public bool SetSisMetaData_SisData_SisVersion(string sisVersion)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SetSisMetaData_SisData_SisVersion(string sisVersion)\": ManageJsonData.Instance == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SetSisMetaData_SisData_SisVersion(string sisVersion)\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                ManageJsonData.Instance.GetMetaData().DataOfSis = new SisData();

            ManageJsonData.Instance.GetMetaData().DataOfSis.SisVersion = sisVersion;
            return true;
        }

        /// <summary>
        /// Returns -1 when any level down to the key-subscriber list is missing.
        /// </summary>
        public int SisMetaData_SisData_KeySubscribersCount()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SisMetaData_SisData_KeySubscribersCount()\": ManageJsonData.Instance == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersCount()\": ManageJsonData.Instance.GetMetaData() == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersCount()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersCount()\": ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers.Count;
        }

        /// <summary>
        /// Empties the list but keeps it; a missing list stays missing.
        /// </summary>
        public void SisMetaData_SisData_KeySubscribersRemoveAll()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SisMetaData_SisData_KeySubscribersRemoveAll()\": ManageJsonData.Instance == null!");
                return;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersRemoveAll()\": ManageJsonData.Instance.GetMetaData() == null!");
                return;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersRemoveAll()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_KeySubscribersRemoveAll()\": ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null!");
                return;
            }
            ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers.Clear();
        }

        /// <summary>
        /// Only the upper bound of the index is checked; a negative index throws in the list
        /// indexer and the catch returns null.
        /// </summary>
        public KeySubscriber GetSisMetaData_SisData_KeySubscriber(int index)
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"GetSisMetaData_SisData_KeySubscriber(int index)\": ManageJsonData.Instance == null!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber(int index)\": ManageJsonData.Instance.GetMetaData() == null!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null!");
                    return null;
                }
                if (index >= this.SisMetaData_SisData_KeySubscribersCount())
                {
                    Logger.Error("Method \"GetSisMetaData_SisData_KeySubscriber(int index)\": index >= Current count of items in collection!");
                    return null;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber(int index)\":", e);}
            return null;
        }

        /// <summary>
        /// Creates DataOfSis and the list as needed, appends a default KeySubscriber and returns
        /// its index, so the first add on empty data returns 0.
        /// </summary>
        public int SisMetaData_SisData_KeySubscriberAdd()
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"GSisMetaData_SisData_KeySubscriberAdd(KeySubscriber keySubscriber)\": ManageJsonData.Instance == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"GSisMetaData_SisData_KeySubscriberAdd(KeySubscriber keySubscriber)\": ManageJsonData.Instance.GetMetaData() == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis = new SisData();

                if (ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers = new List<KeySubscriber>();

                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers.Add(new KeySubscriber());

                return this.SisMetaData_SisData_KeySubscribersCount() - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_KeySubscriberAdd(KeySubscriber keySubscriber)\":", e);}
            return -1;
        }

        /// <summary>
        /// Guard shared by the key-subscriber field accessors: meta data, DataOfSis and the list
        /// must exist, and the index must be below the count.
        /// </summary>
        private bool DoVariousChecksForKeySubscriberObject(int index)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"DoVariousChecksForKeySubscriberObject(int index)\": ManageJsonData.Instance == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForKeySubscriberObject(int index)\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"DoVariousChecksForKeySubscriberObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null)
            {
                Logger.Debug("Method \"DoVariousChecksForKeySubscriberObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers == null!");
                return false;
            }
            if (index >= this.SisMetaData_SisData_KeySubscribersCount())
            {
                Logger.Error("Method \"DoVariousChecksForKeySubscriberObject(int index)\": index >= Current count of items in collection!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty string for a failed check.
        /// </summary>
        public String GetSisMetaData_SisData_KeySubscriber_Mac(int index)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber_Mac(int index)\": An error has occurred!");
                    return String.Empty;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Mac;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber_Mac(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the Mac text of one key subscriber; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_KeySubscriber_Mac(int index, string mac)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_KeySubscriber_Mac(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Mac = mac;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_KeySubscriber_Mac(int index)\":", e);}
            return false;

        }

        /// <summary>
        /// Returns false both for a failed check and for a stored false.
        /// </summary>
        public bool GetSisMetaData_SisData_KeySubscriber_Online(int index)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber_Online(int index)\": An error has occurred!");
                    return false;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Online;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber_Online(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Writes the Online flag; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_KeySubscriber_Online(int index, bool online)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_KeySubscriber_Online(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Online = online;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_KeySubscriber_Online(int index)\":", e);}
            return false;
        }
        
        /// <summary>
        /// Returns 0 for a failed check.
        /// </summary>
        public byte GetSisMetaData_SisData_KeySubscriber_Instance(int index)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber_Instance(int index)\": An error has occurred!");
                    return 0;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Instance;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber_Instance(int index)\":", e);}
            return 0;
        }

        /// <summary>
        /// Writes the Instance byte; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_KeySubscriber_Instance(int index, byte instance)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_KeySubscriber_Instance(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Instance = instance;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_KeySubscriber_Instance(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns 0 for a failed check.
        /// </summary>
        public byte GetSisMetaData_SisData_KeySubscriber_Slot(int index)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber_Slot(int index)\": An error has occurred!");
                    return 0;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Slot;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber_Slot(int index)\":", e);}
            return 0;
        }

        /// <summary>
        /// Writes the Slot byte; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_KeySubscriber_Slot(int index, byte slot)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_KeySubscriber_Slot(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Slot = slot;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_KeySubscriber_Slot(int index)\":", e);}
            return false;
        }
        
        /// <summary>
        /// Returns 0 for a failed check.
        /// </summary>
        public byte GetSisMetaData_SisData_KeySubscriber_Subscriber(int index)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_KeySubscriber_Subscriber(int index)\": An error has occurred!");
                    return 0;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Subscriber;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_KeySubscriber_Subscriber(int index)\":", e);}
            return 0;
        }

        /// <summary>
        /// Writes the Subscriber byte; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_KeySubscriber_Subscriber(int index, byte subscriber)
        {
            try
            {
                if (DoVariousChecksForKeySubscriberObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_KeySubscriber_Subscriber(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.KeySubscribers[index].Subscriber = subscriber;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_KeySubscriber_Subscriber(int index)\":", e);}
            return false;
        }


        /// <summary>
        /// Returns -1 when any level down to the app list is missing.
        /// </summary>
        public int SisMetaData_SisData_AppsCount()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SisMetaData_SisData_AppsCount()\": ManageJsonData.Instance == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_AppsCount()\": ManageJsonData.Instance.GetMetaData() == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_AppsCount()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_AppsCount()\": ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.Apps.Count;
        }

        /// <summary>
        /// Empties the app list but keeps it; a missing list stays missing.
        /// </summary>
        public void SisMetaData_SisData_AppsRemoveAll()
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"SisMetaData_SisData_AppsRemoveAll()\": ManageJsonData.Instance == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_AppsRemoveAll()\": ManageJsonData.Instance.GetMetaData() == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_AppsRemoveAll()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_AppsRemoveAll()\": ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null!");
                    return;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Apps.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_AppsRemoveAll()\":", e);}
        }

        /// <summary>
        /// Creates DataOfSis and the app list as needed, appends a default AppData and returns its
        /// index.
        /// </summary>
        public int SisMetaData_SisData_AppAdd()
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"SisMetaData_SisData_AppsAdd()\": ManageJsonData.Instance == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_AppsAdd()\": ManageJsonData.Instance.GetMetaData( == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis = new SisData();

                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis.Apps = new List<AppData>();

                ManageJsonData.Instance.GetMetaData().DataOfSis.Apps.Add(new AppData());

                return this.SisMetaData_SisData_AppsCount() - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_AppsAdd()\":", e);}
            return -1;
        }

        /// <summary>
        /// Guard shared by the app field accessors: meta data, DataOfSis and the app list must
        /// exist, and the index must be below the count.
        /// </summary>
        private bool DoVariousChecksForAppdataObject(int index)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"DoVariousChecksForAppdataObject(int index)\": ManageJsonData.Instance == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForAppdataObject(int index)\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"DoVariousChecksForAppdataObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null)
            {
                Logger.Debug("Method \"DoVariousChecksForAppdataObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.Apps == null!");
                return false;
            }
            if (index >= this.SisMetaData_SisData_AppsCount())
            {
                Logger.Error("Method \"DoVariousChecksForAppdataObject(int index)\": index >= Current count of items in collection!");
                return false;
            }
            return true;
        }

        private AppData GetSisMetaData_SisData_App(int index)
        {
            try
            {
                if (DoVariousChecksForAppdataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_App(int index)\": An error has occurred!");
                    return null;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Apps[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_App(int index)\":", e);}
            return null;
        }

        /// <summary>
        /// Empty string for a failed check.
        /// </summary>
        public string GetSisMetaData_SisData_AppData_Name(int index)
        {
            try
            {
                if (DoVariousChecksForAppdataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_AppData_Name(int index)\": An error has occurred!");
                    return String.Empty;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Apps[index].Name;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_AppData_Name(int index)\":", e);}
            return String.Empty;

        }

        /// <summary>
        /// Writes the app name; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_AppData_Name(int index, string name)
        {
            try
            {
                if (DoVariousChecksForAppdataObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_AppData_Name(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Apps[index].Name = name;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_AppData_Name(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Empty string for a failed check.
        /// </summary>
        public string GetSisMetaData_SisData_AppData_Version(int index)
        {
            try
            {
                if (DoVariousChecksForAppdataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_AppData_Version(int index)\": An error has occurred!");
                    return String.Empty;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Apps[index].Version;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_AppData_Version(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the app version text; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_AppData_Version(int index, string version)
        {
            try
            {
                if (DoVariousChecksForAppdataObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_AppData_Version(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Apps[index].Version = version;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_AppData_Version(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns -1 when any level down to the interface list is missing.
        /// </summary>
        public int SisMetaData_SisData_InterfacesCount()
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SisMetaData_SisData_InterfacesCount\": ManageJsonData.Instance == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_InterfacesCount\": ManageJsonData.Instance.GetMetaData() == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_InterfacesCount\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_InterfacesCount\": ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces.Count;
        }

        /// <summary>
        /// Empties the interface list but keeps it; a missing list stays missing.
        /// </summary>
        public void SisMetaData_SisData_InterfacesRemoveAll()
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"SisMetaData_SisData_InterfacesRemoveAll()\": ManageJsonData.Instance == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_InterfacesRemoveAll()\": ManageJsonData.Instance.GetMetaData() == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_InterfacesRemoveAll()\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                    return;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_InterfacesCount\": ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null!");
                    return;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_InterfacesRemoveAll()\":", e);}
        }

        /// <summary>
        /// Creates DataOfSis and the interface list as needed, appends a default InterfaceData and
        /// returns its index.
        /// </summary>
        public int SisMetaData_SisData_InterfaceAdd()
        {
            try
            {
                if (ManageJsonData.Instance == null)
                {
                    Logger.Error("Method \"SisMetaData_SisData_InterfaceAdd()\": ManageJsonData.Instance == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData() == null)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_InterfaceAdd()\": ManageJsonData.Instance.GetMetaData() == null!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis = new SisData();

                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces = new List<InterfaceData>();

                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces.Add(new InterfaceData());

                return this.SisMetaData_SisData_InterfacesCount() - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_InterfaceAdd()\":", e);}
            return -1;
        }

        /// <summary>
        /// Guard shared by the interface accessors: meta data, DataOfSis and the interface list
        /// must exist, and the index must be below the count.
        /// </summary>
        private bool DoVariousChecksForInterfaceDataObject(int index)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"DoVariousChecksForInterfaceDataObject(int index)\": ManageJsonData.Instance == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"DoVariousChecksForInterfaceDataObject(int index)\": ManageJsonData.Instance.GetMetaData() == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"DoVariousChecksForInterfaceDataObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return false;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null)
            {
                Logger.Debug("Method \"DoVariousChecksForInterfaceDataObject(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.InterfaceData == null!");
                return false;
            }
            if (index >= this.SisMetaData_SisData_InterfacesCount())
            {
                Logger.Error("Method \"DoVariousChecksForInterfaceDataObject(int index)\": index >= Current count of items in collection!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the stored InterfaceData at that index, or null for a failed check.
        /// </summary>
        public InterfaceData GetSisMetaData_SisData_Interface(int index)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_Interface(int index)\": An error has occurred!");
                    return null;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_App(int index)\":", e);}
            return null;
        }

        /// <summary>
        /// Empty string for a failed check.
        /// </summary>
        public string GetSisMetaData_SisData_Interface_Name(int index)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_InterfaceData_Name(int index)\": An error has occurred!");
                    return String.Empty;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Name;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_InterfaceData_Name(int index)\":", e);}
            return String.Empty;
        }

        /// <summary>
        /// Writes the interface name; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_Interface_Name(int index, string name)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_InterfaceData_Name(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Name = name;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_InterfaceData_Name(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Returns false for a failed check.
        /// </summary>
        public bool GetSisMetaData_SisData_Interface_Outbound(int index)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_InterfaceData_Outbound(int index)\": An error has occurred!");
                    return false;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Outbound;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_InterfaceData_Outbound(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Writes the Outbound flag; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_Interface_Outbound(int index, bool outbound)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_InterfaceData_Outbound(int index)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Outbound = outbound;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_InterfaceData_Outbound(int index)\":", e);}
            return false;
            
        }

        /// <summary>
        /// Returns false for a failed check.
        /// </summary>
        public bool GetSisMetaData_SisData_Interface_Configurable(int index)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_InterfaceData_Configurable(int index)\": An error has occurred!");
                    return false;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Configurable;
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_InterfaceData_Configurable(int index)\":", e);}
            return false;
        }

        /// <summary>
        /// Writes the Configurable flag; false on a failed check.
        /// </summary>
        public bool SetSisMetaData_SisData_Interface_Configurable(int index, bool configurable)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"SetSisMetaData_SisData_InterfaceData_Configurable(int index, bool configurable)\": An error has occurred!");
                    return false;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Configurable = configurable;
                return true;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SetSisMetaData_SisData_InterfaceData_Configurable(int index, bool configurable)\":", e);}
            return false;
        }

        /// <summary>
        /// Address count of one interface. Returns -1 when any level down to that interface's
        /// address list is missing, or when the index is at or past the interface count.
        /// </summary>
        public int SisMetaData_SisData_Interface_Addresses_Count(int index)
        {
            if (ManageJsonData.Instance == null)
            {
                Logger.Error("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": ManageJsonData.Instance == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData() == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": ManageJsonData.Instance.GetMetaData() == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis == null!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces == null!");
                return -1;
            }
            if (index >= ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces.Count)
            {
                Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": index >= ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces.Count!");
                return -1;
            }
            if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Addresses == null)
            {
                Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_Count(int index)\": ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Addresses == null!");
                return -1;
            }
            return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Addresses.Count;
        }

        /// <summary>
        /// Clears one interface's address list. The guard checks the interface but not its address
        /// list; a missing list throws inside Clear, and the catch logs it.
        /// </summary>
        public void SisMetaData_SisData_Interface_Addresses_RemoveAll(int index)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(index) == false)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_Interface_Addresses_RemoveAll(int index)\": this.DoVariousChecksForInterfaceDataObject(index) == false!");
                    return;
                }
                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[index].Addresses.Clear();
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_Interface_Addresses_RemoveAll(int index)\":", e);}
        }

        /// <summary>
        /// Creates the interface's address list on first use, appends the address and returns its
        /// index (the new count minus one).
        /// </summary>
        public int SisMetaData_SisData_Interface_Address_Add(int indexOfInterface, string address)
        {
            try
            {
                if (DoVariousChecksForInterfaceDataObject(indexOfInterface) == false)
                {
                    Logger.Debug("Method \"SisMetaData_SisData_Interface_Address_Add(int indexOfInterface, string address)\": this.DoVariousChecksForInterfaceDataObject(indexOfInterface) == false!");
                    return -1;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses == null)
                    ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses = new List<String>();

                ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses.Add(address);

                return this.SisMetaData_SisData_Interface_Addresses_Count(indexOfInterface) - 1;
            }
            catch (Exception e) {Logger.Error("Exception in method \"SisMetaData_SisData_Interface_Address_Add(int indexOfInterface, string address)\":", e);}
            return -1;
        }

        /// <summary>
        /// True when indexOfAddress is below the address count. A count of -1, meaning something is
        /// missing, makes every non-negative index fail.
        /// </summary>
        private bool DoVariousChecksForInterface_Addresses_Object(int indexOfInterface, int indexOfAddress)
        {
            if (indexOfAddress >= this.SisMetaData_SisData_Interface_Addresses_Count(indexOfInterface))
                return false;

            return true;
        }

        /// <summary>
        /// Returns null rather than an empty string on every failure path, unlike most getters in
        /// this class.
        /// </summary>
        public String GetSisMetaData_SisData_Interface_Address(int indexOfInterface, int indexOfAddress)
        {
            try
            {
                if (DoVariousChecksForInterface_Addresses_Object(indexOfInterface, indexOfAddress) == false)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_Interface_Address(int indexOfInterface, int indexOfAddress)\": this.DoVariousChecksForInterface_Addresses_Object(indexOfInterface, indexOfAddress) == false!");
                    return null;
                }
                if (ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses == null)
                {
                    Logger.Debug("Method \"GetSisMetaData_SisData_Interface_Address(int indexOfInterface, int indexOfAddress)\": ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses == null!");
                    return null;
                }
                return ManageJsonData.Instance.GetMetaData().DataOfSis.Interfaces[indexOfInterface].Addresses[indexOfAddress];
            }
            catch (Exception e) {Logger.Error("Exception in method \"GetSisMetaData_SisData_Interface_Address(int indexOfInterface, int indexOfAddress)\":", e);}
            return null;
        }
        #endregion
        #region public Release 1.11.0 - 1.12.0 - CCTExport
        #region creating the cctx-archive
        /// <summary>
        /// Result codes of the archive methods, returned to callers as int; 0 means success.
        /// </summary>
        public enum ReturnValues : int
        {
            NoError = 0,
            NoCctxFileWasSpecified = 1,
            NoCctFileWasSpecified = 2,
            NoFileWasSpecified = 3,
            NoExtractedFilenameWasSpecified = 4,
            ExceptionWasThrown = 5,
            DirectoryDoesNotExist = 6,
            DirectoryIsEmpty = 7
        }

        /// <summary>
        /// Builds a fresh .cctx archive from every file below a directory. It checks the extension,
        /// deletes any existing archive (waiting up to three times 500 ms while it is locked),
        /// checks that the source directory exists and is not empty, and writes a zip with LZMA
        /// compression. The result is one of the ReturnValues codes.
        /// </summary>
        public int CreateCctxArchive(string cctxArchivePath, string fullPathToBeCompressed)
        {
            try
            {
                // Extension check: the last five characters, lower-cased, must equal ".cctx".
                // "Backup.CCTX" passes, while "Backup.zip" gives NoCctxFileWasSpecified.
                var fileExtension = cctxArchivePath.Substring(cctxArchivePath.Length - 5);
                fileExtension = fileExtension.ToLower();

                if (String.IsNullOrEmpty(cctxArchivePath) || String.Compare(fileExtension, CctxArchiveExtensionWithDot, StringComparison.Ordinal) != 0)
                    return (int)ReturnValues.NoCctxFileWasSpecified;

                if (File.Exists(cctxArchivePath))
                {
                    // Waits at most about 1.5 s for a lock to clear. After that, Delete is tried
                    // anyway, and a failure there ends as ExceptionWasThrown.
                    var lockedCounter = 0;
                    var cctxFile = new FileInfo(cctxArchivePath);

                    // try to delete the file which could exist
                    while (IsFileLocked(cctxFile) && lockedCounter < 3)
                    {
                        Logger.Info("Method \"CreateCctxArchive(string cctxArchivePath, string cctFilePath)\": File \"" + cctxArchivePath + "\" is locked!");
                        System.Threading.Thread.Sleep( 500 );
                        ++lockedCounter;
                    }

                    if (File.Exists(cctxArchivePath))
                        cctxFile.Delete();
                }

                // new cctx zip file
                if (String.IsNullOrEmpty(fullPathToBeCompressed) || Directory.Exists(fullPathToBeCompressed) == false)
                    return (int)ReturnValues.DirectoryDoesNotExist;

                var di = new DirectoryInfo(fullPathToBeCompressed);
                // GetFileSystemInfos counts files and subdirectories, so a directory that holds
                // only empty subfolders passes this check.
                var infos = di.GetFileSystemInfos();
                if (infos.Length == 0)
                    return (int)ReturnValues.DirectoryIsEmpty;

                using (var stream = File.OpenWrite(cctxArchivePath))
                {
                    using (var writer = SharpCompress.Writers.WriterFactory.Open(stream, SharpCompress.Common.ArchiveType.Zip, SharpCompress.Common.CompressionType.LZMA))
                    {
                        // WriteAll adds every file matched by "*" in all subdirectories, with
                        // entry keys relative to the source directory.
                        writer.WriteAll(fullPathToBeCompressed, "*", SearchOption.AllDirectories);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"CreateCctxArchive(string cctxArchivePath, string cctFilePath)\":", e);
                return (int)ReturnValues.ExceptionWasThrown;
            }
            return (int)ReturnValues.NoError;
        }
        #endregion
        #region adding files to the cctx-archive
        /// <summary>
        /// Adds or replaces one file in a .cctx archive: partOfFilePath becomes the entry key and
        /// cctFilePath is the file on disk. When no archive exists yet, one is created containing
        /// only this file.
        /// </summary>
        public int AddFileToCctxArchive(string cctxArchivePath, string cctFilePath, string partOfFilePath)
        {
            try
            {
                var fileExtension = cctxArchivePath.Substring(cctxArchivePath.Length - 5);
                fileExtension = fileExtension.ToLower();

                if (String.IsNullOrEmpty(cctxArchivePath) || String.Compare(fileExtension, CctxArchiveExtensionWithDot, StringComparison.Ordinal) != 0)
                    return (int)ReturnValues.NoCctxFileWasSpecified;

                if (String.IsNullOrEmpty(cctFilePath) || File.Exists(cctFilePath) == false)
                    return (int)ReturnValues.NoFileWasSpecified;
                 
                // A Zip stream cannot be appended to: the archive is written anew, with the entries
                // it held (read into memory first) before this file, which replaces an entry of
                // its name.
                using (var oldArchive = File.Exists(cctxArchivePath) ? ArchiveFactory.Open(new MemoryStream(File.ReadAllBytes(cctxArchivePath))) : null)
                using (var stream = File.Create(cctxArchivePath))
                {
                    // File.Create above has already truncated the archive on disk, which is why
                    // the old content had to be read into memory before it.
                    using (var writer = SharpCompress.Writers.WriterFactory.Open(stream, SharpCompress.Common.ArchiveType.Zip, SharpCompress.Common.CompressionType.LZMA))
                    {
                        // Entries are compared after backslashes are turned into slashes, so
                        // partOfFilePath "sub\a.cct" replaces the old entry "sub/a.cct". Directory
                        // entries are not carried over, and the kept entries keep their
                        // modification times.
                        if (oldArchive != null)
                            foreach (var entry in oldArchive.Entries)
                                if (entry.IsDirectory == false && entry.Key != partOfFilePath.Replace("\\", "/"))
                                    using (var entryStream = entry.OpenEntryStream())
                                        writer.Write(entry.Key, entryStream, entry.LastModifiedTime);
                        // The new file is written last, after all the carried-over entries.
                        writer.Write(partOfFilePath, cctFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"AddFileToCctxArchive(string cctxArchivePath, string cctFilePath, string partOfFilePath)\":", e);
                return (int)ReturnValues.ExceptionWasThrown;
            }

            return (int)ReturnValues.NoError;
        }
        #endregion
        #region extracting file from cctx-archive
        /// <summary>
        /// Extracts one named entry into a directory, recreating its folder path there and
        /// overwriting any existing file. A name with backslashes is matched in its slash form, the
        /// form used for keys in the archive. If no entry matches, nothing is written and NoError
        /// is still returned.
        /// </summary>
        public int ExtractFileFromCctxArchive(string cctxArchivePath, string nameOfFileInArchiveToExtract, string pathToExtractTo)
        {
            try
            {
                var fileExtension = cctxArchivePath.Substring(cctxArchivePath.Length - 5);
                fileExtension = fileExtension.ToLower();

                if (String.IsNullOrEmpty(cctxArchivePath) || String.Compare(fileExtension, CctxArchiveExtensionWithDot, StringComparison.Ordinal) != 0)
                    return (int)ReturnValues.NoCctxFileWasSpecified;

                if (String.IsNullOrEmpty(nameOfFileInArchiveToExtract))
                    return (int)ReturnValues.NoFileWasSpecified;

                if (String.IsNullOrEmpty(pathToExtractTo))
                    return (int)ReturnValues.NoExtractedFilenameWasSpecified;

                using (var archive = SharpCompress.Archives.ArchiveFactory.Open(cctxArchivePath))
                {
                    foreach (var entry in archive.Entries)
                    {
                        if (entry.IsDirectory == false)
                        {
                            // replace backslashes with slashes
                            var localNameOfFileInArchiveToExtract = nameOfFileInArchiveToExtract;
                            if (localNameOfFileInArchiveToExtract.IndexOf("\\", StringComparison.Ordinal) > -1)
                                localNameOfFileInArchiveToExtract = localNameOfFileInArchiveToExtract.Replace("\\", "/");

                            if (entry.Key == localNameOfFileInArchiveToExtract)
                            {
                                // ExtractFullPath keeps the entry's folders below pathToExtractTo.
                                // The loop stops at the first match.
                                entry.WriteToDirectory(pathToExtractTo, new SharpCompress.Common.ExtractionOptions()
                                                                        {
                                                                            ExtractFullPath = true,
                                                                            Overwrite = true
                                                                        });
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ExtractFileFromCctxArchive(string cctxArchivePath, string nameOfFileInArchiveToExtract, string extractedFileName)\":", e);
                return (int)ReturnValues.ExceptionWasThrown;
            }
            return (int)ReturnValues.NoError;
        }
        #endregion
        #region extracting the cct-file from archive
        /// <summary>
        /// Like ExtractFileFromCctxArchive, but always for the fixed entry name CCTFile.cct at the
        /// archive root. A missing entry also returns NoError.
        /// </summary>
        public int ExtractCctFileFromCctxArchive(string cctxArchivePath, string pathToExtractTo)
        {
            try
            {
                var fileExtension = cctxArchivePath.Substring(cctxArchivePath.Length - 5);
                fileExtension = fileExtension.ToLower();

                if (String.IsNullOrEmpty(cctxArchivePath) || String.Compare(fileExtension, CctxArchiveExtensionWithDot, StringComparison.Ordinal) != 0)
                    return (int)ReturnValues.NoCctxFileWasSpecified;

                if (String.IsNullOrEmpty(pathToExtractTo))
                    return (int)ReturnValues.NoExtractedFilenameWasSpecified;

                using (var archive = SharpCompress.Archives.ArchiveFactory.Open(cctxArchivePath))
                {
                    foreach (var entry in archive.Entries)
                    {
                        if (entry.IsDirectory == false && entry.Key == NameOfCctFileInArchive)
                        {
                            entry.WriteToDirectory(pathToExtractTo, new SharpCompress.Common.ExtractionOptions()
                                                                    {
                                                                        ExtractFullPath = true,
                                                                        Overwrite = true
                                                                    });
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ExtractCctFileFromCctxArchive(string cctxArchivePath, string pathToExtractTo)\":", e);
                return (int)ReturnValues.ExceptionWasThrown;
            }
            return (int)ReturnValues.NoError;
        }
        #endregion


        /// <summary>
        /// Fixed names used by the archive methods; the extension comparison is made on lower-cased
        /// text.
        /// </summary>
        private const string CctxArchiveExtensionWithDot = ".cctx";
        private const string CctFileExtensionWithDot = ".cct";
        private const string NameOfCctFileInArchive = "CCTFile.cct";

        /// <summary>
        /// Treats the file as locked when it cannot be opened for exclusive read-write access. Any
        /// IOException counts, including FileNotFoundException, so a file deleted in the meantime
        /// also reads as locked. Other exceptions, such as UnauthorizedAccessException, reach the
        /// caller.
        /// </summary>
        private bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }

            //file is not locked
            return false;
        }
        #endregion
    }
}
