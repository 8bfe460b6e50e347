/*
 * Licence kinds; Undefined is zero, so it is the default value.
 */
namespace Lanbevel.Communication.Common.Defines
{
    public enum LicenseType
    {
        Undefined = 0,
        Client = 1,
        Feature = 2,
        FeatureLevel = 3,
        FeatureLevelUpgrade = 4
    }
}
