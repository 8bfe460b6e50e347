/*
 * Initializes logging from log4net config files, then hands arguments to the console runner.
 */
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl
{
    class Program
    {
        static void Main(string[] args)
        {
            Log.Init("log4net.config", "log4net_template.config");
            ProgramConsole.Run(args);
        }
    }
}
