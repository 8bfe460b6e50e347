using System;
using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages

{
	/// <summary>
	/// Representation of the type Short Message in the Lanbevel Systems.
	/// </summary>
	/// 
    [DataContract]
    public class ShortMessage : Message
	{
		/// <summary>
		/// Initializes a short message.
		/// </summary>
		/// <param name="task">The task code that categorizes the message by type.</param>
		/// <param name="type">The subcategory of the message.</param>
		/// <param name="param1">The first 16 bit parameter.</param>
		/// <param name="param2">The second 16 bit parameter.</param>
		public ShortMessage(string task, string type, string param1, string param2) :
			this("00", "00", task, type, param1, param2) { }

		/// <summary>
		/// Initializes a short message.
		/// </summary>
		/// <param name="receiver">The receiver address.</param>
		/// <param name="initiator">The sender address.</param>
		/// <param name="task">The task code that categorizes the message by type.</param>
		/// <param name="type">The subcategory of the message.</param>
		/// <param name="param1">The first 16 bit parameter.</param>
		/// <param name="param2">The second 16 bit parameter.</param>
		public ShortMessage(string receiver, string initator,
			string task, string type, string param1, string param2)
		{
			// Every part is upper-cased so that filters comparing Task and Type by exact string
			// equality match regardless of the input's case.
			MsgType = MessageType.Short;
			Receiver = receiver.ToUpper();
			Initiator = initator.ToUpper();
			Task = task.ToUpper();
			Type = type.ToUpper();
			Param1 = param1.ToUpper();
			Param2 = param2.ToUpper();
			// Data is the two 16 bit parameters joined, four hex digits each, for example "1A2B"
			// and "00FF" give "1A2B00FF".
			Data = Param1 + Param2;
		}

		/// <summary>
		/// Creates a ShortMessage from a comma delimited read message received from a wingate system.
		/// </summary>
		/// <param name="message">A send message received from wingate.</param>
        internal ShortMessage(string message) :
			this( message.Substring(0, 2),	/* Receiver */
				message.Substring(4, 2),	/* Initiator */
				message.Substring(2, 2),	/* Task */ 
				message.Substring(14, 2),	/* Type */ 
				message.Substring(6, 4),	/* Param1 */ 
				message.Substring(10, 4)	/* Param2 */
				) { }

		/// <summary>
		/// Clones the message.
		/// </summary>
		/// <returns>An immutable clone.</returns>
		public override object Clone()
		{
			return new ShortMessage(Receiver, Initiator, Task, Type, Param1, Param2);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// The output order is receiver, task, initiator, params and type, which follows the
			// wire layout rather than the constructor's argument order.
			return string.Format("{0} {1} {2} {3} {4} {5}",
				Receiver, Task, Initiator, Param1, Param2, Type);

		}
	}
}
