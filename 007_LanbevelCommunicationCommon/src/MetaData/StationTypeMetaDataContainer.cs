/*
 * Holds a fixed table that maps each pair of station type and extended station type to the license
 * product each feature needs and the most licenses one client may use for it. Lookups scan the
 * list in insertion order and take the first matching pair. Any pair or feature without an entry
 * needs LicenseProductID.Nothing, with a limit of 0.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.MetaData
{
	public class StationTypeMetaDataContainer
	{

		/// <summary>
		/// OldIC and NewIC are the only extended station type values with entries, so any other
		/// value finds no metadata.
		/// </summary>
		private const Int32 OldIC = 0;
		private const Int32 NewIC = 33;
		private List<StationTypeMetaData> stationTypes = new List<StationTypeMetaData>();

		public StationTypeMetaDataContainer()
		{
			// IC200I
			var ic200I = new StationTypeMetaData(StationTypeID.cnIC200I, OldIC);
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddClient, new FeatureMetaData(LicenseProductID.C_L_IC200I, 1));
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddVideo, new FeatureMetaData(LicenseProductID.C_L_VM201, 1));
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddDDModule, new FeatureMetaData(LicenseProductID.C_L_DD202, 4));
			stationTypes.Add(ic200I);

			// NAC
			var nac = new StationTypeMetaData(StationTypeID.cnNACStation, OldIC);
			// NAC stations on OldIC need no license to add a client, so ClientLogic neither caps
			// nor grabs licenses for that feature.
			nac.LicenseFeatures.Add(LicenseFeatureID.AddClient, new FeatureMetaData(LicenseProductID.Nothing, 1));
			nac.LicenseFeatures.Add(LicenseFeatureID.AddVideo, new FeatureMetaData(LicenseProductID.C_L_VM201, 1));
			nac.LicenseFeatures.Add(LicenseFeatureID.AddDDModule, new FeatureMetaData(LicenseProductID.C_L_DD202, 4));
			stationTypes.Add(nac);

			// IC200I
			ic200I = new StationTypeMetaData(StationTypeID.cnIC200I, NewIC);
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddClient, new FeatureMetaData(LicenseProductID.C_L_ICCAA, 1));
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddVideo, new FeatureMetaData(LicenseProductID.C_L_ICCVA, 2));
			ic200I.LicenseFeatures.Add(LicenseFeatureID.AddDDModule, new FeatureMetaData(LicenseProductID.C_L_ICCDDA, 8));
			stationTypes.Add(ic200I);

			// NAC
			nac = new StationTypeMetaData(StationTypeID.cnNACStation, NewIC);
			nac.LicenseFeatures.Add(LicenseFeatureID.AddClient, new FeatureMetaData(LicenseProductID.C_L_ICCNA, 1));
			nac.LicenseFeatures.Add(LicenseFeatureID.AddVideo, new FeatureMetaData(LicenseProductID.C_L_ICCVA, 2));
			nac.LicenseFeatures.Add(LicenseFeatureID.AddDDModule, new FeatureMetaData(LicenseProductID.C_L_ICCDDA, 8));
			stationTypes.Add(nac);
		}

		public LicenseProductID GetNeededLicense(LicenseFeatureID featureID, StationTypeID stationType, Int32 exstationType)
		{
			var featureMetaData = GetFeatureMetaData(featureID, stationType, exstationType);
			if (featureMetaData == null)
				return LicenseProductID.Nothing;

			return featureMetaData.LicenseProductId;
		}

		public Int32 GetMaxLicensesPerClient(LicenseFeatureID featureID, StationTypeID stationType, Int32 exstationType)
		{
			var featureMetaData = GetFeatureMetaData(featureID, stationType, exstationType);
			if (featureMetaData == null)
				return 0;

			return featureMetaData.MaxLicensesPerClient;
		}

		private StationTypeMetaData GetMetaData(StationTypeID stationType, Int32 exstationType)
		{
			foreach (var info in stationTypes)
			{
				// Both fields must match; a duplicate pair added later would never be found.
				if (info.StationType == stationType &&
					info.ExStationType == exstationType)
					return info;
			}
			return null;
		}

		private FeatureMetaData GetFeatureMetaData(LicenseFeatureID featureID, StationTypeID stationType, Int32 exstationType)
		{
			var typeMetaData = GetMetaData(stationType, exstationType);
			// An unknown station type pair yields null, which the public lookups turn into Nothing
			// and 0.
			if (typeMetaData == null)
				return null;

			return typeMetaData.GetFeatureMetaData(featureID);
		}
	}
}
