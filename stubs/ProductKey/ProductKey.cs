// Stand-in for the product-key check of the vendor's setup library (Lanbevel.Utils.Setup.ProductKey).
// Its algorithm is not in the repository, so this stand-in accepts no key: every key gives a negative
// customer id and IPStationConfig stops at "This Product is not registered!".
namespace Lanbevel.Utils.Setup
{
    public static class ProductKey
    {
        /// <summary>Customer id coded in the key, or a negative value for an invalid key (here: always).</summary>
        public static int GetCustomerId(string productKey)
        {
            return -1;
        }
    }
}
