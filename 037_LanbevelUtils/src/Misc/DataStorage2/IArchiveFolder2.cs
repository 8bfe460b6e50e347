/*
 * A node in an archive folder tree with attributes, files, subfolders and a validity flag.
 */
using System.Collections.Generic;

namespace Lanbevel.Utils.Misc.DataStorage2
{
    public interface IArchiveFolder2
    {
        string Name { get; }
        Dictionary<string, string> Attributes { get; }
        IEnumerable<IArchiveFile2> Files { get; }
        IEnumerable<IArchiveFolder2> Folders { get; }
        bool IsValid { get; }
    }
}
