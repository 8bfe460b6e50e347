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
        Undefined = 3,
        // The names the licence dialogs (018) use.
        central = Central,
        slot = Slot
    }
}
