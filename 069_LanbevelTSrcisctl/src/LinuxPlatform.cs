/*
 * Defines named integer values for Linux platform kinds.
 */
namespace Lanbevel.TS.rcis_ctl
{
    public enum LinuxPlatform
    {
        /// <summary>
        /// Zero makes this the default value; later members count upward.
        /// </summary>
        GenericLinux= 0,
        VirtuoSis,
        Debian,
        VoipServ,
        Symphony,
    }
}
