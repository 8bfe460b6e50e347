namespace Lanbevel.Utils.Application.Validation
{
    /// <summary>
    /// Severity of a failed <see cref="ValidationResult"/>.
    /// </summary>
    public enum ErrorType
    {
        None,
        Default,
        Information,
        Warning,
        Critical
    }
}
