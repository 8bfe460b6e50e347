/*
 * Implements that lookup by passing the identifier directly to MultiLang.Text and returning its
 * result unchanged.
 */
namespace Lanbevel.Communication.LegacyTranslation
{
	public class LegacyTranslation: ILegacyTranslation
	{
		public string GetLangItem(string langID)
		{
			return Lanbevel.MultiLanguage.MultiLang.Text(langID);
		}
	}
}
