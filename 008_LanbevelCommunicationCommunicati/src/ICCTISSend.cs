/*
 * Declares the send command and its restart options. IISSend has two Execute overloads: one is
 * parameterless, and the other takes a file name, the name without its path and a temporary
 * directory path. It also holds an IISRestartOption, which has three flags and a ushort maximum
 * wait time. Its details interface additionally receives IISRestartDetails.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("4D82A3D8-278C-4567-925E-43E70EA14EAE")]
  [ComVisible(true)]
  public interface IISRestartOption
  {
    bool AutoStartIS { get; set; }

    bool StartIndividual { get; set; }

    bool StartOnActiveState { get; set; }

    ushort MaxWaitTime { get; set; }
  }

  [Guid("7C6DF75F-C42B-400c-A73A-3EAD6E16DBC3")]
  [ComVisible(true)]
  public interface IISSend
  {
    bool Execute();

    bool Execute(string fileName, string fileNameWithoutPath, string pathToCurrentTmpDir);

    IISRestartOption IsRestartOption { get; set; }
  }

  public interface IISSendDetails : IISSend
  {
    IMessageLayer MessageLayer { set; }

    IISRestartDetails ISRestartDetails { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
