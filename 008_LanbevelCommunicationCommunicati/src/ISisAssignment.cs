using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Exported COM Interface to CommunicationCCT
  /// </summary>
  [ComVisible(true), Guid("D193CF9D-71A8-431d-9CBB-8539399A832D")]
  public interface ISisAssignment
  {
    #region methods to execute
    /// <summary>
    /// Perform the assignment of stations data (SIS)
    /// </summary>
    /// <param name="fileName">The path and file name of the data file to be processed. Use JSON format.</param>
    /// <returns>True if the action is performed synchronous. If it returns false the asynchronous way is choosen.</returns>
    bool Execute(string fileName);
    /// <summary>
    /// Returns the information how the one step was assigned without any further 
    /// parameter.
    /// </summary>
    /// <returns>
    ///   <para>
    /// An array of integer. Each integer assignes the the result of one step.
    ///     The amount of steps is returned by SisAssignmentStepCount(). There are five states:
    ///     0x00 don't run this step.
    ///     0x01 run this step
    ///     0x02 run this step, execution is ongoing
    ///     0x03 run this step, execution is ok
    ///     0x04 run this step, execution was with errors
    ///   </para>
    ///   <para>
    /// State 0x01 assignes the steo will be executed and 
    /// will put on the execution stack. 
    ///   </para>
    ///   <para>
    /// State 0x02 asigns the step is in execution.
    ///   </para>
    ///   <para>
    /// State 0x03 assignes this step was execterd successfully.
    ///   </para>
    ///   <para>
    /// State 0x04 assignes this step was execterd with errors.
    ///   </para>
    /// </returns>
    int[] SisAssignmentResult();
    #endregion
  }
}
