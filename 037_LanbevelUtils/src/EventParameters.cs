/*
 * Pairs a topic string with a typed value, both set once by the constructor behind private
 * setters.
 */
using System;

namespace Lanbevel.Utils
{
    public class EventParameters<TValue>
    {
        public EventParameters(String topic, TValue value)
        {
            this.Topic = topic;
            this.Value = value;
        }

        public String Topic { get; private set; }

        public TValue Value { get; private set; }
    }
}
