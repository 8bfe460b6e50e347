/*
 * Extends IDataRow with the device-side fields of a software-transfer row, such as type, address,
 * online state and various flags. It adds ordering against other device rows through
 * IComparable<IDeviceDataRow>, so implementers compare against both row interfaces.
 */
using System;

namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// Schnittstelle zu einer allgemeinen Datenzeile für die Software-Übertragung an ein Geräte
    /// </summary>
    public interface IDeviceDataRow : IDataRow, IComparable<IDeviceDataRow>
    {
	    byte Type { 
		    get; 
		    set;
	    }
	    string TypeText { 
		    get; 
		    set;
	    }
	    byte Address { 
		    get; 
		    set;
	    }
	    bool Downloadable { 
		    get; 
		    set;
	    }
	    byte Online { 
		    get; 
		    set;
	    }
	    string OnlineText { 
		    get; 
		    set;
	    }
	    bool SubDevice { 
		    get; 
		    set;
	    }
	    byte CardISGeneration { 
		    get; 
		    set;
	    }
	    byte ExStationType { 
		    get; 
		    set;
	    }
	    bool ExtendedClient { 
		    get; 
		    set;
	    }
	    byte ExtendedAddress { 
		    get; 
		    set;
	    }
	    byte DriverClass { 
		    get; 
		    set;
	    }

	    /// <summary>
	    /// Read-only, unlike the other members here, so callers cannot set it.
	    /// </summary>
	    bool IsCard { 
		    get;
	    }
    }
}
