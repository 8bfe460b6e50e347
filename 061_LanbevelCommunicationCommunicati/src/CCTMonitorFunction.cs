/*
 * Wraps monitor-function results from the message layer in read-only objects for callers. Each
 * intercom-server entry becomes a CCTMonitorFunctionIS that holds its number and a snapshot of its
 * data. These entries are gathered in an indexed collection that only this assembly can fill.
 */
using System.Collections.Generic;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT {
	public class CCTMonitorFunctionData : ICCTMonitorFuncData {
		private byte chip;
		private ushort password;
		private bool valid;
		private bool isChip;

		private CCTMonitorFunctionData() {
		}

		/// <summary>
		/// Copies the values once, so later changes to data are not seen. A null data leaves chip
		/// and password at 0 and marks the entry invalid and not a chip.
		/// </summary>
		internal CCTMonitorFunctionData( IMonitorFunctionData data ) {
			if ( data != null ) {
				chip = data.Chip;
				password = data.Password;
				valid = data.IsValid();
				isChip = data.IsChip();
			} else {
				valid = false;
				isChip = false;
			}
		}

		/// <summary>
		/// Widens the stored byte, so values stay within 0 to 255.
		/// </summary>
		public ushort Chip {
			get {
				return chip;
			}
		}

		public bool IsChip {
			get {
				return isChip;
			}
		}

		public ushort Password {
			get {
				return password;
			}
		}

		public bool Valid {
			get {
				return valid;
			}
		}
	}

	public class CCTMonitorFunctionIS : ICCTMonitorFuncIS {
		private byte isNr;
		private ICCTMonitorFuncData data;

		private CCTMonitorFunctionIS() {
		}

		/// <summary>
		/// Needs a non-null argument with a non-null IsNr. Only the number byte is kept, and the
		/// data is copied through CCTMonitorFunctionData, which accepts null.
		/// </summary>
		internal CCTMonitorFunctionIS( IMonitorFunctionIS monitorFunctionIS ) {
			isNr = monitorFunctionIS.IsNr.Number;
			data = new CCTMonitorFunctionData( monitorFunctionIS.MonitorFunctionData );
		}

		public ICCTMonitorFuncData Data {
			get {
				return data;
			}
		}

		public ushort ISNr {
			get {
				return isNr;
			}
		}
	}

	public class CCTMonitorFunctionISs : ICCTMonitorFuncISs {
		private List<ICCTMonitorFuncIS> monitorFunctionISList;

		internal CCTMonitorFunctionISs() {
			monitorFunctionISList = new List<ICCTMonitorFuncIS>();
		}

		internal void Add( ICCTMonitorFuncIS item ) {
			monitorFunctionISList.Add( item );
		}

		public int Count {
			get {
				return monitorFunctionISList.Count;
			}
		}

		/// <summary>
		/// Indexes the list directly, so an index outside 0 to Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public ICCTMonitorFuncIS GetAt( int index ) {
			return monitorFunctionISList[index];
		}
	}
}
