/*
 * Declares the states of a device action dialog, each with a German caption attached through
 * DescriptionAttribute, and the export file types.
 */
using System.ComponentModel;


namespace Lanbevel.Communication.CellSensing
{
	//	Geräte-Aktions-Zustand (Dialog-Zustand)
	enum DialogStates
	{
		[Description("normal")]
		Normal,
		[Description("Lese Liste...")]
		GetData,
		[Description("Frage Abstimmung ab...")]
		QueryingStatus,
		[Description("Resync-Befehl...")]
		SendingMode,
	}//enum DialogStates


	//	Export-Datei-Typen
	enum Exports
	{
		/// <summary>
		/// With no explicit values, the members number from 0 (Html) to 3 (Txt).
		/// </summary>
		Html,
		Xml,
		Xls,
		Txt
	}//enum Exports
}//namespace
