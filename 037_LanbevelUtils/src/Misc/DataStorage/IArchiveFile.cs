/*
 * A named archive file with string attributes and its full content held as a byte array.
 */
using System.Collections.Generic;

namespace Lanbevel.Utils.Misc.DataStorage
{
    public interface IArchiveFile
    {
        string Name { get; }
        Dictionary<string, string> Attributes { get; }
        byte[] Content { get; }
    }
}
