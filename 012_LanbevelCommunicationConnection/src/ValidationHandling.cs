/*
 * Coordinates a validation handshake between a waiting thread and signalling threads, using three
 * manual-reset events. ValidationRequested records whether an ACK/NAK is expected and signals that
 * validation has begun. GetValidationResult waits for that signal and then, if a response was
 * requested, waits for an ACK or NAK set by ValidationResponse, mapping the outcome to Ok, NotOk
 * or Timeout. Manual-reset events stay set until GetValidationResult resets them.
 */
namespace Lanbevel.Communication.Connection
{
    using System.Threading;

    public class ValidationHandling
    {
        /// <summary>
        /// The values double as indices into waitHandles, and the index returned by WaitAny is cast
        /// back to this type.
        /// </summary>
        private enum ValidationWaitHandle : int
        {
            WaitHandleACK,
            WaitHandleNAK,
            Validation,
        }

        /// <summary>
        /// Written by ValidationRequested before it signals, and read by GetValidationResult after
        /// its wait.
        /// </summary>
        private bool validationRequested;

        private readonly ManualResetEvent[] waitHandles;

        public ValidationHandling()
        {
            this.waitHandles = new ManualResetEvent[3];
            this.waitHandles[(int)ValidationWaitHandle.WaitHandleACK] = new ManualResetEvent(false);
            this.waitHandles[(int)ValidationWaitHandle.WaitHandleNAK] = new ManualResetEvent(false);
            this.waitHandles[(int)ValidationWaitHandle.Validation] = new ManualResetEvent(false);
        }

        public ValidationResult GetValidationResult(int timeout)
        {
            ValidationResult result;
            // timeout is in milliseconds, and the same value bounds each of the two waits, so a
            // requested validation can take up to twice the timeout.
            if (this.GetEvent(ValidationWaitHandle.Validation).WaitOne(timeout, false))
            {
                this.GetEvent(ValidationWaitHandle.Validation).Reset();
                if (this.validationRequested)
                {
                    // On timeout, WaitAny returns WaitHandle.WaitTimeout, which matches no member
                    // and falls through to Timeout. The Validation handle, if it is set again in
                    // the meantime, also maps to Timeout.
                    ValidationWaitHandle retWaitHandle = (ValidationWaitHandle)WaitHandle.WaitAny(this.waitHandles, timeout, false);
                    if ((retWaitHandle == ValidationWaitHandle.WaitHandleACK) || (retWaitHandle == ValidationWaitHandle.WaitHandleNAK))
                    {
                        // Because ACK and NAK stay set until they are reset here, a response that
                        // arrived before this wait still counts.
                        this.GetEvent(retWaitHandle).Reset();
                    }

                    switch (retWaitHandle)
                    {
                        case ValidationWaitHandle.WaitHandleACK:
                            result = ValidationResult.Ok;
                            break;
                        case ValidationWaitHandle.WaitHandleNAK:
                            result = ValidationResult.NotOk;
                            break;
                        default:
                            result = ValidationResult.Timeout;
                            break;
                    }
                }
                else
                {
                    // Without a request, the validation signal alone means Ok.
                    result = ValidationResult.Ok;
                }
            }
            else
            {
                this.GetEvent(ValidationWaitHandle.Validation).Reset();
                result = ValidationResult.Timeout;
            }

            return result;
        }

        public void ValidationRequested(bool requested)
        {
            this.validationRequested = requested;
            // The flag is written before Set so that the woken waiter reads the new value.
            this.GetEvent(ValidationWaitHandle.Validation).Set();
        }

        public void ValidationResponse(bool valid)
        {
            if (valid)
            {
                this.GetEvent(ValidationWaitHandle.WaitHandleACK).Set();
            }
            else
            {
                this.GetEvent(ValidationWaitHandle.WaitHandleNAK).Set();
            }
        }

        private ManualResetEvent GetEvent(ValidationWaitHandle waitHandleType)
        {
            return this.waitHandles[(int)waitHandleType];
        }
    }
}
