/*
 * Outcomes of a validation wait. Okay and Successful are aliases of Ok.
 */
namespace Lanbevel.Communication.Connection
{
    public enum ValidationResult
    {
        Ok,
        NotOk,
        Timeout,
        Okay = Ok,
        Successful = Ok
    }

}
