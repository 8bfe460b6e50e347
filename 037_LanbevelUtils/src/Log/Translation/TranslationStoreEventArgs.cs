namespace Lanbevel.Utils.Log.Translation
{
	#region Using directives ---------------------------------


	using System;

	#endregion

	#region TranslationStore EventArgs ------------------------------

	/// <summary>
	/// Summary description for TranslationStoreEventArgs.
	/// </summary>
	public class TranslationStoreEventArgs : EventArgs
	{
		#region Constructors -------------------------------------

		/// <summary>
		/// TranslationStoreEventArgs constructor.
		/// 
		/// </summary>
		/// <param name="loadResult"></param>
		public TranslationStoreEventArgs(TranslationStoreLoadEventResult loadResult)
		{
			// The load result is fixed at construction and cannot be changed afterwards.
			LoadResult = loadResult;
		}

		#endregion // Constructors

		/// <summary>
		/// Result of the load event
		/// </summary>
		public TranslationStoreLoadEventResult LoadResult { get; private set; }

	}

	#endregion
}
