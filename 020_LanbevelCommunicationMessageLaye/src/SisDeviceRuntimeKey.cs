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

        public uint Key { get; private set; }
    }
}
