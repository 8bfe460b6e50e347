/*
 * Gives fixed block and header sizes in bytes as static methods.
 */
namespace Lanbevel.Communication.PreAudioClient.Support
{
    public static class PreAudioClientSizeConstants
    {
        public static uint AudioHeaderSize()
        {
            return 3840;
        }

        public static uint GEHHeaderSize()
        {
            return 256;
        }

        public static uint TotalHeaderSize()
        {
            // 3840 + 256 = 4096.
            return AudioHeaderSize() + GEHHeaderSize();
        }

        public static ushort GEHFileSectorSize()
        {
            return 256;
        }

        public static int GEHFileSize()
        {
            return 1572864;
        }

        public static int MaxBlockSize()
        {
            // The space left for data once both headers are taken off: 1572864 − 4096 = 1568768.
            return (int) (GEHFileSize() - TotalHeaderSize());
        }
    }
}
