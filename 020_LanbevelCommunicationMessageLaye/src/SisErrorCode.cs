/*
 * Holds a single error code byte, where zero means no error.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public class SisErrorCode: ISisErrorCode
    {
        #region Constuructors and destructors.

        internal const int Length = 1;

        public SisErrorCode(byte code)
        {
            this.ErrorCode = code;
        }

        public SisErrorCode(byte[] bytes)
            :this(bytes, 0)
        {
        }

        public SisErrorCode(byte[] bytes, int index)
        {
            // An index past the end leaves ErrorCode at 0, which reads as no error; an empty array
            // with index 0 is one such case.
            if (index < bytes.Length)
            {
                this.ErrorCode = bytes[index];
            }
        }
        #endregion

        #region ISisErrorCode implementation.

        public byte ErrorCode { get; private set; }

        public bool IsError 
        {
            get
            {
                return this.ErrorCode != 0x00;
            }
        }
        #endregion
    }
}
