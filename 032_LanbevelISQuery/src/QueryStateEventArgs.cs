/*
 * Carries a query state and an optional value as event data; the state-only constructor sets Value
 * to null.
 */
using System;
using Lanbevel.Communication.Contract;


namespace Lanbevel.ISQuery
{
    public class QueryStateEventArgs : EventArgs
    {
        public QueryStateEventArgs(QueryStates queryState, object value)
        {
            State = queryState;
            Value = value;
        }

        public QueryStateEventArgs(QueryStates queryState)
        {
            State = queryState;
            Value = null;
        }

        public QueryStates State { get; set; }

        /// <summary>
        /// Typed as object, so a receiver must cast it to whatever type the sender stored.
        /// </summary>
        public Object Value { get; set; }
    }
}
