namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This interface extends the <see cref="ITypeValue"/> interface by setable state properties.
	/// </summary>
	public interface ITypeValueRow : ITypeValue {
		/// <summary>
		/// A text that is showed in other columns than the column with the counts.
		/// </summary>
		new string TypeText {
			// These new members hide the ITypeValue getters, so an implementation must return the
			// same value through both interfaces.
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Warning {
			// A count set here is what ITypeValue.Warning must return when the same row is read
			// through the base interface.
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Failure {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Ok {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Reached {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Selected {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Work {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Offline {
			set;
			get;
		}

		/// <summary>
		/// The count off all communication card in agiven state.
		/// </summary>
		new int Prepared {
			set;
			get;
		}
	}
}
