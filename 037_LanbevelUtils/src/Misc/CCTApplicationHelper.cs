/*
 * Holds product details a host sets explicitly, which ApplicationHelper prefers over reflected
 * assembly values when IsCCT is true; it reads them only once, so Initialize must be called first.
 */
using System;

namespace Lanbevel.Utils.Misc
{
    public static class CCTApplicationHelper
    {
        public static bool IsCCT { get; private set; }

        public static string ProductName { get; private set; }

        public static string ProductDisplayName { get; private set; }

        public static string Version { get; private set; }

        public static void Initialize(string productName, string version)
        {
            // The product name doubles as the display name.
            Initialize(productName, productName, version);
        }

        public static void Initialize(string productName, string productDisplayName, string version)
        {
            // The display name isn't checked and may be null or blank.
            if (string.IsNullOrWhiteSpace(productName) || string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentException("Can't initialize CCTApplicationHelper with no product name or version.");
            }

            IsCCT = true;
            ProductName = productName;
            ProductDisplayName = productDisplayName;
            Version = version;
        }
    }
}
