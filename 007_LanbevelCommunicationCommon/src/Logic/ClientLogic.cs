/*
 * Keeps one client's feature usage and the license entries it has claimed. UseFeature only records
 * usage. Licenses move in GrabLicenses, which clears the shortfall record and claims one license
 * unit per used unit from the shared CentralLicensePool, and in FreeLicenses, which empties the
 * client's own pool and can hand the entries back. Station type and extended type pick the needed
 * product and the per-client limit through StationTypeHandler.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;

namespace Lanbevel.Communication.Common.Logic
{
	public class ClientLogic
	{
		public ClientLogic(CentralLicensePool handler, StationTypeID stationType, Int32 extendedStationType, ClientAddress address)
		{
			Init(handler);
			Init(stationType, extendedStationType, address);
			UsedFeatures = new FeatureCounter();
			MissingFeatures = new FeatureCounter();

			// The client pool reduces every claimed entry to this client's ServerIndex.
			this.LicensePool = new LicensePool(LicenseScope.Client);
		}

		public CentralLicensePool CentralLicensePool
		{
			get;
			set;
		}

		public StationTypeID StationType
		{
			get;
			set;
		}

		public Int32 ExStationType
		{
			get;
			set;
		}

		public ClientAddress Address
		{
			get;
			set;
		}

		public FeatureCounter UsedFeatures
		{
			get;
			set;
		}

		public FeatureCounter MissingFeatures
		{
			get;
			set;
		}

		public LicensePool LicensePool
		{
			get;
			set;
		}

		public void Init(CentralLicensePool handler)
		{
			this.CentralLicensePool = handler;
		}

		public void Init(StationTypeID stationType, Int32 extendedStationType, ClientAddress address)
		{
			this.StationType = stationType;
			this.ExStationType = extendedStationType;
			this.Address = address;
		}
			   
		public void FreeLicenses(Boolean returnLicenses)
		{
			var usedLicenses = this.LicensePool.RemoveAll();
			
			// Without returnLicenses the removed entries are discarded.
			if(returnLicenses)
				this.CentralLicensePool.Add(usedLicenses);
		}

		public void GrabLicenses()
		{
			this.MissingFeatures.Clear();
			foreach (KeyValuePair<LicenseFeatureID, Int32> kv in this.UsedFeatures)
			{
				this.GrabLicenses(kv.Key, kv.Value);
			}
		}

		public Boolean UseFeature(LicenseFeatureID featureID, Int32 count)
		{
			// check type
			var neededLicense = GetNeededLicense(featureID);
			var maxCount = GetMaxLicenses(featureID);
			// Usage above the per-client limit is capped only when a license is required: with
			// limit 4, a count of 6 records 4. Features needing Nothing keep the full count, which
			// also skips the limit of 0 returned for unknown features.
			if (neededLicense != LicenseProductID.Nothing && count > maxCount)
			{
				count = maxCount;
			}

			// mark used (necessary even if not licensed)
			UsedFeatures.Add(featureID, count);

			return true;
		}

		public Int32 IsFeatureInUse(LicenseFeatureID featureID)
		{
			if (UsedFeatures.ContainsKey(featureID))
				return UsedFeatures[featureID];
			else
				return 0;
		}

		public FeatureLicensedResult IsFeatureLicensed(LicenseFeatureID featureID)
		{
			if (GetMissingCount(featureID) != 0)
				return FeatureLicensedResult.MissingLicense;

			return FeatureLicensedResult.Ok;
		}

		public Int32 GetMissingCount(LicenseFeatureID featureID)
		{
			return this.MissingFeatures.Get(featureID);
		}

		/// <summary>
		/// Returns the shortfall only if the feature's needed product equals productID, and 0
		/// otherwise.
		/// </summary>
		public Int32 GetMissingCount(LicenseProductID productID, LicenseFeatureID featureID)
		{
			if (GetNeededLicense(featureID) == productID)
			{
				return this.GetMissingCount(featureID);
			}
			return 0;
		}

		public LicenseProductID GetNeededLicense(LicenseFeatureID featureID)
		{
			return StationTypeHandler.Instance.GetNeededLicense(featureID, this.StationType, this.ExStationType);
		}

		public Int32 GetMaxLicenses(LicenseFeatureID featureID)
		{
			return StationTypeHandler.Instance.GetMaxLicensesPerClient(featureID, this.StationType, this.ExStationType);
		}

		public Boolean Match(ClientAddress address)
		{
			return
				this.Address.ServerIndex == address.ServerIndex;
		}
		
		public Boolean HasOnlyClientLicenses(LicenseProductID productID)
		{
			return this.LicensePool.HasOnlyClientLicenses(productID);
		}

		public Boolean HasAnyPoolLicenses(LicenseProductID productID)
		{
			return this.LicensePool.HasAnyPoolLicenses(productID);
		}

		private void GrabLicenses(LicenseFeatureID featureID, Int32 count)
		{
			var neededLicense = GetNeededLicense(featureID);
			if (neededLicense == LicenseProductID.Nothing)
			{
				return;
			}

			// Claims one unit per pass and stops at the first failure, recording the rest as
			// missing: count 3 with one success records 2.
			for (Int32 i = 0; i < count; i++)
			{
				if (!GrabLicenses(neededLicense))
				{
					// missing!
					this.MissingFeatures.Add(featureID, count - i);
					return;
				}
			}
		}

		private Boolean GrabLicenses(LicenseProductID productID)
		{
			var license = this.CentralLicensePool.Remove(this.Address, productID);
			if (license == null)
				return false;

			// Add builds a new entry that keeps the license's original Scope, so FreeLicenses can
			// later return it to the matching central pool.
			this.LicensePool.Add(this.Address, license);

			return true;
		}

		private Int32 GetLicensePoolCount(LicenseFeatureID featureID)
		{
			var neededLicense = GetNeededLicense(featureID);
			if (neededLicense == LicenseProductID.Nothing)
			{
				// A feature that needs no license counts as unlimited.
				return Int32.MaxValue;
			}

			return this.LicensePool.Get(neededLicense).Count;
		}

	}
}
