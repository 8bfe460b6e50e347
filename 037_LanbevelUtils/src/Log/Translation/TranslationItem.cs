namespace Lanbevel.Utils.Log.Translation
{
	#region Using directives

	using System;
	using System.Collections;


	#endregion

	#region Internal Translation Item ------------------------

	/// <summary>
	/// Internal TransalationItem.
	/// This class represents a translation.
	/// </summary>
	internal class TranslationItem
	{
		/// <summary>
		/// Plain data holder with no validation. Every property may be null or default.
		/// </summary>
		public Guid Id { get; set; }
		public string Message { get; set; }
		public bool Delete { get; set; }
		public Hashtable TranslationParams { get; set; }
		public MessageToken MessageToken { get; set; }
	}

	#endregion

	#region Internal Translation Parameter Item --------------

	/// <summary>
	/// Internal TranslationParamItem.
	/// This class represents a translation parameter.
	/// </summary>
	internal class TranslationParamItem
	{
		/// <summary>
		/// Plain data holder. The values are stored exactly as assigned.
		/// </summary>
		public Guid Id { get; set; }
		public int FieldNr { get; set; }
		public int StartAt { get; set; }
		public int Length { get; set; }
		public string Mapping { get; set; }
		public string CompareToken { get; set; }
	}

	#endregion
}
