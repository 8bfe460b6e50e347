/*
 * Provides the single shared ConnectionFactory for log data; it is built with the section path in
 * ConfigSection and exposed through Instance.
 */
namespace Lanbevel.Utils.Log.Data
{
	#region Using directives

	using Utils.Data.Connection;

	#endregion
	
	#region LogConnectionFactory -----------------------------

	/// <summary>
	/// Summary description for LogConnectionFactory.
	/// </summary>
	public sealed class LogConnectionFactory : ConnectionFactory
	{
		public static LogConnectionFactory Instance
		{
			get
			{
				return Factory;
			}
		}

		#region Defines ------------------------------------------

		/// <summary>
		/// Created once by the static initializer. The private constructor prevents other
		/// instances, so Instance always returns this object.
		/// </summary>
		private static readonly LogConnectionFactory Factory = new LogConnectionFactory();

		private const string ConfigSection = "lanbevel.Reporter/connections";

		#endregion // Defines

		#region Constructors -------------------------------------

		/// <summary>
		/// Private LogConnectionFactory constructor.
		/// </summary>
		private LogConnectionFactory() : base(ConfigSection)
		{
		}

		#endregion // Constructors
	}

	#endregion	
}
