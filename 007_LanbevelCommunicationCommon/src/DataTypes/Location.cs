namespace Lanbevel.Communication.Common.DataTypes
{
    using System.Text;

    using Lanbevel.Common.DataTypes;

    /// <summary>
    /// Class containing methods related to locations, represented by IIS Nr, slot and subscriber (IAddress).
    /// </summary>
    public static class Location
    {
        /// <summary>
        /// Gets the location as a readable string.
        /// </summary>
        /// <param name="isNr">The IIS number.</param>
        /// <param name="address">The IAddress.</param>
        /// <returns>A readable string containing IIS number, slot and subscriber.</returns>
        public static string GetLocation(IISNr isNr, IAddress address)
        {
            // Builds "IIS/slot-subscriber", for example IIS 5, slot 2, subscriber 0 gives "5/2-1".
            var location = new StringBuilder();
            if (isNr != null)
            {
                location.Append(isNr.Number);
            }
            else
            {
                location.Append("-");
            }

            location.Append("/");

            // address is not checked for null. Slots up to 12 print as decimal.
            if (address.Slot <= 12)
            {
                location.Append(address.Slot);
            }
            else
            {
                // Slots above 12 are shifted down by 3 and printed in hex, for example slot 13
                // gives "A" and slot 18 gives "F".
                location.Append(string.Format("{0:X}", address.Slot - 3));
            }

            location.Append("-");
            // The subscriber prints one-based, so subscriber 0 shows as 1.
            location.Append(address.Subscriber + 1);

            return location.ToString();
        }
    }
}
