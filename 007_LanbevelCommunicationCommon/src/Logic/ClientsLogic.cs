/*
 * Keeps one ClientLogic per client address, all sharing the CentralLicensePool held in Handler.
 * Add either creates a client or reinitialises the one that already matches, so going through it
 * never stores a matching address twice. The other calls find their client by a linear Match
 * search and forward to it. The slot queries combine the answers of every client whose address has
 * the given slot.
 */
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using System.Collections.Generic;

namespace Lanbevel.Communication.Common.Logic
{
    public class ClientsLogic : List<ClientLogic>
    {
        /// <summary>
        /// The list is still empty here, so Init only stores the handler.
        /// </summary>
        public ClientsLogic(CentralLicensePool handler)
        {
            Init(handler);
        }

        #region Properties

        public CentralLicensePool Handler { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// Changing the handler later also rebinds every client already in the list.
        /// </summary>
        public void Init(CentralLicensePool handler)
        {
            Handler = handler;

            foreach (var item in this)
            {
                item.Init(handler);
            }
        }

        /// <summary>
        /// The first client whose Match accepts the address wins, and null is returned when none
        /// does.
        /// </summary>
        public ClientLogic Get(ClientAddress address)
        {
            foreach (var item in this)
            {
                if (item.Match(address))
                {
                    return item;
                }
            }

            return null;
        }

        public ClientLogic Add(ClientAddress address, Defines.StationTypeID stationType, int extendedStationType)
        {
            // Slot 0, which holds the server index that LogicalClientAddresses.Central names, and
            // slot indexes of 10 or more are refused with null.
            if (address.Slot == 0 ||
                address.SlotIndex >= 10)
            {
                return null;
            }

            var client = Get(address);

            if (client == null)
            {
                client = new ClientLogic(Handler, stationType, extendedStationType, address);
                Add(client);
            }
            else
            {
                // An existing client is reinitialised in place instead of being added twice.
                client.Init(stationType, extendedStationType, address);
            }

            return client;
        }

        public void UseFeature(ClientAddress address, LicenseFeatureID featureID, int count)
        {
            // The address must already be in the list; otherwise client is null and the call
            // throws. IsFeatureLicensed below has the same precondition.
            var client = Get(address);
            client.UseFeature(featureID, count);
        }

        public FeatureLicensedResult IsFeatureLicensed(ClientAddress address, LicenseFeatureID featureID)
        {
            var client = Get(address);
            return client.IsFeatureLicensed(featureID);
        }

        public void FreeLicenses(ClientAddress address, bool returnLicenses)
        {
            // Unknown addresses are ignored here and in GrabLicenses.
            var client = Get(address);
            if (client != null)
            {
                client.FreeLicenses(returnLicenses);
            }
        }

        public void GrabLicenses(ClientAddress address)
        {
            var client = Get(address);
            if (client != null)
            {
                client.GrabLicenses();
            }
        }

        public int GetSlotMissingCount(byte slot, LicenseProductID productID, LicenseFeatureID featureID)
        {
            var result = 0;

            foreach (var item in this)
            {
                if (item.Address.Slot == slot)
                {
                    result += item.GetMissingCount(productID, featureID);
                }
            }

            return result;
        }

        /// <summary>
        /// A slot with no clients returns true here, while HasSlotAnyPoolLicenses returns false for
        /// it.
        /// </summary>
        public bool HasSlotOnlyClientLicenses(byte slot, LicenseProductID productID)
        {
            foreach (var item in this)
            {
                if (item.Address.Slot == slot)
                {
                    if (!item.HasOnlyClientLicenses(productID))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool HasSlotAnyPoolLicenses(byte slot, LicenseProductID productID)
        {
            foreach (var item in this)
            {
                if (item.Address.Slot == slot)
                {
                    if (item.HasAnyPoolLicenses(productID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
