/*
 * Disposable reader that exposes an archive as a tree from its root folder.
 */
using System;

namespace Lanbevel.Utils.Misc.DataStorage
{
    public interface IArchiveReader : IDisposable
    {
        IArchiveFolder RootFolder { get; }
    }
}
