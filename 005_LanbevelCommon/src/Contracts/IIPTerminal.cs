/*
 * Settable network settings of an IP terminal: addresses held as strings, plus a first port
 * number.
 */
namespace Lanbevel.Common.Contracts
{
    public interface IIPTerminal
    {
        string MacAddress { get; set; }
        string IPAddress { get; set; }
        string SubnetMask { get; set; }
        string RouterIP{ get; set; }
        int FirstPort { get; set; }
    }
}
