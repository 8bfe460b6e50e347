/*
 * Declares a COM-visible SIS assignment interface whose only member is a parameterless Execute.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("00AAB877-7033-4d80-A340-C2A7F0B8C03E")]
  [ComVisible(true)]
  public interface ISisAssignment
  {
    void Execute();
  }
}
