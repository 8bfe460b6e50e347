/*
 * Keeps intercom servers in a list where each server number is meant to appear once. Add rejects a
 * null entry or a missing or zero number and logs an error. It skips an entry that compares equal
 * to one already held, and it merges an entry with a known number into the existing one instead of
 * appending it. Because Add is declared with new, calls made through a List<StorageIntercomServer>
 * reference go to List.Add and bypass these checks.
 */
using System;
using System.Collections.Generic;
using log4net;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.Common
{
	public class StorageIntercomServers : List<StorageIntercomServer>
	{
		#region Public methods

		public StorageIntercomServer GetIntercomServer(IISNr isNr)
		{
			foreach (StorageIntercomServer intercomServer in this)
			{
				if (isNr.CompareTo(intercomServer.Number) == 0)
					return intercomServer;
			}
			return null;
		}

		public new void Add(StorageIntercomServer intercomServer)
		{
			if (intercomServer == null)
			{
				Logger.Error("intercomServer is null in StorageIntercomServers.Add.");
				return;
			}
			if (intercomServer.Number == null || intercomServer.Number.Number == 0)
			{
				Logger.Error("intercomServer.Number is null or intercomServer.Number.Number is 0 in StorageIntercomServers.Add.");
				return;
			}
			foreach (StorageIntercomServer data in this)
			{
				if (data.CompareTo(intercomServer) == 0)
					return; // Data with that index is already added -> identical data -> exit function
				// The merge copies Type, Block, Comment, Password, Version, Data and SerialNr as
				// references. SISVersion, CentralFlags and LicenseData of the existing entry stay
				// unchanged.
				if (data.Number.CompareTo(intercomServer.Number) == 0)
				{
					// Data with same isNr found -> fill with known data
					data.Type = intercomServer.Type;
					data.Block = intercomServer.Block;
					data.Comment = intercomServer.Comment;
					data.Password = intercomServer.Password;
					data.Version = intercomServer.Version;
					data.Data = intercomServer.Data;
					data.SerialNr = intercomServer.SerialNr;
					return; // exit function
				}
			}
			base.Add(intercomServer);
		}

		#endregion

		#region Properties

		public StorageIntercomServer CurrentIntercomServer
		{
			get { return this.currentIntercomServer; }
			set { this.currentIntercomServer = value; }
		}

		private StorageIntercomServer currentIntercomServer;

		#endregion

		private static readonly ILog Logger = LogManager.GetLogger("Communication");
	}
}
