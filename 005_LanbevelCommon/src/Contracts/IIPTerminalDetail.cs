/*
 * Extends the IP terminal settings with a password, description, host name, mark colour and call
 * number.
 */
using System.Net.NetworkInformation;


namespace Lanbevel.Common.Contracts
{
    public interface IIPTerminalDetail : IIPTerminal
    {        
        string Password { get; set; }
        string Description { get; set; }
        string HostName { get; set; }
        int MarkColor { get; set; }
        string CallNr { get; set; }
    }
}
