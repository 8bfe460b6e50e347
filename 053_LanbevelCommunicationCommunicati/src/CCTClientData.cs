/*
 * Builds a read-only snapshot of a station's audio data from the message layer's client audio
 * data. The station class is mapped to the host-facing class, the DSP parameters are copied when
 * present, and the desk volume bytes are converted into ushort volumes. Properties have private
 * setters, and each read of a volume list returns a new wrapper over the stored array.
 */
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  public class CCTClientData : ICCTClientData
  {
    #region Properties

    public CCTStationClass StationClass { get; private set; }
    public ushort AVCVolume { get; private set; }
    public ushort Levels { get; private set; }
    public ushort MicGainExt { get; private set; }
    public ushort MicGainGoose { get; private set; }
    public ushort MicGainInt { get; private set; }
    public bool HasGooseneck { get; private set; }

    public IClientDataVolumes Volumes
    {
      // Reading this requires DeskData to have been present at construction; otherwise volumes is
      // null and the list copy in the ClientDataVolumes constructor throws ArgumentNullException.
      get { return new ClientDataVolumes(volumes); }
    }

    public IClientDataVolumes VolumesEx
    {
      get { return new ClientDataVolumes(volumesEx); }
    }

    #endregion

    #region private variables...

    /// <summary>
    /// not visible for client
    /// </summary>
    private CCTClientData()
    {
    }

    #endregion

    #region public methodes...

    internal CCTClientData(IClientAudioData clientData)
    {
      this.StationClass = ToCCTStationClass(clientData.StationClass);
      // Without DSP parameters the numeric values stay 0 and HasGooseneck stays false.
      if (clientData.DSPParam != null)
      {
        this.AVCVolume = clientData.DSPParam.AVCVolume;
        this.Levels = clientData.DSPParam.Levels;
        this.MicGainInt = clientData.DSPParam.MicGainInt;
        this.MicGainExt = clientData.DSPParam.MicGainExt;
        this.MicGainGoose = clientData.DSPParam.MicGainGoose;
        this.HasGooseneck = clientData.DSPParam.HasGooseneck;
      }

      if (clientData.DeskData != null)
      {
        // Each raw byte becomes one ushort entry, so each list keeps the length of its byte array;
        // the normal and extended lists use separate conversions.
        byte[] databuff = clientData.DeskData.Volumes;
        volumes = new ushort[databuff.Length];
        for (int i = 0; i < databuff.Length; ++i)
        {
          volumes[i] = DSVolume.CalcVolume(databuff[i]);
        }

        databuff = clientData.DeskData.VolumesEx;
        volumesEx = new ushort[databuff.Length];
        for (int i = 0; i < databuff.Length; ++i)
        {
          volumesEx[i] = DSVolume.CalcVolumeEx(databuff[i]);
        }
      }
    }

    /// <summary>
    /// The class the host sees: a call number without client is no station, the analog classes
    /// have no DSP, a digital station has one, and the extended and ISWS digital/IP stations are
    /// the Blackfin stations (FeatureDefinitions counts the ISWS stations among them).
    /// </summary>
    private static CCTStationClass ToCCTStationClass(StationClass stationClass)
    {
      switch (stationClass)
      {
        case Lanbevel.Communication.MessageLayer.StationClass.Unknown:
          return CCTStationClass.NoStation;
        case Lanbevel.Communication.MessageLayer.StationClass.Analog:
        case Lanbevel.Communication.MessageLayer.StationClass.NormalAnalog:
          return CCTStationClass.NoDSP;
        case Lanbevel.Communication.MessageLayer.StationClass.Digital:
          return CCTStationClass.DSP;
        case Lanbevel.Communication.MessageLayer.StationClass.ExtendedDigital:
        case Lanbevel.Communication.MessageLayer.StationClass.IPDigital:
          return CCTStationClass.Blackfin;
      }
      // Any station class not listed above maps to NoGo.
      return CCTStationClass.NoGo;
    }

    #endregion

    #region private variables...

    private ushort[] volumes;
    private ushort[] volumesEx;

    #endregion
  }
}
