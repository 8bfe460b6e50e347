using System;

namespace Lanbevel.Utils.AppConfig
{
    public enum ValidationFailReason
    {
        None,
        NoValueGiven,
        EmptyStrings,
        AlreadyAdded
    }

    public class PropertyValidationResult
    {
        public PropertyValidationResult(bool isValid, ValidationFailReason reason)
        {
            IsValid = isValid;
            Reason = reason;
        }

        public bool IsValid { get; private set; }

        public ValidationFailReason Reason { get; private set; }
    }

    public class PropertyValidationEventArgs<T> : EventArgs
    {
        public PropertyValidationEventArgs(T data, bool beforeSetValue)
        {
            Data = data;
            BeforeSetValue = beforeSetValue;
            Valid = true;
        }

        public T Data { get; private set; }

        /// <summary>True while the value is not yet assigned to the property.</summary>
        public bool BeforeSetValue { get; private set; }

        public bool Valid { get; set; }

        public ValidationFailReason Reason { get; set; }
    }

    /// <summary>
    /// Lets the owner of a property (e.g. a collection checking unique names) decide whether a
    /// value is valid: the handlers of <see cref="ValidationRequested"/> give the verdict.
    /// </summary>
    public class PropertyValidator<T>
    {
        public event EventHandler<PropertyValidationEventArgs<T>> ValidationRequested;

        public PropertyValidationResult Validate(T data, bool beforeSetValue = true)
        {
            var e = new PropertyValidationEventArgs<T>(data, beforeSetValue);
            ValidationRequested?.Invoke(this, e);
            return new PropertyValidationResult(e.Valid, e.Reason);
        }
    }
}
