/*
 * Holds the raw messages of one reply and offers what the message parsers need: counting,
 * splitting off leading header bytes, hex-text output and deep cloning. Operations that change the
 * list build a new list and replace Messages instead of editing messages in place.
 */
using System;
using System.Collections.Generic;


using Lanbevel.Utils.Functions;
using Lanbevel.Communication.Transform;
using Lanbevel.Communication.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
	public class DataReceived : IDataReceived, ICloneable
	{
		public int Retries { get; set; }
		public List<ICMessage> Messages { get; protected set; }

		static ILog Logger = LogManager.GetLogger("Communication");

		public DataReceived()
		{
		}

		public DataReceived(List<ICMessage> messages)
		{
			this.Messages = messages;
		}

		/// <summary>
		/// Returns zero for a null list, so callers can test this before indexing Messages.
		/// </summary>
		public int MessageCount()
		{
			if (this.Messages == null)
				return 0;
			return this.Messages.Count;
		}

		public string MessageToString(byte[] msg)
		{
			return MsgTransformer.ByteArray2String(msg);
		}

		/// <summary>
		/// Keeps message order. With bytes = 6, a ten-byte message becomes one with a six-byte
		/// Header and four bytes of Data. A message of six bytes or fewer is dropped with a
		/// warning, so the count can shrink.
		/// </summary>
		public void RemoveHeaderBytesFromMessages(uint bytes)
		{
			if (this.Messages != null)
			{
				List<ICMessage> listRemoved = new List<ICMessage>();
				foreach (ICMessage m in this.Messages)
				{
					ICMessage removed = this.RemoveHeaderBytesFromMessage(m, bytes);
					if (removed != null)
					{
						listRemoved.Add(removed);
					}
					else
					{
						Logger.Warn("DataReceived RemoveHeaderBytesFromMessage received message exists of headerbytes only.");
					}
				}
				this.Messages = listRemoved;
			}
		}

		protected ICMessage RemoveHeaderBytesFromMessage(ICMessage message, uint bytes)
		{
			ICMessage returnMessage = null;
			// The original message is left unchanged, and its old Header is not carried over.
			if (this.Messages != null && message != null && message.Data.Length > (long)((ulong)bytes))
			{
				returnMessage = new ICMessage();
				returnMessage.Data = new byte[(long)message.Data.Length - (long)((ulong)bytes)];
				returnMessage.Header = new byte[bytes];
				System.Array.Copy(message.Data, 0L, returnMessage.Header, 0L, (long)((ulong)bytes));
				System.Array.Copy(message.Data, (long)((ulong)bytes), returnMessage.Data, 0L, (long)message.Data.Length - (long)((ulong)bytes));
			}
			return returnMessage;
		}

		public override string ToString()
		{
			string str = "";
			if (this.Messages != null)
			{
				foreach (ICMessage m in this.Messages)
				{
					// The implicit conversion yields only Data, so headers are not shown.
					byte[] msg = (byte[])m;
					if (str.Length > 0)
					{
						str += "\r\n";
					}
					str += this.MessageToString(msg);
				}
			}
			return str;
		}

		/// <summary>
		/// Returns a reply holding a deep copy of just the given message, or an empty list when it
		/// is null. Neither Clone copies Retries.
		/// </summary>
		public virtual IDataReceived Clone(ICMessage message)
		{
			DataReceived r = new DataReceived();
			this.CloneMessage(r, message);
			return r;
		}

		public virtual object Clone()
		{
			DataReceived r = new DataReceived();
			this.CloneMessages(r);
			return r;
		}

		protected void CloneMessage(DataReceived dataRec, ICMessage message)
		{
			dataRec.Messages = new List<ICMessage>();
			if (message != null)
			{
				ICMessage cloneWithNewList = (ICMessage)message.Clone();
				dataRec.Messages.Add(cloneWithNewList);
			}
		}

		protected void CloneMessages(DataReceived dataRec)
		{
			this.CloneMessages(dataRec, false);
		}

		/// <summary>
		/// With changeMessageOrder, each copy is inserted at the front, so the copies end up in
		/// reverse order. A null list stays null.
		/// </summary>
		protected void CloneMessages(DataReceived dataRec, bool changeMessageOrder)
		{
			dataRec.Messages = null;
			if (this.Messages != null)
			{
				dataRec.Messages = new List<ICMessage>();
				foreach (ICMessage m in this.Messages)
				{
					ICMessage cloneWithNewList = (ICMessage)m.Clone();
					if (changeMessageOrder)
					{
						dataRec.Messages.Insert(0, cloneWithNewList);
					}
					else
					{
						dataRec.Messages.Add(cloneWithNewList);
					}
				}
			}
		}
	}
}
