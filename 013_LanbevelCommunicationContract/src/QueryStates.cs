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
        FreeIPQuery
    }
}
