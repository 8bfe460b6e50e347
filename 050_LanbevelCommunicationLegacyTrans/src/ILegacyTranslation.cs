/*
 * Declares the contract for fetching a text item by its language identifier.
 */
namespace Lanbevel.Communication.LegacyTranslation
{
	public interface ILegacyTranslation
	{
		string GetLangItem(string langID);
	}
}
