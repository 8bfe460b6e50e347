/*
 * Derives the download capabilities of an intercom server from the version info passed in. The
 * constructor maps the version onto one DLClass value, checking thresholds from highest to lowest,
 * and sets the address used for download-state checks; each boolean property then reads one bit of
 * that value. DisableChainDownload can later switch off Chain without changing the class, and
 * Clone and CompareTo work from the same fields.
 */
using System;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
  public class ISDownloadClass : ICloneable, IComparable<ISDownloadClass>
  {
    private DLClass dlClass;
    private byte[] dlStateCheckAddress;
    private bool disableChainDownload;

    /// <summary>
    /// Used only by Clone, which sets the fields directly.
    /// </summary>
    private ISDownloadClass() { }

    public ISDownloadClass(IVersionInfo versionInfo)
    {
      disableChainDownload = false;
      // Default check address; the two lowest version classes replace it below.
      dlStateCheckAddress = new byte[] { 0, 0xFF, 0xF0 };
      // id=1 v7.0.0
      var versionClass70 = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 7, 0);
      // id=1 v5.7.0
      var versionClass57 = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 5, 7);
      // id=1 v5.5.0
      var versionClass55 = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 5, 5);
      // id=1 v5.4.0
      var versionClass54 = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 5, 4);
      // id=1 v5.0.0
      var versionClass50 = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 5, 0);

      // The first match wins, so the thresholds run from highest to lowest: a version 5.6 fails
      // the 7.0 and 5.7 checks, passes 5.5 and gets Class55. Anything below 5.0 falls to Class4x.
      if (ISVersion.Compare(versionInfo, versionClass70, VersionCheckOption.GreaterEqual))
      {
        dlClass = DLClass.Class70;
      }
      else if (ISVersion.Compare(versionInfo, versionClass57, VersionCheckOption.GreaterEqual))
      {
        dlClass = DLClass.Class57;
      }
      else if (ISVersion.Compare(versionInfo, versionClass55, VersionCheckOption.GreaterEqual))
      {
        dlClass = DLClass.Class55;
      }
      else if (ISVersion.Compare(versionInfo, versionClass54, VersionCheckOption.GreaterEqual))
      {
        dlClass = DLClass.Class54;
      }
      else if (ISVersion.Compare(versionInfo, versionClass50, VersionCheckOption.GreaterEqual))
      {
        dlClass = DLClass.Class50;
        dlStateCheckAddress = new byte[] { 0x00, 0xFF, 0x2C };
      }
      else
      {
        dlClass = DLClass.Class4x;
        dlStateCheckAddress = new byte[] { 0x00, 0xFF, 0x2C };
      }
    }

    public byte[] DownloadStateCheckAddress
    {
      get { return dlStateCheckAddress; }
    }

    public bool OnlineDownload
    {
      // Each capability property tests one bit of the DLClass value, from 0x001 here up to 0x200
      // for IsAudioChainDownload; masking and shifting turn that bit into 0 or 1 for
      // Convert.ToBoolean.
      get { return Convert.ToBoolean((int)dlClass & 0x001); }
    }

    public bool Chain
    {
      // Chain also needs DisableChainDownload to be false, so a class with bit 0x002 set still
      // reports false once chaining is switched off.
      get { return Convert.ToBoolean(((int)dlClass & 0x002) >> 1) && !disableChainDownload; }
    }

    public bool ProgFlashWithoutRestart
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x004) >> 2); }
    }

    public bool StateRequest
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x008) >> 3); }
    }

    public bool SimultaneousDownload
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x010) >> 4); }
    }

    public bool GEHChecksumAfterRestart
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x020) >> 5); }
    }

    public bool ProgFlashAfterRestart
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x040) >> 6); }
    }

    public bool ExcludeS0FromChain
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x080) >> 7); }
    }

    public bool SkipLongSequences
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x100) >> 8); }
    }

    public bool IsAudioChainDownload
    {
      get { return Convert.ToBoolean(((int)dlClass & 0x200) >> 9); }
    }


    public bool DisableChainDownload
    {
      get { return disableChainDownload; }
      set { disableChainDownload = value; }
    }

    #region Implementation of ICloneable

    public object Clone()
    {
      var result = new ISDownloadClass
      {
        dlClass = dlClass,
        disableChainDownload = disableChainDownload,
        dlStateCheckAddress = (byte[])dlStateCheckAddress.Clone()
      };
      return result;
    }

    public int CompareTo(ISDownloadClass other)
    {
      // Orders by DLClass value first, then by DisableChainDownload with false before true; the
      // check address plays no part, so instances that differ only there compare as equal.
      int result = dlClass.CompareTo(other.dlClass);
      if (result != 0)
      {
        return result;
      }

      result = disableChainDownload.CompareTo(other.disableChainDownload);
      if (result != 0)
      {
        return result;
      }

      return 0;
    }

    #endregion
  }
}
