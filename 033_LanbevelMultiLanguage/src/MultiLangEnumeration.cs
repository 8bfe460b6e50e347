using System;
using System.Reflection;

namespace Lanbevel.MultiLanguage
{
    /// <summary>
    /// Translates an enum value: the key comes from its MultilangKey attribute, else it is
    /// "EnumType.Value"; a missing translation shows the member name.
    /// </summary>
    public class MultiLangEnumeration<T>
    {
        private readonly Enum value;

        public MultiLangEnumeration(T value)
        {
            this.value = (Enum)(object)value;
        }

        public static string Text(Enum value)
        {
            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            var attribute = field == null ? null : (MultilangKeyAttribute)Attribute.GetCustomAttribute(field, typeof(MultilangKeyAttribute));
            string key = attribute != null ? attribute.Key : value.GetType().Name + "." + name;
            return MultiLang.TextWithDefault(key, name);
        }

        public override string ToString()
        {
            return Text(value);
        }
    }
}
