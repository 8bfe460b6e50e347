namespace Lanbevel.Communication.Common.Defines
{
    public enum LicenseScope
    {
        /// <summary>
        /// Zero makes Central the default for an uninitialised field, whereas Undefined is 3.
        /// </summary>
        Central = 0,
        Slot = 1,
        Client = 2,
        Undefined = 3
    }
}
