namespace Lanbevel.Utils.Log.ParameterMapping
{
	#region Using directives ---------------------------------

	using System;
	using System.Collections;

	#endregion

	#region Key-Value Parameter Mapping ----------------------

	/// <summary>
	/// A simple key-value mapping
	/// </summary>
	public class KeyValueParameterMapping : IParameterMapping
	{
		// Construction ========================================

		#region Constructors -------------------------------------
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public KeyValueParameterMapping()
		{
		}

		#endregion // Constructors

		// Members =============================================


		private Hashtable mappings = new Hashtable();



		// Properties ==========================================

		public Hashtable Mappings 
		{ 
			// Returns the live table, so changes made by callers affect MapValue directly.
			get { return mappings; }
		}


		// Public methods ======================================

		#region Add ----------------------------------------------

		/// <summary>
		/// Add an entry to the mapping
		/// </summary>
		/// <param name="mapKey">key for the mapping</param>
		/// <param name="mapValue">target value</param>
		public void Add(String mapKey, String mapValue)
		{
			// An existing key is never overwritten: the first value added for a key stays. A null
			// key makes Hashtable throw.
			if(false == this.mappings.ContainsKey(mapKey))
				this.mappings.Add(mapKey, mapValue);
		}

		#endregion // Add

		#region MapValue -----------------------------------------
		

		/// <summary>
		/// Maps a parameter to its new value.
		/// </summary>
		/// <param name="parameterValue"></param>
		/// <returns></returns>
		public String MapValue(String parameterValue)
		{
			// Returns null for an unknown key and for a value that is not a string.
			return this.mappings[parameterValue] as String;
		}

		#endregion // MapValue
	}

	#endregion
}
