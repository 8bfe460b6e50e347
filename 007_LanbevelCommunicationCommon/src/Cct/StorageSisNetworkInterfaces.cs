/*
 * Keeps network interfaces in sorted order and parses them, each with its IP addresses, from a
 * line of encoded fields. ParseSisNetworkInterfaces reads a given count of interfaces through
 * ParseSisNetworkInterface, sharing one offset, and inserts each at its sorted position.
 * Interfaces sort bridges first, then by name, address list, flags and base data. Unlike the IP
 * address parser, a failed interface parse is rethrown, which ends the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common.Utils;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    public class StorageSisNetworkInterfaces : List<StorageSisNetworkInterface>, IComparable<StorageSisNetworkInterfaces>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StorageSisNetworkInterfaces));

        public StorageSisNetworkInterfaces()
        {
            CurrentSisNetworkInterface = null;
        }

        /// <summary>
        /// Not set by this class; it starts null.
        /// </summary>
        public StorageSisNetworkInterface CurrentSisNetworkInterface { get; set; }

        public void Add(StorageSisNetworkInterface sisNetworkInterface)
        {
            try
            {
                int index;

                // Same insertion sort as StorageSisIpAddresses.Add: the entry goes before the
                // first greater one, otherwise at the end, so equal entries keep arrival order.
                for (index = 0; index < this.Count; index++)
                {
                    if (this.ElementAt(index) > sisNetworkInterface)
                    {
                        this.Insert(index, sisNetworkInterface);

                        break;
                    }
                }

                if (index >= this.Count)
                {
                    base.Add(sisNetworkInterface);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterfaces.Add: ", ex);
            }
        }

        public void ParseSisNetworkInterfaces(int count, string line, ref int offset)
        {
            try
            {
                for (int n = 0; n < count; n++)
                {
                    StorageSisNetworkInterface sisNetworkInterface = new StorageSisNetworkInterface();

                    // A failed interface parse rethrows, so the loop stops here: that interface is
                    // not added, and the ones parsed before it stay.
                    sisNetworkInterface.ParseSisNetworkInterface(line, ref offset);

                    this.Add(sisNetworkInterface);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterfaces.ParseSisNetworkInterfaces: ", ex);
            }
        }

        public void Reset()
        {
            try
            {
                // Resets each interface in place; the list keeps its length.
                foreach (StorageSisNetworkInterface sisNetworkInterface in this)
                {
                    sisNetworkInterface.Reset();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterfaces.Reset: ", ex);
            }
        }

        public int CompareTo(StorageSisNetworkInterfaces other)
        {
            int test = 0;

            try
            {
                // Fewer interfaces sort first; equal counts compare pairwise until one pair
                // differs.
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
                logger.Error("Exception in StorageSisNetworkInterfaces.CompareTo: ", ex);
            }

            return test;
        }
    }

    public class StorageSisNetworkInterface : DataContainer, IComparable<StorageSisNetworkInterface>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StorageSisNetworkInterface));

        public StorageSisNetworkInterface()
        {
            // Starts with an empty name, flags 0 and an empty address list; the DefaultValue
            // attributes set none of this.
            this.Reset();
        }

        public static bool operator >(StorageSisNetworkInterface operand1, StorageSisNetworkInterface operand2)
        {
            return operand1.CompareTo(operand2) > 0;
        }

        public static bool operator <(StorageSisNetworkInterface operand1, StorageSisNetworkInterface operand2)
        {
            return operand1.CompareTo(operand2) < 0;
        }


        [System.ComponentModel.DefaultValue("")]
        public string Name { get; internal set; }

        public StorageSisIpAddresses IpAddresses { get; internal set; }

        [System.ComponentModel.DefaultValue((byte)0)]
        public byte Flags { get; internal set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsConfigurable { get; internal set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsOutbound { get; internal set; }

        public int CompareTo(StorageSisNetworkInterface other)
        {
            int result = 0;

            try
            {
                // Names starting with br are bridges and sort before all others, because other's
                // flag is compared against this one's, reversing the usual false-before-true
                // order. For example br0 sorts ahead of eth0, while eth0 and eth1 fall through to
                // the name comparison.
                bool isCurrentBridge = this.Name.StartsWith("br");

                result = other.Name.StartsWith("br").CompareTo(isCurrentBridge);

                if (result == 0)
                {
                    result = this.Name.CompareTo(other.Name);

                    if (result == 0)
                    {
                        // Equal names then compare the address lists, the shorter list first.
                        result = this.IpAddresses.CompareTo(other.IpAddresses);

                        if (result == 0)
                        {
                            result = this.Flags.CompareTo(other.Flags);

                            if (result == 0)
                            {
                                result = base.CompareTo(other);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterface.CompareTo: ", ex);
            }

            return result;
        }

        public void Reset()
        {
            try
            {
                this.Flags = 0;
                this.IsConfigurable = false;
                this.IsOutbound = false;
                this.Name = string.Empty;

                // An existing address list is kept and its entries reset, so a clone sharing that
                // list is reset too.
                if (this.IpAddresses == null)
                {
                    this.IpAddresses = new StorageSisIpAddresses();
                }

                this.IpAddresses.Reset();
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterface.Reset: ", ex);
            }
        }

        public override object Clone()
        {
            try
            {
                // IpAddresses is shared by reference with the clone rather than copied.
                StorageSisNetworkInterface newStorageSisNetworkInterface = new StorageSisNetworkInterface
                {
                    Flags = this.Flags,
                    IsConfigurable = this.IsConfigurable,
                    IsOutbound = this.IsOutbound,
                    Name = this.Name,
                    IpAddresses = this.IpAddresses
                };

                this.CloneData(newStorageSisNetworkInterface);

                return newStorageSisNetworkInterface;
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisNetworkInterface.Clone: ", ex);
            }

            return null;
        }

        public void ParseSisNetworkInterface(string line, ref int offset)
        {
            try
            {
                this.Flags = LineReader.ReadByte(line, ref offset);

                // BitArray reads the byte least significant bit first, so bit 0 is IsConfigurable
                // and bit 1 is IsOutbound: flags 0x03 set both, and 0x02 sets only IsOutbound.
                BitArray bitArray = new BitArray(new byte[] { this.Flags });

                this.IsConfigurable = bitArray[0];
                this.IsOutbound = bitArray[1];

                // The fields come in the order flags, address count, name, then that many
                // addresses, with the offset moving through all of them.
                byte countIpAddresses = LineReader.ReadByte(line, ref offset);

                this.Name = LineReader.ReadString(line, ref offset);

                // A new list is assigned rather than reusing the old one, so a clone sharing
                // the old list keeps its entries.
                this.IpAddresses = new StorageSisIpAddresses();

                this.IpAddresses.ParseSisIpAddresses(countIpAddresses, line, ref offset);

                logger.InfoFormat("Method \"StorageSisNetworkInterface.ParseSisNetworkInterface\": line {0}", line);
            }
            catch (Exception ex)
            {
                logger.Error("Exception in StorageSisConnection.ParseSisConnection: ", ex);

                // Rethrowing lets ParseSisNetworkInterfaces stop at the first bad interface.
                throw;
            }
        }
    }
}
