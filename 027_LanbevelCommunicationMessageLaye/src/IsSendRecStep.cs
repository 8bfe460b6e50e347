namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using System.Collections.Generic;
    using Lanbevel.Common.Defines;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Common.Cct;
    using Lanbevel.Communication.Common.DataTypes;

    /// <summary>Object to control send and receive operations for one InterfaceSystem.</summary>
    public class IsSendRecStep
    {
        private ICPUObject cpuObject;

        /// <summary>
        /// CPU card version 31.7 on a SIS gets CctOlderThenDevice instead of
        /// IncompatibleGenerations.
        /// </summary>
        private const byte MaximumCpuObjectMajorVersion = 31;
        private const byte MaximumCpuObjectMinorVersion = 7;
            
        /// <summary>Initializes a new instance of the class <see cref="IsSendRecStep"/>.</summary>
        /// <param name="intercomServer">IS-Password for InterfaceSystem to send or receive.</param>
        /// <param name="intercomServers">IS-Password list for all interfacesystems without ignored.</param>
        /// <param name="receivedBlocks">Received blocks with their versions.</param>
        /// <param name="storageFile">CCT file with installed intercom servers.</param>
        /// <param name="storageReceive">CCT object for received data.</param>
        /// <param name="ignoreDiffPasswords">True to decide if different passwords a allowed for an intercom server.</param>
        internal IsSendRecStep(
            IISPasswd intercomServer, 
            IList<IISPasswd> intercomServers,
            SortedDictionary<IBlockNr, IVersionInfo> receivedBlocks,
            CCTStorage storageFile,
            CCTStorage storageReceive,
            bool ignoreDiffPasswords):this(intercomServer, intercomServers, receivedBlocks, storageFile, storageReceive, ignoreDiffPasswords, null)
        {
        }

        /// <summary>Initializes a new instance of the class <see cref="IsSendRecStep"/>.</summary>
        /// <param name="intercomServer">IS-Password for InterfaceSystem to send or receive.</param>
        /// <param name="intercomServers">IS-Password list for all interfacesystems without ignored.</param>
        /// <param name="receivedBlocks">Received blocks with their versions.</param>
        /// <param name="storageFile">CCT file with installed intercom servers.</param>
        /// <param name="storageReceive">CCT object for received data.</param>
        /// <param name="ignoreDiffPasswords">True to decide if different passwords a allowed for an intercom server.</param>
        /// <param name="versionCCT">Version of current CCT file without build number</param>
        internal IsSendRecStep(
            IISPasswd intercomServer,
            IList<IISPasswd> intercomServers,
            SortedDictionary<IBlockNr, IVersionInfo> receivedBlocks,
            CCTStorage storageFile,
            CCTStorage storageReceive,
            bool ignoreDiffPasswords,
            IVersionInfo versionCCT)
        {
            this.IntercomServer = intercomServer;
            this.IntercomServers = intercomServers;
            this.ReceivedBlocks = receivedBlocks;
            this.StorageFile = storageFile;
            this.StorageReceive = storageReceive;
            this.IgnoreDiffPasswords = ignoreDiffPasswords;
            // VersionCCT must be set before CPUObject, because the CPUObject setter reads it.
            this.VersionCCT = versionCCT;
            this.RestartNeeded = false;
            this.SetPasswordNeeded = false;
            this.Progress = 0;
            this.SendRecError = ISSendRecError.NoError;
            // SendRecError starts as NoError; later steps and the CPUObject setter may override
            // it.
            this.FailedControlDesks = new List<StorageEE880ControlDesk>();
        }

        /// <summary>Gets IS-Password for InterfaceSystem.</summary>
        internal IISPasswd IntercomServer { get; set; }

        /// <summary>Gets or sets the cpu of the InterfaceSystem.</summary>
        internal ICPUObject CPUObject
        {
            get
            {
                return this.cpuObject;
            }

            set
            {
                this.cpuObject = value;

                // With no CPU version or no CCT version the compatibility check is skipped and
                // SendRecError is kept.
                if(this.cpuObject?.SoftwareVersion == null || this.VersionCCT == null) // null check
                {
                    return;
                }

                // CCT 7.0 accepts CPU versions up to 6.2 and CCT 7.1 up to 6.3; e.g. CPU 6.3 with
                // CCT 7.0 is incompatible.
                if (this.VersionCCT.Major == 7 && this.VersionCCT.Minor == 0)
                {
                    if(this.cpuObject.SoftwareVersion.Major > 6 || (this.cpuObject.SoftwareVersion.Major == 6 && this.cpuObject.SoftwareVersion.Minor > 2))
                    {
                        this.SendRecError = ISSendRecError.IncompatibleGenerations;
                    }
                }
                else if (this.VersionCCT.Major == 7 && this.VersionCCT.Minor == 1)
                {
                    if (this.cpuObject.SoftwareVersion.Major > 6 || (this.cpuObject.SoftwareVersion.Major == 6 && this.cpuObject.SoftwareVersion.Minor > 3))
                    {
                        this.SendRecError = ISSendRecError.IncompatibleGenerations;
                    }
                }
                else if(!ISVersion.IsGenerationMajorMinorSameOrLower(this.cpuObject.SoftwareVersion, this.VersionCCT))
                {
                    // special case for CPU card version 31.7 with CCTSC 6 SP1 (10 is SIS type) - see FDTWO v2.1.1
                    bool useSpecialError = this.cpuObject.ISType == (byte)IntercomServerTypes.SIS;
                    useSpecialError &= (this.cpuObject.SoftwareVersion.Major == MaximumCpuObjectMajorVersion && this.cpuObject.SoftwareVersion.Minor == MaximumCpuObjectMinorVersion);
                    
                    // The setter only ever sets an error and never resets it to NoError.
                    this.SendRecError = useSpecialError ? ISSendRecError.CctOlderThenDevice : ISSendRecError.IncompatibleGenerations;
                }
            }
        }

        /// <summary>Gets or sets the intercom servers in construction plan of the SIS.</summary>
        internal IList<IISPasswd> IntercomServers { get; private set; }

        /// <summary>Gets or sets the received blocks with their versions.</summary>
        internal SortedDictionary<IBlockNr, IVersionInfo> ReceivedBlocks { get; set; }

        /// <summary>Gets or sets the storage object for an intercom server.</summary>
        internal StorageIntercomServer StorageIntercomServer { get; set; }

        /// <summary>Stores received data as CCT file.</summary>
        internal CCTStorage StorageFile { get; set; }

        /// <summary>Gets CCT object for received data.</summary>
        internal CCTStorage StorageReceive { get; set; }

        /// <summary>Gets list of EE880 control desks that could not be received.</summary>
        internal IList<StorageEE880ControlDesk> FailedControlDesks { get; private set; }

        /// <summary>Gets or sets count of all EE880 settings.</summary>
        internal uint CountEE880 { get; set; }

        /// <summary>Gets or sets progress arithmetic value for current step.</summary>
        public byte Progress { get; set; }

        /// <summary>Gets or sets error code.</summary>
        public ISSendRecError SendRecError { get; set; }

        /// <summary>Gets or sets if restart is needed after this step is finished.</summary>
        internal bool RestartNeeded { get; set; }

        /// <summary>Gets or sets if set password is needed after this step is finished.</summary>
        internal bool SetPasswordNeeded { get; set; }

        /// <summary>Gets if different passwords are allowed for an intercom server.</summary>
        internal bool IgnoreDiffPasswords { get; private set; }

        /// <summary>Gets Version of current CCT file without build number.</summary>
        internal IVersionInfo VersionCCT { get; private set; }            
    }
}
