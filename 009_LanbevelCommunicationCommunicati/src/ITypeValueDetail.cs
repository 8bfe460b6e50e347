using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This interface extends <see cref="ITypeValue"/> by an IS number and adress property.
	/// </summary>
	public interface ITypeValueDetail : ITypeValue {
		/// <summary>
		/// The IS number.
		/// </summary>
		IISNr ISNr {
			// Together with Address, tells which IS and station the counts of this row belong to.
			set;
			get;
		}

		/// <summary>
		/// The IS address.
		/// </summary>
		IAddress Address {
			set;
			get;
		}
	}
}
