/*
 * Holds a message that becomes text only when ToString is called, so the culture current at that
 * moment decides the wording. The message is literal text, a lookup key with format arguments, or
 * an enumeration value.
 */
using System.Runtime.Serialization;

namespace Lanbevel.MultiLanguage
{
    [DataContract]
    public class LazyTranslation
    {
        public LazyTranslation(string message, bool isKey, params object[] tranlationParameters)
        {
            MultiLangKey = isKey ? message : null;
            TranslatedMessage = isKey ? null : message;
            TranslationParameters = tranlationParameters;
        }

        public LazyTranslation(System.Enum multilangEnum)
        {
            MultiLangEnum = multilangEnum;
        }

        [DataMember]
        public string MultiLangKey { get; set; }

        [DataMember]
        public object[] TranslationParameters { get; set; }

        [DataMember]
        public System.Enum MultiLangEnum { get; set; }

        [DataMember]
        public string TranslatedMessage { get; set; }

        public override string ToString()
        {
            // Literal text wins, then the key with its parameters; an instance built from an enum
            // has both null and falls through to the enum lookup.
            if (!string.IsNullOrEmpty(TranslatedMessage))
                return TranslatedMessage;
            if (!string.IsNullOrEmpty(MultiLangKey))
                return MultiLang.Text(MultiLangKey, TranslationParameters);
            return MultiLang.Text(MultiLangEnum);
        }
    }
}
