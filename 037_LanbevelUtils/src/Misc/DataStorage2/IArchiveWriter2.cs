/*
 * Disposable writer over the stream-based folder model, with Save and Close.
 */
using System;

namespace Lanbevel.Utils.Misc.DataStorage2
{
    public interface IArchiveWriter2 : IDisposable
    {
        IArchiveFolder2 RootFolder { get; }
        void Close();
        void Save();
    }
}
