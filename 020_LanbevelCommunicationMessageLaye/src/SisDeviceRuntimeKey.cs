namespace Lanbevel.Communication.MessageLayer
{
    public partial class SisDeviceRuntimeKey : SisErrorCode, ISisDeviceRuntimeKey
    {
        /// <summary>
        /// Key size in bytes.
        /// </summary>
        internal const int KeyLength = 4;

        public SisDeviceRuntimeKey(uint key)
            : base(0x00)
        {
            this.Key = key;
        }

        public SisDeviceRuntimeKey(byte[] bytes)
            : this(bytes, 0)
        {
        }

        public SisDeviceRuntimeKey(byte[] bytes, int index)
            : this(bytes, index, false)
        {
        }

        /// <summary>
        /// The key is the 4 bytes from index; withErrorCode: the byte at index is the SIS error code
        /// (as in the other answers of the SIS master) and the key follows it.
        /// </summary>
        public SisDeviceRuntimeKey(byte[] bytes, int index, bool withErrorCode)
            : base(withErrorCode && index < bytes.Length ? bytes[index] : (byte)0x00)
        {
            index += withErrorCode ? 1 : 0;
            if (bytes.Length >= index + 4)
            {
                this.Key = ((uint)bytes[index] << 24) + ((uint)bytes[index + 1] << 16) + ((uint)bytes[index + 2] << 8) + bytes[index + 3];
            }
        }

        public uint Key { get; private set; }
    }
}
