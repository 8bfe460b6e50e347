using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using IntercomServerStandIn;
using Lanbevel.Communication.CellSensing;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// Worker jobs as the configuration tool runs them: the worker from CommunicationCCT's getter (made
    /// by reflection from WorkerObjects.config), its Execute with the dialog under Xvfb, against the
    /// intercom-server stand-in.
    /// </summary>
    [Collection("communicationcct")]
    public class WorkerAddInTests
    {
        private readonly CommunicationCCT cct;
        private readonly IntercomServerDevice device;

        public WorkerAddInTests(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
            device = fixture.Device;
        }

        /// <summary>
        /// Runs execute (which shows a modal dialog) while a timer on the same thread plays the user:
        /// act gets the dialog once it is open (null: the dialog closes itself); after 30 s the
        /// open form is closed and the test fails.
        /// </summary>
        private static void Drive<TForm>(Action execute, Action<TForm> act) where TForm : Form
        {
            bool acted = false;
            DateTime end = DateTime.Now.AddSeconds(30);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                TForm form = Application.OpenForms.OfType<TForm>().LastOrDefault();
                if (form != null && form.Visible && !acted)
                {
                    acted = true;
                    act?.Invoke(form);
                }
                else if (DateTime.Now > end)
                {
                    Application.OpenForms.Cast<Form>().LastOrDefault()?.Close();
                }
            };
            timer.Start();
            try
            {
                execute();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.True(acted && DateTime.Now <= end, "the dialog did not finish in time");
        }

        /// <summary>
        /// Waits (20 s at most) until the hub's link to the stand-in is back after the previous
        /// worker's disconnect; a worker then connects by itself and keeps the link.
        /// </summary>
        private void WaitForLink()
        {
            for (DateTime until = DateTime.Now.AddSeconds(20); !cct.SilentConnect() && DateTime.Now < until;)
            {
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>Runs a call that shows no dialog of its own; after 30 s an open message box is closed and the test fails.</summary>
        private static void Bounded(Action call)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                if (DateTime.Now > end)
                {
                    Application.OpenForms.Cast<Form>().LastOrDefault()?.Close();
                }
            };
            timer.Start();
            try
            {
                call();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.True(DateTime.Now <= end, "the call did not finish in time");
        }

        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>The dialog closes itself once every online server has answered.</summary>
        [Fact]
        public void MonitorFunctionReadsChipAndPasswordOfTheOnlineServer()
        {
            device.WrittenMemory[0xF100] = 1;
            device.WrittenMemory[0xF101] = 0x41;
            device.WrittenMemory[0xF102] = 0x12;
            device.WrittenMemory[0xF103] = 0x34;

            ICCTMonitorFuncISs servers = null;
            Drive<XtraFormMonitorFunction>(() => servers = cct.MonitorFunction.Execute(), null);

            Assert.Equal(1, servers.Count);
            ICCTMonitorFuncIS server = servers.GetAt(0);
            Assert.Equal(3, server.ISNr);
            Assert.True(server.Data.Valid);
            Assert.True(server.Data.IsChip);
            Assert.Equal(0x41, server.Data.Chip);
            Assert.Equal(0x1234, server.Data.Password);
        }

        /// <summary>Install sends the handset of the chosen station to its server; Deinstall takes it back.</summary>
        [Fact]
        public void HandsetInitInstallsAndDeinstallsTheChosenStationsHandset()
        {
            IHandsetInit handsetInit = cct.HandsetInit;
            foreach (bool install in new[] { true, false })
            {
                IHandsetInitData station = handsetInit.DataList.NewDataObject();
                station.ISNr = 3;
                station.Address = 0x21;
                handsetInit.DataList.Add(station);
                Drive<XtraFormHandsetInit>(handsetInit.Execute, form =>
                {
                    Field<CheckEdit>(form, install ? "chkInstall" : "chkDeinstall").Checked = true;
                    Field<SimpleButton>(form, "bttnExecute").PerformClick();
                    form.Close();
                });
                Assert.Equal(install, device.InstalledHandsets.Contains(0x21));
            }
        }

        /// <summary>The dialog opens with neither Install nor Deinstall chosen: Execute then sends nothing, the installed handset stays.</summary>
        [Fact]
        public void HandsetInitExecuteWithoutAChoiceLeavesTheHandsetInstalled()
        {
            IHandsetInit handsetInit = cct.HandsetInit;
            IHandsetInitData station = handsetInit.DataList.NewDataObject();
            station.ISNr = 3;
            station.Address = 0x21;
            handsetInit.DataList.Add(station);
            device.InstalledHandsets.Add(0x21);
            Drive<XtraFormHandsetInit>(handsetInit.Execute, form =>
            {
                Field<SimpleButton>(form, "bttnExecute").PerformClick();
                form.Close();
            });
            Assert.Contains((byte)0x21, device.InstalledHandsets);
        }

        /// <summary>Init sends ClearConfig to the desk of the call number typed in: the desk clears its lines and resets itself.</summary>
        [Fact]
        public void ControlDeskInitClearsTheConfigurationOfTheTypedDesk()
        {
            var desk = new ControlDesk { KeyConfigCount = 1, ConfigCount = 1 };
            desk.KeyConfig[0] = "0102";
            desk.Config[0] = "0304";
            device.ControlDesks.Clear();
            device.ControlDesks[0x1234] = desk;

            WaitForLink();
            Drive<XtraFormControlDeskInit>(cct.ControlDeskInit.Execute, form =>
            {
                Field<TextEdit>(form, "txtCallNr").Text = "1234";
                Field<SimpleButton>(form, "bttnInit").PerformClick();
                form.Close();
            });

            Assert.Empty(desk.KeyConfig);
            Assert.Empty(desk.Config);
            Assert.Equal(0, desk.ConfigCount);
            Assert.Equal(1, desk.Resets);
        }

        /// <summary>The loudness reaches the server; a transparent command's data come back from the station with its call number and command.</summary>
        [Fact]
        public void SimpleMessagesSetTheLoudnessAndSendTransparentStationMessages()
        {
            device.Stations.Clear();
            device.AddStation("1234");
            ISimpleMessages simple = cct.SimpleMessages;
            bool on = false, off = true;
            string written = null, read = null;

            WaitForLink();
            Bounded(() =>
            {
                on = simple.SetISLoudness(true) && device.Loudness;
                off = simple.SetISLoudness(false) && device.Loudness;
                written = simple.SendTransparentStationMsg(0x1234, 0x30, "0102");
                read = simple.SendTransparentStationMsg(0x1234, 0x30, "");
            });

            Assert.True(on);
            Assert.False(off);
            Assert.Equal("1234300102", written);
            Assert.Equal("1234300102", read);
        }

        /// <summary>The measurement polls the station until its values are valid, then the worker disconnects.</summary>
        [Fact]
        public void SimpleMessagesMeasureImpedanceAndGroundFaultResistanceOfTheStation()
        {
            device.Stations.Clear();
            device.AddStation("1234:45:120");
            ISimpleMessages simple = cct.SimpleMessages;

            WaitForLink();
            Bounded(() => simple.StartImpedanceMeasure(0x1234));
            for (DateTime end = DateTime.Now.AddSeconds(15); simple.GetMeasureImpedance(0x1234) == 0 && simple.GetMeasureState(0x1234) != -1 && DateTime.Now < end;)
            {
                System.Threading.Thread.Sleep(100);
            }

            Assert.Equal(0, simple.GetMeasureState(0x1234));
            Assert.Equal(45, simple.GetMeasureImpedance(0x1234));
            Assert.Equal(120, simple.GetMeasureGroundFaultResistance(0x1234));
            // the worker's timer disconnects once the measurement has ended
            var timerDisconnect = (System.Timers.Timer)simple.GetType().GetField("timerDisconnect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(simple);
            for (DateTime end = DateTime.Now.AddSeconds(5); timerDisconnect.Enabled && DateTime.Now < end;)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.False(timerDisconnect.Enabled);
        }

        /// <summary>
        /// Init gives the server its new number and clears its IP address unless it is to be kept; an Init
        /// the message layer does not send (the WAN tunnel is lost) shows the layer's error.
        /// </summary>
        [Fact]
        public void ISInitializeGivesTheServerItsNewNumber()
        {
            string shown = null;
            try
            {
                WaitForLink();
                Drive<XtraFormISInitialize>(cct.ISInitialize.Execute, form =>
                {
                    Field<TextEdit>(form, "txtISNr").Text = "3";
                    Field<TextEdit>(form, "txtNewISNr").Text = "5";
                    // the WAN tunnel is lost (as the layer's tunneler marks it): the layer sends nothing
                    Field<Communication.InterfaceFilesInterface.IMessageLayerInternals>(cct.ISInitialize, "msgLayer").WANError = Communication.MessageLayer.CommunicationError.NoTunnel;
                    using (var boxes = new Timer { Interval = 100 })
                    {
                        boxes.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(box =>
                        {
                            shown = Field<string>(box, "msgbox_text");
                            box.Close();
                        });
                        boxes.Start();
                        Field<SimpleButton>(form, "bttnInit").PerformClick();
                    }
                    Field<SimpleButton>(form, "bttnInit").PerformClick();
                    form.Close();
                });

                Assert.Equal("WANNoTunnel", shown);
                Assert.Equal(5, device.Number);
                Assert.False(device.KeepsIPAddress);
            }
            finally
            {
                device.Number = 3;
                device.KeepsIPAddress = true;
            }
        }

        /// <summary>The cell sensing dialog shows the columns of its server list, no control of its button groups covers another, and Get Data lists the server's stations with their type names.</summary>
        [Fact]
        public void CellSensingShowsItsServerColumnsAndEveryButtonOfItsGroups_AndGetDataListsTheStations()
        {
            // the layout the dialog saved on closing last time would decide the columns
            File.Delete(Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, "GUICfgCellSensingISs.xml"));
            string[] columns = null, stations = null;
            Control[] overlapping = null;
            device.Stations.Clear();
            device.Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46 };
            WaitForLink();
            Drive<XtraFormCellSensing>(cct.CellSensing.Execute, form =>
            {
                columns = Field<GridView>(form, "gridViewISs").VisibleColumns.Select(c => c.FieldName).ToArray();
                overlapping = (from name in new[] { "groupNetwork", "groupDownload" }
                               let controls = Field<Control>(form, name).Controls.Cast<Control>()
                               from a in controls
                               from b in controls
                               where a != b && a.Bounds.IntersectsWith(b.Bounds)
                               select a).ToArray();
                stations = GetData(form).Stations.Select(r => r["CallNrText"] + " " + r["TypeText"]).ToArray();
                form.Close();
            });

            Assert.Equal(new[] { "StateText", "ISNr", "Name", "Version" }, columns);
            Assert.Empty(overlapping.Select(c => c.Name));
            Assert.Equal(new[] { "0101 ET808" }, stations);
        }

        /// <summary>Get Data once the server list has come in; the dialog's data once it lists the stations (20 s at most).</summary>
        private static DataSetCellSensing GetData(XtraFormCellSensing form)
        {
            var ds = Field<DataSetCellSensing>(form, "dscellSensing");
            bool clicked = false;
            for (DateTime until = DateTime.Now.AddSeconds(20); ds.Stations.Rows.Count == 0 && DateTime.Now < until; System.Threading.Thread.Sleep(50))
            {
                Application.DoEvents();
                if (!clicked && ds.IntercomServers.Rows.Count > 0)
                {
                    clicked = true;
                    Field<SimpleButton>(form, "btnGetData").PerformClick();
                }
            }
            return ds;
        }

        /// <summary>Once the dialog is idle, selects every station and clicks the button; back when the dialog is idle again (20 s at most each).</summary>
        private static void ClickForStations(XtraFormCellSensing form, string button)
        {
            Action idle = () =>
            {
                for (DateTime until = DateTime.Now.AddSeconds(20); Field<object>(form, "dialogState").ToString() != "Normal" && DateTime.Now < until; System.Threading.Thread.Sleep(50))
                {
                    Application.DoEvents();
                }
            };
            idle();
            var view = Field<GridView>(form, "gridViewStations");
            view.ClearSelection();
            for (int i = 0; i < view.RowCount; i++)
            {
                view.SelectRow(i);
            }
            Field<SimpleButton>(form, button).PerformClick();
            idle();
        }

        /// <summary>Query State brings each station's calibration state and EF version into the dialog's data (FF: no cell sensing).</summary>
        [Fact]
        public void CellSensingQueryStateReadsTheStationsStateAndEFVersion()
        {
            device.Stations.Clear();
            device.Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46, CellSensingState = 0x01, VersionEF = 0x22 };
            device.Stations[0x0102] = new Station { Address = 0x12, Type = 0x38, Version = 0x46 };
            string[] read = null;
            WaitForLink();
            Drive<XtraFormCellSensing>(cct.CellSensing.Execute, form =>
            {
                var ds = GetData(form);
                ClickForStations(form, "btnQueryState");
                read = ds.Stations.Select(r => r["CallNrText"] + " " + ((byte)(CalibrationStates)r["CalibrationState"]).ToString("X2") + " " + r["VersionEF"]).ToArray();
                form.Close();
            });

            Assert.Equal(new[] { "0101 01 V2.10", "0102 FF V0.00" }, read);
        }

        /// <summary>Send Mode writes the toggled calibration mode, which the station confirms; Query State reads it back over the row toggled back.</summary>
        [Fact]
        public void CellSensingSendModeChangesTheStationsModeAndQueryStateReadsItBack()
        {
            device.Stations.Clear();
            Station station = device.Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46, CellSensingState = 0x01, VersionEF = 0x22 };
            bool confirmed = false, readBack = false;
            WaitForLink();
            Drive<XtraFormCellSensing>(cct.CellSensing.Execute, form =>
            {
                var row = GetData(form).Stations.First();
                ClickForStations(form, "btnQueryState");
                ClickForStations(form, "btnToggleMode");
                ClickForStations(form, "btnSendMode");
                confirmed = row.Calibration;
                ClickForStations(form, "btnToggleMode");
                ClickForStations(form, "btnQueryState");
                readBack = row.Calibration;
                form.Close();
            });

            Assert.Equal(1, station.CellSensingMode);
            Assert.True(confirmed);
            Assert.True(readBack);
        }

        /// <summary>
        /// A station that answers Query State with mode and state only (no EF version): the query ends
        /// (the dialog is idle again, also after a second query) and the row shows no EF version.
        /// </summary>
        [Fact]
        public void CellSensingQueryStateOfAStationAnsweringWithoutItsEFVersionFinishes()
        {
            device.Stations.Clear();
            device.Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46, CellSensingState = 0x01, VersionEF = 0x22, AnswersVersionEF = false };
            string state = null;
            string[] read = null;
            WaitForLink();
            Drive<XtraFormCellSensing>(cct.CellSensing.Execute, form =>
            {
                var ds = GetData(form);
                ClickForStations(form, "btnQueryState");
                ClickForStations(form, "btnQueryState");
                state = Field<object>(form, "dialogState").ToString();
                read = ds.Stations.Select(r => r["CallNrText"] + " " + ((byte)(CalibrationStates)r["CalibrationState"]).ToString("X2") + " " + r["VersionEF"]).ToArray();
                form.Close();
            });

            Assert.Equal("Normal", state);
            Assert.Equal(new[] { "0101 00 " }, read);
        }

        /// <summary>
        /// A mouse click on the export button's text exports the stations in the current format and opens
        /// no menu; one on its arrow opens the format menu and exports nothing.
        /// </summary>
        [Fact]
        public void CellSensingExportButtonExportsByItsTextAndOpensItsMenuByItsArrow()
        {
            device.Stations.Clear();
            device.Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46 };
            string file = Path.Combine(Path.GetTempPath(), "stations.xml");
            File.Delete(file);
            int menus = 0, menusByText = -1;
            bool exportedByText = false, exportedByArrow = true;
            WaitForLink();
            Drive<XtraFormCellSensing>(cct.CellSensing.Execute, form =>
            {
                GetData(form);
                var button = Field<DropDownButton>(form, "dropDownButtonExport");
                var menu = Field<DevExpress.XtraBars.PopupMenu>(form, "popupMenuExport");
                menu.BeforePopup += (s, e) => menus++;
                using (var save = new Timer { Interval = 300 })
                {
                    save.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(d => d != form && d.Modal && d.Visible).ToList().ForEach(d =>
                    {
                        ComLogFixture.Descendants(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        ComLogFixture.Descendants(d).OfType<Button>().First(c => c.Text == "Save").PerformClick();
                    });
                    save.Start();
                    ConfigForm.ClickOn(button, 10);
                    exportedByText = File.Exists(file);
                    menusByText = menus;
                    File.Delete(file);
                    ConfigForm.ClickOn(button, button.Width - 6);
                    exportedByArrow = File.Exists(file);
                }
                menu.HidePopup();
                form.Close();
            });

            Assert.True(exportedByText);
            Assert.Equal(0, menusByText);
            Assert.Equal(1, menus);
            Assert.False(exportedByArrow);
        }

        /// <summary>The error-info dialog of the workers lists the errors they collected.</summary>
        [Fact]
        public void ErrorInfoShowsTheCollectedErrors()
        {
            var errors = new ErrorInfo();
            errors.Add(new Lanbevel.Common.DataTypes.ISNr(3), "wrong password");
            string[] columns = null;
            string occurs = null, shown = null;
            Drive<XtraFormErrorInfo>(errors.Show, form =>
            {
                var view = Field<GridView>(form, "gridViewErrorInfo");
                columns = view.VisibleColumns.Select(c => c.FieldName).ToArray();
                occurs = ((DateTime)view.GetRowCellValue(0, "Occurs")).ToString("T");
                shown = view.GetRowCellDisplayText(0, "Occurs");
                form.Close();
            });

            Assert.Equal(new[] { "Occurs", "ISNr", "ErrorText" }, columns);
            Assert.Equal(occurs, shown);
        }
    }
}
