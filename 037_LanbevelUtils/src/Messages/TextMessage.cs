using System;
using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
	/// <summary>
	/// Represents a loop back message as binary encoded 16 bit words.
	/// </summary>
	[DataContract]
    public class TextMessage : Message
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextMessage"/> class.
		/// </summary>
		/// <param name="message">The message as Hexadecimal encoded text.</param>
		public TextMessage(string message)
		{
			MsgType = MessageType.Text;
		    Data = message;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
		public override string ToString()
			{
		    return Data;
			}

		/// <summary>
		/// This returns an empty string, so regex filters see no content from text messages.
		/// </summary>
		public override string ToIcxString()
        {
			return string.Empty;
		}

		/// <summary>
		/// Creates an exact copy of this message.
		/// </summary>
		/// <returns>A Clone of the message.</returns>
		public override object Clone()
		{
		    // The clone carries only Data; every other part is recreated by the constructor.
		    return new TextMessage(Data);
	    }
	}
}
