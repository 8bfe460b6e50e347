/*
 * Holds a horizontal span (Left and Width) and the Brush used to paint it; Dispose only sets a
 * flag and leaves the Brush undisposed.
 */
using System;
using System.Drawing;

namespace Lanbevel.IcxEditor.UI
{
    public class OverlayRegion : IDisposable
    {
        public float Left { get; set; }
        public float Width { get; set; }
        public Brush Brush { get; set; }

        private bool isDisposed;
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }
        #endregion
    }
}
