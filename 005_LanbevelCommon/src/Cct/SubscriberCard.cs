/*
 * Wraps a Device.CardInfo with read-only views and a settable comment. It collects the subscribers
 * that Central assigns to it by matching slot.
 */
using System.Collections.Generic;
using Lanbevel.Common.Defines;

namespace Lanbevel.Common.Cct
{
    public class SubscriberCard
    {
        private Device.CardInfo CardInfo { get; set; }
        private List<Subscriber> subscriberList = new List<Subscriber>();

        public SubscriberCard(Device.CardInfo cardInfo)
        {
            this.CardInfo = cardInfo;
        }

        public int Id => this.CardInfo.Id;

        /// <summary>
        /// Slot is taken from the high nibble of Id, so Id 0x23 gives slot value 2.
        /// </summary>
        public Slots Slot => this.CardInfo.Slot;

        public Cards CardType => this.CardInfo.CardType;

        public int Generation => this.CardInfo.Generation;

        public CardFeatures Feature => this.CardInfo.Feature;

        public int SoftwareVersion => this.CardInfo.SoftwareVersion;

        public int SpecialSoftwareVersion => this.CardInfo.SpecialSoftwareVersion;
        public string Comment { get; set; }

        public List<Subscriber> SubscriberList { get { return this.subscriberList; }  }

        /// <summary>
        /// Appends without any duplicate check, keeping insertion order.
        /// </summary>
        internal void AddSubscriber(Subscriber subscriber)
        {
            this.SubscriberList.Add(subscriber);
        }
    }
}
