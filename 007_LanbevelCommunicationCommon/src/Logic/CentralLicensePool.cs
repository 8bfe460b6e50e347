/*
 * Models licenses as individual entries, one per unit, kept in pools split by scope, and lets
 * clients claim and return them. CentralLicensePool holds a central, a slot and a client pool.
 * CentralLogic owns one such pool per IS number together with its ClientsLogic, and redistributes
 * licenses by first freeing them and then re-grabbing them for client addresses 0 to 254.
 * CentralsLogic maps IS numbers to CentralLogic objects and creates them on demand. Entries store
 * their address already reduced by their pool's scope.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using log4net;

namespace Lanbevel.Communication.Common.Logic
{
	public class LicensePool
	{
		public LicensePool(LicenseScope poolScope)
		{
			this.Pool = new List<LicensePoolEntry>();
			this.PoolScope = poolScope;
		}

		private List<LicensePoolEntry> Pool
		{
			get;
			set;
		}

		private LicenseScope PoolScope
		{
			get;
			set;
		}

		/// <summary>
		/// Builds a fresh entry from the given one's product and scope instead of storing that
		/// object, so the address is normalized again for this pool's scope.
		/// </summary>
		public void Add(ClientAddress address, LicensePoolEntry entry)
		{
			Add(address, entry.ProductID, entry.Scope, 1);
		}
		   
		/// <summary>
		/// Adds count separate entries, so three units are three entries; a count of zero or less
		/// adds nothing.
		/// </summary>
		public void Add(ClientAddress address, LicenseProductID productID, LicenseScope scope, Int32 count)
		{
			for (Int32 i = 0; i < count; i++)
			{
				this.Pool.Add(new LicensePoolEntry(address, productID, scope, this.PoolScope));
			}
		}

		public List<LicensePoolEntry> Get(LicenseProductID productID)
		{
			var ret = new List<LicensePoolEntry>();
			foreach (var entry in Pool)
			{
				if (entry.Match(productID))
				{
					ret.Add(entry);
				}
			}

			return ret;
		}

		public List<LicensePoolEntry> Get(ClientAddress address, LicenseProductID productID)
		{
			var ret = new List<LicensePoolEntry>();

			foreach (var entry in Pool)
			{
				if (entry.Match(address, productID))
				{
					ret.Add(entry);
				}
			}

			return ret;
		}

		public void Remove(LicensePoolEntry entry)
		{
			Pool.Remove(entry);
		}

		/// <summary>
		/// Removes and returns only the first matching entry, or null when none matches.
		/// </summary>
		public LicensePoolEntry Remove(ClientAddress address, LicenseProductID productID)
		{
			var ret = this.Get(address, productID);
			if (ret.Count > 0)
			{
				var entry = ret[0];
				Remove(entry);
				return entry;
			}

			return null;
		}

		/// <summary>
		/// Get returns a new list, so removing from Pool while looping over that list is allowed.
		/// </summary>
		public List<LicensePoolEntry> RemoveAll(ClientAddress address, LicenseProductID productId)
		{
			var licenses = this.Get(address, productId);

			foreach (var license in licenses)
			{
				this.Remove(license);
			}

			return licenses;
		}

		public List<LicensePoolEntry> RemoveAll()
		{
			var ret = new List<LicensePoolEntry>();
			while (this.Pool.Count > 0)
			{
				ret.Add(this.Pool[0]);
				this.Pool.RemoveAt(0);
			}

			return ret;
		}

		/// <summary>
		/// Answers false when the product has no entries; otherwise true only if every entry's
		/// Scope is Client.
		/// </summary>
		public Boolean HasOnlyClientLicenses(LicenseProductID productID)
		{
			var ret = Get(productID);
			if (ret.Count == 0)
			{
				return false;
			}

			foreach (var pos in ret)
			{
				if (pos.Scope != LicenseScope.Client)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True when at least one entry of the product has a Scope other than Client; false when
		/// there are none.
		/// </summary>
		public Boolean HasAnyPoolLicenses(LicenseProductID productID)
		{
			var ret = Get(productID);
			if (ret.Count == 0)
			{
				return false;
			}

			foreach (var pos in ret)
			{
				if (pos.Scope != LicenseScope.Client)
				{
					return true;
				}
			}

			return false;
		}
	}

	public class LicensePoolEntry
	{
		public LicensePoolEntry(ClientAddress address, LicenseProductID productID, LicenseScope scope, LicenseScope poolScope)
		{
			// PoolScope must be set before ConvertAddress runs, because the conversion reads it.
			this.PoolScope = poolScope;
			this.Address = ConvertAddress(address);
			this.ProductID = productID;
			this.Scope = scope;
		}

		public ClientAddress Address
		{
			get;
			set;
		}
		
		public LicenseProductID ProductID
		{
			get;
			set;
		}

		/// <summary>
		/// Scope is the license's own scope and stays with the entry when it moves into a client's
		/// pool; PoolScope is the scope of the pool that built the entry.
		/// </summary>
		public LicenseScope Scope
		{
			get;
			set;
		}

		public LicenseScope PoolScope
		{
			get;
			set;
		}

		public Boolean Match(LicenseProductID productId)
		{
			return productId == this.ProductID;
		}

		public Boolean Match(ClientAddress address, LicenseProductID productId)
		{
			// The query address is reduced by this entry's pool scope before its ServerIndex is
			// compared with the stored, already reduced address, so in a central pool every
			// address matches.
			return
				this.ConvertAddress(address).ServerIndex == this.Address.ServerIndex &&
				productId == this.ProductID;
		}

		public ClientAddress ConvertAddress(ClientAddress address)
		{
			// Central entries all share ClientAddress(0), Slot entries keep only the slot with
			// index 0, and any other scope keeps the client's ServerIndex.
			switch (this.PoolScope)
			{
				case LicenseScope.Central:
					return new ClientAddress(0);
				case LicenseScope.Slot:
					return new ClientAddress(address.Slot, 0);
				default:
					return new ClientAddress(address.ServerIndex);
			}
		}

		public override String ToString()
		{
			return Address + ", " + ProductID;
		}
	}

	public class CentralLicensePool
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		public CentralLicensePool()
		{
			this.CentralPool = new LicensePool(LicenseScope.Central);
			this.SlotPool = new LicensePool(LicenseScope.Slot);
			this.ClientPool = new LicensePool(LicenseScope.Client);
		}

		private LicensePool CentralPool
		{
			get;
			set;
		}

		private LicensePool SlotPool
		{
			get;
			set;
		}

		private LicensePool ClientPool
		{
			get;
			set;
		}

		/// <summary>
		/// adds a new LicenseEntry
		/// </summary>
		public void Add(ClientAddress address, LicenseMetaData metaData)
		{
			try
			{
				// A null address or null metadata adds nothing.
				if (address == null || metaData == null)
					return;

				var licenseScope = metaData.Scope;
				var productID = metaData.SingleProductID;

				// Adds metaData.Count entries to the pool of the product's scope; other scope
				// values are dropped, and any exception is logged rather than thrown.
				switch (metaData.Scope)
				{
					case LicenseScope.Central:
						this.CentralPool.Add(address, productID, licenseScope, metaData.Count);
						break;
					case LicenseScope.Slot:
						this.SlotPool.Add(address, productID, licenseScope, metaData.Count);
						break;
					case LicenseScope.Client:
						this.ClientPool.Add(address, productID, licenseScope, metaData.Count);
						break;
				}
			}
			catch (Exception ex)
			{
				CentralLicensePool.Logger.Error("Exception in method \"CentralLicensePool.Add\": " + ex);
			}
		}

		/// <summary>
		/// adds a list of license entries
		/// </summary>
		public void Add(List<LicensePoolEntry> entryList)
		{
			foreach (LicensePoolEntry entry in entryList)
			{
				this.Add(entry);
			}
		}

		public void Add(LicensePoolEntry entry)
		{
			// Routing by entry.Scope, the license's own scope, sends a returned license back to
			// the pool it was first drawn from.
			switch (entry.Scope)
			{
				case LicenseScope.Central:
					this.CentralPool.Add(entry.Address, entry);
					break;
				case LicenseScope.Slot:
					this.SlotPool.Add(entry.Address, entry);
					break;
				case LicenseScope.Client:
					this.ClientPool.Add(entry.Address, entry);
					break;
			}
		}

		/// <summary>
		/// Aus klienten, slot und central Pool eine lizenz herausnehmen
		/// </summary>
		public LicensePoolEntry Remove(ClientAddress address, LicenseProductID productID)
		{
			// Tries the client pool, then the slot pool, and only then the central pool, so
			// broader licenses are used only when narrower ones for the address are gone.
			var license = this.ClientPool.Remove(address, productID);
			if (license != null)
				return license;

			license = this.SlotPool.Remove(address, productID);
			if (license != null)
				return license;

			return this.CentralPool.Remove(address, productID);
		}
	}

	public class CentralLogic
	{
		public CentralLogic(Byte isNr, IVersionInfo version, CentralLicensePool handler)
		{
			this.Clients = new ClientsLogic(handler);
			Init(isNr, version, handler);
		}

		public ClientsLogic Clients
		{
			get;
			private set;
		}

		public CentralLicensePool Handler
		{
			get;
			set;
		}

		public Byte ISNr
		{
			get;
			set;
		}

		public IVersionInfo Version
		{
			get;
			set;
		}

		public Boolean IsOldCentral
		{
			get
			{
				// True when the version does not reach 2.5.1 under ISVersion's generation, major
				// and minor comparison; such centrals use the legacy check.
				return !ISVersion.IsGenerationMajorMinorSameOrHigher(Version, new ISVersionInfo(2, 5, 1));
			}
		}

		public void Init(Byte isNr, IVersionInfo version, CentralLicensePool handler)
		{
			ISNr = isNr;
			Version = version;
			Handler = handler;
			this.Clients.Init(handler);

			// Passing false drops the clients' current licenses instead of returning them, so
			// entries from an earlier handler are not added to the new one before every client
			// grabs again.
			RecalculateLicenses(false);
		}

		public Boolean UseFeature(ClientAddress address, LicenseFeatureID featureID, Int32 count, StationTypeID stationType, Int32 extendedStationType)
		{
			var client = this.Clients.Add(address, stationType, extendedStationType);
			if (client == null || !client.UseFeature(featureID, count))
			{
				return false;
			}

			// A recorded use returns all clients' licenses to the pool and redistributes them, so
			// the new usage competes with the existing claims from scratch.
			RecalculateLicenses(true);

			return true;
		}

		public FeatureLicensedResult IsFeatureLicensed(ClientAddress address, LicenseFeatureID featureID)
		{
			if (IsOldCentral)
			{
				return IsFeatureLicensedLegacy(address, featureID);
			}

			return this.Clients.IsFeatureLicensed(address, featureID);
		}

		private void RecalculateLicenses(Boolean returnLicenses)
		{
			this.FreeLicenses(returnLicenses);
			this.GrabLicenses();
		}

		private void FreeLicenses(Boolean returnLicenses)
		{
			// Covers addresses 0 through 254; the strict bound also keeps the Byte counter from
			// wrapping past 255.
			for (Byte i = 0; i < Byte.MaxValue; i++)
			{
				var address = new ClientAddress(i);
				this.Clients.FreeLicenses(address, returnLicenses);
			}
		}

		private void GrabLicenses()
		{
			for (Byte i = 0; i < Byte.MaxValue; i++)
			{
				var address = new ClientAddress(i);
				this.Clients.GrabLicenses(address);
			}
		}

		private FeatureLicensedResult IsFeatureLicensedLegacy(ClientAddress address, LicenseFeatureID featureID)
		{
			var clientLogic = Clients.Get(address);
			var neededLicense = clientLogic.GetNeededLicense(featureID);

			// A feature not in use is Ok; with no shortfall it is Ok when the client holds only
			// client-scope licenses or its slot lacks none, and otherwise Unknown.
			if (clientLogic.IsFeatureInUse(featureID) == 0)
				return FeatureLicensedResult.Ok;

			if (0 == clientLogic.GetMissingCount(neededLicense, featureID))
			{
				if (clientLogic.HasOnlyClientLicenses(neededLicense))
				{
					return FeatureLicensedResult.Ok;
				}

				if (0 == Clients.GetSlotMissingCount(address.Slot, neededLicense, featureID))
				{
					return FeatureLicensedResult.Ok;
				}

				return FeatureLicensedResult.Unknown;
			}

			// Our ClientLogic is missing a license.
			// We either don't have enough licenses anywhere, or the missing license comes from another client
			if (!Clients.HasSlotAnyPoolLicenses(address.Slot, neededLicense))
			{
				// MissingLicense only when the slot holds no licenses of a non-Client scope for
				// that product; otherwise Unknown.
				return FeatureLicensedResult.MissingLicense;
			}

			return FeatureLicensedResult.Unknown;
		}
	}

	public class CentralsLogic : Dictionary<Byte, CentralLogic>
	{
		public void Add(Byte isNr)
		{
			// An IS number seen for the first time gets the version stored in CCTLogic and a new,
			// empty license pool.
			this.Add(isNr, CCTLogic.Instance.Version, new CentralLicensePool());
		}

		public void Add(Byte isNr, IVersionInfo version, CentralLicensePool centralLicensePool)
		{
			// An existing central is re-initialized in place, which replaces its pool and
			// recalculates, rather than being replaced by a new object.
			if (this.ContainsKey(isNr))
			{
				this[isNr].Init(isNr, version, centralLicensePool);
			}
			else
			{
				this.Add(isNr, new CentralLogic(isNr, version, centralLicensePool));
			}
		}

		public Boolean UseFeature(Byte isNr, ClientAddress address, LicenseFeatureID featureID, Int32 count, StationTypeID stationType, Int32 extendedStationType)
		{
			// Unknown IS numbers are created on demand, so both calls always have a central to
			// ask.
			if (!this.ContainsKey(isNr))
				this.Add(isNr);

			return this[isNr].UseFeature(address, featureID, count, stationType, extendedStationType);
		}

		public FeatureLicensedResult IsFeatureLicensed(Byte isNr, ClientAddress address, LicenseFeatureID featureID)
		{
			if (!this.ContainsKey(isNr))
				this.Add(isNr);

			return this[isNr].IsFeatureLicensed(address, featureID);
		}
	}
}
