using System;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Null-safe helpers for chaining calls on references that may be null.
    /// </summary>
    public static class ObjectExtensions
    {
        public static TResult With<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator) where TInput : class
        {
            return o == null ? default(TResult) : evaluator(o);
        }

        public static TResult With<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult failureValue) where TInput : class
        {
            return o == null ? failureValue : evaluator(o);
        }

        /// <summary>
        /// Runs the action only when o is not null; returns o.
        /// </summary>
        public static TInput Do<TInput>(this TInput o, Action<TInput> action) where TInput : class
        {
            if (o != null)
            {
                action(o);
            }
            return o;
        }

        /// <summary>
        /// Runs the action only when o is a TTarget (so not when it is null); returns o.
        /// </summary>
        public static TInput DoAs<TInput, TTarget>(this TInput o, Action<TTarget> action)
        {
            if (o is TTarget target)
            {
                action(target);
            }
            return o;
        }

        /// <summary>
        /// Runs the action only when o is a TTarget (so not when it is null); returns o.
        /// </summary>
        public static object DoAs<TTarget>(this object o, Action<TTarget> action)
        {
            return o.DoAs<object, TTarget>(action);
        }

        /// <summary>
        /// Returns o, or what the factory makes when o is null.
        /// </summary>
        public static TInput Recover<TInput>(this TInput o, Func<TInput> factory) where TInput : class
        {
            return o ?? factory();
        }
    }
}
