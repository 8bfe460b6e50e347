/*
 * Disposable writer that exposes a root folder to fill, plus Save and Close.
 */
using System;

namespace Lanbevel.Utils.Misc.DataStorage
{
    public interface IArchiveWriter : IDisposable
    {
        IArchiveFolder RootFolder { get; }
        void Close();
        void Save();
    }
}
