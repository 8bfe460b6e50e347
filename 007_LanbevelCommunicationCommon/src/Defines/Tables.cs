namespace Lanbevel.Communication.Common.Defines
{
    public enum Tables
    {
        /// <summary>
        /// These values begin at 64 and are identifiers rather than indexes, so they cannot index a
        /// zero-based array directly.
        /// </summary>
        FeedbackProtection = 64, // door opener
        ConenctCheck = 65,
        AccessCodes = 66,
        ShortDial = 67,
        CentralParameter = 68, // 1 or 2 fix lines
        SAMTable = 69,
        AccompContacts = 70,
        EE700Texts = 71,
        Func = 72,
        ForwardGroups = 73,
        StationIO = 74, // ET806 funcrelations for EB2E2A and function key panel
        SAMType = 75,
        OptParam = 76,
        /// <summary>
        /// Value 77 is skipped between OptParam and S0Parameter.
        /// </summary>
        S0Parameter = 78,
        Comment = 79,
    }
}
