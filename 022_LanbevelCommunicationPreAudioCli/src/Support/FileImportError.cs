/*
 * Import outcomes; the specific failures are numbered from 10 to 13.
 */
namespace Lanbevel.Communication.PreAudioClient.Support
{
  public enum FileImportError
  {
    NoError = 0,
    GeneralError,
    FileNotFound = 10,
    FileAlreadyExists,
    CRCAlreadyExists,
    WrongFileType,
  }
}
