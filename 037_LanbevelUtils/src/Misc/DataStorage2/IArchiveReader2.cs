/*
 * Disposable reader that exposes a root folder and whether the archive is valid.
 */
using System;

namespace Lanbevel.Utils.Misc.DataStorage2
{
    public interface IArchiveReader2 : IDisposable
    {
        IArchiveFolder2 RootFolder { get; }
        bool IsValid { get; }
    }
}
