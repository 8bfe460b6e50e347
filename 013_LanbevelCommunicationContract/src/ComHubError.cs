/*
 * Data contract carrying a single Message string, used as the fault detail of UseConnection.
 */
using System.Runtime.Serialization;

namespace Lanbevel.Communication.Contract
{
    [DataContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2010/03")]
    public class ComHubError
    {
        [DataMember]
        public string Message { get; set; }
    }
}
