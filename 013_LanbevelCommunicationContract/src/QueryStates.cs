using System;

namespace Lanbevel.Communication.Contract {
    /// <summary>
    /// Order fixes the wire values; append new states at the end.
    /// </summary>
    public enum QueryStates {
        Idle,
        Progress,
        Error,
        NewData,
        Finished,
        FreeIPQuery,
        TimedOut,
        WriteCompletion,
        // names used by ISQuery (032) and the configuration forms (011) for the states above
        Busy = Progress,
        IPsReceived = Finished,
        Complete = Finished,
        Done = FreeIPQuery,
        FreeIPAddress = FreeIPQuery
    }
}
