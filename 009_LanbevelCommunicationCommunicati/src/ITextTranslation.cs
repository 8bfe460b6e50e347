using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This interface provides functions to get text for different datatypes.
	/// </summary>
	public interface ITextTranslation {
		/// <summary>
		/// A text for a license id
		/// </summary>
		/// <param name="licID">license id</param>
		/// <returns>license id text</returns>
		string LicenseIDText(LicenseIDs licID);

		/// <summary>
		/// A text for a license runtime
		/// </summary>
		/// <param name="licRuntime">license runtime</param>
		/// <returns>license runtime text</returns>
		string RuntimeText(LicenseRuntimes licRuntime);

		/// <summary>
		/// A text for a product id
		/// </summary>
		/// <param name="productID">product id</param>
		/// <returns>product id text</returns>
		string ProductText(short productID);

		/// <summary>
		/// A text for an license active state.
		/// </summary>
		/// <param name="activeState">license active state</param>
		/// <returns>license active state text</returns>
		string ActiveStateText(ActiveStates activeState);

		/// <summary>
		/// Translates the given key by the own implementation of translation keys.
		/// </summary>
		/// <param name="langKey">The key for a specified language.</param>
		/// <returns>The text of the language.</returns>
		string TranslateKey(string langKey);

		/// <summary>
		/// Converts a byte containing the IS type to the specified type.
		/// </summary>
		/// <param name="isNr">The IS number.</param>
		/// <returns>The type of the IS.</returns>
		IntercomServerTypes IntercomServerType(byte isNr);
	}
}
