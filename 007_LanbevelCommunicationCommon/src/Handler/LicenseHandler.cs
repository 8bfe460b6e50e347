/*
 * Gives single-instance access to license product metadata held in a LicenseMetaDataContainer, and
 * answers questions about one product ID at a time. Each query looks up the metadata by product ID
 * and then reads one property. When no metadata exists, the permission and hidden checks answer
 * true, while the count, category and scope checks answer zero or false.
 */
using System;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Logic.LicenseLogic.Objects;

namespace Lanbevel.Communication.Common.Handler
{
	public class LicenseHandler
	{
		private static LicenseHandler instance = null;

		private LicenseHandler()
		{
			Init();
		}

		/// <summary>
		/// The instance, and with it the container, is built on first access and reused after that.
		/// </summary>
		public static LicenseHandler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LicenseHandler();
				}
				return instance;
			}
		}

		private LicenseMetaDataContainer LicenseInfos
		{
			get;
			set;
		}

		public LicenseMetaData GetLicenseMetaData(LicenseProductID productID)
		{
			return LicenseInfos.Get(productID);
		}

		public Boolean IsLicenseAllowedForType(IntercomServerTypes type, LicenseProductID productID)
		{
			return IsLicenseAllowedForType(type, productID, 0);
		}

		/// <summary>
		/// A nonzero card revision turns an Intercom server type into ExtendedIntercom before the
		/// check, so (Intercom, id, 1) is tested as ExtendedIntercom; other types pass through
		/// unchanged.
		/// </summary>
		public Boolean IsLicenseAllowedForType(IntercomServerTypes type, LicenseProductID productID, Byte isCardRevision)
		{
			// Add new card to ICS when corresponding card revision is set
			if (type == IntercomServerTypes.Intercom && isCardRevision > 0)
				type = IntercomServerTypes.ExtendedIntercom;

			var licenseInfo = GetLicenseMetaData(productID);
			return licenseInfo == null || licenseInfo.AllowedIn(type);
		}
		
		public Boolean IsLicenseHidden(LicenseProductID productID)
		{
			var licenseInfo = GetLicenseMetaData(productID);
			return licenseInfo == null || licenseInfo.Hidden;
		}
		
		public Int32 GetLicenseClientCount(LicenseProductID productID)
		{
			var licenseInfo = GetLicenseMetaData(productID);
			if (licenseInfo != null)
			{
				return licenseInfo.Count;
			}

			return 0;
		}

		/// <summary>
		/// Scans the product's card categories linearly and stops at the first equal one.
		/// </summary>
		public Boolean HasLicenseCategory(LicenseProductID productID, CardCategory cardCategory)
		{
			var licenseInfo = GetLicenseMetaData(productID);
			if (licenseInfo != null)
			{
				foreach (CardCategory category in licenseInfo.CardCategories)
				{
					if (category == cardCategory)
					{
						return true;
					}
				}
			}

			return false;
		}

		public Boolean HasLicenseScope(LicenseProductID productID, LicenseScope scope)
		{
			var licenseInfo = GetLicenseMetaData(productID);
			return licenseInfo != null &&
				licenseInfo.Scope == scope;
		}

		private void Init()
		{
			LicenseInfos = new LicenseMetaDataContainer();
		}
	}
}
