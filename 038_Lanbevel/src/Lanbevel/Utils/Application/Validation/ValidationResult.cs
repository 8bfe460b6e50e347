/*
 * Describes a validation outcome: either the shared valid Default or an error with a type and
 * content.
 */
namespace Lanbevel.Utils.Application.Validation
{
    public class ValidationResult
    {
        #region Construction

        /// <summary>
        /// Results built here always report IsValid false, even when errorContent is null.
        /// </summary>
        public ValidationResult(ErrorType errorType, object errorContent)
        {
            ErrorType = errorType;
            ErrorContent = errorContent;
        }

        private ValidationResult()
        {
            // Reached only through Default, which keeps a null ErrorContent and the default
            // ErrorType.
            IsValid = true;
        }
        #endregion

        #region Properties

        public bool IsValid { get; private set; }

        public object ErrorContent { get; private set; }

        public ErrorType ErrorType { get; private set; }

        #endregion

        #region Statics
        public static readonly ValidationResult Default = new ValidationResult();
        #endregion
    }
}
