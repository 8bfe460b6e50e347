/*
 * Manages assigning SIS servers to masters. Execute connects and shows a modal assignment form.
 * After disconnecting, it copies the form's list of deleted instances into AssignmentResult and
 * returns the form's flag for loading the file. GetOnlineSisInstances collects online SIS servers
 * with their CPU data and comment. UpdateInstances sends add and remove actions to the SIS message
 * group. Helper classes carry per-server data, check a storage for SIS entries with no serial
 * number, and hand out increasing ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class SisAssignment : ISBase, ISisAssignmentDetails, ISisAssignment
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");


		public bool Execute(string fileName)
		{
			// The single-argument overload allows removals; IsSend calls the two-argument overload
			// with false.
			return Execute(fileName, true);
		}


		public int[] SisAssignmentResult()
		{
			return AssignmentResult;
		}


		/// <summary>
		/// Stays null until an Execute run gets a list from the form. A later run that never shows
		/// the form keeps the earlier array.
		/// </summary>
		public int[] AssignmentResult
		{
			get;
			private set;
		}


		public bool Execute(string fileName, bool allowRemove)
		{
			IList<int> sisListWithChanges = null;
			bool sisAssignmentResult = false;

			try
			{
				if (Connect.Connect())
				{
					XtraFormSisToMasterAssignment sisAssignmentForm = new XtraFormSisToMasterAssignment(this, allowRemove);

					sisAssignmentForm.FileName = fileName;
					sisAssignmentForm.ShowDialog();

					sisAssignmentResult = sisAssignmentForm.FileMustBeLoaded;

					sisListWithChanges = sisAssignmentForm.SisDeletedInstances;
				}
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in SisAssignment.Execute.", exception);
			}
			finally
			{
				Connect.Disconnect();

				if (sisListWithChanges != null)
				{
					// Copies the list into a new int array; for example, a list holding 3 and 7
					// gives an array holding 3 and 7. Nothing is copied when the form never ran.
					AssignmentResult = new Int32[sisListWithChanges.Count];
					for (int i = 0; i < sisListWithChanges.Count; i++)
					{
						AssignmentResult[i] = sisListWithChanges[i];
					}
				}
			}

			return sisAssignmentResult;
		}


		internal ISisAddInMsgs SisAddInMsgs
		{
			get
			{
				return (ISisAddInMsgs)MessageLayer.GetMessageGroup(typeof(ISisAddInMsgs));
			}
		}

		internal IISRestartMsgs IsRestartMsgs
		{
			get
			{
				return (IISRestartMsgs)MessageLayer.GetMessageGroup(typeof(IISRestartMsgs));
			}
		}

		ISettingsCCT ISisAssignmentDetails.SettingsCCT
		{
			get { return this.SettingsCCT; }
			set
			{
				this.SettingsCCT = value;
			}
		}


		internal Dictionary<IISNr, SisOnlineData> GetOnlineSisInstances()
		{
			try
			{
				// Keyed by server number; if a number appears twice in the online list, the first
				// entry is kept.
				Dictionary<IISNr, SisOnlineData> sisOnlineInstances = new Dictionary<IISNr, SisOnlineData>();

				IOnlineIntercomServers onlineIntercomServers = GetOnlineIntercomServers();
				// Null means no online list was available, which differs from an empty dictionary
				// meaning no SIS is online. Exceptions also lead to null.
				if (onlineIntercomServers == null)
				{
					return null;
				}

				onlineIntercomServers.ForEach(delegate(IOnlineIntercomServer onlineIS)
				{
					if (onlineIS != null && onlineIS.IsOnline)
					{
						ICPUObject cpuObject = MessageLayer.ISMessages.GetCPUObject(onlineIS.ISNr);
						// Keeps only servers whose CPU object reports the SIS type. Offline
						// servers and servers without a CPU object are skipped.
						if (cpuObject != null && cpuObject.ISType == (byte)IntercomServerTypes.Sis)
						{
							IComment isComment = MessageLayer.ISMessages.GetComment(onlineIS.ISNr);
							if(!sisOnlineInstances.ContainsKey(onlineIS.ISNr))
							{
								sisOnlineInstances.Add(onlineIS.ISNr, new SisOnlineData(onlineIS.ISNr, cpuObject, isComment));
							}
						}
					}
				});

				return sisOnlineInstances;
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in SisAssignment.GetOnlineSisInstances.", exception);
			}
			return null;
		}


		internal bool UpdateInstances(SisAssignmentDatas instancesToAdd,
									  SisAssignmentDatas instancesToRemove,
									  GetSisMasterISNrHandler getSisMasterISNrHandler,
									  IISNr instanceToSendTheData)
		{
			// Adds come before removes in the list passed on. Each entry carries the action stored
			// on its data, not the list it came from.
			List<SisInstanceData> instanceData = new List<SisInstanceData>();

			instancesToAdd.ForEach(delegate(SisAssignmentData instance)
			{
				instanceData.Add(new SisInstanceData(instance.ISNr, instance.Action));
			});

			instancesToRemove.ForEach(delegate(SisAssignmentData instance)
			{
				instanceData.Add(new SisInstanceData(instance.ISNr, instance.Action));
			});

			SisAddInMsgs.UpdateInstances(instanceData, getSisMasterISNrHandler, instanceToSendTheData);

			// Always true; any failure from the message layer propagates as an exception.
			return true;
		}
	}


	internal class SisOnlineData
	{
		public SisOnlineData(IISNr isNr, ICPUObject cpuObject, IComment comment)
		{
			ISNr		= isNr;
			CPUObject	= cpuObject;
			Comment		= comment;
		}


		public IISNr ISNr
		{
			get;
			private set;
		}


		public ICPUObject CPUObject
		{
			get;
			private set;
		}


		public IComment Comment
		{
			get;
			private set;
		}


		public String SerialNr
		{
			get
			{
				// With no CPU object, the serial number is an empty string.
				if (CPUObject == null)
				{
					return String.Empty;
				}

				return CPUObject.SerialNr;
			}
		}


		public string ISName
		{
			get
			{
				if (Comment == null || String.IsNullOrEmpty(Comment.Comment))
				{
					// For example, server 5 with no comment is named "SIS 5".
					return String.Format("SIS {0}", ISNr.Number);
				}

				return Comment.Comment;
			}
		}
	}


	internal class SisAssignmentDatas : List<SisAssignmentData>
	{
		public SisAssignmentDatas()
		{
		}
	}


	internal class SisAssignmentData
	{
		/// <summary>
		/// Without an action argument, the action defaults to ToAdd.
		/// </summary>
		public SisAssignmentData(IISNr isNr, string isName, IntercomServerTypes isType, string serialNr) : this(isNr, isName, isType, serialNr, SisInstanceAction.ToAdd)
		{

		}

		public SisAssignmentData(IISNr isNr, string isName, IntercomServerTypes isType, string serialNr, SisInstanceAction action)
		{
			ISName		= isName;
			ISNr		= isNr;
			ISType		= isType;
			SerialNr	= serialNr;
			Action		= action;
		}


		public IISNr ISNr
		{
			get;
			set;
		}


		public string ISName
		{
			get;
			set;
		}


		public IntercomServerTypes ISType
		{
			get;
			set;
		}


		public string SerialNr
		{
			get;
			set;
		}

		public SisInstanceAction Action
		{
			get;
			set;
		}

	}


	static internal class SisDataCheck
	{
		/// <summary>
		/// Treats empty, zero and non-numeric serial numbers as null. For example, "0" and "abc"
		/// count as null, while "1234" does not.
		/// </summary>
		public static bool IsSerialNrNull(String serialNr)
		{
			if (String.IsNullOrEmpty(serialNr))
			{
				return true;
			}

			Int32 result = 0;
			if (Int32.TryParse(serialNr, out result))
			{
				return result == 0;
			}

			return true;
		}

		public static bool StorageContainsFreeSisInstances(string fileName, ISettingsCCT settingsCCT)
		{
			// A missing file returns false without loading. An existing file that fails to load
			// throws a plain Exception.
			if (System.IO.File.Exists(fileName))
			{
				var cctFile = new Lanbevel.Communication.Common.Cct.CCTFile(settingsCCT.CCTVersion);
				if (!cctFile.Load(fileName))
				{
					throw new Exception();
				}

				return SisDataCheck.StorageContainsFreeSisInstances(cctFile.Storage.IntercomServers);
			}

			return false;
		}

		public static bool StorageContainsFreeSisInstances(StorageIntercomServers storageISs)
		{
			// True when at least one SIS entry has a serial number that IsSerialNrNull treats as
			// null; entries of other types are ignored.
			return storageISs.Count(storageIS =>
			{
				if (storageIS.Type == IntercomServerTypes.Sis)
				{
					return SisDataCheck.IsSerialNrNull(storageIS.SerialNr);
				}

				return false;
			}) > 0;
		}
	}

	class UniqueIdHandler
	{
		private int id;

		public UniqueIdHandler()
		{
		}

		public UniqueIdHandler(int startId)
		{
			this.id = startId;
		}

		public int NextId
		{
			get
			{
				// The post-increment returns the current id and then advances it, so a start of 10
				// yields 10, 11, 12. The parameterless constructor starts at 0.
				return id++;
			}
		}
	}
}
