/*
 * Holds one message as separate header and payload byte arrays. Clone copies both arrays, and the
 * implicit byte[] conversion used by the parsers returns the payload without its header.
 */
using System;

using Lanbevel.Communication.Transform;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
	public class ICMessage : ICloneable
	{
		private byte[] data;
		private byte[] header;

		public int Length
		{
			get
			{
				if (this.data == null)
					return 0;
				return this.data.Length;
			}
		}

		public byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		public byte[] Header
		{
			get
			{
				return this.header;
			}
			set
			{
				this.header = value;
			}
		}

		public ICMessage()
		{
			this.data = null;
			this.header = null;
		}

		/// <summary>
		/// Returns the stored array itself, not a copy; a null message throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator byte[](ICMessage m)
		{
			return m.Data;
		}

		public virtual object Clone()
		{
			return new ICMessage
			{
				Data = ((this.data == null) ? null : (byte[])this.data.Clone()),
				Header = ((this.header == null) ? null : (byte[])this.header.Clone())
			};
		}
	}
}
