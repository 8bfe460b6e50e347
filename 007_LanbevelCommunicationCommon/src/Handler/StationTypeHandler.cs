using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.MetaData;
using System;

namespace Lanbevel.Communication.Common.Handler
{

	/// <summary>
	/// Wrapper class to abstract all properties from StationTypeMetaDataContainer
	/// </summary>
	public class StationTypeHandler
	{
		/// <summary>
		/// Internal instance of configuration for wrapper methods
		/// </summary>
		private static StationTypeHandler instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="StationTypeHandler"/> class.
		/// </summary>
		private StationTypeHandler()
		{
			Init();
		}
		
		/// <summary>
		/// Returns instance of StationTypeMetaDataContainer
		/// </summary>
		public static StationTypeHandler Instance
		{
			// Created on first access. The station type table is built once and shared by every
			// ClientLogic lookup.
			get
			{
				if (instance == null)
				{
					instance = new StationTypeHandler();
				}
				return instance;
			}
		}

		/// <summary>
		/// StationTypeMetaDataContainer object
		/// </summary>
		private StationTypeMetaDataContainer StationTypeInfos
		{
			get;
			set;
		}

		/// <summary>
		/// Returns needed license product id to use given feature
		/// </summary>
		/// <param name="featureID">feature id</param>
		/// <returns>LicenseProductID</returns>
		public LicenseProductID GetNeededLicense(LicenseFeatureID featureID, StationTypeID stationType, Int32 exstationType)
		{
			// Returns Nothing when the station type pair or feature is not in the table.
			return StationTypeInfos.GetNeededLicense(featureID, stationType, exstationType);
		}

		/// <summary>
		/// Returns max allowed usage count for one client of given feature
		/// </summary>
		/// <param name="featureID">feature id</param>
		/// <returns>max count</returns>
		public Int32 GetMaxLicensesPerClient(LicenseFeatureID featureID, StationTypeID stationType, Int32 exstationType)
		{
			// Returns 0 when the station type pair or feature is not in the table.
			return StationTypeInfos.GetMaxLicensesPerClient(featureID, stationType, exstationType);
		}

		private void Init()
		{
			StationTypeInfos = new StationTypeMetaDataContainer();
		}
	}
}
