/*
 * Reader message codes, taken from the third data byte, that select a tag-read handler.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    internal enum TableReaderMessageType
    {
        TagRead = 0x40,
        TagRead1 = 0x50,
        TagRead2 = 0x51
    }
}
