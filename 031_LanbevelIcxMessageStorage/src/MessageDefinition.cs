/*
 * Describes one message type through two parts. A regular expression recognises a message written
 * as hex text and names its fields. A decode string with {name} or {name:format} placeholders is
 * filled from those fields by DecodeData. Setting Regex rewrites the pattern: it names unnamed
 * groups fixN, widens some groups to also accept bracketed text, and derives Dotted and DotCount.
 * PrecompiledRegex compiles the stored pattern on first use. The static KeepOriginalRegex and
 * ReplaceUnnamedByFixCount are shared by every instance and steer the rewrite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.IcxMessageStorage
{
    public class MessageDefinition
    {
        /// <summary>
        /// Running counter for the fixN names. The Regex setter resets it before each rewrite, so
        /// numbering starts at fix1 for every pattern.
        /// </summary>
        public static int ReplaceUnnamedByFixCount { get; set; }
        /// <summary>
        /// When true, the Regex setter stores the pattern as given and skips renaming and widening.
        /// XmlSerializer also goes through that setter, so the value at load time applies to loaded
        /// definitions.
        /// </summary>
        public static bool KeepOriginalRegex { get; set; }

        public LevelType Level { get; set; }
        public string Id { get; set; }
        public int MessageId { get; set; }

        public string NormalizedRegex { get; set; }

        public string Direction { get; set; }

        public string Name { get; set; }
        public string Version { get; set; }
        public string Group { get; set; }
        
        public string MaskPreset { get; set; } = "0000";

        public string Regex
        {
            get
            {
                return RegexD;
            }

            set
            {
                RegexD = value;
                if (!KeepOriginalRegex)
                {
                    // A run of hex digits between a closing and an opening parenthesis is wrapped
                    // in its own group, e.g. ")8E(" becomes ")(8E)(", so the next step can name
                    // it.
                    RegexD = System.Text.RegularExpressions.Regex.Replace(RegexD, @"\)([0-9A-F]+)\(", @")($1)(");
                    ReplaceUnnamedByFixCount = 0; // Reset due to Encoding for the following Regex.Replace-Function!!
                    // Each group whose content does not start with ? becomes a named group, e.g.
                    // "(..)" becomes "(?'fix1'..)". The lazy .*? stops at the first closing
                    // parenthesis.
                    RegexD = System.Text.RegularExpressions.Regex.Replace(RegexD, @"\(([^?].*?)\)", ReplaceUnnamedByFix);
                    // The § characters are removed only after renaming, so a group starting with §
                    // gets a fix name even if a ? follows it.
                    RegexD = RegexD.Replace("§", string.Empty);
                }
                // Built from the renamed pattern before widening. Each "(?'name'" opener becomes a
                // space and anchors and parentheses are stripped, e.g. "^(?'a'..)(?'b'8E)" gives
                // ".. 8E".
                Dotted = regexGetParams.Replace(RegexD, @" ").Replace('^', ' ').Replace('$', ' ').Replace(@") ", @" ").TrimEnd(' ', ')').TrimStart(' ').Replace("(", string.Empty).Replace(@")", @" ");
                if (!KeepOriginalRegex)
                {
                    // better matching when bin/hex-Parameters can also hold variable strings instead
                    RegexD = RegexD.Replace("'........)", @"'........|\[.*\])");
                    // Only groups whose whole content is exactly eight dots, four dots or .* are
                    // widened, e.g. "(?'x'....)" becomes "(?'x'....|\[.*\])".
                    RegexD = RegexD.Replace("'....)", @"'....|\[.*\])");
                    RegexD = RegexD.Replace("'.*)", @"'.*|.*\[.*\].*)");
                }
            }
        }

        /// <summary>
        /// Matches a named-group opener "(?'name'" up to the quote after the name; used only to
        /// blank out group names when Dotted is built.
        /// </summary>
        private readonly Regex regexGetParams = new Regex(@"\(\?\'(.+?)\'");

        /// <summary>
        /// Compiles Regex case-insensitively on first read and caches it; an empty Regex gives null
        /// and is retried on each read. Setting Regex later does not clear the cache, so a changed
        /// pattern needs PrecompiledRegex set to null.
        /// </summary>
        [XmlIgnore]
        public Regex PrecompiledRegex
        {
            // Work around to precompile on demand as Thread-Save as possible and also de-/serialize regular
            get { return precompiledRegex ?? (precompiledRegex = !string.IsNullOrEmpty(Regex) ? new Regex(Regex, RegexOptions.Compiled | RegexOptions.IgnoreCase) : null); }
            set { precompiledRegex = value; }
        }

        private Regex precompiledRegex = null;

        private string dotted = string.Empty;

        [XmlIgnore]
        public string Dotted
        {
            get { return dotted; }
            set
            {
                dotted = value;
                // DotCount is recomputed on every set, so the two never drift apart.
                DotCount = CalcDotCount(dotted);
            }
        }

        [XmlIgnore]
        public int DotCount { get; set; }

        public string DecodeString { get; set; }

        public string Help { get; set; }
        public string HtmlDocUrl { get; set; }

        /// <summary> The Decode-string with its named parameters in '{}' replaced by their order index </summary>
        [XmlIgnore]
        public string FallbackTranslation
        {
            get
            {
                // A null DecodeString gives an empty string rather than null.
                if (DecodeString != null)
                {
                    var translation = DecodeString;
                    // Placeholders are rewritten in Order, keeping surrounding quotes but dropping
                    // the format, e.g. "from {a:X4} to '{b}'" gives "from {0} to '{1}'";
                    // DecodeData, by contrast, keeps formats.
                    FallbackParameters.OrderBy(x => x.Order).ForEach(x => { translation = System.Text.RegularExpressions.Regex.Replace(translation, @"(?<open>\'{0,1})\{" + x.Name + @"(:[^:\'}]+){0,1}(?<close>\'{0,1})\}", @"${open}{" + x.Order + @"}${close}"); }).ToList();
                    return translation;
                }
                return string.Empty;
            }
        }

        public List<Parameter> Parameters { get; set; }

        [XmlIgnore]
        public List<Parameter> FallbackParameters
        {
            get
            {
                IList<Parameter> result = new List<Parameter>();
                if (DecodeString != null)
                {
                    // Each {name} or {name:format} placeholder, with optional single quotes around
                    // it, yields one Parameter in textual order starting at 0, e.g. "{a:X4} '{b}'"
                    // gives a (0, "{a:X4}") and b (1, "'{b}'"). A repeated name yields a repeated
                    // entry.
                    Match match = System.Text.RegularExpressions.Regex.Match(DecodeString, @"(?<placeholder>\'{0,1}\{(?<name>[^:\'}]+)(:[^:}]+){0,1}}\'{0,1})");
                    var order = 0;
                    while (match != null && match.Success)
                    {
                        var grpOperand = match.Groups["name"];
                        var placeholder = match.Groups["placeholder"].Captures.OfType<Capture>().FirstOrDefault();
                        var operand = grpOperand.Captures.OfType<Capture>().FirstOrDefault();
                        
                        result.Add(new Parameter { Name = operand.Value, PlaceHolder = placeholder.Value, Order = order++ });
                        match = match.NextMatch();
                    }
                }

                // A fresh list is built on every read, so changes made to it are not kept.
                return result.ToList();
            }
        }

        public List<Translation> DecodeStringTranslations { get; set; }

        public string DecodeMultilanguageKey { get; set; }

        /// <summary>
        /// Counts the regex characters that consume input: each '.' plus starWeight per '*'. With
        /// the defaults, "..8E.*" gives 3 + 1 = 4. With countExcapedDots false, \. pairs are
        /// removed first and count as nothing.
        /// </summary>
        public static int CalcDotCount(string regex, int starWeight = 1, bool countExcapedDots = true)
        {
            if (!countExcapedDots)
            {
                regex = regex.Replace(@"\.", string.Empty);
            }

            int starCount = regex.Length - regex.Replace("*", string.Empty).Length;

            return regex.Length - regex.Replace(".", string.Empty).Length + (starWeight * starCount);
        }

        /// <summary>
        /// Match evaluator for the Regex setter. It wraps the inner text of "(...)" as the next
        /// fixN named group; anything not in parentheses comes back unchanged. The numbering
        /// continues from the static counter, so it depends on the reset done before each Replace.
        /// </summary>
        public static string ReplaceUnnamedByFix(Match m)
        {
            if (m.Value.StartsWith("(") && m.Value.EndsWith(")"))
            {
                ReplaceUnnamedByFixCount++;
                var unnamed = m.Value.Substring(1, m.Value.Length - 2);
                return @"(?'fix" + ReplaceUnnamedByFixCount + @"'" + unnamed + @")";
            }

            return m.Value;
        }

        /// <summary>
        /// Matches the message against icx's pattern and fills DecodeString with the named groups
        /// in placeholder order. The result is null when there is no definition, no match or no
        /// DecodeString. When formatting fails the result is "(?) " plus the raw decode string; for
        /// other exceptions it is "#EX#" plus the exception message. A null message throws before
        /// the try.
        /// </summary>
        public static string DecodeData(string message, out string messageFormatted, MessageDefinition icx, bool includesChecksum)
        {
            messageFormatted = message;
            message = message.Replace(" ", string.Empty).ToUpper();
            var msgInlineFormatted = new StringBuilder(message);
            string decodedString = null;

            try
            {
                if (icx != null)
                {
                    Match match;
                    if (includesChecksum)
                    {
                        // With a checksum, the last two hex digits (one byte) are cut off before
                        // matching. A message shorter than two characters throws here and ends in
                        // the "#EX#" result.
                        match = icx.PrecompiledRegex.Match(message.Substring(0, message.Length - 2));
                    }
                    else
                    {
                        match = icx.PrecompiledRegex.Match(message);
                    }

                    if (match.Success)
                    {
                        // group[0] = match of whole message, no parameter
                        var parsedParameters = new ArrayList();
                        var decodeFormat = icx.DecodeString;
                        var s = icx.DecodeString;
                        try
                        {
                            if (decodeFormat != null)
                            {
                                // Step1: replace "{name}" by "{0}" etc.
                                int i = 0, u = 0;
                                // Walks each {...} from left to right. u replaces the name, so the
                                // nth placeholder becomes {n} and its value is added to
                                // parsedParameters at index n. A repeated name keeps its first
                                // index in s but still uses up an extra slot.
                                while (i >= 0)
                                {
                                    i = decodeFormat.IndexOf(@"{", i);
                                    var j = -1;
                                    if (i >= 0)
                                    {
                                        j = decodeFormat.IndexOf(@"}", i + 1);
                                        if (j >= 0)
                                        {
                                            // Text after the first colon is the format, e.g.
                                            // "callnr1:X4" gives name callnr1 and format X4.
                                            var parts = decodeFormat.Substring(i + 1, j - i - 1).Split(':');
                                            var name = parts[0];
                                            var format = string.Empty;
                                            s = s.Replace(@"{" + name + @"}", @"{" + u + @"}").Replace(@"{" + name + @":", @"{" + u + @":");
                                            ++u;
                                            if (parts.Length > 1)
                                            {
                                                format = parts[1];
                                            }

                                            // A name with no matching group yields an empty
                                            // string, which then fails the hex parse below and is
                                            // passed as text.
                                            var parsedGroup = match.Groups[name].Value;
                                            long parsedParameter;

                                            // try convert hex to decimal
                                            if (parsedGroup.Length <= 8 && format != string.Empty && long.TryParse(parsedGroup, NumberStyles.HexNumber, null, out parsedParameter))
                                            {
                                                // Only formatted fields of up to eight hex digits
                                                // become numbers. So {callnr1:X4} with "00FF" passes
                                                // 255 and prints "00FF", while a plain {callnr1}
                                                // passes its text unchanged.
                                                parsedParameters.Add(parsedParameter);
                                            }
                                            else
                                            {
                                                parsedParameters.Add(parsedGroup);
                                            }
                                        }
                                    }

                                    // j is -1 when no closing brace follows, which ends the loop;
                                    // otherwise the search resumes from the closing brace.
                                    i = j;
                                }

                                // Step2: populate format having "{0}" etc. with group content
                                decodedString = string.Format(s, parsedParameters.ToArray());

                                // make decoded string just to parameters
                                messageFormatted = string.Join(" ", match.Groups.OfType<Group>().Skip(1).SelectMany(g => g.Captures.OfType<Capture>().Select(c => c.Value)))
                                    .TrimEnd();
                                // messageFormatted now holds every capture of every group except
                                // group 0, fixN groups included, joined by spaces.
                                return decodedString;
                            }
                        }
                        catch
                        {
                            // Any failure while formatting, such as a placeholder index with no
                            // value, marks the raw decode string with "(?) ". messageFormatted
                            // keeps the original input in this case.
                            decodedString = @"(?) " + icx.DecodeString;
                            return decodedString;
                        }
                    }
                }

                // Reached when there is no definition, no match or no DecodeString. The formatted
                // output is then the spaceless upper-case message, and the result stays null.
                messageFormatted = msgInlineFormatted.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions outside formatting, such as a null PrecompiledRegex or a checksummed
                // message that is too short, leave messageFormatted as the original input.
                decodedString = "#EX#" + ex.Message;
                return decodedString;
            }

            return decodedString;
        }

        /// <summary>
        /// The D-suffixed properties carry XmlIgnore and read and write the same values as their
        /// serialized counterparts, so both names stay in step.
        /// </summary>
        [XmlIgnore]
        public LevelType LevelD
        {
            get { return Level; }
            set { Level = value; }
        }

        [XmlIgnore]
        public string DirectionD
        {
            get { return Direction; }
            set { Direction = value; }
        }

        [XmlIgnore]
        public string NameD
        {
            get { return Name; }
            set { Name = value; }
        }

        [XmlIgnore]
        public string VersionD
        {
            get { return Version; }
            set { Version = value; }
        }

        [XmlIgnore]
        public string GroupD
        {
            get { return Group; }
            set { Group = value; }
        }

        /// <summary>
        /// Backing store for Regex. Writing it directly skips the rewrite and leaves Dotted,
        /// DotCount and the cached compiled pattern unchanged.
        /// </summary>
        [XmlIgnore]
        public string RegexD { get; set; }

        [XmlIgnore]
        public string HtmlDocUrlD
        {
            get { return HtmlDocUrl; }
            set { HtmlDocUrl = value; }
        }

        [XmlIgnore]
        public string DecodeStringD
        {
            get { return DecodeString; }
            set { DecodeString = value; }
        }

        [XmlIgnore]
        public string MaskPresetD
        {
            get { return MaskPreset; }
            set { MaskPreset = value; }
        }

        [XmlIgnore]
        public string HelpD
        {
            get { return Help; }
            set { Help = value; }
        }
    }
}
