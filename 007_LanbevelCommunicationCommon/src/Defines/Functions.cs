namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// Many members take an implicit value one higher than the member before, so inserting a member
    /// in such a run shifts all the values after it.
    /// </summary>
    public enum Functions
    {
        /// <summary>
        /// for address 1, ignored
        /// </summary>
        Function = 0x80,

        /// <summary>
        /// for address 2, ignored
        /// </summary>
        SubFunc,

        /// <summary>
        /// Comes after SubFunc = 0x81, so SimplexRx is 0x82 and TelDialer is 0x83.
        /// </summary>
        SimplexRx,

        TelDialer,

        /// <summary>
        /// Addr. 1 for Outputs, ignored
        /// </summary>
        MusicTx = 0x90,

        /// <summary>
        /// MusicRx is 0x91; the run goes on through UserError = 0x97.
        /// </summary>
        MusicRx,

        NoneNfFunc,

        IdleNf,

        Secretary,

        Dial,

        TempVol,

        UserError,

        SubConnect = 0x9A,

        Call = 0x9C,

        /// <summary>
        /// also switching from emergency to normal function
        /// data = 0: PS-Station
        /// data = 1: BZ-Station
        /// data = 0x80 or 0x81: the data of Func2 always has to be ignored!
        /// </summary>
        DoorOpen = 157,

        /// <summary>
        /// DoorOpen = 157 is 0x9D, DialRepeat = 160 is 0xA0, and the run of values is continuous
        /// from there.
        /// </summary>
        IdleRecorder = 0x9F,

        /// <summary>
        /// Mache eine (Kurzwahl).
        /// </summary>
        DialRepeat = 160,

        DiscreteChange = 161,

        FollowMe = 162,

        MinuteTone = 163,

        AccessControl = 0xA4,

        RingGroupSend = 0xA5,

        RingGroupReceive = 0xA6,

        RingGroupAccept = 0xA7,

        AlarmRx = 0xAA,

        AlarmTx = 0xAB,

        AllCall = 0xAC,

        GroupCall = 0xAD,

        AlarmAccept = 0xAE,

        GroupCallRecorder = 0xAF,

        SAMCreator = 0xB0,

        OutFunc = 0xC0,

        OutputIdle = 0xC1,

        InFunc = 0xC2,

        InputAlarm = 0xC3,

        AlarmProg = 0xC4,

        PauseProg = 0xC5,

        SAMRx = 0xC6,

        /// <summary>
        /// SAM is 0xC7 and SAMTx is 0xC8.
        /// </summary>
        SAM,

        SAMTx,

        InputSAMCreator = 0xC9,

        SubSAMCreator = 0xCB,

        VideoMonitor = 0xCD,

        /// <summary>
        /// The run continues from VideoMonitor = 0xCD, so ObsMonitorNorm is 0xCE, ObsMonitorScan
        /// 0xCF and VideoFunc 0xD0.
        /// </summary>
        ObsMonitorNorm,

        ObsMonitorScan,

        /// <remarks>
        /// >= galaxy V14.6
        /// </remarks>
        VideoFunc,

        Comwin = 0xD1,

        /// <summary>
        /// The implicit values run on from Comwin = 0xD1 without a break up to StationRecorder; a
        /// member added in between moves every value after it.
        /// </summary>
        ConferenceRx,

        ConferenceTx,

        Menu700,

        CallTieline,
        IdleTieline,

        /// <summary>
        /// as Dial (pressed timeout), but without
        /// loudspeaker key or TCC
        /// </summary>
        InputDial,

        /// <summary>
        /// as ProgDC
        /// </summary>
        ShortDialProg,

        AlarmGen,
        AlarmChange,
        CallbackRequest,
        IdleChannel,
        CommIdle,
        RemoteStation,
        IdleGEV,

        /// <remarks>
        /// 8.7.1997
        /// S0 Teilnehmer und Aussenleitung
        /// </remarks>
        IdleS0,

        /// <remarks>
        /// 3.7.1998 TEL card
        /// </remarks>
        IdleTel,

        /// <remarks>
        /// ins onlyForAddr: for subscriber address == 0
        /// 29.4.1999
        /// </remarks>
        DialState,

        /// <remarks>
        /// 23.7.00 NACH_MODELL
        /// </remarks>
        PCMV24,

        /// <remarks>
        /// 02.04.01
        /// </remarks>
        DialTransfer,

        /// <remarks>
        /// 02.04.01
        /// </remarks>
        DialTransferDel,

        /// <remarks>
        /// 02.06.01.
        /// ins onlyForAddr: for output addr = 1,
        /// </remarks>
        DialOutput,

        /// <remarks>
        /// 030624
        /// </remarks>
        ConferenceRxMix,

        /// <remarks>
        /// 20/10/03
        /// </remarks>
        RemoteDisplay,

        /// <remarks>
        /// 06/04
        /// </remarks>
        EE880Test,

        /// <remarks>
        /// 08/07
        /// </remarks>
        InputNetworkMonitor,

        /// <remarks>
        /// 08/28
        /// </remarks>
        InputComwinMsg,

        AudioMonitoringConfig,

        DirectDiallingButtonModul,
        MenuProg,

        /// <remarks>
        /// 09/26
        /// </remarks>
        IdleIAX,

        /// <remarks>
        /// 9/9/10
        /// </remarks>
        StationRecorder,

        /// <summary>
        /// ControlDeskConfig comes right after it as 0xFF, the last value that fits in one byte.
        /// </summary>
        LicenseData = 0xFE,
        ControlDeskConfig,
    }
}
