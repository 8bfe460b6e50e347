/*
 * Wraps one received Message as the data contract that OnDataReceived callbacks carry.
 */
using System.Runtime.Serialization;
using Lanbevel.Utils.Messages;

namespace Lanbevel.Communication.Contract
{
	[DataContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2010/03")]
	public class DataReceived
	{
		public DataReceived(Message receivedMessage)
		{
			this.Message = receivedMessage;
		}

		/// <summary>
		/// Leaves Message null until the property is set.
		/// </summary>
		public DataReceived()
		{
		}

		[DataMember]
		public Message Message { get; set; }
	}
}
