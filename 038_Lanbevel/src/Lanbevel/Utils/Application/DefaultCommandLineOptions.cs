/*
 * Declares the standard switches the application understands. CommandLineOptions parses an
 * instance and keys its values by these property names, so renaming a property changes the lookup
 * key its getters use.
 */
using CommandLine;
using Lanbevel.Utils;

namespace Lanbevel.Utils.Application
{
    public class DefaultCommandLineOptions : ICommandLineOptions
    {
        /// <summary>
        /// Named values for the logconfig switch; nothing in this class checks that the given
        /// string is one of them.
        /// </summary>
        public const string NoLogConfig    = "none";
        public const string DebugLogConfig = "debug";
        public const string ReleaseLogConfig = "release";

        [Option('l', "logconfig", HelpText = "Specifies which logging configuration to use")]
        public string LogConfig { get; set; }

        [Option('a', "automationtest", HelpText = "Specifies whether to run an automated test")]
        public bool AutomationTest { get; set; }

        [Option('d', "debugmode", HelpText = "Specifies whether to run in debug mode")]
        public bool DebugMode { get; set; }

        /// <summary>
        /// With Default set to true, the parsed value is true unless the argument explicitly gives
        /// false. The same holds for singleinstance below.
        /// </summary>
        [Option('p', "profileoptimization", Default = true, HelpText = "Specifies whether to use runtime profile optimization")]
        public bool ProfileOptimization { get; set; }

        [Option('i', "singleinstance", Default = true, HelpText = "Specifies whether to run as single instance application")]
        public bool SingleInstance { get; set; }

        [Option('x', "exit", HelpText = "Specifies whether to exit a running application instance")]
        public bool Exit { get; set; }

        [Option('o', "open", HelpText = "Specifies whether to open a running application instances main window")]
        public bool Open { get; set; }

        [Option('h', "help", HelpText = "Indicates whether to show a help text.")]
        public bool ShowHelp { get; set; }
    }
}
