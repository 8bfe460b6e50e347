/*
 * Covers reading, licence lookup and writing back of CCT project files, plus the header and record
 * parsing of GEH download files. Each test writes its input lines to a fresh temporary folder and
 * hands the path to the class under test. Some tests reuse one object for a second load, to show
 * that a failed load reports false even after a good one, or that a good load follows a failed
 * one.
 */
using System;
using System.IO;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.Defines;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// CCT project file (read, licence feature levels, write back) and GEH download file reading.
    /// </summary>
    public class CctProjectTests : IDisposable
    {
        // Licence of IS 01 at client address 0x20: live data of product C_LSIS_IP_2B (0x00F9,
        // 2 IP clients at feature level B), serial 123456789, timeout 1.
        private const string LicenceLine = "DATA=FE20 1A10 0100 0000 0012 0000 F900 0020 0001 2345 6789 0000 0001/";
        /// <summary>
        /// A complete DATA line for the block. It is expected back unchanged after writing, and its
        /// cut-down form makes CCTFile.Load fail.
        /// </summary>
        private const string ServerLine = "DATA=4710 0810 0100 0000/";

        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own folder from the
        /// Guid, and Dispose deletes that folder with all its files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cct-" + Guid.NewGuid().ToString("N"));

        public CctProjectTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string WriteFile(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// The fixed DATA line and the licence line frame the line under test. The licence line is
        /// always written last, which the write test checks after the round trip.
        /// </summary>
        private string CctFile(string dataLine)
        {
            return WriteFile("project.cct", "VERS=6.30", "TEXT=Test project", "TEXT=BLOCK 01",
                "DATA=8000 0810 0000 1234/", dataLine, LicenceLine);
        }

        [Fact]
        public void ReadProject_LicenceGivesFeatureLevel_AndWriteKeepsLines()
        {
            var project = new CCTProject();
            project.Read(CctFile(ServerLine));

            // Only the third argument differs across the first three checks: 0 and 1 give level B
            // and 2 gives Undefined, matching the two clients the licence grants. Changing the
            // first argument from 1 to 2 also gives Undefined.
            Assert.Equal(LicenseFeatureLevel.B, project.GetFeatureLevel(1, 2, 0, CardType.cnDSPIP8));
            Assert.Equal(LicenseFeatureLevel.B, project.GetFeatureLevel(1, 2, 1, CardType.cnDSPIP8));
            Assert.Equal(LicenseFeatureLevel.Undefined, project.GetFeatureLevel(1, 2, 2, CardType.cnDSPIP8));
            Assert.Equal(LicenseFeatureLevel.Undefined, project.GetFeatureLevel(2, 2, 0, CardType.cnDSPIP8));

            string written = Path.Combine(dir, "written.cct");
            project.Write(written);
            string[] lines = File.ReadAllLines(written);
            Assert.Equal("VERS=6.30", lines[0]);
            Assert.Contains("DATA=8000 0810 0000 1234/", lines);
            Assert.Contains(ServerLine, lines);
            // Writing keeps the licence line at the end, not just somewhere in the file.
            Assert.Equal(LicenceLine, lines[lines.Length - 1]);
        }

        [Fact]
        public void WriteProject_KeepsModemNumber()
        {
            var project = new CCTProject();
            // The MODEM line sits between VERS and the TEXT lines. Writing must carry it over even
            // though the licence test's file has none.
            project.Read(WriteFile("modem.cct", "VERS=6.30", "MODEM=0123456789", "TEXT=Test project", "TEXT=BLOCK 01", ServerLine));

            string written = Path.Combine(dir, "written.cct");
            project.Write(written);
            Assert.Contains("MODEM=0123456789", File.ReadAllLines(written));
        }

        [Fact]
        public void WriteProject_WithoutReadProject_Fails()
        {
            string written = Path.Combine(dir, "written.cct");
            // Write needs a project that has been read. Without one it returns false and creates
            // no file at all.
            Assert.False(new CCTProject().Write(written));
            Assert.False(File.Exists(written));
        }

        [Fact]
        public void LoadCct_ShortDataLine_Fails()
        {
            var file = new CCTFile(null);
            // The same CCTFile object rejects the short DATA line and then loads the full one, so
            // a failed Load does not spoil it.
            Assert.False(file.Load(CctFile("DATA=4710 0810/")));
            Assert.True(file.Load(CctFile(ServerLine)));
        }

        private const string GehHeader = ":06 0014 7E06 0300 0001 0200 0512 03 ; card firmware";
        // Plain (type 00) header record at 00E0 (index 000E): type check 0000, firmware type 05, firmware class 2A.
        private const string GehRecord = ":1000E00000000500000000000000002A00000000E1";

        [Fact]
        public void LoadGeh_ReadsHeaderAndRecords()
        {
            var geh = new GEHFile();
            // The file holds the header, one data record and the Intel HEX end-of-file record
            // ":00000001FF".
            Assert.True(geh.Load(WriteFile("card.geh", GehHeader, GehRecord, ":00000001FF")));

            Assert.Equal(HeaderType.Card, geh.HeaderType);
            Assert.True(geh.IsDownloadable);
            Assert.Equal(0x14, geh.DownloadType);
            Assert.Equal(0x0102, geh.RevisionType);
            Assert.Equal(5, geh.RestartTime);
            Assert.Equal(1, geh.CardISGeneration);
            Assert.Equal(2, geh.HardwareGeneration);
            Assert.Equal(3, geh.DownloadClass);
            Assert.Equal(0x2A, geh.FirmwareClass);
            Assert.Equal(21, geh.Length);
            Assert.Equal(2, geh.Data.Count);
            Assert.Equal(6, geh.NewSoftwareVersion.Major);
            Assert.Equal(3, geh.NewSoftwareVersion.Minor);
        }

        [Fact]
        public void LoadGeh_NoFirmwareHeader_Fails()
        {
            var geh = new GEHFile();
            // A later Load of a file without a firmware header returns false, even though the
            // object had loaded a good file before.
            Assert.True(geh.Load(WriteFile("card.geh", GehHeader, GehRecord, ":00000001FF")));
            Assert.False(geh.Load(WriteFile("notes.geh", "Release notes", "none")));
        }

        [Fact]
        public void LoadGeh_UnknownHeaderType_Fails()
        {
            var geh = new GEHFile();
            // Only one group of the header is swapped, so the header type is no longer one GEHFile
            // accepts. The record that follows makes no difference to the result.
            Assert.False(geh.Load(WriteFile("bad.geh", GehHeader.Replace("7E06", "0106"), GehRecord)));
        }
    }
}
