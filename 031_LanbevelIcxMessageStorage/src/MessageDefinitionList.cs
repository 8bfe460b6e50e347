/*
 * Loads and saves lists of message definitions as XML and finds the first definition whose pattern
 * matches a message written as hex text. Matching tries the definitions in list order, so when
 * several match, the first one in the list wins. With wildcards allowed, two more passes follow,
 * with bracketed text replaced first by four and then by eight zero digits. Load and Save write
 * any error to the console and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.IcxMessageStorage
{
    public class MessageDefinitionList
    {
        public static List<MessageDefinition> Load(string fileName)
        {
            try
            {
                // Deserializing runs each definition's Regex setter, so the static
                // KeepOriginalRegex at load time decides whether stored patterns are rewritten
                // again.
                var serializer = new XmlSerializer(typeof(List<MessageDefinition>));
                List<MessageDefinition> messageDefinitions;
                using (TextReader reader = new StreamReader(fileName))
                {
                    messageDefinitions = serializer.Deserialize(reader) as List<MessageDefinition>;
                }

                return messageDefinitions;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(@"EX: " + e.Message);
                // The bare throw keeps the original stack trace after the console message.
                throw;
            }
        }

        public static void Save(string fileName, List<MessageDefinition> messages)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(List<MessageDefinition>));
                // StreamWriter with a path overwrites any existing file.
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    serializer.Serialize(writer, messages);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(@"EX: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds two sample definitions in a BindingList. Assigning Regex runs the setter's
        /// rewrite and computes Dotted. The second sample uses :X4, so DecodeData parses its
        /// four-digit fields as hex numbers and reprints them with four upper-case hex digits.
        /// </summary>
        public static BindingList<MessageDefinition> CreateTestMessages()
        {
            var testMessageDefinitions = new BindingList<MessageDefinition>
                                         {
                                             new MessageDefinition
                                             {
                                                 Name = "Name1",
                                                 Version = "Pro 04.0",
                                                 Group = "Group1",
                                                 Regex =
                                                     @"^(?'target'..)(?'task'8E)(?'source'..)(?'type'31)(?'callnr_recorder'....)(?'callnr_initiator'....)(?'callnr3'....)",
                                                 DecodeString =
                                                     @"between {callnr_initiator} and {callnr3} recorded by {callnr_recorder}",
                                                 HtmlDocUrl = "8E:31"
                                             },
                                             new MessageDefinition
                                             {
                                                 Name = "start call",
                                                 Version = "Pro 05.0",
                                                 Group = "Group2",
                                                 Regex =
                                                     @"^(?'target'..)(?'task'40)(?'source'..)(?'callnr1'....)(?'callnr2'....)(?'type'80)",
                                                 DecodeString = @"start call from {callnr1:X4} to {callnr2:X4}",
                                                 HtmlDocUrl = "#40:80"
                                             }
                                         };

            return testMessageDefinitions;
        }

        /// <summary>
        /// Convenience overload that discards the parameter map.
        /// </summary>
        public static MessageDefinition GetMatchingMessage(string asciiMessage, BindingList<MessageDefinition> messages, bool allowWildcards) 
        {
            IDictionary<string, string> parameterMap;
            return GetMatchingMessage(asciiMessage, messages, allowWildcards, out parameterMap);
        }

        /// <summary>
        /// Returns the first definition whose compiled pattern matches. Its map sends every group
        /// name, including "0" for the whole match, to the captured text. When messages is null or
        /// nothing matches, both the result and the map are null.
        /// </summary>
        public static MessageDefinition GetMatchingMessage(string asciiMessage, IList<MessageDefinition> messages, bool allowWildcards, out IDictionary<string, string> parameterMap) 
        {
            if (messages == null)
            {
                parameterMap = null;
                return null;
            }

            // Only spaces are removed; case is left alone because PrecompiledRegex ignores case.
            asciiMessage = asciiMessage.Replace(" ", string.Empty);

            Match match = null;
            for (var msgNumber = 0; msgNumber < messages.Count; msgNumber++)
            {
                var message = messages[msgNumber];
                // Definitions with an empty Regex have no compiled pattern and are skipped.
                if (message.PrecompiledRegex != null)
                {
                    match = message.PrecompiledRegex.Match(asciiMessage);
                    if (match.Success)
                    {
                        var map = new Dictionary<string, string>();
                        // Groups that took no part in the match map to an empty string.
                        message.PrecompiledRegex.GetGroupNames().ForEach(groupName =>
                        {
                            map.Add(groupName, match.Groups[groupName].Value);
                        });

                        parameterMap = map;
                        return message;
                    }
                }
            }

            // if not found yet, use wildcard and look again
            if (allowWildcards)
            {
                // The greedy \[.*\] spans from the first [ to the last ], so "01[a]02[b]" becomes
                // "010000" and several bracketed parts collapse into one zero run.
                string asciiMessageWith0000Mask = Regex.Replace(asciiMessage, @"\[.*\]", "0000");
                for (var msgNumber = 0; msgNumber < messages.Count; msgNumber++)
                {
                    var message = messages[msgNumber];
                    if (message.PrecompiledRegex != null)
                    {
                        match = message.PrecompiledRegex.Match(asciiMessageWith0000Mask);
                        if (match.Success)
                        {
                            var map = new Dictionary<string, string>();
                            message.PrecompiledRegex.GetGroupNames().ForEach(groupName =>
                            {
                                map.Add(groupName, match.Groups[groupName].Value);
                            });

                            parameterMap = map;
                            return message;
                        }
                    }
                }
                
                // The eight-zero pass serves fields eight digits wide and runs only when no
                // definition matched with four zeros.
                string asciiMessageWith00000000Mask = Regex.Replace(asciiMessage, @"\[.*\]", "00000000");
                for (var msgNumber = 0; msgNumber < messages.Count; msgNumber++)
                {
                    var message = messages[msgNumber];
                    if (message.PrecompiledRegex != null)
                    {
                        match = message.PrecompiledRegex.Match(asciiMessageWith00000000Mask);
                        if (match.Success)
                        {
                            var map = new Dictionary<string, string>();
                            message.PrecompiledRegex.GetGroupNames().ForEach(groupName =>
                            {
                                map.Add(groupName, match.Groups[groupName].Value);
                            });

                            parameterMap = map;
                            return message;
                        }
                    }
                }
            }

            // Also reached when allowWildcards is false and the exact pass found nothing.
            parameterMap = null;
            return null;
        }
    }
}
