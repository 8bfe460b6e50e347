/*
 * List of one message's receive conditions, with lookups by Id and by type. Id 0 marks the default
 * condition; when no condition has Id 0, the first entry takes its place, so lookups by Id fall
 * back to it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Container class for receive conditions.
	/// </summary>
    public class ReceiveConditions : List<ReceiveCondition>, IReceiveConditions, ICloneable
	{
        public IReceiveCondition GetCondition(int receiveConditionId)
        {
            // Ids of 0 or below and Ids not in the list both give the default condition; on an
            // empty list this throws through GetDefaultCondition.
            if (receiveConditionId <= 0)
            {
                return GetDefaultCondition();
            }

            foreach (IReceiveCondition condition in this)
            {
                if (condition.Id == receiveConditionId)
                {
                    return condition;
                }
            }
            return GetDefaultCondition();
        }

        /// <summary>
        /// Returns the first condition of that type, or null, which is also the result for an empty
        /// list.
        /// </summary>
        public IReceiveCondition GetCondition(ReceiveConditionType type)
        {
            if (Count <= 0)
            {
                return null;
            }

            foreach (IReceiveCondition condition in this)
            {
                if (condition.Type == type)
                {
                    return condition;
                }
            }
            return null;
        }

        public IReceiveCondition GetDefaultCondition()
        {
            foreach (IReceiveCondition condition in this)
            {
                if (condition.Id == 0)
                {
                    return condition;
                }
            }

			// Reached when no condition has Id 0; on an empty list the indexer throws
			// ArgumentOutOfRangeException.
			return this[0];
        }

		public void Add(IReceiveCondition item)
        {
            // Only ReceiveCondition objects, including derived ones, are stored; any other
            // implementation is dropped without error.
            if (typeof(ReceiveCondition).IsInstanceOfType(item))
            {
				base.Add((ReceiveCondition)item);
            }
        }

		public IReceiveCondition GetAt(int index)
        {
            return this[index];
        }

        /// <summary>
        /// True when no condition checks an expression; an empty list also gives true.
        /// </summary>
        public Boolean ContainsOfNoneExpressionConditionsOnly()
        {
            Boolean retVal = true;
            foreach (IReceiveCondition condition in this)
            {
                retVal &= !(condition.DoesExpressionCheck());
            }
            return retVal;
        }

		#region System.ICloneable Members

        public Object Clone()
        {
            ReceiveConditions conditions = new ReceiveConditions();
            foreach (IReceiveCondition condition in this)
            {
                // Each condition is cloned and added through the IReceiveCondition overload above,
                // so the copy holds independent ReceiveCondition objects.
                conditions.Add((IReceiveCondition)((System.ICloneable)condition).Clone());
            }
            return conditions;
        }

		#endregion
    }
}
