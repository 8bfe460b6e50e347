/*
 * Wraps the synchronous IComHubV03 calls in a callback style: each extension method calls the
 * matching hub operation, hands its result to onSuccess when one is given, and catches any
 * exception, passing it to ex.Handle together with onError and onErrorFn. All three callbacks are
 * optional and default to null, so with none given the call still runs and its result is
 * discarded. DebuggerStepThrough makes the debugger step over these wrappers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Lanbevel.Communication.Contract
{
    [DebuggerStepThrough]
    public static class IComHubExtensionsV03
    {
        /// <summary>
        /// onSuccess runs inside the try, so an exception it throws is caught and goes to ex.Handle
        /// like a failed hub call.
        /// </summary>
        public static void GetAvailableConnections(this IComHubV03 hub, Action<List<string>> onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                List<string> connections = hub.GetAvailableConnections();

                // Continue execution with returned value.
                if (onSuccess != null)
                {
                    onSuccess(connections);
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }

        public static void GetCurrentConnection(this IComHubV03 hub, Action<string> onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                string connectionName = hub.GetCurrentConnection();

                // Continue execution with returned value.
                if (onSuccess != null)
                {
                    onSuccess(connectionName);
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }

        public static void UseConnection(this IComHubV03 hub, string connectionName, Action<bool> onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                // The hub's bool result goes to onSuccess unchanged; a false result is not treated
                // as an error here. A ComHubError fault declared on UseConnection arrives as an
                // exception and takes the catch path.
                bool hubUsed = hub.UseConnection(connectionName);

                // Continue execution with returned value.
                if (onSuccess != null)
                {
                    onSuccess(hubUsed);
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }

        public static void UseConnectionExclusive(this IComHubV03 hub, string connectionName, Action<bool> onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                // Same flow as UseConnection, but calls the exclusive variant of the hub
                // operation.
                bool hubUsed = hub.UseConnectionExclusive(connectionName);

                // Continue execution with returned value.
                if (onSuccess != null)
                {
                    onSuccess(hubUsed);
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }

        public static void GetConnectionState(this IComHubV03 hub, Action<ConnectionState> onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                ConnectionState connectionState = hub.GetConnectionState();

                // Continue execution with returned value.
                if (onSuccess != null)
                {
                    onSuccess(connectionState);
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }

        public static void Disconnect(this IComHubV03 hub, Action onSuccess = null, Action<Exception> onError = null, Func<Exception, bool> onErrorFn = null)
        {
            try
            {
                // Disconnect is a terminating operation; after it the session is closed, so later
                // calls on the same channel fail.
                hub.Disconnect();

                // Continue execution.
                if (onSuccess != null)
                {
                    // onSuccess gets no argument because Disconnect returns nothing.
                    onSuccess();
                }
            }
            catch (Exception ex)
            {
                // Handle exception.
                ex.Handle(onError, onErrorFn);
            }
        }
    }
}
