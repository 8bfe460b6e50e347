/*
 * Ordered list of one message's parameters. InterfaceDefinition sets the ObjectConverter on each
 * message's list, and GetMethodParameters uses it to turn every param into an argument for a
 * reflected call, in list order. The list also finds params by Id, clears their received values,
 * deep-copies itself and tests equality with another list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Container class for message params
    /// </summary>
    public class MessageParams : List<MessageParam>, IMessageParams, ICloneable, IComparable<MessageParams>
    {
        public MessageParams() 
        { 
        }

        private IObjectConverter objectConverter;

        public IObjectConverter ObjectConverter
        {
			internal get
			{
				return objectConverter;
			}
            set
            {
                objectConverter = value;
            }
        }

        /// <summary>
        /// Requires ObjectConverter to have been set first. Each param becomes the argument at its
        /// own index, so list order is the order in which arguments are passed.
        /// </summary>
        public Object[] GetMethodParameters()
        {
            Object[] retParams = new Object[Count];
            for (int i = 0; i < Count; i++)
            {
                retParams[i] = objectConverter.ConvertToObject(this[i]);
            }
            return retParams;
        }

        public IMessageParam GetMessageParam(string id)
        {
            foreach (IMessageParam param in this)
            {
                if (param.Id.CompareTo(id) == 0)
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// This method resets all message param values dedicared to cached data.
        /// </summary>
        public void Reset()
        {
            // Only RealValue is cleared; the Value and other attributes read from the file stay as
            // they are.
            foreach (MessageParam param in this)
            {
                param.RealValue = null;
            }
        }

        /// <summary>
        /// The converter and every param are cloned, so the copy shares no mutable state with this
        /// list.
        /// </summary>
        public System.Object Clone()
        {
            MessageParams retParams = new MessageParams();
            if (objectConverter != null)
            {
                retParams.objectConverter = (IObjectConverter)((System.ICloneable)objectConverter).Clone();
            }
            foreach (MessageParam param in this)
            {
                retParams.Add((MessageParam)param.Clone());
            }
            return retParams;
        }

        /// <summary>
        /// Returns only 0 or 1. Each param here must equal some param of other, but matches are not
        /// consumed, so with duplicates the lists [a, a] and [a, b] compare as 0.
        /// </summary>
        public Int32 CompareTo(MessageParams other)
        {
            if (Count != other.Count)
            {
                return 1;
            }

            foreach (MessageParam param in this)
            {
                Boolean foundParam = false;
                foreach (MessageParam otherParam in other)
                {
                    Int32 compared = param.CompareTo((IMessageParam)otherParam);
                    if (compared == 0)
                    {
                        foundParam = true;
                        break;
                    }
                }
                if (!foundParam)
                    return 1;
            }
            return 0;
        }
    }
}
