/*
 * Holds either a timeout span or an Ignore flag; the parameterless constructor sets Ignore and
 * leaves TimeSpan zero.
 */
using System;

namespace Lanbevel.Utils
{
    internal class IgnorableTimeout {
        public IgnorableTimeout() {
            Ignore = true;
        }
        public IgnorableTimeout(TimeSpan timeSpan) {
            TimeSpan = timeSpan;
        }
        public Boolean Ignore { get; private set; }
        public TimeSpan TimeSpan { get; private set; }
    }
}
