/*
 * Lets the user edit DSP equalizer band gains for one call number, with the microphone and
 * loudspeaker sides edited separately, and sends the result through dspEqualizer. On load it reads
 * the band rows from an XML file beside the assembly and binds them to a grid of track bars. It
 * also copies the caller's settings into a working object, newEQSettings, and keeps the caller's
 * object for Apply and Close. Track bar edits pass through SaveData into the working copy, and
 * SelectPreset then marks any preset that matches. Settings reach the device when Send or Apply is
 * pressed, or in online mode from a 250 ms timer whenever ModifiedOnline is set. Stations whose
 * type is 171 get station-level sends and no microphone entry.
 */
using System;
using System.Windows.Forms;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common;
using DevExpress.XtraEditors.Controls;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
	public class XtraFormDSPEqualizer : DevExpress.XtraEditors.XtraForm
	{
		#region Variables

        /// <summary>
        /// Resolved against the directory of the assembly that holds this form, not against the
        /// working directory.
        /// </summary>
        private static String EQUALIZERCONFIGFILE = "Lanbevel.Communication.DSPEqualizer.config";

        /// <summary>
        /// Bound to the grid. LoadData and SaveData copy band values between it and newEQSettings
        /// for the side chosen in cboSettingsFor.
        /// </summary>
        private DSFrequency.FrequenciesDataTable frequencyTable;

		private DSPEqualizer dspEqualizer;
		private ICallNr callNr;

		/// <summary>
		/// The working copy that every send uses. origEQSettings is the caller's object; Apply
		/// writes the working copy into it, and Close in online mode rebuilds the working copy from
		/// it.
		/// </summary>
		private EqualizerSettings newEQSettings;
        private IEqualizerSettings origEQSettings;

		/// <summary>
		/// The side to select first (true means microphone). Load forces it to false for type-171
		/// stations, which only get the Loudspeaker entry.
		/// </summary>
		private bool showMicSettings;
        /// <summary>
        /// In legacy mode three bands are dropped, the track bar spans -4..4, and each step is
        /// stored multiplied by 3.
        /// </summary>
        private bool _legacyMode;

        private Presets presets;
        /// <summary>
        /// Set while SelectPreset changes cboPresets from code, so cboPresets_SelectedIndexChanged
        /// does not load that preset over the current edit.
        /// </summary>
        private bool selectingPreset;

        /// <summary>
        /// modified gates Apply and modifiedOnline gates the online timer. Setting Modified to true
        /// also raises ModifiedOnline, but clearing Modified leaves ModifiedOnline unchanged.
        /// </summary>
        private bool modified;
        private bool modifiedOnline;

        private ILightClientData clientData;
        /// <summary>
        /// True only when client data was found and its station type is 171. Sends then go by the
        /// client's ISNr and address instead of the call number.
        /// </summary>
        private bool isAFStation;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridControlFrequencies;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewFrequencies;
        private DevExpress.XtraGrid.Columns.GridColumn gridColName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColFrequency;
        private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar repositoryItemTrackBarFrequency;
        private DevExpress.XtraGrid.Columns.GridColumn gridColValue;
        private DevExpress.XtraEditors.LabelControl lblSettingsFor;
        private DevExpress.XtraEditors.ComboBoxEdit cboSettingsFor;
        private DevExpress.XtraEditors.CheckEdit chkEquOn;
        private DevExpress.XtraEditors.GroupControl grpFrequencies;
        private DevExpress.XtraEditors.GroupControl grpPresets;
        private DevExpress.XtraEditors.SimpleButton bttnSave;
        private DevExpress.XtraEditors.SimpleButton bttnLoad;
        private DevExpress.XtraEditors.ComboBoxEdit cboPresets;
        private DevExpress.XtraEditors.GroupControl grpConnection;
        private DevExpress.XtraEditors.CheckEdit chkOnline;
        private DevExpress.XtraEditors.SimpleButton bttnSend;
        private DevExpress.XtraEditors.SimpleButton bttnClose;
        private DevExpress.XtraEditors.SimpleButton bttnApply;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private System.Windows.Forms.Timer timerOnline;

		#endregion

		#region Constructor

        /// <summary>
        /// Only stores the arguments and builds the five built-in presets. Everything that needs
        /// the config file or bound controls waits for Load.
        /// </summary>
        public XtraFormDSPEqualizer(DSPEqualizer dspEqualizer, ICallNr callNr, IEqualizerSettings eqSettings, bool showMicSettings, bool legacyMode)
		{
            InitializeComponent();

            MultiLang.Translate(this);

            _legacyMode = legacyMode;

			this.dspEqualizer = dspEqualizer;
			this.callNr = callNr;

			// Copied so that edits leave the caller's object untouched until Apply.
			newEQSettings = new EqualizerSettings(eqSettings);
			origEQSettings = eqSettings;

			this.showMicSettings = showMicSettings;

			presets = new Presets();
            presets.Add(new Preset(EqualSettingsPreset.Linear, MultiLang.Text(EqualSettingsPreset.Linear.ToString())));
            presets.Add(new Preset(EqualSettingsPreset.HighBoost, MultiLang.Text(EqualSettingsPreset.HighBoost.ToString())));
            presets.Add(new Preset(EqualSettingsPreset.HighCut, MultiLang.Text(EqualSettingsPreset.HighCut.ToString())));
            presets.Add(new Preset(EqualSettingsPreset.LowBoost, MultiLang.Text(EqualSettingsPreset.LowBoost.ToString())));
            presets.Add(new Preset(EqualSettingsPreset.LowCut, MultiLang.Text(EqualSettingsPreset.LowCut.ToString())));

            Text = MultiLang.Text("XtraFormDSPEqualizer.Text");
            bttnApply.Text = MultiLang.Text("XtraFormDSPEqualizer.bttnApply.Text");
            bttnClose.Text = MultiLang.Text("XtraFormDSPEqualizer.bttnClose.Text");
            bttnLoad.Text = MultiLang.Text("XtraFormDSPEqualizer.bttnLoad.Text");
            bttnSave.Text = MultiLang.Text("XtraFormDSPEqualizer.bttnSave.Text");
            bttnSend.Text = MultiLang.Text("XtraFormDSPEqualizer.bttnSend.Text");
            chkEquOn.Properties.Caption = MultiLang.Text("chkEquOn.Properties.Caption");
            chkOnline.Properties.Caption = MultiLang.Text("XtraFormDSPEqualizer.chkOnline.Properties.Caption");
            gridColFrequency.Caption = MultiLang.Text("XtraFormDSPEqualizer.gridColFrequency.Caption");
            gridColName.Caption = MultiLang.Text("XtraFormDSPEqualizer.gridColName.Caption");
            gridColValue.Caption = MultiLang.Text("XtraFormDSPEqualizer.gridColValue.Caption");
            grpConnection.Text = MultiLang.Text("XtraFormDSPEqualizer.grpConnection.Text");
            grpFrequencies.Text = MultiLang.Text("XtraFormDSPEqualizer.grpFrequencies.Text");
            grpPresets.Text = MultiLang.Text("XtraFormDSPEqualizer.grpPresets.Text");
            lblSettingsFor.Text = MultiLang.Text("XtraFormDSPEqualizer.lblSettingsFor.Text");
        }
		#endregion

        #region Properties

        private bool Modified
        {
            get { return modified; }
            set
            {
                modified = value;

                // ModifiedOnline gets modified too:
                // When a change gets set then they are the same.
                // When the state is changed by code, we sometimes want only the Modified state to change (without ModifiedOnline).

                if (modified)
                {
                    modifiedOnline = modified;
                }
            }
        }

        private bool ModifiedOnline
        {
            get
            {
                return modifiedOnline;
            }
            set
            {
                modifiedOnline = value;
            }
        }

        #endregion
        
        #region Form

        /// <summary>
        /// Order matters here. The combo items must exist before SelectCboSettingsFor runs, and
        /// frequencyTable must be bound before LoadData writes band values into it.
        /// </summary>
        private void XtraFormDSPEqualizer_Load(object sender, EventArgs e)
        {
            // This is a static DevExpress setting, so it affects the whole process and not only
            // this form.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            Text = Text + " " + callNr;

            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

            // Find the clientData for the given callNr
            IAudioConfigMsgs audioConfigMsgs = dspEqualizer.ISAudioConfigMsgs;
            if (audioConfigMsgs != null)
            {
                // If either lookup gives null, isAFStation stays false. Because of this, the
                // type-171 send paths only run when clientData is set.
                clientData = audioConfigMsgs.GetLightClientData(callNr);

                if (clientData != null)
                {
                    // Check the StationType: 0xAB (171)
                    if (clientData.DriverData.StationType == 171)
                    {
                        isAFStation = true;
                        showMicSettings = false;
                    }
                }
            }

            cboSettingsFor.Properties.Items.Clear();

            // With the microphone entry left out, IsMicSelected is false for type-171 stations.
            if (!isAFStation)
            {
                cboSettingsFor.Properties.Items.Add(new ComboItemBool(MultiLang.Text("Microphone"), true));
            }
            cboSettingsFor.Properties.Items.Add(new ComboItemBool(MultiLang.Text("Loudspeaker"), false));

            RefreshPresets();

			// Load DSP EQ config file
            DSFrequency ds = new DSFrequency();

            string assemblyDir = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);
			string equConfFile = System.IO.Path.Combine(assemblyDir, EQUALIZERCONFIGFILE);

            // Any exception from ReadXml, such as a missing file, is not caught here, so Load
            // fails.
            ds.ReadXml(equConfFile);

			// Save a reference
			frequencyTable = ds.Frequencies;

			// Localize the values in the table
			frequencyTable.Localize();
			// Accepting here makes every row Unchanged, which the legacy removal below relies on.
			frequencyTable.AcceptChanges();
			
            // legacy
            if (_legacyMode)
            {
                // Remove 3 values
                foreach (DSFrequency.FrequenciesRow row in frequencyTable.Rows)
                {
                    // Delete on an Unchanged row only marks it Deleted. It stays in Rows until the
                    // AcceptChanges below, so the foreach is not disturbed.
                    int index = row.Index;

                    if (index == 1 || index == 2 || index == 8)
                        row.Delete();
                }

                frequencyTable.AcceptChanges();

                // The stored value is the track value times 3, so -4..4 gives -12..12, the same
                // span as non-legacy mode.
                repositoryItemTrackBarFrequency.Minimum = -4;
                repositoryItemTrackBarFrequency.Maximum = 4;
                repositoryItemTrackBarFrequency.TickFrequency = 1;

                this.Height = 344;
            }
            else
            {
                repositoryItemTrackBarFrequency.Minimum = -12;
                repositoryItemTrackBarFrequency.Maximum = 12;
                repositoryItemTrackBarFrequency.TickFrequency = 1;

                this.Height = 408;
            }

            // Set the data source of the grid
            gridControlFrequencies.DataSource = frequencyTable;

            // Select the entry matching the requested settings target
            SelectCboSettingsFor();

            // Fills the grid and checkbox for the selected side, then marks the matching preset if
            // there is one.
            LoadData(newEQSettings, false);
            SelectPreset(newEQSettings);
        }

        /// <summary>
        /// Hiding the dialog stops live sends. Showing it again restarts them only if online mode
        /// is still checked.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The live timer runs only while the dialog is shown in online mode.
            if (!Visible)
            {
                timerOnline.Stop();
            }
            else if (chkOnline.Checked)
            {
                timerOnline.Start();
            }
        }

        #endregion

        #region repositoryItemTrackBarFrequency Event Handlers

        /// <summary>
        /// The edited row is taken as the first selected row of the view, so the grid selection
        /// must follow the track bar being dragged.
        /// </summary>
        private void repositoryItemTrackBarFrequency_EditValueChanged(object sender, EventArgs e)
		{
			// Get the selected row
			int[] selection = gridViewFrequencies.GetSelectedRows();

			DSFrequency.FrequenciesRow row = (DSFrequency.FrequenciesRow)gridViewFrequencies.GetDataRow(selection[0]);
			DevExpress.XtraEditors.TrackBarControl track = (DevExpress.XtraEditors.TrackBarControl)sender;
            // Example: a track value of 2 stores 6 in legacy mode and 2 otherwise. The result is
            // cast to sbyte.
            row.Value = (sbyte)((track.Value * (_legacyMode ? 3 : 1)));

			// Passing true lets moving a band switch the EQ checkbox on or off automatically.
			SaveData(true);
	
			SelectPreset(newEQSettings);
		}

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Switching sides reloads the grid from the working copy, so edits made on the other side
        /// are kept.
        /// </summary>
        private void cboSettingsFor_SelectedIndexChanged(object sender, EventArgs e)
        {
			LoadData(newEQSettings, false);

			SelectPreset(newEQSettings);
        }

        /// <summary>
        /// The selectingPreset guard skips changes made by SelectPreset. File presets load both
        /// sides, while built-in presets load only the selected side.
        /// </summary>
        private void cboPresets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (selectingPreset)
                return;

            Preset preset = (Preset)cboPresets.SelectedItem;
            if (preset != null)
            {
                LoadData(preset.EqualizerSettings, preset.IsFilePreset);
            }

            // If LoadData changed chkEquOn.Checked, its handler has already called SaveData, which
            // sets Modified. This line covers the case where the checkbox was already on.
            if (chkEquOn.Checked)
            {
                ModifiedOnline = true;
            }
        }

		private void bttnLoad_Click(object sender, System.EventArgs e)
		{
            string fileName;
            if (FileDialogs.OpenFileDialog(FileDialogPresetSettings(), out fileName))
			{
				Preset preset = Preset.Load(fileName);
				// Selecting the new preset goes through cboPresets_SelectedIndexChanged, which
				// loads the file's values into the grid.
				AddAndSelectPreset(preset);
				Modified = true;
			}
		}

        private void bttnSave_Click(object sender, System.EventArgs e)
        {
            string fileName;
            if (FileDialogs.SaveFileDialog(FileDialogPresetSettings(), out fileName))
            {
                // Flushes the grid into newEQSettings before cloning, and the clone keeps the
                // saved preset apart from later edits.
                SaveData(true);

                Preset preset = new Preset((EqualizerSettings)newEQSettings.Clone(), fileName);
                Preset.Save(preset, fileName);

                AddAndSelectPreset(preset);
            }
        }

        /// <summary>
        /// Sends a clone so that later edits cannot change the object already handed over.
        /// </summary>
        private void bttnSend_Click(object sender, System.EventArgs e)
        {
            SaveData(true);

            if (isAFStation)
            {
                // ISNr of the base station        
                dspEqualizer.SendStationData((ISNr)clientData.ClientInfo.ISNr.Clone(), (IAddress)clientData.ClientInfo.Address.Clone(), (EqualizerSettings)newEQSettings.Clone());
            }
            else
            {
                // Make a new callnr
                dspEqualizer.SendData((ICallNr)callNr.Clone(), (EqualizerSettings)newEQSettings.Clone(), _legacyMode);
            }

            // Only ModifiedOnline is cleared, so Apply will still send and write back to the
            // caller's object.
            ModifiedOnline = false;
        }

        private void chkEquOn_CheckedChanged(object sender, System.EventArgs e)
        {
            SaveData(false);

			SelectPreset(newEQSettings);
        }

        /// <summary>
        /// In online mode the timer replaces the Send button, so the button is hidden and disabled.
        /// </summary>
        private void chkOnline_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkOnline.Checked)
            {
                bttnSend.Visible = false;
                bttnSend.Enabled = false;

                timerOnline.Start();
            }
            else
            {
                bttnSend.Enabled = true;
                bttnSend.Visible = true;

                timerOnline.Stop();
            }
        }

        /// <summary>
        /// The timer stays stopped while a tick runs, so no new tick begins before this one ends.
        /// Several edits within one 250 ms interval go out as a single send.
        /// </summary>
        private void timerOnline_Tick(object sender, EventArgs e)
        {
            timerOnline.Stop();

            if (this.ModifiedOnline)
            {
                // Clear the flag
                this.ModifiedOnline = false;

                if (isAFStation)
                {
                    // ISNr of the base station        
                    dspEqualizer.SendStationData((ISNr)clientData.ClientInfo.ISNr.Clone(), (IAddress)clientData.ClientInfo.Address.Clone(), (EqualizerSettings)newEQSettings.Clone());
                }
                else
                {
                    // Make a new callnr
                    dspEqualizer.SendData((ICallNr)callNr.Clone(), (EqualizerSettings)newEQSettings.Clone(), _legacyMode);
                }
            }

            timerOnline.Start();
        }

        /// <summary>
        /// Close is the form's CancelButton. In online mode, live edits have already reached the
        /// device, so the original values are sent back. Offline, nothing is sent and
        /// origEQSettings is left as it was.
        /// </summary>
        private void bttnClose_Click(object sender, EventArgs e)
        {
            if (chkOnline.Checked)
            {
                // Set the original settings values back at the server side
                newEQSettings = new EqualizerSettings(origEQSettings);

                if (isAFStation)
                {
                    // ISNr of the base station        
                    dspEqualizer.SendStationData((ISNr)clientData.ClientInfo.ISNr.Clone(), (IAddress)clientData.ClientInfo.Address.Clone(), (EqualizerSettings)newEQSettings.Clone());
                }
                else
                {
                    // Make a new callnr
                    dspEqualizer.SendData((ICallNr)callNr.Clone(), newEQSettings, _legacyMode);
                }
            }
        }

        /// <summary>
        /// Apply is the AcceptButton and only sends when something changed since the last Apply.
        /// Afterwards it copies the working values into the caller's object through SetValues.
        /// </summary>
        private void bttnApply_Click(object sender, EventArgs e)
        {
            if (this.Modified)
            {
                // Clear the flag
                this.Modified = false;

                if (isAFStation)
                {
                    // ISNr of the base station        
                    dspEqualizer.SendStationData((ISNr)clientData.ClientInfo.ISNr.Clone(), (IAddress)clientData.ClientInfo.Address.Clone(), (EqualizerSettings)newEQSettings.Clone());
                }
                else
                {
                    // Make a new callnr
                    dspEqualizer.SendData((ICallNr)callNr.Clone(), newEQSettings, _legacyMode);
                }

                origEQSettings.SetValues(newEQSettings);
            }
        }
		#endregion

        #region Private methods

        /// <summary>
        /// Returns true (microphone) while nothing is selected, for example during Load before
        /// SelectCboSettingsFor runs.
        /// </summary>
        private bool IsMicSelected
        {
            get
            {
                ComboItemBool comboItem = (ComboItemBool)cboSettingsFor.SelectedItem;
                if (comboItem != null)
                    return comboItem.Value;

                return true;
            }
        }

        /// <summary>
        /// A file preset overwrites both sides of the working copy, and any other source overwrites
        /// only the selected side. The grid and the checkbox always show the selected side. Setting
        /// chkEquOn.Checked can fire chkEquOn_CheckedChanged, which calls SaveData.
        /// </summary>
        private void LoadData(IEqualizerSettings settings, bool filePreset)
        {
            bool isMic = IsMicSelected;

            if (filePreset)
            {
                newEQSettings.SetValues(settings);
            }
            else
            {
                newEQSettings.SetValues(settings, isMic);
            }

            frequencyTable.SetValues(settings, isMic, _legacyMode);
            
            chkEquOn.Checked = settings.IsEquOn(isMic);
        }

        /// <summary>
        /// Reads the grid back into the selected side of newEQSettings. It always sets Modified,
        /// and so ModifiedOnline too.
        /// </summary>
        private void SaveData(bool autoChangeEquOn)
        {
			bool isMic = IsMicSelected;
			frequencyTable.GetValues(newEQSettings, isMic, _legacyMode);

			// Example: if every band of the selected side is 0, EQ is turned off; if any band is
			// non-zero, it is turned on. Changing the checkbox here re-enters through
			// chkEquOn_CheckedChanged with autoChangeEquOn false.
			if (autoChangeEquOn)
			{
				// If this is the first frequency that changes, then turn EQU checkbox on
				if (newEQSettings.ValuesAreNull(isMic))
				{
					// Everything is 0; Equ off
					chkEquOn.Checked = false;
				}
				else
				{
					// Something changed from 0; Equ on
					chkEquOn.Checked = true;
				}
			}

			newEQSettings.EquOn(chkEquOn.Checked, isMic);

            Modified = true;
		}

        /// <summary>
        /// The file dialogs are filtered on Preset.EXTENSION.
        /// </summary>
        private FileDialogSettings FileDialogPresetSettings()
        {
            FileDialogSettings dialogSettings = new FileDialogSettings(true, Preset.EXTENSION);
            dialogSettings.AddFilter(Preset.EXTENSION, "EQFiles");
            return dialogSettings;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Rebuilds the combo from presets and keeps the previous selection if there was one.
        /// </summary>
        private void RefreshPresets()
        {
            Preset selectedPreset = (Preset)cboPresets.SelectedItem;

            cboPresets.Properties.Items.Clear();
            cboPresets.Properties.Items.AddRange(presets);

            if (selectedPreset != null)
            {
                cboPresets.SelectedItem = selectedPreset;
            }
        }

        /// <summary>
        /// Selects the first entry whose Value equals showMicSettings. If no entry matches, the
        /// selection is left as it was.
        /// </summary>
        private void SelectCboSettingsFor()
        {
            foreach (ComboItemBool comboItem in cboSettingsFor.Properties.Items)
            {
                if (comboItem.Value == showMicSettings)
                {
                    cboSettingsFor.SelectedItem = comboItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole combo list after adding the preset, then selects it.
        /// </summary>
        private void AddAndSelectPreset(Preset preset)
        {
            presets.Add(preset);

            cboPresets.Properties.Items.Clear();
            cboPresets.Properties.Items.AddRange(presets);

            // Select the preset
            cboPresets.SelectedItem = preset;
        }

        /// <summary>
        /// File presets must match on all values, and they are checked first. After that, any
        /// preset that matches only the selected side is accepted. The first match in list order
        /// wins, and if nothing matches the combo is left empty. selectingPreset stops this
        /// selection from loading values.
        /// </summary>
        private void SelectPreset(EqualizerSettings settings)
        {
            bool isMic = IsMicSelected;
            selectingPreset = true;

            Preset foundPreset = null;

            // First, check if the settings match a loaded file
            foreach (Preset preset in presets)
            {
                if (preset.IsFilePreset && preset.EqualizerSettings.CompareTo(settings) == 0)
                {
                    foundPreset = preset;
                    break;
                }
            }

            if (foundPreset == null)
            {
                // Then check if it's one of the default presets
                foreach (Preset preset in presets)
                {
                    if (preset.EqualizerSettings.CompareTo(settings, isMic) == 0)
                    {
                        foundPreset = preset;
                        break;
                    }
                }
            }

            if (foundPreset != null)
            {
                // Select the preset
                cboPresets.SelectedItem = foundPreset;
            }
            else
            {
                // Select an empty item
                cboPresets.SelectedIndex = -1;
            }

            selectingPreset = false;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns timerOnline.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Load overrides the track bar range set here, and the timer interval of
        /// 250 ms sets the online send rate.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormDSPEqualizer));
            this.gridControlFrequencies = new DevExpress.XtraGrid.GridControl();
            this.gridViewFrequencies = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColFrequency = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemTrackBarFrequency = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
            this.gridColValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lblSettingsFor = new DevExpress.XtraEditors.LabelControl();
            this.cboSettingsFor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkEquOn = new DevExpress.XtraEditors.CheckEdit();
            this.grpFrequencies = new DevExpress.XtraEditors.GroupControl();
            this.grpPresets = new DevExpress.XtraEditors.GroupControl();
            this.bttnSave = new DevExpress.XtraEditors.SimpleButton();
            this.bttnLoad = new DevExpress.XtraEditors.SimpleButton();
            this.cboPresets = new DevExpress.XtraEditors.ComboBoxEdit();
            this.grpConnection = new DevExpress.XtraEditors.GroupControl();
            this.chkOnline = new DevExpress.XtraEditors.CheckEdit();
            this.bttnSend = new DevExpress.XtraEditors.SimpleButton();
            this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
            this.bttnApply = new DevExpress.XtraEditors.SimpleButton();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.timerOnline = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlFrequencies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFrequencies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTrackBarFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSettingsFor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEquOn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpFrequencies)).BeginInit();
            this.grpFrequencies.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpPresets)).BeginInit();
            this.grpPresets.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboPresets.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpConnection)).BeginInit();
            this.grpConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkOnline.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlFrequencies
            // 
            resources.ApplyResources(this.gridControlFrequencies, "gridControlFrequencies");
            this.gridControlFrequencies.MainView = this.gridViewFrequencies;
            this.gridControlFrequencies.Name = "gridControlFrequencies";
            this.gridControlFrequencies.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTrackBarFrequency});
            this.gridControlFrequencies.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewFrequencies});
            // 
            // gridViewFrequencies
            // 
            this.gridViewFrequencies.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColName,
            this.gridColFrequency,
            this.gridColValue});
            this.gridViewFrequencies.GridControl = this.gridControlFrequencies;
            this.gridViewFrequencies.Name = "gridViewFrequencies";
            this.gridViewFrequencies.OptionsCustomization.AllowFilter = false;
            this.gridViewFrequencies.OptionsCustomization.AllowGroup = false;
            this.gridViewFrequencies.OptionsCustomization.AllowSort = false;
            this.gridViewFrequencies.OptionsDetail.AllowZoomDetail = false;
            this.gridViewFrequencies.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewFrequencies.OptionsDetail.ShowDetailTabs = false;
            this.gridViewFrequencies.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewFrequencies.OptionsFilter.AllowFilterEditor = false;
            this.gridViewFrequencies.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewFrequencies.OptionsMenu.EnableColumnMenu = false;
            this.gridViewFrequencies.OptionsMenu.EnableFooterMenu = false;
            this.gridViewFrequencies.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewFrequencies.OptionsView.ShowDetailButtons = false;
            this.gridViewFrequencies.OptionsView.ShowGroupPanel = false;
            // 
            // gridColName
            // 
            resources.ApplyResources(this.gridColName, "gridColName");
            this.gridColName.FieldName = "NameLocalized";
            this.gridColName.Name = "gridColName";
            this.gridColName.OptionsColumn.AllowEdit = false;
            // 
            // gridColFrequency
            // 
            resources.ApplyResources(this.gridColFrequency, "gridColFrequency");
            this.gridColFrequency.ColumnEdit = this.repositoryItemTrackBarFrequency;
            this.gridColFrequency.FieldName = "ValueProgress";
            this.gridColFrequency.Name = "gridColFrequency";
            // 
            // repositoryItemTrackBarFrequency
            // 
            this.repositoryItemTrackBarFrequency.LargeChange = 4;
            this.repositoryItemTrackBarFrequency.Maximum = 4;
            this.repositoryItemTrackBarFrequency.Minimum = -4;
            this.repositoryItemTrackBarFrequency.Name = "repositoryItemTrackBarFrequency";
            this.repositoryItemTrackBarFrequency.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.repositoryItemTrackBarFrequency.EditValueChanged += new System.EventHandler(this.repositoryItemTrackBarFrequency_EditValueChanged);
            // 
            // gridColValue
            // 
            resources.ApplyResources(this.gridColValue, "gridColValue");
            this.gridColValue.FieldName = "Value";
            this.gridColValue.Name = "gridColValue";
            this.gridColValue.OptionsColumn.AllowEdit = false;
            // 
            // lblSettingsFor
            // 
            resources.ApplyResources(this.lblSettingsFor, "lblSettingsFor");
            this.lblSettingsFor.Name = "lblSettingsFor";
            // 
            // cboSettingsFor
            // 
            resources.ApplyResources(this.cboSettingsFor, "cboSettingsFor");
            this.cboSettingsFor.Name = "cboSettingsFor";
            this.cboSettingsFor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboSettingsFor.Properties.Buttons"))))});
            this.cboSettingsFor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboSettingsFor.SelectedIndexChanged += new System.EventHandler(this.cboSettingsFor_SelectedIndexChanged);
            // 
            // chkEquOn
            // 
            resources.ApplyResources(this.chkEquOn, "chkEquOn");
            this.chkEquOn.Name = "chkEquOn";
            this.chkEquOn.Properties.Caption = resources.GetString("chkEquOn.Properties.Caption");
            this.chkEquOn.CheckedChanged += new System.EventHandler(this.chkEquOn_CheckedChanged);
            // 
            // grpFrequencies
            // 
            resources.ApplyResources(this.grpFrequencies, "grpFrequencies");
            this.grpFrequencies.Controls.Add(this.gridControlFrequencies);
            this.grpFrequencies.Name = "grpFrequencies";
            // 
            // grpPresets
            // 
            resources.ApplyResources(this.grpPresets, "grpPresets");
            this.grpPresets.Controls.Add(this.bttnSave);
            this.grpPresets.Controls.Add(this.bttnLoad);
            this.grpPresets.Controls.Add(this.cboPresets);
            this.grpPresets.Name = "grpPresets";
            // 
            // bttnSave
            // 
            resources.ApplyResources(this.bttnSave, "bttnSave");
            this.bttnSave.Name = "bttnSave";
            this.bttnSave.Click += new System.EventHandler(this.bttnSave_Click);
            // 
            // bttnLoad
            // 
            resources.ApplyResources(this.bttnLoad, "bttnLoad");
            this.bttnLoad.Name = "bttnLoad";
            this.bttnLoad.Click += new System.EventHandler(this.bttnLoad_Click);
            // 
            // cboPresets
            // 
            resources.ApplyResources(this.cboPresets, "cboPresets");
            this.cboPresets.Name = "cboPresets";
            this.cboPresets.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboPresets.Properties.Buttons"))))});
            this.cboPresets.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboPresets.SelectedIndexChanged += new System.EventHandler(this.cboPresets_SelectedIndexChanged);
            // 
            // grpConnection
            // 
            resources.ApplyResources(this.grpConnection, "grpConnection");
            this.grpConnection.Controls.Add(this.chkOnline);
            this.grpConnection.Controls.Add(this.bttnSend);
            this.grpConnection.Name = "grpConnection";
            // 
            // chkOnline
            // 
            resources.ApplyResources(this.chkOnline, "chkOnline");
            this.chkOnline.Name = "chkOnline";
            this.chkOnline.Properties.Caption = resources.GetString("chkOnline.Properties.Caption");
            this.chkOnline.CheckedChanged += new System.EventHandler(this.chkOnline_CheckedChanged);
            // 
            // bttnSend
            // 
            resources.ApplyResources(this.bttnSend, "bttnSend");
            this.bttnSend.Name = "bttnSend";
            this.bttnSend.Click += new System.EventHandler(this.bttnSend_Click);
            // 
            // bttnClose
            // 
            resources.ApplyResources(this.bttnClose, "bttnClose");
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnClose.Name = "bttnClose";
            this.bttnClose.Click += new System.EventHandler(this.bttnClose_Click);
            // 
            // bttnApply
            // 
            resources.ApplyResources(this.bttnApply, "bttnApply");
            this.bttnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnApply.Name = "bttnApply";
            this.bttnApply.Click += new System.EventHandler(this.bttnApply_Click);
            // 
            // timerOnline
            // 
            this.timerOnline.Interval = 250;
            this.timerOnline.Tick += new System.EventHandler(this.timerOnline_Tick);
            // 
            // XtraFormDSPEqualizer
            // 
            this.AcceptButton = this.bttnApply;
            this.CancelButton = this.bttnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.bttnApply);
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.grpConnection);
            this.Controls.Add(this.grpPresets);
            this.Controls.Add(this.grpFrequencies);
            this.Controls.Add(this.chkEquOn);
            this.Controls.Add(this.cboSettingsFor);
            this.Controls.Add(this.lblSettingsFor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormDSPEqualizer";
            this.Load += new System.EventHandler(this.XtraFormDSPEqualizer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlFrequencies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewFrequencies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTrackBarFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSettingsFor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEquOn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpFrequencies)).EndInit();
            this.grpFrequencies.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpPresets)).EndInit();
            this.grpPresets.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboPresets.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpConnection)).EndInit();
            this.grpConnection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkOnline.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
