using Lanbevel.Communication.Common;

namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This interface provides informations for a row that describes the state of a communication card type.
	/// </summary>
	public interface ITypeValue {
		/// <summary>
		/// The card type. This value can be 0 for an ES (server connection) or one of the Cards constants for a card types.
		/// </summary>
		byte Type {
			// Zero marks the server connection row (ES); any other value is one of the Cards
			// constants, so zero must not stand for a card.
			get;
		}

		/// <summary>
		/// The communication device type for the card type.
		/// </summary>
		DeviceTypes DeviceType {
			set;
			get;
		}

		/// <summary>
		/// The detail type which defines if the ES is a SIS or LIS (practically also an IS could be set here). For client operations
		/// use the SubStation property instead.
		/// </summary>
		byte DetailType {
			// Only tells SIS from LIS for the ES row; client operations read SubStation instead.
			set;
			get;
		}

		/// <summary>
		/// The text of the card type (like 'ES').
		/// </summary>
		string TypeText {
			get;
		}

		/// <summary>
		/// True if the station found is a sub station or false if it is a main station. This is used in the CST program for clients.
		/// </summary>
		bool SubStation {
			set;
			get;
		}

		/// <summary>
		/// Contains informations for the extendet statio type (stations with more then 16 communication cards).
		/// </summary>
		Common.Cct.ExStationType ExStationType {
			// Only matters for extended stations, which have more than 16 communication cards.
			set;
			get;
		}

		/// <summary>
		/// The count of communication cards with a warning state.
		/// </summary>
		int Warning {
			// Read-only here; code that has to change the counts goes through ITypeValueRow.
			get;
		}

		/// <summary>
		/// The count of communication cards with a failure state.
		/// </summary>
		int Failure {
			get;
		}

		/// <summary>
		/// The count of communication cards with a ok state.
		/// </summary>
		int Ok {
			get;
		}

		/// <summary>
		/// The count of communication cards with a reached state.
		/// </summary>
		int Reached {
			get;
		}

		/// <summary>
		/// The count of communication cards with a selected state.
		/// </summary>
		int Selected {
			get;
		}

		/// <summary>
		/// The count of communication cards with a work state.
		/// </summary>
		int Work {
			get;
		}

		/// <summary>
		/// The count of communication cards with a offline state.
		/// </summary>
		int Offline {
			get;
		}

		/// <summary>
		/// The count of communication cards with a prepared state.
		/// </summary>
		int Prepared {
			get;
		}

		/// <summary>
		/// A multiplier value for the state count properties.
		/// </summary>
		int Multiplier {
			// GetStateValue depends on this value, while the plain count properties do not, so
			// compare counts from one source only.
			set;
			get;
		}

		/// <summary>
		/// Gets the value of state depending on the multiplier.
		/// </summary>
		/// <param name="state">One of the TypeValueState values.</param>
		/// <returns>A value for the type state.</returns>
		int GetStateValue(TypeValueState state);
	}
}
