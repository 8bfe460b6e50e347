using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Logic
{
	public class CCTLogic
	{
		/// <summary>
		/// Internal instance of CCT config for wrapper methods
		/// </summary>
		private static CCTLogic instance = null;

		/// <summary>
		/// Prevents a default instance of the <see cref="CCTLogic"/> class from being created.
		/// </summary>
		private CCTLogic()
		{
		}

		/// <summary>
		/// Returns the single instance
		/// </summary>
		public static CCTLogic Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CCTLogic();
				}
				return instance;
			}
		}

		/// <summary>
		/// version of the IS
		/// </summary>
		public IVersionInfo Version
		{
			get;
			set;
		}
	}
}
