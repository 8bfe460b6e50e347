/*
 * Event data carrying a single FilterStoreLoadEventResult, which the constructor sets once and
 * LoadResult exposes read-only.
 */
namespace Lanbevel.Utils.Log.Filter {
	/// <summary>
	/// Summary description for FilterStoreEventArgs.
	/// </summary>
	public class FilterStoreEventArgs : System.EventArgs {
        private FilterStoreLoadEventResult loadResult;
        public FilterStoreLoadEventResult LoadResult {
            get {
                return this.loadResult;
            }
        }
        public FilterStoreEventArgs(FilterStoreLoadEventResult loadResult) {
            this.loadResult = loadResult;
        }
	}
}
