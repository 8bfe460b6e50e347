/*
 * Status codes where 0 means None and 1 means OK; library and link-list problems are numbered from
 * 10, while playlist problems run on from 2.
 */
namespace Lanbevel.Communication.PreAudioClient.Support
{
  public enum LibraryStatus
  {
    None = 0,
    OK = 1,
    SameCRC = 10,
    FileNotExists,
    ChangedCRC
  }

  public enum LinklistStatus
  {
    None = 0,
    OK = 1,
    DuplicateID = 10,
    InvalidID,
    InvalidClient,
    FileTooBig
  }

  public enum PlaylistStatus
  {
    None = 0,
    OK = 1,
    NoLinkFiles,
    ErrorInFiles,
    SizeToBig,
    TooManyFiles,
    BlockSplitError,
    FileTooBigForSingleBlock,
    OK_ButBlockFiveUsed
  }
}
