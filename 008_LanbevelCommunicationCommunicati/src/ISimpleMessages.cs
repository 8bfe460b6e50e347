using System;
using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// COM-visible scripting interface with a fixed Guid; member order and signatures form the COM
  /// contract. Sending a message only means it left this side: neither SetISLoudness nor the
  /// transparent message confirms that the station applied it. The impedance calls form a sequence:
  /// call StartImpedanceMeasure, then poll GetMeasureState while it returns 0x08 (ongoing), and
  /// restart from StartImpedanceMeasure when it returns 0x0D (failed). Only read
  /// GetMeasureImpedance or GetMeasureGroundFaultResistance after the state leaves 0x08, because
  /// until every station has finished they return status codes instead of values. Only analog
  /// stations that currently hold a call take part in the measurement. A callNr given on an
  /// intercom below ICS level 3 leads to an exception rather than a false result.
  /// </summary>
  [ComVisible(true), Guid("3586943C-E9AF-436f-820C-4BA5E3A51AA1")]
  public interface ISimpleMessages
  {
    #region Audio stream set-up messages

    /// Interstation Loudness
    /// Delegates the setting of the interstation loudness
    /// bit-field for each station. This function is identical for
    /// each ICS station and can only be called for connected stations.
    /// Note: If the message was sent successfully, it cannot be assumed that the
    /// interstation loudness setting was applied successfully at the
    /// referenced station. Furthermore the function cannot return any
    /// confirmation informing whether the station could process the message.
    /// <param name="activate">Sets the interstation loudness
    /// automatic mode. If true the automatic mode for interstation loudness
    /// will be activated, otherwise manual loudness is active</param>
    /// <return>True if the message was sent successfully. Otherwise, false.
    /// If false is returned, additional information may be available via GetLastMsgError().</return>
    bool SetISLoudness(bool activate);

    #endregion
    #region Transparent station messages
    /// <summary>
    /// Sends any entered command with related data to the specific station.
    /// </summary>
    /// <param name="callNr">The number of the station to be addressed.</param>
    /// <param name="cmd">The command word to be sent.</param>
    /// <param name="cmdData">A string containing data to accompany the command. The string has to be enter in hex notation. If no commandpending only enter the command.</param>
    /// <returns>Answer from the system. Empty string if no anwser.</returns>
    string SendTransparentStationMsg(uint callNr, ushort cmd, string cmdData);
    #endregion
    #region Messages for Station measure impedance
    /// <summary>
    /// Delegates the request for all stations which are currently holding a call to carry out an
    /// impedance measurement. All stations which are currently holding a call will respond
    /// depending on the measurement result. If a station is connected but has no active calls, it 
    /// will not carry out the impedance measurement test. This function applies only for analog 
    /// stations. 
    /// </summary>
    /// <param name="callNr">Call number of client to perform this task.
    /// This function can only be used from ICS level 3.
    /// Parameter callNr must only be specified by clients which are connected to an intercom
    /// having at least ICS level 3, otherwise a TrowCSoapException will be thrown.</param>
    void StartImpedanceMeasure(uint callNr);

    /// <summary>
    /// Requests the measurement as long as the measurement is ongoing (0x08
    /// returned). If the measurement reports the failure (0x0D returned) the
    /// request has to be performed once again.
    /// </summary>
    /// <param name="callNr">Call number of client to perform this task.
    /// This function can only be used from ICS level 3.
    /// Parameter callNr must only be specified by clients which are connected to an intercom
    /// having at least ICS level 3, otherwise a TrowCSoapException will be thrown.</param>
    /// <returns>Measurement status, which can be one of the following:
    /// - 0x00 - no measurement ongoing - 0x08 - measurement ongoing - 0x0D - measurement failed</returns>
    long GetMeasureState(uint callNr);

    /// <summary>
    /// Measured impedance of analog Gx station
    /// 
    /// This function requests the measured value from the previously called
    /// message StartImpedanceMeasure. If this request it is returning
    /// 0x0D for StartIMCP, this function will return 0x0D after this function
    /// has to be called again.
    /// Only if all stations finish the measurement this function will return
    /// a measurement. (Means 0x08 is returned as long as one station still
    /// measures.) The number of measured stations can be seen in the status
    /// messages of each station.
    /// 
    /// </summary>
    /// <param name="callNr">Call number of client to perform this task.
    /// This function can only be used from ICS level 3.
    /// Parameter callNr must only be specified by clients which are connected to an intercom
    /// having at least ICS level 3, otherwise a TrowCSoapException will be thrown.</param>
    /// <returns>Measurement result.</returns>
    ushort GetMeasureImpedance(uint callNr);

    /// <summary>
    /// Measured ground fault resistance.
    /// 
    /// This function requests the measured value from the previously called
    /// message StartIMCP. If this request it is returning
    /// 0x0D for StartIMCP, this function will return 0x0D after this function
    /// has to be called again.
    /// Only if all stations finish the measurement this function will return
    /// a measurement. (Means 0x08 is returned as long as one station still
    /// measures.)
    /// 
    /// </summary>
    /// <param name="callNr">Call number of client to perform this task.
    /// This function can only be used from ICS level 3.
    /// Parameter callNr must only be specified by clients which are connected to an intercom
    /// having at least ICS level 3, otherwise a TrowCSoapException will be thrown.</param>
    /// <returns>Measurement result.</returns>
    ushort GetMeasureGroundFaultResistance(uint callNr);
    #endregion
  }
}
