/*
 * Keeps the IP addresses of one network interface in a sorted list and parses them from a line of
 * encoded fields. ParseSisIpAddresses reads a given number of entries, each through
 * ParseSisIpAddress, moving a shared offset forward, and inserts each at its sorted position. The
 * order puts link-local addresses last and otherwise sorts by address family, address text, type,
 * netmask and base data. Lists compare by size first, then entry by entry. Most methods catch and
 * log their exceptions instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Utils;

namespace Lanbevel.Communication.Common.Cct
{
    public class StorageSisIpAddresses : List<StorageSisIpAddress>, IComparable<StorageSisIpAddresses>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StorageSisIpAddresses));

        public StorageSisIpAddresses()
        {
            CurrentSisIpAddress = null;
        }

        /// <summary>
        /// Not set by this class; it starts null.
        /// </summary>
        public StorageSisIpAddress CurrentSisIpAddress { get; set; }

        public void Add(StorageSisIpAddress sisIpAddress)
        {
            try
            {
                int index;

                // Insertion sort: the new entry goes before the first one greater than it, so
                // equal entries stay in arrival order. For example, adding B to [A, C] with A < B
                // < C inserts at index 1. After an insert Count has grown past index, so the
                // append below is skipped; if no entry is greater, index equals Count and the
                // entry is appended.
                for (index = 0; index < this.Count; index++)
                {
                    if (this.ElementAt(index) > sisIpAddress)
                    {
                        this.Insert(index, sisIpAddress);

                        break;
                    }
                }

                if (index >= this.Count)
                {
                    base.Add(sisIpAddress);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddresses.Add: ", ex);
            }
        }

        public void ParseSisIpAddresses(int count, string line, ref int offset)
        {
            try
            {
                for (int n = 0; n < count; n++)
                {
                    StorageSisIpAddress sisIpAddress = new StorageSisIpAddress();

                    // The same offset is passed through every entry, so each parse starts where
                    // the previous one stopped.
                    sisIpAddress.ParseSisIpAddress(line, ref offset);

                    this.Add(sisIpAddress);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddresses.ParseSisIpAddresses: ", ex);
            }
        }

        public void Reset()
        {
            try
            {
                // Resets each entry in place; the number of entries is unchanged.
                foreach (StorageSisIpAddress sisIpAddress in this)
                {
                    sisIpAddress.Reset();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddresses.Reset: ", ex);
            }
        }

        public int CompareTo(StorageSisIpAddresses other)
        {
            int test = 0;

            try
            {
                // A shorter list sorts first regardless of content; equal lengths compare pairwise
                // and the first difference decides. An exception leaves the value reached so far.
                test = this.Count.CompareTo(other.Count);

                if (test == 0)
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        test = this[i].CompareTo(other[i]);

                        if (test != 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddresses.CompareTo: ", ex);
            }

            return test;
        }
    }

    public class StorageSisIpAddress : DataContainer, IComparable<StorageSisIpAddress>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StorageSisIpAddress));

        public StorageSisIpAddress()
        {
            this.Reset();
        }

        public static bool operator >(StorageSisIpAddress operand1, StorageSisIpAddress operand2)
        {
            // Both operators delegate to CompareTo and are what the sorted insert in
            // StorageSisIpAddresses.Add uses.
            return operand1.CompareTo(operand2) > 0;
        }

        public static bool operator <(StorageSisIpAddress operand1, StorageSisIpAddress operand2)
        {
            return operand1.CompareTo(operand2) < 0;
        }

        [System.ComponentModel.DefaultValue(IpAddressTypes.Unknown)]
        public IpAddressTypes Type { get; internal set; }

        [System.ComponentModel.DefaultValue((byte)0)]
        public byte CidrNetmask { get; internal set; }

        public System.Net.IPAddress IpAddress { get; internal set; }

        public int CompareTo(StorageSisIpAddress other)
        {
            int result = 0;

            try
            {
                bool isCurrentAutomaticIpConfigured = false;
                bool isOtherAutomaticIpConfigured = false;

                string currentIpAddress = this.IpAddress.ToString();
                string otherIpAddress = other.IpAddress.ToString();


                // check for IPv4 Link-Local address
                isCurrentAutomaticIpConfigured = currentIpAddress.Substring(0, 7) == "169.254" && this.CidrNetmask == 16;

                // check for IPv6 Link-Local address
                isCurrentAutomaticIpConfigured |= this.IpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 && this.IpAddress.IsIPv6LinkLocal;

                isOtherAutomaticIpConfigured = otherIpAddress.Substring(0, 7) == "169.254" && other.CidrNetmask == 16;
                isOtherAutomaticIpConfigured |= other.IpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 && other.IpAddress.IsIPv6LinkLocal;

                result = isCurrentAutomaticIpConfigured.CompareTo(isOtherAutomaticIpConfigured);

                if (result == 0)
                {
                    // AddressFamily.InterNetwork has a lower value than InterNetworkV6, so IPv4
                    // sorts before IPv6.
                    result = this.IpAddress.AddressFamily.CompareTo(other.IpAddress.AddressFamily);

                    if (result == 0)
                    {
                        result = currentIpAddress.CompareTo(otherIpAddress);

                        if (result == 0)
                        {
                            result = this.Type.CompareTo(other.Type);

                            if (result == 0)
                            {
                                result = this.CidrNetmask.CompareTo(other.CidrNetmask);

                                if (result == 0)
                                {
                                    result = base.CompareTo(other);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and whatever result was reached is returned, possibly 0.
                logger.Error("Exception in StorageSisIpAddress.CompareTo: ", ex);
            }

            return result;
        }

        public void Reset()
        {
            try
            {
                this.Type = IpAddressTypes.Unknown;
                this.CidrNetmask = 0;

                // The existing IPAddress object is reused and its value set to zero, so any clone
                // holding the same object sees the change.
                if (this.IpAddress == null)
                {
                    this.IpAddress = new System.Net.IPAddress(0);
                }

                this.IpAddress.Address = 0;
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddress.Reset: ", ex);
            }
        }

        public override object Clone()
        {
            try
            {
                // IpAddress is assigned by reference, so the clone and the original share one
                // IPAddress object; CloneData then copies the base data.
                StorageSisIpAddress newStorageSisIpAddress = new StorageSisIpAddress
                {
                    Type = this.Type,
                    CidrNetmask = this.CidrNetmask,
                    IpAddress = this.IpAddress,
                };

                this.CloneData(newStorageSisIpAddress);

                return newStorageSisIpAddress;
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisIpAddress.Clone: ", ex);
            }

            return null;
        }

        public void ParseSisIpAddress(string line, ref int offset)
        {
            try
            {
                byte type = LineReader.ReadByte(line, ref offset);

                // The type byte: 0 is IPv4, 1 is IPv6, anything else is Unknown.
                switch (type)
                {
                    case 0:
                        this.Type = IpAddressTypes.IPv4;
                        break;

                    case 1:
                        this.Type = IpAddressTypes.IPv6;
                        break;

                    default:
                        this.Type = IpAddressTypes.Unknown;
                        break;
                }

                this.CidrNetmask = LineReader.ReadByte(line, ref offset);
                // Only the IPv6 type is read in the IPv6 form; Unknown is read like IPv4.
                this.IpAddress = LineReader.ReadIPAddress(line, this.Type == IpAddressTypes.IPv6, ref offset);


                logger.InfoFormat("Method \"StorageSisIpAddress.ParseSisIpAddress\": line {0}", line);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller's loop carries on from the
                // current offset.
                logger.Error("Exception in StorageSisIpAddress.ParseSisIpAddress: ", ex);
            }
        }
    }
}
