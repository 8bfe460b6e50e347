namespace Lanbevel.Utils.Log.Filter 
{
	#region Using directives

	using System;

	#endregion

	/// <summary>
	/// Summary description for FilterContainerEventArgs.
	/// </summary>
	public class FilterContainerEventArgs : EventArgs
	{
		#region Constructors -------------------------------------

		/// <summary>
		/// FilterContainerEventArgs constructor.
		/// </summary>
		/// <param name="loadResult"></param>
		/// <param name="containerLoaded"></param>
		public FilterContainerEventArgs(FilterStoreLoadEventResult loadResult, bool containerLoaded)
		{
			// Both values are fixed at construction.
			ContainerLoaded = containerLoaded;
			LoadResult = loadResult;
		}

		#endregion // Constructors

		/// <summary>
		/// true, if filter container was loaded before
		/// </summary>
		public bool ContainerLoaded { get; private set; }

		public FilterStoreLoadEventResult LoadResult { get; private set; }
	}
}
