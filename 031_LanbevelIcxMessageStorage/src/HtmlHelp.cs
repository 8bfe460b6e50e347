/*
 * Holds help fragments for a message editor and wraps them into complete HTML documents on
 * request. The fragments are keyed by the title of MsgLink elements read from XHTML files in one
 * folder. LoadHelpEntries has to run first: it fills the dictionary and takes the CSS that
 * GetHelpDocument inlines from the first file with a usable stylesheet link. An entry can name a
 * second entry through its InfoKey, and GetHelpEntry appends that entry's text. The static lock
 * covers loading and clearing; AddHelpEntry and the lookups take no lock.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using log4net;
using log4net.Util;

namespace Lanbevel.IcxMessageStorage
{
    public class HtmlHelp
    {
        #region variables
        private static readonly ILog Logger = LogManager.GetLogger(typeof(HtmlHelp));
        /// <summary>
        /// Static, so one lock serialises loading and clearing across every HtmlHelp instance, even
        /// though each instance has its own dictionary.
        /// </summary>
        private static readonly object LockEditHtmlHelpStorage = new object();
        /// <summary>
        /// Maps an entry key to its HTML fragment and to the key of an optional linked info entry.
        /// </summary>
        private readonly Dictionary<string, HelpEntry> helpEntries = new Dictionary<string, HelpEntry>();
        /// <summary>
        /// Stays empty until a stylesheet is read. While it is empty, each loaded file is checked
        /// for one; once it is set, it is never replaced, and clearing does not reset it.
        /// </summary>
        private string helpDocCss = string.Empty;
        #endregion

        #region Help for IcxMessage editor (not index)
        public void AddHelpEntry(string key, string help, string infoKey)
        {
            // The first writer wins: a duplicate key keeps the existing entry and is only logged
            // at debug level, so a later file cannot override an earlier one.
            if (!helpEntries.ContainsKey(key))
            {
                helpEntries.Add(key, new HelpEntry(help, infoKey));
            }
            else
            {
                Logger.DebugFormatExt("Cannot add HelpEntry['{0}']. This key already exists.", key);
            }
        }

        public void ClearHtmlStorage()
        {
            try
            {
                // Clearing leaves helpDocCss in place, so a reload keeps the stylesheet that was
                // read before.
                lock (LockEditHtmlHelpStorage)
                {
                    helpEntries.Clear();
                }
            }
            catch (System.Exception ex)
            {
                Logger.Fatal("Error clearing Html Help storage: " + ex.Message);
            }
        }

        public string GetHelpDocument(string key)
        {
            string help = GetHelpEntry(key);
            // Returns null, not an empty document, when the key is unknown or its help text is
            // empty.
            if (!string.IsNullOrEmpty(help))
            {
                // The header leaves a style element open, so the CSS lands inside it; the body
                // then holds the fragment.
                return HelpDocHeader + helpDocCss + HelpDocHeaderEnd + help + HelpDocFooter;
            }

            return null;
        }

        public string GetHelpEntry(string key)
        {
            if (helpEntries.ContainsKey(key))
            {
                // The linked entry's help is appended after this entry's own. Only one link is
                // followed, so the info entry's own InfoKey is ignored, and an empty InfoKey
                // simply finds nothing.
                if (helpEntries.ContainsKey(helpEntries[key].InfoKey))
                {
                    return helpEntries[key].Help + helpEntries[helpEntries[key].InfoKey].Help;
                }

                return helpEntries[key].Help;
            }

            return null;
        }

        private const string HelpDocHeader = "<?xml version='1.0' encoding='utf-8' standalone='yes' ?><html><head><style>"; // Css-Stuff to be added in html documentation style
        private const string HelpDocHeaderEnd = "</style></head><body>";
        private const string HelpDocFooter = "</body></html>";

        public void LoadHelpEntries(string helpFilePath, string helpFilter)
        {
            lock (LockEditHtmlHelpStorage)
            {
                // A missing folder is logged as a warning and leaves the existing entries
                // untouched.
                if (!Directory.Exists(helpFilePath))
                {
                    Logger.WarnFormatExt("IcxEditor Helpfile path '{0}' not found.", helpFilePath);
                    return;
                }

                var di = new DirectoryInfo(helpFilePath);
                // helpFilter is a file-name pattern for GetFiles, such as "*.html".
                var allFiles = di.GetFiles(helpFilter);

                foreach (var file in allFiles)
                {
                    var nsXHtml = (XNamespace)"http://www.w3.org/1999/xhtml";
                    var nsCntHelp = (XNamespace)"www.lanbevel.com/icxhelp";

                    XDocument document;
                    try
                    {
                        // A file that fails to load or parse is logged and skipped, so one bad
                        // file does not stop the rest.
                        document = XDocument.Load(file.FullName);
                    }
                    catch (System.Exception ex)
                    {
                        if (Logger.IsWarnEnabled)
                        {
                            Logger.Warn(string.Format("IcxEditor Helpfile path '{0}' not be loaded.", file.FullName), ex);
                        }

                        continue;
                    }

                    if (string.IsNullOrEmpty(helpDocCss))
                    {
                        // Only direct html/head/link children in the XHTML namespace are examined.
                        var cssList = document.Elements(nsXHtml + "html").Elements(nsXHtml + "head").Elements(nsXHtml + "link").Select(c => c);
                        foreach (var refCss in cssList)
                        {
                            // <link rel="stylesheet" href="Resources/style/commmonknowledgecss.css" type="text/css" />
                            if (((string)refCss.Attribute("rel") != "stylesheet") || ((string)refCss.Attribute("type") != "text/css"))
                            {
                                // Only the first link is considered: if it is not a text/css
                                // stylesheet, the loop ends and this file supplies no CSS.
                                break;
                            }

                            var cssRef = refCss.Attribute("href").Value;
                            try
                            {
                                // The href is resolved against the help folder. If the read fails,
                                // helpDocCss stays empty and the next file gets its chance.
                                helpDocCss = File.ReadAllText(Path.Combine(helpFilePath, cssRef));
                            }
                            catch (System.Exception ex)
                            {
                                if (Logger.IsWarnEnabled)
                                {
                                    Logger.Warn(string.Format("IcxEditor Help stylesheet '{0}' could not be loaded.", cssRef), ex);
                                }
                            }

                            // Stop after the first stylesheet link, whether or not reading it
                            // succeeded.
                            break;
                        }
                    }

                    // MsgLink elements must be direct children of body in the help namespace;
                    // nested ones are not found.
                    var linkList = document.Elements(nsXHtml + "html").Elements(nsXHtml + "body").Elements(nsCntHelp + "MsgLink").Select(c => c);
                    foreach (var link in linkList)
                    {
                        var key = link.Attribute("title").Value;
                        // The whole MsgLink element, markup included, is stored as the help text
                        // under its title.
                        var entry = link.ToString();

                        var refEntry = link.Elements(nsCntHelp + "MsgHelp").Select(c => c);
                        // Only the title of the first MsgHelp child becomes the InfoKey; with no
                        // MsgHelp child the key is empty.
                        var infoKey = (from msgInfo in refEntry select msgInfo.Attribute("title").Value).FirstOrDefault();
                        AddHelpEntry(key, entry, infoKey ?? string.Empty);
                    }
                }
            }
        }

        #endregion Help for IcxMessage editor (not index)

        /// <summary>
        /// Pairs a help fragment with the key of the entry whose help is appended after it.
        /// </summary>
        public class HelpEntry
        {
            public HelpEntry(string help, string infoKey)
            {
                Help = help;
                InfoKey = infoKey;
            }

            public string Help { get; set; }

            public string InfoKey { get; set; }
        }
    }
}
