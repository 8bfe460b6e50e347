/*
 * Parses the process arguments into every supplied options set, then flattens their property
 * values into one name-keyed table that the typed getters read back. The constructor parses once;
 * afterwards the dictionaries and the HelpText are only read. Each property getter calls
 * TryGetOption with a lambda on DefaultCommandLineOptions, whose property name becomes the lookup
 * key, and supplies its own fallback when the option is absent. Parse failures and name clashes
 * set HasErrors and leave the details in the help text returned by GetUsage.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using CommandLine;
using CommandLine.Text;
using Lanbevel.Utils;
namespace Lanbevel.Utils.Application
{
    public class CommandLineOptions
    {
        #region Fields

        /// <summary>
        /// Maps an option property name to the type that declared it, so the same name coming from
        /// two unrelated option sets can be detected.
        /// </summary>
        private readonly Dictionary<string, Type> optionDeclaringTypes;
        /// <summary>
        /// Holds the parsed value for each property name; the first set that supplies a name wins.
        /// </summary>
        private readonly Dictionary<string, object> optionValues;
        private readonly HelpText help;

        #endregion

        #region (De-)Construction

        public CommandLineOptions(IEnumerable<ICommandLineOptions> allOptions, string[] args = null)
        {
            optionDeclaringTypes = new Dictionary<string, Type>();
            optionValues = new Dictionary<string, object>();
            help = new HelpText
                   {
                       Heading = HeadingInfo.Default,
                       Copyright = CopyrightInfo.Default,
                       AdditionalNewLineAfterOption = false,
                       AddDashesToOption = true,
                       MaximumDisplayWidth = 80,
                       AutoHelp = false, AutoVersion = false
                   };

            // With a null set list nothing is parsed, HasErrors stays false and every getter
            // returns its fallback.
            if (allOptions != null)
            {
                Parse(allOptions, args);
            }
        }

        #endregion

        #region Properties

        public bool HasErrors { get; private set; }

        public string LogConfiguration
        {
            get
            {
                string value;
                // A missing, null or whitespace value all collapse to an empty string.
                if (!TryGetOption<DefaultCommandLineOptions, string>(o => o.LogConfig, out value) || string.IsNullOrWhiteSpace(value))
                {
                    value = string.Empty;
                }

                return value;
            }
        }

        public bool AutomationTest
        {
            get
            {
                bool value;
                if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.AutomationTest, out value))
                {
                    value = false;
                }

                return value;
            }
        }

        public bool DebugMode
        {
            get
            {
                bool value;
                if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.DebugMode, out value))
                {
                    value = false;
                }

                return value;
            }
        }

        public bool ProfileOptimization
        {
            get
            {
                bool value;
                // Debug mode forces profile optimization off whatever the option says. Otherwise
                // the value falls back to true when the option was never recorded.
                if (DebugMode)
                {
                    value = false;
                }
                else if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.ProfileOptimization, out value))
                {
                    value = true;
                }

                return value;
            }
        }

        public bool SingleInstance
        {
            get
            {
                bool value;
                // An automation test run never runs as single instance. Otherwise a missing option
                // means true.
                if (AutomationTest)
                {
                    value = false;
                }
                else if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.SingleInstance, out value))
                {
                    value = true;
                }

                return value;
            }
        }

        public bool Exit
        {
            get
            {
                bool value;
                if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.Exit, out value))
                {
                    value = false;
                }

                return value;
            }
        }

        public bool Open
        {
            get
            {
                bool value;
                if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.Open, out value))
                {
                    value = false;
                }

                return value;
            }
        }

        public bool ShowHelp
        {
            get
            {
                bool value;
                if (!TryGetOption<DefaultCommandLineOptions, bool>(o => o.ShowHelp, out value))
                {
                    value = false;
                }

                return value;
            }
        }
        #endregion

        #region Methods

        public bool TryGetOption<TOption, T>(Expression<Func<TOption, T>> exp, out T value) where TOption : ICommandLineOptions
        {
            var name = exp.GetPropertyName();
            return TryGetOption(name, out value);
        }

        /// <summary>
        /// Lookup is case-sensitive on the property name. The cast throws InvalidCastException when
        /// the stored value has another type, and NullReferenceException when a null is stored and
        /// T is a value type.
        /// </summary>
        public bool TryGetOption<T>(string optionName, out T value)
        {
            object objValue;
            var found = optionValues.TryGetValue(optionName, out objValue);
            value = default(T);
            if (found)
            {
                value = (T) objValue;
            }

            return found;
        }

        public T GetOption<TOption, T>(Expression<Func<TOption, T>> exp) where TOption : ICommandLineOptions
        {
            var name = exp.GetPropertyName();
            return GetOption<T>(name);
        }

        public T GetOption<T>(string optionName)
        {
            T result;
            if (!TryGetOption(optionName, out result))
            {
                // Unlike TryGetOption, an unknown name is an error here.
                throw new Exception(string.Format("Option with name \"{0}\" is not defined", optionName));
            }

            return result;
        }

        public string GetUsage()
        {
            return help.ToString();
        }

        private void Parse(IEnumerable<ICommandLineOptions> allOptions, string[] args = null)
        {
            var parser = new Parser(settings =>
            {
                // Help and version switches are left to the ShowHelp option and GetUsage. Unknown
                // arguments are ignored so each set can skip arguments meant for other sets, and
                // names match regardless of case.
                settings.AutoHelp = settings.AutoVersion = false;
                settings.IgnoreUnknownArguments = true;
                settings.CaseSensitive = false;
            });

            // An empty array is treated like null and replaced by the process command line, which
            // includes the program path as its first element.
            if (args == null || args.Length == 0)
            {
                args = Environment.GetCommandLineArgs();
            }

            foreach (var options in allOptions)
            {
                // The dynamic cast makes ParseOptions bind T to the run-time type of each set, so
                // the parser sees that type's Option attributes rather than the interface.
                if (!ParseOptions(parser, (dynamic)options, args))
                {
                    HasErrors = true;
                    // A set that failed to parse contributes no values.
                    continue;
                }

                foreach (var prop in options.GetType().GetProperties())
                {
                    Type declaringType;
                    // Example: two sets derived from a base that declares LogConfig share the
                    // declaring type, so the second is skipped quietly. If two unrelated types
                    // each declare LogConfig, the first value stays and a duplicate line is added
                    // to the help.
                    if (!optionDeclaringTypes.TryGetValue(prop.Name, out declaringType))
                    {
                        optionDeclaringTypes.Add(prop.Name, prop.DeclaringType);
                        optionValues.Add(prop.Name, prop.GetValue(options, null));
                    }
                    else if (!Equals(declaringType, prop.DeclaringType))
                    {
                        HasErrors = true;
                        help.AddPreOptionsLine(string.Format("Duplicate options: {0} (defined in {1} and {2})", prop.Name, options.GetType(), declaringType));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the given set (of its run-time type T) and adds it to help; false on a parse error.
        /// </summary>
        private bool ParseOptions<T>(Parser parser, T options, string[] args) where T : ICommandLineOptions
        {
            var result = parser.ParseArguments(() => options, args);
            help.AddOptions(result);
            return result.Tag == ParserResultType.Parsed;
        }

        #endregion
    }
}
