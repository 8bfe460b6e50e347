using System;

namespace Lanbevel.Utils.Misc {
    /// <summary>
    /// Immutable event data wrapping one value of any type.
    /// </summary>
    public class DataEventArgs<TData> : EventArgs {
        private TData data;

        public DataEventArgs(TData data) {
            this.data = data;
        }

        public TData Data {
            get { return data; }
        }
    }
}
