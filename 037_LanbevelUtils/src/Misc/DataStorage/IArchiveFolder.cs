/*
 * A named archive folder with string attributes, holding files and nested folders as a tree.
 */
using System.Collections.Generic;

namespace Lanbevel.Utils.Misc.DataStorage
{
    public interface IArchiveFolder
    {
        string Name { get; }
        Dictionary<string, string> Attributes { get; }
        IEnumerable<IArchiveFile> Files { get; }
        IEnumerable<IArchiveFolder> Folders { get; }
    }
}
