/*
 * Runs one audio configuration session for a station call number. Execute opens a connection
 * through the assigned IConnect and shows a modal configuration dialog that is handed this
 * instance; on OK it keeps the dialog's client data, and it disconnects afterwards. The internal
 * Get/Set methods each fetch the audio configuration message group from the assigned message layer
 * and attach the communication error handler around one request, detaching it after the call
 * returns, so a communication error is answered by a reconnect through the same IConnect.
 * Exceptions are logged and turned into a null or false result.
 */
using log4net;
using System;
using System.Windows.Forms;
using Lanbevel.Communication.Common;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Haendler für die AudioConfig. Instanzieren und mittels Execute() ausführen.
  /// </summary>
  public class AudioConfig : IAudioConfigDetails, IAudioConfig
  {
    #region private variables...

    private static readonly ILog Logger = LogManager.GetLogger("Communication");
    private Lanbevel.Communication.MessageLayer.IMessageLayer msgLayer;
    /// <summary>
    /// Result of the last Execute. It is reset to null at each start, so it is non-null only after
    /// a session that ended with OK.
    /// </summary>
    private ICCTClientData clientData;
    private IConnect connect;

    #endregion

    #region public methodes...

    public Lanbevel.Communication.MessageLayer.IMessageLayer MessageLayer
    {
      get { return msgLayer; }
      set { msgLayer = value; }
    }

    public IConnect Connect
    {
      get { return connect; }
      set { connect = value; }
    }

    public ICCTClientData ClientData
    {
      get { return clientData; }
    }

    #endregion

    #region internal properties...

    internal Lanbevel.Communication.MessageLayer.ISubscriberMsgs SubscriberMsgs
    {
      get
      {
        // Looked up again on each access rather than cached, so it follows whatever message layer
        // is assigned at that moment; a null MessageLayer throws here.
        return (Lanbevel.Communication.MessageLayer.ISubscriberMsgs)MessageLayer.GetMessageGroup(typeof(Lanbevel.Communication.MessageLayer.ISubscriberMsgs));
      }
    }

    internal Lanbevel.Communication.MessageLayer.IAudioConfigMsgs AudioConfigMsgs
    {
      get
      {
        return (Lanbevel.Communication.MessageLayer.IAudioConfigMsgs)MessageLayer.GetMessageGroup(typeof(Lanbevel.Communication.MessageLayer.IAudioConfigMsgs));
      }
    }

    #endregion

    #region public methodes...

    /// <summary>
    /// Öffnet AudioConfig-Form
    /// </summary>
    /// <param name="callNr">Stationsrufnummer</param>
    /// <returns>true if succeed</returns>
    public bool Execute(uint callNr)
    {
      return Execute(callNr, string.Empty);
    }

    /// <summary>
    /// Öffnet AudioConfig-Form
    /// </summary>
    /// <param name="callNr">Stationsrufnummer</param>
    /// <param name="spclParams">optionale Parameter</param>
    /// <returns>true if succeed</returns>
    public bool Execute(uint callNr, string spclParams)
    {
      bool retVal = false;
      // Cleared first so that a failed or cancelled session cannot leave the previous session's
      // data visible through ClientData.
      clientData = null;

      try
      {
        // If the connection cannot be opened, no dialog is shown and the result stays false.
        if (connect.Connect())
        {
          XtraFormAudioConfig ac = new XtraFormAudioConfig(this, new CallNr(callNr), spclParams);
          // Only an OK result copies the data; Cancel or any other result leaves ClientData null
          // and returns false.
          if (ac.ShowDialog() == DialogResult.OK)
          {
            clientData = ac.CCTClientData;
            retVal = true;
          }
        }
      }
      catch (Exception e)
      {
        // Any exception from connecting or from the dialog is logged and swallowed, so the caller
        // sees only false.
        Logger.Fatal("Exception in AudioConfig.Execute.", e);
      }
      finally
      {
        // Runs whether Connect succeeded, failed or threw, so Disconnect is also called after a
        // failed Connect; Connect must be assigned before Execute.
        connect.Disconnect();
      }

      return retVal;
    }

    #endregion

    #region internal methodes

    internal Lanbevel.Communication.MessageLayer.IClientAudioData GetClientData(ICallNr callNr)
    {
      try
      {
        Lanbevel.Communication.MessageLayer.IAudioConfigMsgs acMsgs;
        acMsgs = AudioConfigMsgs;
        // The handler is attached only around this single request. Removing it with a new delegate
        // works because delegates with the same target and method compare equal.
        acMsgs.OnCommunicationError += new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);
        Lanbevel.Communication.MessageLayer.IClientAudioData cda;
        cda = acMsgs.GetClientAudioData(callNr);
        acMsgs.OnCommunicationError -= new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);

        return cda;
      }
      catch (Exception e)
      {
        // On an exception, including a null message layer or message group, the error is logged
        // and null is returned.
        Logger.Fatal("Exception in AudioConfig.GetClientData.", e);
      }

      return null;
    }

    internal Lanbevel.Communication.MessageLayer.IAudioData GetAudioData(ICallNr callNr)
    {
      try
      {
        Lanbevel.Communication.MessageLayer.IAudioConfigMsgs acMsgs;
        acMsgs = AudioConfigMsgs;
        acMsgs.OnCommunicationError += new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);
        Lanbevel.Communication.MessageLayer.IAudioData cd;
        cd = acMsgs.GetAudioData(callNr);
        acMsgs.OnCommunicationError -= new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);

        return cd;
      }
      catch (Exception e)
      {
        Logger.Fatal("Exception in AudioConfig.GetAudioData.", e);
      }

      return null;
    }

    internal bool SetClientData(ICallNr callNr, Lanbevel.Communication.MessageLayer.IClientAudioData clientData)
    {
      try
      {
        Lanbevel.Communication.MessageLayer.IAudioConfigMsgs acMsgs;
        acMsgs = AudioConfigMsgs;
        acMsgs.OnCommunicationError += new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);
        // The message group's own success flag is passed through; false also results when an
        // exception is caught below.
        bool retVal = acMsgs.SetClientAudioData(callNr, clientData);
        acMsgs.OnCommunicationError -= new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);

        return retVal;
      }
      catch (Exception e)
      {
        Logger.Fatal("Exception in AudioConfig.SetClientData.", e);
      }

      return false;
    }

    internal bool SetSpecialData(ICallNr callNr, Lanbevel.Communication.MessageLayer.IClientAudioData clientData)
    {
      try
      {
        Lanbevel.Communication.MessageLayer.IAudioConfigMsgs acMsgs;
        acMsgs = AudioConfigMsgs;
        acMsgs.OnCommunicationError += new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);
        bool retVal = acMsgs.SetSpecialData(callNr, clientData);
        acMsgs.OnCommunicationError -= new Lanbevel.Communication.MessageLayer.CommunicationErrorEventHandler(AudioConfigMsgs_OnCommunicationError);

        return retVal;
      }
      catch (Exception e)
      {
        Logger.Fatal("Exception in AudioConfig.SetSpecialData.", e);
      }

      return false;
    }

    internal Lanbevel.Communication.MessageLayer.CommunicationErrorResponse AudioConfigMsgs_OnCommunicationError(IISNr isNr)
    {
      // A communication error during a request is answered by a reconnect for the given number,
      // and the reconnect result is cast to the response type the message layer expects.
      return (Lanbevel.Communication.MessageLayer.CommunicationErrorResponse)connect.Reconnect(isNr);
    }

    #endregion
  }
}
