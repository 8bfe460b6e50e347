namespace Lanbevel.Communication.PreAudioClient
{
    using System;
    using Lanbevel.Communication.MessageLayer;

    /// <summary>
    /// Schnittstelle zu einer allgemeinen Datenzeile für die Software-Übertragung
    /// </summary>
    public interface IDataRow : IComparable<IDataRow>
    {
	    /// <summary>
	    /// Implementations must also supply CompareTo for IComparable&lt;IDataRow&gt;. Byte members
	    /// such as ISNr, State and Revision only hold values from 0 to 255.
	    /// </summary>
	    byte ISNr { 
		    get; 
		    set;
	    }
	    string Name {
		    get; 
		    set;
	    }
	    string Version {
		    get; 
		    set;
	    }
	    string VersionNew {
		    get;
		    set;
	    }
	    string VersionNewTemp { 
		    get;
		    set;
	    }
	    byte State { 
		    get; 
		    set;
	    }
	    string StateText {
		    get;
		    set;
	    }
	    int Progress { 
		    get; 
		    set;
	    }
	    bool SubProcessor { 
		    get; 
		    set;
	    }
	    byte Revision { 
		    get; 
		    set;
	    }

	    /// <summary>
	    /// Erstellt ein zu einer Zeile passendes Download-Paket
	    /// </summary>
	    /// <returns>Download-Paket</returns>
	    FirmwareDLData CreateDownloadData();
    }
}
