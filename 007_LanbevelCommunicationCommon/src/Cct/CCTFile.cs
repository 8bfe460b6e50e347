using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Communication.Common.Utils;
using log4net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// This class is used to read AND write a CCT-File. It is an object representing the version line
    /// of a CCT-File with its defined members (for GE100 block data and storage data).
    /// </summary>
    public class CCTFile : ICCTFile
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CCTFile));

        private static string lanbevelSisPackage = "lanbevel-sis=";

        /// <summary>
        /// The list containing the refernces to all line objects (e.g. data line, text line).
        /// </summary>
        private List<ICCTLine> lines;

        /// <summary>
        /// The reference to the version line object.
        /// </summary>
        private IVersionLine versionLine = null;

        /// <summary>
        /// The reference to the modem line object.
        /// </summary>
        private IModemLine modemLine = null;

        /// <summary>
        /// The reference to the init line object.
        /// </summary>
        private IInitLine initLine = null;

        /// <summary>
        /// The reference to the text block line object.
        /// </summary>
        private ITextBlockLine textBlockLine = null;

        /// <summary>
        /// The reference to the text line object.
        /// </summary>
        private ITextLine textLine = null;

        /// <summary>
        /// The reference to the data line object.
        /// </summary>
        private IDataLine dataLine = null;

        /// <summary>
        /// Variable containing the path to the CCT file.
        /// </summary>
        private string filePath;

        /// <summary>
        /// The storage containing GE100 block data and server data;
        /// </summary>
        private CCTStorage storage = null;

        /// <summary>
        /// The configuration of CCT file lines.
        /// </summary>
        private CCTLinesConfig linesConfig;

        public CCTFile(IVersionInfo version)
        {
            linesConfig = new CCTLinesConfig(version);
            lines = new List<ICCTLine>();
            versionLine = new VersionLine();
            textBlockLine = new TextBlockLine();
            lines.Add(textBlockLine);
            textLine = new TextLine();
            lines.Add(textLine);
            modemLine = new ModemLine();
            lines.Add(modemLine);
            initLine = new InitLine();
            lines.Add(initLine);
            dataLine = new DataLine();
            lines.Add(dataLine);
        }

        public CCTStorage Storage
        {
            get
            {
                return storage;
            }

            set
            {
                storage = value;
            }
        }

        /// <summary>
        /// Load CCT-File.
        /// </summary>
        /// <param name="fileName">The filename.</param>
        public bool Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                logger.ErrorFormat("CCT file {0:s} does not exist.", fileName);
                return false;
            }

            IDictionary<string, string> sisVersions = new Dictionary<string, string>();
            // The file is read twice: this first pass collects SIS versions keyed by serial number
            // so that data lines of the second pass can attach them to their intercom server,
            // whichever order the lines appear in.
            GetSisMasterVersions(fileName, ref sisVersions);

            bool success = true;
            using (FileStream fs = File.OpenRead(fileName))
            using (StreamReader sr = new StreamReader(fs))
            {
                filePath = Path.GetDirectoryName(fileName);
                // The first line must be a valid version line; any other first line rejects the
                // whole file before storage is created.
                if (false == versionLine.ProcessLine(sr.ReadLine(), null))
                {
                    logger.ErrorFormat("CCT file {0:s} incorrect format. Wrong version line.", fileName);
                    sr.Close();
                    fs.Close();
                    return false;
                }

                // A fresh storage replaces any previous one only after the version line passed, so
                // a rejected file leaves the old storage in place.
                storage = new CCTStorage();
                while (false == sr.EndOfStream)
                {
                    string line = sr.ReadLine();

                    foreach (ICCTLine cctLine in lines)
                    {
                        if (cctLine.CheckLine(line))
                        {
                            // Each line goes to the first line object whose CheckLine accepts it,
                            // in the order the constructor added them; a line no object accepts is
                            // skipped silently, while any failed line makes the whole load report
                            // false but reading continues to the end.
                            success &= cctLine.ProcessLine(line, storage, sisVersions);
                            break;
                        }
                    }
                }

                sr.Close();
                fs.Close();
                sr.Dispose();
            }

            if (success)
            {
                // Checksums are only calculated when every line was processed successfully.
                storage.EE880ControlDesks.CalcChecksums();
            }

            return success;
        }

        /// <summary>
        /// Save CCT-File.
        /// </summary>
        /// <param name="fileName">The filename.</param>
        /// <param name="overwriteExisting">if set to <c>true</c> [overwrite existing].</param>
        /// <returns>
        /// True if saving successful
        /// </returns>
        public bool Save(string fileName, bool overwriteExisting)
        {
            // Saving needs at least one intercom server, because the first server decides the
            // server type for the whole file.
            if (((this.storage == null) || (this.storage.IntercomServers == null))
                || ((this.storage.IntercomServers.Count <= 0) || (this.storage.IntercomServers[0] == null)))
            {
                logger.Error("No intercomservers available.");
                return false;
            }

            IntercomServerTypes serverType = this.storage.IntercomServers[0].Type;

            // With an undefined server type the block data lines are the content that gets
            // written, so an empty block list is refused.
            if (serverType == IntercomServerTypes.Undefined)
            {
                // All interocmservers (sis masters) need to have the same type.
                // We decide by the first ...
                if ((this.storage.Blocks == null) || (this.storage.Blocks.Count <= 0))
                {
                    logger.Error("Intercom server GE100 needs to have block data.");
                    return false;
                }
            }

            if (File.Exists(fileName))
            {
                if (overwriteExisting == false)
                {
                    logger.ErrorFormat("Not allowed to overwrite existing CCT file {0:s}.", fileName);
                    return false;
                }

                // An existing file is deleted and recreated empty so that a shorter new content
                // leaves no tail of the old file behind.
                File.Delete(fileName);
                File.Create(fileName).Close();
            }
            else
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if ((!Directory.Exists(fileName)) && (!File.Exists(fileName)))
                    {
                        fileInfo.Directory.Create();
                    }
                }
                catch (Exception exception)
                {
                    logger.Error("Exception in CCTFile.Save()! File or directory " + fileName + " does not exist or cannot be created.", exception);
                }

                // If creating the directory failed, this call throws out of Save instead of
                // returning false.
                File.Create(fileName).Close();
            }

            FileStream fileStream = File.OpenWrite(fileName);
            StreamWriter streamWriter = new StreamWriter(fileStream);

            bool success = true;
            try
            {
                // The version and modem lines read from a loaded file take precedence; the
                // configured defaults are only written when nothing was loaded.
                if ((this.versionLine.IsEmpty() == true) && (this.linesConfig.VersionLine.IsEmpty() == false))
                {
                    streamWriter.WriteLine(this.linesConfig.VersionLine.WriteLine());
                }
                else
                {
                    streamWriter.WriteLine(this.versionLine.WriteLine());
                }

                if ((this.modemLine.IsEmpty() == true) && (this.linesConfig.ModemLine.IsEmpty() == false))
                {
                    streamWriter.WriteLine(this.linesConfig.ModemLine.WriteLine());
                }
                else
                {
                    streamWriter.WriteLine(this.modemLine.WriteLine());
                }

                if (this.initLine.WriteLine() != null)
                {
                    streamWriter.WriteLine(this.initLine.WriteLine());
                }

                // Store GE100 block data.
                foreach (StorageBlock storeBlock in this.storage.Blocks)
                {
                    if (storeBlock != null)
                    {
                        // Block header lines are only written for a defined server type; for an
                        // undefined type only the data lines of each block appear.
                        if (serverType != IntercomServerTypes.Undefined)
                        {
                            streamWriter.WriteLine(this.textBlockLine.WriteLine(storeBlock));
                        }

                        foreach (KeyValuePair<uint, StorageData> storeData in storeBlock.Data)
                        {
                            if ((storeData.Value != null))
                            {
                                streamWriter.WriteLine(this.dataLine.WriteLine(storeData.Value));
                            }
                        }
                    }
                }

                // Store server data.
                foreach (StorageIntercomServer storeServer in this.storage.IntercomServers)
                {
                    foreach (KeyValuePair<uint, StorageData> storeData in storeServer.Data)
                    {
                        if ((storeData.Value != null))
                        {
                            streamWriter.WriteLine(this.dataLine.WriteLine(storeData.Value));
                        }
                    }

                    foreach (StorageLicenseData licenseData in storeServer.LicenseData)
                    {
                        streamWriter.WriteLine(licenseData.ToString());
                    }
                }

                // Store EE880 Control desk configuration.
                foreach (StorageEE880ControlDesk storeCD in this.storage.EE880ControlDesks)
                {
                    foreach (KeyValuePair<int, EE880KeyConfigData> storeKey in storeCD.KeyConfigData)
                    {
                        streamWriter.WriteLine(storeKey.Value.ToString());
                    }

                    foreach (KeyValuePair<int, EE880ConfigData> storeConfig in storeCD.ConfigData)
                    {
                        streamWriter.WriteLine(storeConfig.Value.ToString());
                    }
                }

                foreach (StorageSisMaster storeSisMaster in this.storage.SisMasters)
                {
                    foreach (var data in storeSisMaster.Data)
                    {
                        if ((data.Value != null))
                        {
                            string line = this.dataLine.WriteSisMasterDataLine(data.Value);
                            // Data whose tag is not a SIS tag produces an empty string and is left
                            // out of the file.
                            if (!string.IsNullOrEmpty(line))
                            {
                                streamWriter.WriteLine(line);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Fatal("Exception if saving CCT-File.", ex);
                success = false;
            }
            finally
            {
                // The writer is flushed and closed even after an exception, so a partly written
                // file stays on disk while false is returned.
                streamWriter.Flush();
                fileStream.Flush();
                streamWriter.Close();
                fileStream.Close();
                streamWriter.Dispose();
                fileStream.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Gets the current feature level for one intercom server cpu card client address.
        /// </summary>
        /// <param name="isNr">The intercom server number.</param>
        /// <param name="address">The address.</param>
        /// <param name="cardType">Type of the card.</param>
        /// <returns>
        /// The feature level or undefined.
        /// </returns>
        public LicenseFeatureLevel GetFeatureLevel(ISNr isNr, ClientAddress address, CardType cardType)
        {
            CardCategory category = CardHandler.Instance.GetCategory(cardType);

            StorageIntercomServer srvData = this.Storage.GetIntercomServer(isNr);
            if (srvData == null)
            {
                return LicenseFeatureLevel.Undefined;
            }

            LicenseFeatureLevel lf = srvData.LicenseData.GetFeatureLevel(address, category);

            // EE722 = D, max 4
            if (lf == LicenseFeatureLevel.D && (srvData.Type == IntercomServerTypes.Micos || srvData.Type == IntercomServerTypes.Ge100))
            {
                int dCount = 0;
                // Only slots below the requested slot are counted, so the first four D slots in
                // slot order keep level D. Example: with D licences on slots 0 to 5, slots 0 to 3
                // stay D and slots 4 and 5 become C.
                for (byte slot = 0; slot < address.ServerIndex; slot++)
                {
                    ClientAddress testAdr = new ClientAddress(slot);
                    if (LicenseFeatureLevel.D == srvData.LicenseData.GetFeatureLevel(testAdr, category))
                    {
                        dCount++;
                    }

                    if (dCount >= 4)
                    {
                        return LicenseFeatureLevel.C;
                    }
                }
            }

            return lf;
        }

        /// <summary>
        /// Gets the number of active clients for one EE880 related card.
        /// Only slot needs to be set for the client address.
        /// </summary>
        /// <param name="isNr">The is nr.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="cardType">Type of the card.</param>
        /// <returns>The client count of the card if any client is licensed, otherwise 0.</returns>
        public int GetCardsActiveClientCount(ISNr isNr, byte slot, CardType cardType)
        {
            int maxClient = CardHandler.Instance.GetClientCount(cardType);

            // The whole card counts as active with its full client count as soon as any one client
            // has a defined feature level.
            for (byte client = 0; client < maxClient; client++)
            {
                if (this.GetFeatureLevel(isNr, new ClientAddress(slot, client), cardType) != LicenseFeatureLevel.Undefined)
                {
                    return maxClient;
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the sis master versions.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="sisVersions">The sis versions.</param>
        /// <returns>True if the file could be read, otherwise false.</returns>
        private bool GetSisMasterVersions(string fileName, ref IDictionary<string, string> sisVersions)
        {
            try
            {
                using (FileStream fs = File.OpenRead(fileName))
                using (StreamReader sr = new StreamReader(fs))
                {
                    if (sisVersions == null)
                    {
                        sisVersions = new Dictionary<string, string>();
                    }

                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();

                        // Only lines that some line object accepts, that start with SISVER and
                        // that are at least 42 characters long are taken as version lines.
                        if (lines.Where(cctLine => cctLine.CheckLine(line)).Any(cctLine => line != null && line.Length >= 42 && line.Substring(0, 6) == "SISVER") && line != null)
                        {
                            // Offsets below are counted after all blanks are removed: the serial
                            // is the 8 characters from position 19 and the payload starts at 33.
                            line = line.Replace(" ", string.Empty);
                            // take serial from address 00 00
                            string serial = line.Substring(19, 8);

                            line = line.Substring(33);

                            // The payload ends either with FF and a backslash or with a single
                            // trailing character; both endings are cut off before the string is
                            // read.
                            line = line.Substring(line.Length - 3) == "FF\\"
                                       ? line.Substring(0, line.Length - 3)
                                       : line.Substring(0, line.Length - 1);

                            int strPos = 0;
                            string package = LineReader.ReadString(line, ref strPos);
                            if (package != null && package.StartsWith(lanbevelSisPackage))
                            {
                                package = package.Substring(lanbevelSisPackage.Length);
                                // Add throws on a second version line with the same serial; the
                                // catch then stops collecting and the remaining versions are lost.
                                sisVersions.Add(serial, package);
                            }
                        }
                    }

                    sr.Close();
                    sr.Dispose();
                    fs.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.Fatal("Exception in method \"CCTFile.GetSisMasterVersions\"!", ex);
            }

            return false;
        }
    }
}
