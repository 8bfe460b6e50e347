/*
 * Static helpers for formatting byte arrays as hex, filling text templates from a Station's
 * addresses, port and a shared counter, deep-copying objects by binary serialization, and reading
 * a description attribute from enum members. ReplaceAllPlaceholders drives ReplacePlaceholder once
 * per token. The {n token reads the static counter fields, which SetPlaceholderValues configures.
 * Every caller shares those fields, so each autoIncrement call advances the number that the next
 * caller gets.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace Lanbevel.Communication.IPCommunication
{
    public static class Misc
    {
        #region Public Methods and Operators

        /// <summary>
        /// A null array gives the literal "{null}". Otherwise the converter's output is returned
        /// with leading and trailing whitespace trimmed.
        /// </summary>
        public static string ByteArrayToHexString(byte[] b)
        {
            if (b == null)
            {
                return "{null}";
            }
            return Utils.Functions.Conversions.BytesToHexString(b).Trim();
        }

        /// <summary>
        /// The placeholder is passed without its closing brace, such as "{ip1". "A{ip1}B" with 5
        /// and format "000" becomes "A005B". "{ip1:00}" takes the format "00" from the text instead
        /// of defaultFormat. A null format inserts replaceObject.ToString(). Any exception, such as
        /// a null text or a placeholder at the very end with nothing after it, returns text with
        /// the replacements made so far.
        /// </summary>
        public static string ReplacePlaceholder(string text, string placeholder, object replaceObject, string defaultFormat)
        {
            try
            {
                if (text.IndexOf(placeholder) < 0)
                {
                    return text;
                }

                // Every occurrence is replaced. Searching restarts one character past the start of
                // the last insertion.
                var pos = 0;
                while ((pos = text.IndexOf(placeholder, pos)) >= 0)
                {
                    var from = pos;
                    // Without a format, "to" points at the character right after the placeholder,
                    // normally its '}', and the inclusive Remove below deletes that character too.
                    var to = pos + placeholder.Length;

                    var format = defaultFormat;

                    if (text.Length >= pos + placeholder.Length && text.Substring(pos + placeholder.Length, 1) == ":")
                    {
                        var formatstart = pos + placeholder.Length + 1;
                        // The search for '}' starts one past formatstart. If no '}' follows, the
                        // default format stays and only the placeholder plus ':' are removed.
                        var formatend = text.IndexOf('}', formatstart + 1);
                        if (formatend > formatstart)
                        {
                            format = text.Substring(formatstart, formatend - formatstart);
                            to = formatend;
                        }
                    }
                    text = text.Remove(from, to - from + 1);
                    if (format != null)
                    {
                        text = text.Insert(from, string.Format("{0:" + format + "}", replaceObject));
                    }
                    else
                    {
                        text = text.Insert(from, replaceObject.ToString());
                    }
                    pos++;
                }
                return text;
            }
            catch
            {
                return text;
            }
        }

        #endregion

        /// <summary>
        /// Together these fields give the {n value as start + increment * count. With start 100,
        /// increment 2 and count 3 that value is 106.
        /// </summary>
        private static int placeholderStart = 0;

        private static int placeholderIncrement = 1;
        private static int placeholderCount = 0;

        /// <summary>
        /// A negative count keeps the current counter, so start and increment can change without
        /// resetting the sequence.
        /// </summary>
        public static void SetPlaceholderValues(int start, int increment, int count)
        {
            placeholderStart = start;
            placeholderIncrement = increment;
            if (count >= 0)
            {
                placeholderCount = count;
            }
        }

        /// <summary>
        /// IP, subnet, router and central octets are zero-padded to three digits, so 5 becomes
        /// "005". MAC bytes become two uppercase hex digits, so 12 becomes "0C". Port and {n use an
        /// empty default format.
        /// </summary>
        public static string ReplaceAllPlaceholders(Station ipStation, string text, bool autoIncrement)
        {
            // IP address
            text = ReplacePlaceholder(text, "{ip1", Station.StringToIP(ipStation.IPAddress)[0], "000");
            text = ReplacePlaceholder(text, "{ip2", Station.StringToIP(ipStation.IPAddress)[1], "000");
            text = ReplacePlaceholder(text, "{ip3", Station.StringToIP(ipStation.IPAddress)[2], "000");
            text = ReplacePlaceholder(text, "{ip4", Station.StringToIP(ipStation.IPAddress)[3], "000");

            // Subnetmask
            text = ReplacePlaceholder(text, "{sn1", Station.StringToIP(ipStation.SubnetMask)[0], "000");
            text = ReplacePlaceholder(text, "{sn2", Station.StringToIP(ipStation.SubnetMask)[1], "000");
            text = ReplacePlaceholder(text, "{sn3", Station.StringToIP(ipStation.SubnetMask)[2], "000");
            text = ReplacePlaceholder(text, "{sn4", Station.StringToIP(ipStation.SubnetMask)[3], "000");

            // Router IP
            text = ReplacePlaceholder(text, "{rt1", Station.StringToIP(ipStation.RouterIP)[0], "000");
            text = ReplacePlaceholder(text, "{rt2", Station.StringToIP(ipStation.RouterIP)[1], "000");
            text = ReplacePlaceholder(text, "{rt3", Station.StringToIP(ipStation.RouterIP)[2], "000");
            text = ReplacePlaceholder(text, "{rt4", Station.StringToIP(ipStation.RouterIP)[3], "000");

            // Central IP
            text = ReplacePlaceholder(text, "{ce1", Station.StringToIP(ipStation.CentralIP)[0], "000");
            text = ReplacePlaceholder(text, "{ce2", Station.StringToIP(ipStation.CentralIP)[1], "000");
            text = ReplacePlaceholder(text, "{ce3", Station.StringToIP(ipStation.CentralIP)[2], "000");
            text = ReplacePlaceholder(text, "{ce4", Station.StringToIP(ipStation.CentralIP)[3], "000");

            // MAC
            text = ReplacePlaceholder(text, "{mac1", Station.StringToMac(ipStation.MacAddress)[0], "X2");
            text = ReplacePlaceholder(text, "{mac2", Station.StringToMac(ipStation.MacAddress)[1], "X2");
            text = ReplacePlaceholder(text, "{mac3", Station.StringToMac(ipStation.MacAddress)[2], "X2");
            text = ReplacePlaceholder(text, "{mac4", Station.StringToMac(ipStation.MacAddress)[3], "X2");
            text = ReplacePlaceholder(text, "{mac5", Station.StringToMac(ipStation.MacAddress)[4], "X2");
            text = ReplacePlaceholder(text, "{mac6", Station.StringToMac(ipStation.MacAddress)[5], "X2");

            // Port
            text = ReplacePlaceholder(text, "{port", ipStation.FirstPort, string.Empty);

            // AutoIncrement
            text = ReplacePlaceholder(text, "{n", placeholderStart + placeholderIncrement * placeholderCount, string.Empty);
            // {n is replaced before the counter advances, so the first call yields the start
            // value.
            if (autoIncrement)
            {
                placeholderCount++;
            }

            return text;
        }

        /// <summary>
        /// The object graph must be serializable by BinaryFormatter, or Serialize throws. The
        /// stream is rewound to position 0 so that Deserialize reads from the beginning.
        /// </summary>
        public static object DeepCopy(object o)
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, o);
            stream.Flush();
            stream.Position = 0;
            return formatter.Deserialize(stream);
        }

        /// <summary>
        /// Attach this attribute to an enum member to give GetEnumDescription the text to return.
        /// </summary>
        public class EnumDescription : Attribute
        {
            public EnumDescription(string text)
            {
                Text = text;
            }

            public string Text { get; set; }
        }

        public static string GetEnumDescription(Enum en)
        {
            // Looks the member up by its ToString name. An undefined value or a combination of
            // flags finds no member, so it falls back to ToString.
            var memInfo = en.GetType().GetMember(en.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(EnumDescription), false);

                // Only the first EnumDescription is used, and inherited attributes are not
                // searched.
                if (attrs != null && attrs.Length > 0)
                    return ((EnumDescription)attrs[0]).Text;
            }

            return en.ToString();
        }
    }
}
