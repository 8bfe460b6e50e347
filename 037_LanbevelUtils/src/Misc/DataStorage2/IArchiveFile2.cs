/*
 * A named archive file with string attributes.
 */
using System.Collections.Generic;
using System.IO;

namespace Lanbevel.Utils.Misc.DataStorage2
{
    public interface IArchiveFile2
    {
        string Name { get; }
        Dictionary<string, string> Attributes { get; }
        /// <summary>
        /// Content is read through a stream or saved to a path, not exposed as a byte array.
        /// </summary>
        Stream GetContentStream();
        void SaveAs(string targetPath);
    }
}
