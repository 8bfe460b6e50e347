/*
 * Wraps a CancellationTokenSource with a separate skip flag and a dispose guard. Skip is recorded
 * once, and it also remembers whether Token had been read before that first Skip, which
 * WasSkipRequestedAfterToken reports. Cancel after Dispose does nothing.
 */
using System;
using System.Threading;

namespace Lanbevel.Utils.Threading
{
    internal class TaskCanceller : IDisposable
    {
        private readonly CancellationTokenSource source;

        private bool wasTokenRequested;
        private bool wasSkipRequestedAfterToken;

        public TaskCanceller(bool isSkipRequested = false)
        {
            source = new CancellationTokenSource();
            IsSkipRequested = isSkipRequested;
        }

        public bool IsSkipRequested { get; private set; }

        public CancellationToken Token
        {
            get {
                // Reading the token is what Skip later checks to set wasSkipRequestedAfterToken.
                wasTokenRequested = true;
                return source.Token;
            }
        }

        internal bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                source.Dispose();
            }
        }

        public void Skip()
        {
            // Only the first Skip counts; later calls leave the after-token flag as it was.
            if (!IsSkipRequested)
            {
                wasSkipRequestedAfterToken = wasTokenRequested;
                IsSkipRequested = true;
            }
        }

        public void Cancel()
        {
            if (!IsDisposed)
            {
                source.Cancel();
            }
        }

        public bool WasSkipRequestedAfterToken()
        {
            return wasSkipRequestedAfterToken;
        }
    }
}
