namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Position byte of an NV RAM write that deletes the object (IsSendMsgs.ExecuteCmdDelete).
    /// </summary>
    public enum NVRamWriteCommand : byte
    {
        Delete = 0xFF
    }

    /// <summary>
    /// Device type in byte 6 of the answer to IsEE880 (ISReceiveMsgs).
    /// </summary>
    public enum EE880MsgNonACK : byte
    {
        EE880ControlDesk = 0x80
    }
}
