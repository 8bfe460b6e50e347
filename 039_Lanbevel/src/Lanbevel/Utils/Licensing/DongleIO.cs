/*
 * Reads and writes the 128-byte license memory of a Hardlock dongle through the AKS native API. It
 * translates between that memory and a product-id-to-count dictionary, guided by each
 * LicenseSpec's dongle address, byte count and bitmask. Burning sums the ComWIN icon, plan and
 * client features into shared fields; reading subtracts the amounts owed to separately granted
 * modules and divides the rest by the pack size of products 758 and 756. Presence is tracked by
 * CheckDongle, which a USB watcher and an optional one-minute timer call through CheckForChanges,
 * raising DongleLicenseChanged when the status changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Lanbevel.Utils.Misc;
using AKS;
using System.IO;
using System.Timers;
using System.Reflection;
using AKS.HardlockStructs;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Licensing
{
    // ReSharper disable InconsistentNaming
    public class DongleIO : IDisposable
    {
        // content of the dongle's memory for Comwin licenses
        private const int ComwinAddress = 0;
        /// <summary>
        /// Written to byte 0 when no ComWIN license occupies that byte; the reader never grants a
        /// license for this value.
        /// </summary>
        private const int NoComwinOldValue = 3;

        // usual bytes
        private const int PlanAddress = 12;
        /// <summary>
        /// Stored in the plan field when the summed Plans feature is -1.
        /// </summary>
        private const int LegacyPlanValue = 9999;
        /// <summary>
        /// These 4-byte, big-endian fields lie at 8–11 (icons), 12–15 (plans) and 16–19 (serial
        /// number).
        /// </summary>
        private const int SerialAddress = 16;
        private const int IconsAddress = 8;
        private const int ComwinClientsAddress = 3;

        // bits stored in byte 0
        private const int ComwinLegacyEditPlansAddress = 1;
        private const int ComwinLegacyEditTemplatesAddress = 2;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DongleIO));

        // Dongle
        // Werte im Str8Arr bei einem neuen Comwin:
        // ByteNr / Dez / Bin <-> Beispiel (wenn ein bestimmtes Bit gesetzt ist, dann wird das Modul
        // freigeschaltet):
        // Comwin: 0/000/00000000 - nach 2011-12 ist dieses Byte ohne jegliche funktion, zuvor 
        // steuerte es bits für <default behavior, daher legacy flag...>
        //       1/030/00000000 <-> 00000001 = ComWIN License klein
        //       2/040/00000000 <-> 00000001 = ComWIN License mittel
        //       3/000/00000000 <-> 00000001 = ComWIN Clients
        //       4/010/00010000 <-> 00000001 = Polyscan
        //      13/020/00000000 <-> 00000001 = Printplus
        //      14/050/00000000 <-> 00000001 = AVM50
        //      15/060/00000000 <-> 00000001 = AVM60
        //      17/070/00000000 <-> 00000001 = Speaker
        //      18/080/00000000 <-> 00000001 = Backup
        //       6/090/00000000 <-> 00000001 = Verlauf (historic view)
        //       7/100/00000000 <-> 00000001 = MultiSite1
        //       8/110/00000000 <-> 00000001 = MultiSite2
        //       9/120/00000000 <-> 00000001 = MultiSite3
        //      10/130/00000000 <-> 00000001 = MultiSite4
        //      11/140/00000000 <-> 00000001 = Entertainment
        //      22/150/00000000 <-> 00000001 = Werkzeuge
        //      27/160/00000000 <-> 00000001 = wavepos?
        //      27/160/00000000 <-> 00000001 = Standby
        //      19/170/00000000 <-> 00000001 = Roaming

        // seems to be unused in comwin
        //      27/160/00000000 <-> 00000001 = Interop? ModuleAccess.Interop
        //       0/180/10000000 <-> 00000001 = Modulelock?
        // 
        // System:
        //      12/1111111111 <-> 11111111110000000000000000000000 = Lizenznummer (GROSS-
        //                                                           ENDIAN!!!)
        //       8/22222222 <-> 22222222000000000000000000000000   = System Icons
        //      12/33333333 <-> 00000000000000000000000033333333   = Analysis Plans (-1 == unlimited)
        //
        #region static methods

        public static int DeleteDongle() {
            // Programs an image whose byte 0 is NoComwinOldValue and whose other 127 bytes are
            // zero, then returns the native programming result unchanged.
            PROG_PARAM param = new PROG_PARAM();
            // The image is written to the current working directory. Its null-terminated name is
            // copied into szMemFile, which is how StdCHLProg finds it.
            BinaryWriter sw = new BinaryWriter(File.Open("DongleSig.eep", FileMode.Create));
            Byte[] btFill = new Byte[128];
            byte[] btFileName = Encoding.ASCII.GetBytes("DongleSig.eep\0");

            // set deletion bit
            btFill[0] = NoComwinOldValue;
            param = Hardlock.InitPROG_PARAM();
            sw.Write(btFill);
            sw.Close();
            Array.Copy(btFileName, param.szMemFile, btFileName.Length);
            return Hardlock.NativeMethods.StdCHLProg(ref param);
        }

        #endregion

        #region public

        /// <summary>
        /// Returns -1 when the dongle is not present or the login fails, otherwise 0. If the status
        /// is still Unknown, a check runs first. The serial number comes from bytes 16–19 and the
        /// licenses are added to the caller's dictionary.
        /// </summary>
        public int ReadDongle(Dictionary<string, int> dongleLicenses, LicenseDefinition licenseDefinition, ref int serialNr)
        {
            if (dongleStatus == DongleStatus.Unknown)
            {
                CheckDongle();
            }

            if (dongleStatus != DongleStatus.Present)
            {
                return -1;
            }

            lock (this)
            {
                try
                {
                    if (Hardlock.NativeMethods.HL_LOGIN(20544, 1, refKey, verKey) != 0)
                    {
                        return -1;
                    }

                    byte[] dongleMemoryContent = new byte[128];
                    Hardlock.NativeMethods.HL_READBL(dongleMemoryContent);
                    serialNr = Helper.GetInt32(dongleMemoryContent, SerialAddress);

                    ParseDongleMemoryContent(dongleLicenses, licenseDefinition, dongleMemoryContent);

                    // Skipped when an exception occurs. The exception is logged and 0 is still
                    // returned, possibly with a partly filled dictionary; for example, Add throws
                    // on a product id that is already present.
                    Hardlock.NativeMethods.HL_LOGOUT();

                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            return 0;
        }

        /// <summary>
        /// Writes the image built from the given licenses to DongleSig.eep and programs it,
        /// returning the native result. It does not consult dongleStatus.
        /// </summary>
        public int BurnDongle(IDictionary<string, int> gridLicenses, LicenseDefinition licenseDefinition, int serialNr, bool legacyFlags)
        {
            byte[] btFileName = Encoding.ASCII.GetBytes("DongleSig.eep\0");
            PROG_PARAM param = new PROG_PARAM();
            BinaryWriter sw = new BinaryWriter(File.Open("DongleSig.eep", FileMode.Create));

            param = Hardlock.InitPROG_PARAM();
            sw.Write(BuildDongleMemoryContent(gridLicenses, licenseDefinition, serialNr, legacyFlags));
            sw.Close();
            Array.Copy(btFileName, param.szMemFile, btFileName.Length);
            return Hardlock.NativeMethods.StdCHLProg(ref param);
        }

        /// <summary>
        /// Changed stays true until CheckForChanges raises DongleLicenseChanged. A change found
        /// through ReadDongle's first check is therefore reported on the next watcher or timer
        /// callback.
        /// </summary>
        public DongleStatus CheckDongle() {
            DongleStatus old = dongleStatus;

            lock (this)
            {
                if (!CheckDongleInternal())
                {
                    // A failed check after Present is reported as Removed, meaning it was
                    // removed; any other failure becomes Absent.
                    dongleStatus = dongleStatus == DongleStatus.Present ? DongleStatus.Removed : DongleStatus.Absent;
                }
                else
                {
                    dongleStatus = DongleStatus.Present;
                }
            }

            if (old != dongleStatus)
            {
                Changed = true;
            }

            return dongleStatus;
        }

        #endregion
    
        // precondition: an instance of DongleIO was initialized
        // postcondition: watchers of this object's notification events are notified on dongle status changes
        public DongleIO() { 
            Init(); 
        }

        public event EventHandler<EventArgs> DongleLicenseChanged;
   
        public bool Changed { get; private set; }

        public DongleStatus DongleStatus
        {
            get
            {
                return dongleStatus;
            }
        }
    
        #region IDisposable members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
	    {
            Dispose(true);
	    }

        /// <summary>
        /// Disposes all contained, unmanaged resources.
        /// </summary>
        /// <param name="disposing"><code>true</code> when called from <see cref="Dispose()"/>,
        ///     which also disposes the device watcher</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && watcher != null)
                {
                    watcher.Dispose();
                }

                watcher = null;
                disposed = true;

                if (hardwarecheckTimer != null)
                {
                    hardwarecheckTimer.Dispose();
                }
                
                hardwarecheckTimer = null;
            }
        }
        #endregion

        // Event invocator
        protected virtual void OnDongleLicenseChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = DongleLicenseChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region private

        /// <summary>
        /// pos is a single-bit mask, not a position. A mask of 4 gives log2 = 2 and tests bit 2; a
        /// mask of 6 truncates to 2, so only its highest bit is tested.
        /// </summary>
        private static bool IsBitSet(int val, int pos)
        {
            int power = (int)Math.Log(pos, 2);

            return (val & (1 << power)) != 0;
        }

        /// <summary>
        /// Walks every license spec and decides from its dongle info how to read it: byte 0 by
        /// exact value, other bitmask fields by bit, and the rest as numbers. ComWIN feature totals
        /// are collected in icons and clients and converted to pack counts at the end.
        /// </summary>
        private static void ParseDongleMemoryContent(Dictionary<string, int> dongleLicenses, LicenseDefinition licenseDefinition, byte[] donglememory)
        {
            int icons = 0;

            int clients = 0;

            int plan = Helper.GetInt32(donglememory, PlanAddress);

            foreach (LicenseSpec license in licenseDefinition.Licenses)
            {
                // Product 099 is never read from the dongle.
                if (license.ProductId == "099")
                {
                    continue;
                }

                LicenseDongleInfo dannyBoyInfo = license.DongleInfo;

                if (dannyBoyInfo == null)
                {
                    continue;
                }

                int iconFactor = license.GetFeatureValueByName("Icons");
                int clientFactor = license.GetFeatureValueByName("Clients");
                int dongleValue = GetDongleValue(donglememory, dannyBoyInfo);

                // handle special case: boss byte
                if (dannyBoyInfo.DongleAddress == ComwinAddress)
                {
                    // Byte 0 holds one whole value rather than bits, so a license matches only
                    // when the byte equals its bitmask exactly.
                    if (dongleValue != NoComwinOldValue && dannyBoyInfo.Bitmask == dongleValue)
                    {
                        dongleLicenses.Add(license.ProductId, 1);

                        if (NeedsComwinFeatureRecalc(license))
                        {
                            // The stored icon and client totals include what each granted ComWIN
                            // module contributed when burning, so that share is taken back out.
                            // Only the remainder is credited to the icon and client packs.
                            icons -= iconFactor;
                            clients -= clientFactor;
                        }
                    }

                    continue;
                }

                // handles all the other licenses, that need a bit check
                if (dannyBoyInfo.Bitmask != 0)
                {
                    // bit mask logic
                    if (dannyBoyInfo.Bitmask > 0)
                    {
                        if (IsBitSet(dongleValue, dannyBoyInfo.Bitmask))
                        {
                            dongleLicenses.Add(license.ProductId, 1);

                            if (NeedsComwinFeatureRecalc(license))
                            {
                                icons -= iconFactor;
                                clients -= clientFactor;
                            }
                        }
                    }

                    continue;
                }

                // handle simple numeric values
                if (dongleValue != 0)
                {
                    // ComWIN numeric fields feed the running totals instead of the dictionary,
                    // each counting only for a feature the license actually defines.
                    if (NeedsComwinFeatureRecalc(license))
                    {
                        icons += (iconFactor != 0) ? dongleValue : 0;
                        clients += (clientFactor != 0) ? dongleValue : 0;
                    }
                    else
                    {
                        dongleLicenses.Add(license.ProductId, dongleValue);
                    }
                }
            }

            // handle the icons and clients a bit different
            if (icons > 0)
            {
                // First throws InvalidOperationException if the definition has no product 758;
                // product 756 below behaves the same way.
                LicenseSpec iconSpec = licenseDefinition.Licenses.First(l => l.ProductId == "758");

                int iconFactor = iconSpec.GetFeatureValueByName("Icons");

                if (iconFactor > 0)
                {
                    // Worked example: a total of 20 icons minus 10 owed to a granted module leaves
                    // 10. With an Icons value of 5 for product 758, that is a count of 2; integer
                    // division drops any remainder.
                    dongleLicenses.Add((iconSpec).ProductId, icons / iconFactor);
                }
            }

            if (clients > 0)
            {
                LicenseSpec clientSpec = licenseDefinition.Licenses.First(l => l.ProductId == "756");

                int clientFactor = clientSpec.GetFeatureValueByName("Clients");

                if (clientFactor > 0)
                {
                    dongleLicenses.Add((clientSpec).ProductId, clients / clientFactor);
                }
            }
        }

        private static bool NeedsComwinFeatureRecalc(LicenseSpec spec)
        {
            // Selects the licenses whose Icons, Plans and Clients features are pooled in the
            // shared dongle fields; product 805 keeps its own value.
            return spec.Module.Module == "ComWIN" && spec.ProductId != "805";
        }

        /// <summary>
        /// Reads NumberOfBytes bytes big-endian; for example, bytes 01 02 give 1×256 + 2 = 258. A
        /// four-byte value above int.MaxValue makes Convert.ToInt32 throw OverflowException.
        /// </summary>
        private static int GetDongleValue(byte[] donglememory, LicenseDongleInfo info)
        {
            int val = 0;
            int power = info.NumberOfBytes - 1;

            for (int i = 0; i < info.NumberOfBytes; i++)
            {
                val += Convert.ToInt32(donglememory[info.DongleAddress + i] * Math.Pow(256, power));

                power--;
            }

            return val;
        }

        /// <summary>
        /// Builds the image in two passes. The first sums the pooled ComWIN features and writes the
        /// shared plan, serial, icon and client fields. The second writes each license's own field,
        /// skipping the icon and client addresses, which hold the totals.
        /// </summary>
        private static byte[] BuildDongleMemoryContent(IDictionary<string, int> dongleLicenses, LicenseDefinition licenseDefinition, int serialNr, bool legacyFlags)
        {
            int icons = 0;
            int plans = 0;
            int clients = 0;
            byte[] memfile = new byte[128];

            if (legacyFlags)
            {
                memfile[ComwinLegacyEditPlansAddress] = 1;
                memfile[ComwinLegacyEditTemplatesAddress] = 1;
            }

            foreach (KeyValuePair<string, int> lic in dongleLicenses)
            {
                LicenseSpec spec = licenseDefinition.FindLicenseByProductId(lic.Key);

                if (spec != null && NeedsComwinFeatureRecalc(spec))
                {
                    // Each feature value is multiplied by the license count; for example, a pack
                    // with Icons 5 and count 2 adds 10.
                    icons += spec.GetFeatureValueByName("Icons") * lic.Value;
                    plans += spec.GetFeatureValueByName("Plans") * lic.Value;
                    clients += spec.GetFeatureValueByName("Clients") * lic.Value;
                }
            }

            // Negative totals other than -1 are written as zero, because SetInt emits zero bytes
            // for negative values.
            SetInt(memfile, plans == -1 ? LegacyPlanValue : plans, PlanAddress, 4);
            SetInt(memfile, serialNr, SerialAddress, 4);

            if (icons != 0)
            {
                SetInt(memfile, icons, IconsAddress, 4);
            }

            if (clients != 0)
            {
                // Only the low byte is kept; for example, 300 clients are stored as 44.
                SetInt(memfile, clients, ComwinClientsAddress, 1);
            }

            bool hasComwinLicense = dongleLicenses.Any(
                l =>
                    {
                        LicenseSpec spec = licenseDefinition.FindLicenseByProductId(l.Key);
                        return spec != null
                               && spec.Module.Module == "ComWIN"
                               && spec.DongleInfo != null && spec.DongleInfo.DongleAddress == ComwinAddress;
                    });

            // Byte 0 is marked only when no ComWIN license uses it; a matching license writes its
            // bitmask there in the second pass.
            if (!hasComwinLicense)
            {
                memfile[ComwinAddress] = NoComwinOldValue;
            }

            foreach (KeyValuePair<string, int> lic in dongleLicenses)
            {
                LicenseSpec spec = licenseDefinition.FindLicenseByProductId(lic.Key);

                if (spec == null)
                {
                    continue;
                }

                LicenseDongleInfo info = spec.DongleInfo;

                if (info == null || info.DongleAddress == IconsAddress || info.DongleAddress == ComwinClientsAddress)
                {
                    continue;
                }

                // Numeric fields receive the license count, and bitmask fields and byte 0 receive
                // the bitmask. SetInt replaces the bytes, so when licenses with different masks
                // share an address, the last one enumerated decides the byte.
                int val = info.Bitmask == 0 && info.DongleAddress != ComwinAddress
                              ? lic.Value
                              : info.Bitmask;

                SetInt(memfile, val, info.DongleAddress, info.NumberOfBytes);
            }

            return memfile;
        }

        /// <summary>
        /// Writes the low numberOfBytes bytes big-endian. For example, 258 with 2 bytes:
        /// Int32ToInt8 gives [2,1,0,0], so address+1 gets 2 and address gets 1.
        /// </summary>
        private static void SetInt(byte[] donglememory, int value, int address, int numberOfBytes)
        {
            byte[] i = Helper.Int32ToInt8(value);

            for (int j = 0; j < numberOfBytes; j++)
            {
                donglememory[address + numberOfBytes - 1 - j] = i[j];
            }
        }

        /// <summary>
        /// The watcher is active as soon as it is created. The timer stays disabled until
        /// PeriodicalCheckEnabled is set to true.
        /// </summary>
        private void Init()
        {
            watcher = new UsbDeviceWatcher();

            watcher.UsbDeviceAdded += (sender, e) => this.CheckForChanges();
            watcher.UsbDeviceRemoved += (sender, e) => this.CheckForChanges();

            hardwarecheckTimer = new Timer();
            // Elapsed runs on a thread-pool thread; CheckDongle's lock serializes it with
            // ReadDongle and with watcher callbacks.
            hardwarecheckTimer.Elapsed += (sender, e) => CheckForChanges();

            hardwarecheckTimer.AutoReset = true;
            hardwarecheckTimer.Interval = 1000 * 60; // every minute
        }

        [DebuggerStepThrough]
        private bool CheckDongleInternal()
        {
            bool needsLogout = true;

            bool ret = false;

            try
            {
                switch (Hardlock.NativeMethods.HL_LOGIN(20544, 1, refKey, verKey))
                {
                    case 7:
                        if (!warnedDongle)
                        {
                            Logger.Warn("Hardlock dongle not found");
                            this.warnedDongle = true;
                        }
                        break;
                    case 11:
                        Logger.Warn("Hardlock dongle: software protection version mismatch between API and device driver");
                        break;
                    case 15:
                        Logger.Warn("Hardlock dongle: invalid software protection environment search string");
                        break;
                    case 14:
                        Logger.Warn("Hardlock dongle: cannot open hardlock driver, is driver installed?");
                        break;

                    default:
                        Logger.Warn("Hardlock dongle: an unexpected software protection error occured");
                        break; 
                    // Placing this case after default does not change the outcome, because a
                    // switch matches by value, not by order.
                    case 0:
                        ret = true;
                        this.warnedDongle = false;
                        break;
                }
            }
            catch (DllNotFoundException ex)
            {
                Logger.WarnExt("Please install the hardlock dongle driver.", ex);
                ret = false;
                // The native library could not be loaded, so no logout is attempted.
                needsLogout = false;
            }
            catch (BadImageFormatException ex)
            {
                Logger.WarnExt("Please install the correct hardlock dongle driver for your operating system.", ex);
                ret = false;
                needsLogout = false;
            }

            // Logout follows every login attempt that reached the native library, including failed
            // ones.
            if (needsLogout)
            {
                Hardlock.NativeMethods.HL_LOGOUT();
            }

            return ret;
        }

        private void CheckForChanges()
        {
            this.CheckDongle();

            if (Changed)
            {
                this.OnDongleLicenseChanged(EventArgs.Empty);
                // Resetting after the event means the next call reports only a new change.
                this.Changed = false;
            }
        }

        #endregion

        #region PeriodicalCheckEnabled

        public bool PeriodicalCheckEnabled
        {
            get
            {
                return this.hardwarecheckTimer.Enabled;
            }

            set
            {
                if (this.hardwarecheckTimer.Enabled != value)
                {
                    if (value)
                    {
                        // Checks at once when enabling, so the status is current without waiting
                        // for the first minute to pass.
                        CheckForChanges();
                    }

                    this.hardwarecheckTimer.Enabled = value;
                }
            }
        }

        #endregion

        #region fields

        private byte[] refKey = new byte[8];
        private byte[] verKey = new byte[8];
        /// <summary>
        /// Prevents the not-found warning from repeating on every periodic check while the dongle
        /// stays absent.
        /// </summary>
        private bool warnedDongle;

        private Timer hardwarecheckTimer;
        private DongleStatus dongleStatus;
        private UsbDeviceWatcher watcher;

        private bool disposed;

        #endregion
    }

    // ReSharper restore InconsistentNaming
}
