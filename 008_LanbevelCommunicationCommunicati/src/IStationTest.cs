using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Exported COM Interface to CommunicationCCT
  /// </summary>
  [ComVisible(true), Guid("4E17314F-0ABE-46c1-8D60-8998BDA3CF00")]
  public interface IStationTest
  {
    #region methods

    /// <summary>
    /// Executes the test and asynchnouse saving of intercom test report in PDF format if register value 0x39 is set to true.
    /// </summary>
    void Execute();

    #endregion
  }
}
