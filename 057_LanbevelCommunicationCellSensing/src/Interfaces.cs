using System;

using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common;


namespace Lanbevel.Communication.CellSensing
{
	/// <summary>
	/// Translates raw state and tristate values into display text.
	/// </summary>
	public interface ITextTranslation
	{
		string StateText(State state);
		string TristateText(Tristate tristate);
	}


	/// <summary>
	/// Comparable so rows can be sorted, for example by ISNr.
	/// </summary>
	public interface IDataRow : IComparable<IDataRow>
	{
		//	Aktuelle ISNr und Bezeichnung (u.U. aus ID-Liste)
		byte ISNr { get; set; }
		string Name { get; set; }
		
		//	ProtokollVersion (wird aus der ID-Paket ISNr-Bezeichnung ausgewertet)
		string Version { get; set; }

		//	neuer, semantisch geänderter Zustand (Übertrag vom Kommunikationsmodul)
		byte State { get; set; }
		string StateText { get; set; }
	}//interface IDataRow


	/// <summary>
	/// Device rows are comparable both as base rows and among themselves.
	/// </summary>
	public interface IDeviceDataRow : IDataRow, IComparable<IDeviceDataRow>
	{
		byte Type { get; set; }
		string TypeText { get; set; }

		//	Parameter aus dem Refresh-Paket
		byte Address { get; set; }
		/// <summary>
		/// Raw online value; OnlineText holds its displayed translation.
		/// </summary>
		byte Online { get; set; }
		string OnlineText { get; set; }
		byte DriverClass { get; set; }
		byte ExStationType { get; set; }
		string VersionEF { get; set; }
		bool Calibration { get; set; }
	}//interface IDeviceDataRow
}//namespace
