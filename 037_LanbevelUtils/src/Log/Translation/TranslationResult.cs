namespace Lanbevel.Utils.Log.Translation
{
	#region Translation Result -------------------------------

	/// <summary>
	/// Transaltion result
	/// </summary>
	public class TranslationResult
	{
		// Construction ========================================

		#region TranslationResult Constructor --------------------
		
		/// <summary>
		/// TranslationResult constructor.
		/// </summary>
		/// <param name="resultObject"></param>
		/// <param name="deleteOrig"></param>
		/// <param name="objectTranslated"></param>
		public TranslationResult(object resultObject, bool deleteOrig, bool objectTranslated)
		{
			// copy values
			ResultObject = resultObject;
			// All three values are fixed at construction and read-only afterwards.
			DeleteOrig = deleteOrig;
			ObjectTranslated = objectTranslated;
		}

		#endregion // TranslationResult Constructor

		// Properties ==========================================

		/// <summary>
		/// Translated result object
		/// </summary>
		public object ResultObject { get; private set; }

		/// <summary>
		/// true, if originial object should be deleted from queue
		/// </summary>
		public bool DeleteOrig { get; private set; }

		/// <summary>
		/// true, if result object has been translated
		/// </summary>
		public bool ObjectTranslated { get; private set; }

	}

	#endregion // Translation Result
}
