using System.Collections.Generic;
using System.Linq;
using Lanbevel.Common.Defines;

namespace Lanbevel.Common.Cct
{
    /// <summary>
    /// Holds all information about a Central and provides functionality to parse information from Cct file
    /// </summary>
    public class Central
    {
        private readonly List<Device> deviceList = new List<Device>();
        private readonly List<SubscriberCard> cardList = new List<SubscriberCard>();
        private readonly List<Subscriber> virtualSubscribers = new List<Subscriber>();

        /// <summary>
        /// Gets the card list.
        /// </summary>
        public List<SubscriberCard> CardList { get { return cardList; } }

        /// <summary>
        /// Gets the virtual subscriber list.
        /// </summary>
        public List<Subscriber> VirtualSubscriberList { get { return virtualSubscribers; } }

        /// <summary>
        /// Gets the type of the server.
        /// </summary>
        /// <value>
        /// The type of the server.
        /// </value>
        public IntercomServerTypes ServerType { get; private set; }

        /// <summary>
        /// Gets the upgrade chip value.
        /// </summary>
        /// <value>
        /// The upgrade chip value.
        /// </value>
        public int UpgradeChip { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the software version.
        /// </summary>
        /// <value>
        /// The software version.
        /// </value>
        public int SoftwareVersion { get; private set; }

        /// <summary>
        /// Gets the special software version.
        /// </summary>
        /// <value>
        /// The special software version.
        /// </value>
        public int SpecialSoftwareVersion { get; private set; }

        /// <summary>
        /// Gets or sets the GEP address.
        /// </summary>
        /// <value>
        /// The address.
        /// </value>
        public int Address { get; set; }

        /// <summary>
        /// Gets or sets the GEP central number.
        /// </summary>
        /// <value>
        /// The central number.
        /// </value>
        public int CentralNumber { get; set; }

        /// <summary>
        /// Gets or sets the GEP project identifier.
        /// </summary>
        /// <value>
        /// The project identifier.
        /// </value>
        public int ProjectId { get; set; }

        /// <summary>
        /// Gets and sets the Wan information.
        /// </summary>
        public Device.WanInterfaceInfo WanDescription { get; private set; }

        /// <summary>
        /// Initializes the cards and subscribers from the added devices.
        /// </summary>
        public void Initialize()
        {
            // Each card device yields exactly one SubscriberCard, in device order. Station lists
            // are filled in a second pass, so every card exists before any station is assigned to
            // it by slot.
            foreach (var device in this.CardDevices)
            {
                // Only devices whose address high nibble is zero ever get Gep set. When several
                // carry GEP data, the last one processed wins.
                if (device.Gep != null)
                {
                    this.ServerType = device.Gep.ServerType;
                    this.UpgradeChip = device.Gep.UpgradeChip;
                    // Description is cleared first and then set from Gep.Description, which may
                    // itself be null when no comment line preceded the CPU card line.
                    this.Description = string.Empty;
                    this.SoftwareVersion = device.Gep.SoftwareVersion;
                    this.SpecialSoftwareVersion = device.Gep.SpecialSoftwareVersion;
                    this.ProjectId = device.Gep.ProjectId;
                    this.Description = device.Gep.Description;
                }

                if (device.Card != null)
                {
                    // Network cards supply the wide-area link. The card comment takes precedence
                    // over the region description as the display name.
                    if (device.Card.CardType == Cards.CNET_LAN || device.Card.CardType == Cards.CNET_WAN || device.Card.CardType == Cards.G8_NET)
                    {
                        // This assigns the same WanInterfaceInfo instance the device holds, so
                        // setting Name below also changes the device's copy.
                        this.WanDescription = device.WanInterface;
                        this.WanDescription.Name = string.IsNullOrEmpty(device.Comment) ? device.WanInterface.WanRegionDescription : device.Comment;
                    }
                }

                // device.Card is never null here, because CardDevices only returns devices with a
                // card that is not NoCard.
                var card = new SubscriberCard(device.Card);
                card.Comment = device.Comment;
                this.CardList.Add(card);
            }

            foreach (var card in this.CardList)
            {
                // Stations are matched to a card by slot only, taken from the high nibble of the
                // Id. Two cards sharing a slot would each receive the same stations.
                foreach (var device in this.GetInterfaceDevices(card.Slot))
                {
                    // Only the first WAN interface is kept, and only if no network card set one
                    // during the card pass. Later WAN devices are skipped and not treated as
                    // subscribers.
                    if (device.WanInterface != null && this.WanDescription == null)
                    {
                        this.WanDescription = device.WanInterface;
                        this.WanDescription.Name = device.Comment;
                    }
                    else if (device.Subscriber != null)
                    {
                        var subscriber = new Subscriber(device.Subscriber);
                        // An explicit comment replaces the generated "tag number" text. A fallback
                        // comment is used only when the device has no comment of its own.
                        if (!string.IsNullOrEmpty(device.Comment))
                        {
                            subscriber.SetImportText(device.Comment);
                        }
                        else if (!string.IsNullOrEmpty(device.FallbackComment))
                        {
                            subscriber.SetFallbackComment(device.FallbackComment);
                        }

                        card.AddSubscriber(subscriber);
                    }
                }
            }

            // Virtual devices are excluded from GetInterfaceDevices, so they are collected here,
            // independent of any card.
            foreach (var device in this.deviceList.Where(d => d.IsVirtual).ToList())
            {
                if (device.Subscriber != null)
                {
                    var subscriber = new Subscriber(device.Subscriber);
                    if (!string.IsNullOrEmpty(device.Comment))
                    {
                        subscriber.SetImportText(device.Comment);
                    }

                    this.virtualSubscribers.Add(subscriber);
                }
            }
        }

        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="device">The device.</param>
        public void AddDevice(Device device)
        {
            // Devices are expected to be initialized before Central.Initialize runs. That method
            // reads their parsed Card, Gep and DeviceInformation.
            this.DeviceList.Add(device);
        }

        /// <summary>
        /// Gets the device list.
        /// </summary>
        private List<Device> DeviceList { get { return this.deviceList; } }

        /// <summary>
        /// Gets the card devices.
        /// </summary>
        private List<Device> CardDevices
        {
            get
            {
                // A new list is built on each access, so callers can modify it without affecting
                // the stored devices.
                var rtn = new List<Device>();
                foreach (var device in this.DeviceList)
                {
                    if (device.Card != null && device.Card.CardType != Cards.NoCard)
                    {
                        rtn.Add(device);
                    }
                }

                return rtn;
            }
        }

        /// <summary>
        /// Gets the station devices.
        /// </summary>
        /// <param name="slot">The slot.</param>
        /// <returns></returns>
        private List<Device> GetInterfaceDevices(Slots slot)
        {
            var rtn = new List<Device>();
            foreach (var device in this.DeviceList)
            {
                // A SubscriberTag of 0 means no device line set a tag. Devices that only have a
                // driver line are therefore skipped.
                if (device.DeviceInformation != null && device.DeviceInformation.SubscriberTag != 0 && device.DeviceInformation.Slot == slot && !device.IsVirtual)
                {
                    rtn.Add(device);
                }
            }

            return rtn;
        }
    }
}
