using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// Applies a log4net XML configuration file; a relative file name is looked up in the given
    /// directory, or in the application base directory when that is null.
    /// </summary>
    public static class Log4netConfiguration
    {
        public const string DebugConfigFileName = "log4net.debug.config";
        public const string ReleaseConfigFileName = "log4net.config";

        /// <summary>
        /// Without a debug configuration file, logging goes to the console.
        /// </summary>
        public static bool ApplyDebugConfiguration(string directory = null, string fileName = null)
        {
            if (ApplyConfiguration(directory, fileName ?? DebugConfigFileName))
            {
                return true;
            }

            BasicConfigurator.Configure();
            return true;
        }

        public static bool ApplyReleaseConfiguration(string directory = null, string fileName = null)
        {
            return ApplyConfiguration(directory, fileName ?? ReleaseConfigFileName);
        }

        /// <summary>
        /// Returns false when the file does not exist or configures nothing.
        /// </summary>
        public static bool ApplyConfiguration(string directory, string fileName)
        {
            var file = new FileInfo(Path.Combine(directory ?? AppDomain.CurrentDomain.BaseDirectory, fileName));
            if (!file.Exists)
            {
                return false;
            }

            XmlConfigurator.ConfigureAndWatch(file);
            return LogManager.GetRepository().Configured;
        }
    }
}
