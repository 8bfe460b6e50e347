namespace Lanbevel.MultiLanguage
{
    /// <summary>
    /// Bindable access to MultiLang.Text, for example Binding Path "[key]".
    /// </summary>
    public class MultiLangWrapper
    {
        public string this[string key]
        {
            get { return MultiLang.Text(key); }
        }
    }
}
