using System;

namespace Lanbevel.Utils.Threading
{
    /// <summary>
    /// Mögliche Optionen für Aufgaben (Task)
    /// </summary>
    [Flags]
    public enum TaskOptions
    {
        /// <summary>
        /// Flag values must stay powers of two so options can be combined; zero means no option is
        /// set.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Die Bearbeitung der Operationen wird nach der ersten Ausnahme gestoppt (sofern gestartet).
        /// </summary>
        StopOnFirstError = 0x1
    }
}
