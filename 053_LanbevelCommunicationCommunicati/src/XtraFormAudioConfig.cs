using System;
using System.Windows.Forms;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Audio configuration of one station: reads the station's data through the worker, shows its
  /// volumes, DSP values and identity gain for editing, loads and saves them as an audio config
  /// file (.acs), and on OK writes desk, DSP values and identity gain back; CCTClientData then holds
  /// what was written. A call number without station leaves only Cancel.
  /// </summary>
  public partial class XtraFormAudioConfig : DevExpress.XtraEditors.XtraForm
  {
    private static readonly ILog Logger = LogManager.GetLogger("Communication");

    private readonly AudioConfig audioConfig;
    private readonly CallNr callNr;
    private readonly DSVolume dsVolume = new DSVolume();
    private IClientAudioData clientData;

    public XtraFormAudioConfig(AudioConfig audioConfig, CallNr callNr, string spclParams)
    {
      InitializeComponent();
      MultiLang.Translate(this);

      this.audioConfig = audioConfig;
      this.callNr = callNr;

      Text = MultiLang.TextWithDefault("XtraFormAudioConfig.Text", "Audio configuration");
      gridColName.Caption = MultiLang.TextWithDefault("XtraFormAudioConfig.gridColName.Caption", "Volume");
      gridColVolume.Caption = MultiLang.TextWithDefault("XtraFormAudioConfig.gridColVolume.Caption", "Level");
      gridColVolumeEx.Caption = MultiLang.TextWithDefault("XtraFormAudioConfig.gridColVolumeEx.Caption", "Extended");
      grpDSP.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.grpDSP.Text", "DSP");
      lblAVCVolume.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblAVCVolume.Text", "AVC volume");
      lblLevels.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblLevels.Text", "AVC levels");
      lblMicGainInt.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblMicGainInt.Text", "Mic gain int.");
      lblMicGainExt.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblMicGainExt.Text", "Mic gain ext.");
      lblMicGainGoose.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblMicGainGoose.Text", "Gooseneck gain");
      lblIdentityGain.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.lblIdentityGain.Text", "Identity gain");
      bttnLoad.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.bttnLoad.Text", "Load...");
      bttnSave.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.bttnSave.Text", "Save...");
      bttnOk.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.bttnOk.Text", "OK");
      bttnCancel.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.bttnCancel.Text", "Cancel");

      gridControlVolumes.DataSource = dsVolume.Volumes;
    }

    /// <summary>
    /// What was written on OK; null before.
    /// </summary>
    public ICCTClientData CCTClientData { get; private set; }

    private void XtraFormAudioConfig_Load(object sender, EventArgs e)
    {
      Text = Text + " " + callNr;

      clientData = audioConfig.GetClientData(callNr);
      if (clientData == null || clientData.ClientInfo == null)
      {
        lblState.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.StationNotFound", "No station answers to call number {0}.", callNr);
        bttnOk.Enabled = false;
        bttnLoad.Enabled = false;
        bttnSave.Enabled = false;
        grpDSP.Enabled = false;
        return;
      }
      lblStation.Text = string.Format("{0}  {1}  {2}", callNr, clientData.GetLocation(), clientData.GetComment());
      ShowData();
    }

    private void bttnOk_Click(object sender, EventArgs e)
    {
      TakeData();
      if (!audioConfig.SetClientData(callNr, clientData)
          || (clientData.IdentityInfo != null && !audioConfig.SetSpecialData(callNr, clientData)))
      {
        lblState.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.WriteFailed", "The station did not take the values.");
        return;
      }
      CCTClientData = new CCTClientData(clientData);
      DialogResult = DialogResult.OK;
    }

    private void bttnLoad_Click(object sender, EventArgs e)
    {
      string fileName;
      if (FileDialogs.OpenFileDialog(FileDialogAudioConfigSettings(), out fileName))
      {
        LoadSettings(fileName);
      }
    }

    private void bttnSave_Click(object sender, EventArgs e)
    {
      string fileName;
      if (FileDialogs.SaveFileDialog(FileDialogAudioConfigSettings(), out fileName))
      {
        SaveSettings(fileName);
      }
    }

    /// <summary>
    /// Takes the volumes and the DSP values (AVC, levels, mic gains) of an audio config file.
    /// </summary>
    private void LoadSettings(string fileName)
    {
      AudioConfigSettings settings = null;
      try
      {
        settings = AudioConfigSettings.Load(fileName);
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in XtraFormAudioConfig.LoadSettings.", ex);
      }
      if (settings == null)
      {
        lblState.Text = MultiLang.TextWithDefault("XtraFormAudioConfig.LoadFailed", "{0} holds no audio configuration.", fileName);
        return;
      }
      TakeData();
      if (settings.Volumes != null && clientData.DeskData != null)
      {
        foreach (Volume volume in settings.Volumes)
        {
          if (volume.Index < clientData.DeskData.Volumes.Length)
          {
            clientData.DeskData.Volumes[volume.Index] = volume.Value;
          }
        }
      }
      if (settings.Values != null)
      {
        settings.Values.ToClientData(clientData);
      }
      ShowData();
    }

    /// <summary>
    /// Writes the volumes shown (without the master volume) and the DSP values into an audio
    /// config file.
    /// </summary>
    private void SaveSettings(string fileName)
    {
      TakeData();
      AudioConfigSettings settings = new AudioConfigSettings(dsVolume.Volumes);
      if (clientData.DSPParam != null)
      {
        settings.Values.FromClientData(clientData);
      }
      AudioConfigSettings.Save(settings, fileName);
    }

    /// <summary>
    /// Shows the station's data: one row per volume byte of the desk (the raw byte kept as the
    /// row's value for an audio config file), the DSP values when the station has them, the
    /// identity gain when it was read.
    /// </summary>
    private void ShowData()
    {
      dsVolume.Volumes.Clear();
      IDeskData desk = clientData.DeskData;
      if (desk != null)
      {
        for (ushort i = 0; i < desk.Volumes.Length; i++)
        {
          byte volumeEx = i < desk.VolumesEx.Length ? desk.GetVolumeEx(i) : (byte)0;
          string name = i == 0 ? "Master" : ((VolumeClass)i).ToString();
          dsVolume.Volumes.AddVolumesRow(i, MultiLang.TextWithDefault(name, name), i == 0, desk.GetVolume(i),
            DSVolume.CalcVolume(desk.GetVolume(i)), DSVolume.CalcVolumeEx(volumeEx));
        }
      }

      IDSPParam dsp = clientData.DSPParam;
      bool hasDSP = dsp != null;
      spinAVCVolume.Value = hasDSP ? dsp.AVCVolume : 0;
      spinLevels.Value = hasDSP ? dsp.Levels : 0;
      spinMicGainInt.Value = hasDSP ? dsp.MicGainInt : 0;
      spinMicGainExt.Value = hasDSP ? dsp.MicGainExt : 0;
      spinMicGainGoose.Value = hasDSP ? dsp.MicGainGoose : 0;
      spinAVCVolume.Enabled = hasDSP;
      spinLevels.Enabled = hasDSP;
      spinMicGainInt.Enabled = hasDSP;
      spinMicGainExt.Enabled = hasDSP;
      spinMicGainGoose.Enabled = hasDSP;

      bool hasIdentity = clientData.IdentityInfo != null && clientData.IdentityInfo.IDGainMicInt.IsValid;
      spinIdentityGain.Value = hasIdentity ? clientData.IdentityInfo.IDGainMicInt.Value : 0;
      spinIdentityGain.Enabled = hasIdentity;
    }

    /// <summary>
    /// Takes the values shown into the station's data: a level goes into the low nibble of its
    /// volume byte, an extended level is its byte.
    /// </summary>
    private void TakeData()
    {
      IDeskData desk = clientData.DeskData;
      if (desk != null)
      {
        foreach (DSVolume.VolumesRow row in dsVolume.Volumes.Rows)
        {
          byte volume = (byte)((desk.Volumes[row.VolumeIndex] & 0xF0) | (row.Volume & 0x0F));
          desk.Volumes[row.VolumeIndex] = volume;
          row.DefaultValue = volume;
          if (row.VolumeIndex < desk.VolumesEx.Length)
          {
            desk.VolumesEx[row.VolumeIndex] = (byte)row.VolumeEx;
          }
        }
      }

      IDSPParam dsp = clientData.DSPParam;
      if (dsp != null)
      {
        dsp.AVCVolume = (byte)spinAVCVolume.Value;
        dsp.Levels = (byte)spinLevels.Value;
        dsp.MicGainInt = (byte)spinMicGainInt.Value;
        dsp.MicGainExt = (byte)spinMicGainExt.Value;
        dsp.MicGainGoose = (byte)spinMicGainGoose.Value;
      }

      if (clientData.IdentityInfo != null && clientData.IdentityInfo.IDGainMicInt.IsValid)
      {
        clientData.IdentityInfo.IDGainMicInt.Value = (byte)spinIdentityGain.Value;
      }
    }

    private FileDialogSettings FileDialogAudioConfigSettings()
    {
      FileDialogSettings dialogSettings = new FileDialogSettings(true, AudioConfigSettings.EXTENSION);
      dialogSettings.AddFilter(AudioConfigSettings.EXTENSION, "ACSFiles");
      return dialogSettings;
    }
  }
}
